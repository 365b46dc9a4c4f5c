/*
 * Exchanges HID feature reports with a mouse and builds its command bytes. SetFeature and
 * GetFeature each open the device path, make one transfer and close the handle again.
 * HIDSetFeature pairs a write with a read of the reply, and the profile, firmware and macro
 * helpers are built on these. Device memory is addressed as a low byte followed by a high byte. A
 * busy-wait on one static Stopwatch paces the calls, and the static result, Pstr and ShowPStr
 * fields are shared by every call.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Windows;

namespace MainPage
{
    //Find Device
    class Functions
    {
        //宣告秒表
        static Stopwatch WatchTime = new Stopwatch();
        /// <summary>
        /// Target elapsed time, in milliseconds, that DelayTime spins until; it is shared static
        /// state.
        /// </summary>
        static long WatchTemp = 0;
        /// <summary>
        /// Parses VID, PID and SN as hex strings and returns the matching application resource, or
        /// null. For example, VID "12CF", PID "0219" and SN "2002" give L10MProduct. A string that
        /// is not hex throws FormatException.
        /// </summary>
        internal static object FindDeviceStyle(object VID, object PID, object SN)
        {
            // SN is parsed only for this vendor and product pair; no other pair reads it.
            if (Convert.ToInt32((string)VID, 16) == 0x12CF && Convert.ToInt32((string)PID, 16) == 0x219)
            {
                switch (Convert.ToInt32((string)SN, 16))
                {
                    case 0x2002:
                        // FindResource throws if the key is not defined in the application's
                        // resources.
                        return Application.Current.FindResource("L10MProduct");
                    case 0xD001:
                        return Application.Current.FindResource("L10MHybridProduct");
                }
            }
            // This vendor is matched on PID alone, and both PIDs map to the same resource.
            if (Convert.ToInt32((string)VID, 16) == 0x264A)
            {
                switch (Convert.ToInt32((string)PID, 16))
                {
                    case 0x1017:
                    case 0x1019:
                        return Application.Current.FindResource("IrisProduct");
                }
            }
            return null;
        }
        //----Find Device----
        static byte[] Pstr = new byte[127];
        static string ShowPStr = "";
        /// <summary>
        /// Size passed to the native string calls; it matches the 127-byte Pstr.
        /// </summary>
        static uint length = 127;

        /// <summary>
        /// Reads the manufacturer string of the handle already open in HIDFunction.OpenHIDHandle
        /// into the shared Pstr. Each nonzero byte is decoded on its own with the BIG5 code page.
        /// The native call's result is not checked, so a failed read leaves zeros and yields
        /// Define.BasicMouse.
        /// </summary>
        internal static String GetMName()
        {
            // A fresh zeroed buffer keeps bytes from the previous read out of this one.
            Pstr = new byte[Pstr.Length];
            NativeMethods.HidD_GetManufacturerString(HIDFunction.OpenHIDHandle, Pstr, length);
            ShowPStr = System.String.Empty;
            // The loop stops one byte short, so byte 126 is never decoded. Zero bytes are skipped
            // rather than ending the string, so UTF-16 text reads as its low bytes: 'A',0,'B',0
            // gives "AB".
            for (int i = 0; i < Pstr.Length - 1; i++)
            {
                if (Convert.ToInt32(Pstr[i]) != 0)
                {
                    ShowPStr = ShowPStr + System.Text.Encoding.GetEncoding("BIG5").GetString(Pstr, (int)i, (int)1);
                }
            }
            if (ShowPStr.Length > 0)
            {
                // A result of exactly a tab followed by 0x04 is treated as no name.
                if (ShowPStr.CompareTo("\t\u0004") != 0)
                {
                    return ShowPStr;
                }
                return Define.BasicMouse;
            }
            return Define.BasicMouse;
        }

        /// <summary>
        /// Same steps as GetMName, but reads the product string into the same shared Pstr and
        /// ShowPStr.
        /// </summary>
        internal static String GetPName()
        {
            Pstr = new byte[Pstr.Length];
            NativeMethods.HidD_GetProductString(HIDFunction.OpenHIDHandle, Pstr, length);
            ShowPStr = System.String.Empty;
            for (int i = 0; i < Pstr.Length - 1; i++)
            {
                if (Convert.ToInt32(Pstr[i]) != 0)
                {
                    ShowPStr = ShowPStr + System.Text.Encoding.GetEncoding("BIG5").GetString(Pstr, (int)i, (int)1);
                }
            }
            if (ShowPStr.Length > 0)
            {
                if (ShowPStr.CompareTo("\t\u0004") != 0)
                {
                    return ShowPStr;
                }
                return Define.BasicMouse;
            }
            return Define.BasicMouse;
        }

        /// <summary>
        /// Busy-waits Delay milliseconds and holds the thread the whole time. Stop then Start
        /// resumes the Stopwatch without resetting it, so the target is the current total plus
        /// Delay. A Delay of zero or less returns after one check.
        /// </summary>
        internal static void DelayTime(long Delay)
        {
            WatchTemp = 0;
            WatchTime.Stop();
            WatchTime.Start();
            WatchTemp = WatchTime.ElapsedMilliseconds;
            WatchTemp = WatchTemp + Delay;
            do
            {
            } while (WatchTemp > WatchTime.ElapsedMilliseconds);
        }


        /// <summary>
        /// Outcome of the last HidD_SetFeature call, written by both SetFeature and HIDSetFeature.
        /// </summary>
        static bool result = false;
        /// <summary>
        /// Opens the device path for each call, sends one feature report of Length bytes (a
        /// shorter command is padded with zeros), waits CommandDelay ms and closes the handle; an
        /// empty path returns false without any I/O.
        /// </summary>
        internal static bool SetFeature(byte[] SFBuffer, Object DevicePath, uint Length)
        {
            if (DevicePath.ToString().Length > 0)
            {
                // A buffer longer than Length is not trimmed; the driver is told only Length
                // bytes.
                if (SFBuffer.Length < Length)
                    Array.Resize(ref SFBuffer, (int)Length);


                // If the open fails, the failure shows only as a false result from
                // HidD_SetFeature.
                IntPtr Handle = NativeMethods.CreateFile(DevicePath.ToString(), 0, 3, IntPtr.Zero, NativeMethods.OPEN_EXISTING, 0xC0000000, IntPtr.Zero);

                result = NativeMethods.HidD_SetFeature(Handle, SFBuffer, Length);


                // Spaces back-to-back writes by Define.CommandDelay milliseconds.
                DelayTime(Define.CommandDelay);
                CloseHandle(Handle);
                return result;
            }
            return false;
        }

        /// <summary>
        /// Reads a feature report whose first byte is the report ID; on failure, and for an empty
        /// path, byte 0 of the ByteLength bytes returned is 0xFF.
        /// </summary>
        internal static byte[] GetFeature(byte ID, Object DevicePath, int ByteLength)
        {
            if (DevicePath.ToString().Length > 0)
            {

                IntPtr Handle = NativeMethods.CreateFile(DevicePath.ToString(), 0, 3, IntPtr.Zero, NativeMethods.OPEN_EXISTING, 0xC0000000, IntPtr.Zero);

                byte[] GF_Buffer = new byte[ByteLength];
                // A ByteLength of zero skips the transfer and falls through to the failure result
                // below.
                if (GF_Buffer.Length != 0)
                {
                    // A HID feature read takes the wanted report ID in byte 0 of the input buffer.
                    GF_Buffer[0] = ID;
                    bool BoolBuffer = NativeMethods.HidD_GetFeature(Handle, GF_Buffer, (uint)ByteLength);

                    DelayTime(1);
                    CloseHandle(Handle);
                    if (BoolBuffer == true)
                    {
                        return GF_Buffer;
                    }

                    // Only byte 0 is overwritten; the other bytes keep whatever the failed call
                    // left.
                    GF_Buffer[0] = 0xFF;
                    return GF_Buffer;
                }

            }
            // Math.Max keeps index 0 present for the 0xFF marker, so a ByteLength of 0 still gives
            // a one-byte array.
            byte[] Failed = new byte[Math.Max(ByteLength, 1)];
            Failed[0] = 0xFF;
            return Failed;

        }

        //開啟Device後需要釋放
        internal static void CloseHandle(IntPtr Handle)
        {
            // Exceptions from the native close are swallowed, so a close failure never reaches the
            // caller.
            try
            {
                NativeMethods.CloseHandle(Handle);
            }
            catch (Exception Exp)
            {

            }
        }

        /// <summary>
        /// Writes SFBuffer to DevicePath and waits delay ms. It then reads report ReturnID of
        /// ReturnLength bytes from HIDDevicePath, waits again and returns that reply. The write's
        /// result is not returned, so callers judge success by the reply's byte 0 (0xFF from a
        /// failed GetFeature).
        /// </summary>
        public static byte[] HIDSetFeature(byte[] SFBuffer, Object DevicePath, Object HIDDevicePath, int ReturnLength, byte ReturnID, int Checkbyte, uint Length, int delay)
        {
            int TryCounter = 0;
            // When DevicePath is empty, this zeroed buffer of Length bytes is returned unchanged.
            byte[] Buffer = new byte[(int)Length];
            if (DevicePath.ToString().Length > 0)
            {
                do
                {

                    if (SFBuffer.Length < Length)
                        Array.Resize(ref SFBuffer, (int)Length);
                    IntPtr Handle = NativeMethods.CreateFile(DevicePath.ToString(), 0, 3, IntPtr.Zero, NativeMethods.OPEN_EXISTING, 0xC0000000, IntPtr.Zero);
                    result = NativeMethods.HidD_SetFeature(Handle, SFBuffer, Length);
                    CloseHandle(Handle);

                    TryCounter = TryCounter + 1;
                    DelayTime(delay);
                    Buffer = GetFeature(ReturnID, HIDDevicePath, ReturnLength);
                    DelayTime(delay);
                }
                while (TryCounter != 1 && Buffer[Checkbyte] != 0xB0); //看情況是否只試一次，不然會卡很久
                return Buffer;
            }
            return Buffer;
        }

        //------------------------- For IO Command ---------------------
        internal static byte getCurrentProfile(string DevicePath)
        {
            // Requests the device byte at address 0x000E (0xDF, low byte 0x0E, high byte 0x00).
            // After 200 ms (0xC8) the reply is read, and its value is in byte 4.
            SetFeature(new byte[] { 0x0C, 0xDF, 0x0E, 0x00, 0x00, 0x00 }, DevicePath, 0x00000805);

            DelayTime(0xC8);
            byte[] myReadBuf = GetFeature(0x0C, DevicePath, 0x00000805);

            // Any one of the three bytes matching is enough. Byte 4 then keeps only its low four
            // bits, so 0x21 becomes 1.
            if (myReadBuf[0] == 0xB0 || myReadBuf[1] == 0xC0 || myReadBuf[2] == 0x0E)
            {
                myReadBuf[4] &= 0x0F;
            }

            // Values of 3 and above rewrite address 0x000E with 0x30 and report profile 0. For
            // example, a masked 5 returns 0.
            if (myReadBuf[4] >= 3)
            {
                SetFeature(new byte[] { 0x0C, 0xDE, 0x0E, 0x00, 0x30, 0x00 }, DevicePath, 0x00000805);
                myReadBuf[4] = 0;
            }
            return myReadBuf[4];
        }

        /// <summary>
        /// Sends 0xC4 0x07 with nProfile truncated to a byte, then blocks 300 ms before returning
        /// the write's result.
        /// </summary>
        internal static bool setCurrentProfile(string DevicePath, int nProfile)
        {
            bool result = SetFeature(new byte[] { 0x0C, 0xC4, 0x07, (byte)nProfile, 0x00, 0x00 }, DevicePath, 0x00000805);

            System.Threading.Thread.Sleep(300);

            return result;
        }

        /// <summary>
        /// Sends 0xC4 0x08 up to ten times until a reply starts with 176 (0xB0). Each try waits 200
        /// ms twice, so ten failures take at least 4 s. It returns false only when the last reply
        /// has 0xB0 at byte 0 and 0x0C at byte 3, so a silent device gives true.
        /// </summary>
        internal static bool isNewerFirmwareVersionExist(string DevicePath)
        {
            int TryCounter = 0;
            byte[] myReadBuf = new byte[9];

            do
            {
                myReadBuf = HIDSetFeature(new byte[] { 0x0C, 0xC4, 0x08, 0x00, 0x00 }, DevicePath, DevicePath, 0x00000805, 0x0C, 1, 0x00000805, 200);
                TryCounter++;
            }
            while (TryCounter != 10 && myReadBuf[0] != 176);

            // Sent whatever the loop's outcome. This is the 0x01 form that ReadProfile sends when
            // it finishes.
            HIDSetFeature(new byte[] { 0x0C, 0xC4, 0x0F, 0x00, 0x01, 0x00, 0x01 }, DevicePath, DevicePath, 0x00000404, 0x0C, 1, 0x00000404
                                    , 5);
            if (myReadBuf[0] == 176 && myReadBuf[3] == 0x0C)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Returns 1 after filling buffer with profile nProfile, or 0 when a byte read or the first
        /// default write fails. The order is fixed. It first sends 0xC4 0x0F ending 0x00, checks
        /// the 0xEC flag and seeds defaults if needed. It then fetches the block, reads 128 further
        /// bytes, sends 0xC4 0x0F ending 0x01 and finally shifts out the header.
        /// </summary>
        internal static int ReadProfile(string DevicePath, int nProfile, ref byte[] buffer, int nBytes = 0, string szProfileName = null)
        {
            HIDSetFeature(new byte[] { 0x0C, 0xC4, 0x0F, 0x00, 0x01, 0x00, 0x00 }, DevicePath, DevicePath, 0x00000404, 0x0C, 1, 0x00000404
                                      , 5);
            // Reads the flag at address 0x00EC; its value returns in byte 4.
            byte[] GetBuffer = HIDSetFeature(new byte[] { 0x0C, 0xDF, 0xEC, 0x00, 0x00, 0x00 }, DevicePath, DevicePath, 0x00000404, 0x0C, 1, 0x00000404
                                    , 5);

            // If the flag byte 0xEC is read (0xB0) and is not 1, the defaults have not been written
            // yet: 128 default bytes are written to addresses 4096+768+i, 5120+768+i and
            // 6144+768+i, e.g. i=0 gives 0x1300, 0x1700 and 0x1B00.
            if (GetBuffer[0] == 0xB0 && GetBuffer[4] != 1) //未初始化
            {
                // Only a failure of the first write for each byte aborts; the other two results
                // are not checked.
                for (int i = 0; i < 128; i++)
                {
                    if (!SetFeature(new byte[] { 0x0C, 0xDE, (byte)((4096 + 768 + i) % 256), (byte)((4096 + 768 + i) / 256), BraviRo.Properties.Resources.Default[768 + i], 0x00 }, DevicePath, 0x00000805))
                    {
                        return 0;
                    }

                    SetFeature(new byte[] { 0x0C, 0xDE, (byte)((5120 + 768 + i) % 256), (byte)((5120 + 768 + i) / 256), BraviRo.Properties.Resources.Default[768 + i], 0x00 }, DevicePath, 0x00000805);
                    SetFeature(new byte[] { 0x0C, 0xDE, (byte)((4096 + 2048 + 768 + i) % 256), (byte)((4096 + 2048 + 768 + i) / 256), BraviRo.Properties.Resources.Default[768 + i], 0x00 }, DevicePath, 0x00000805);


                }

                // The flag is set only after every byte is written, so a seeding that returns 0
                // part way is redone on the next read.
                SetFeature(new byte[] { 0x0C, 0xDE, 0xEC, 0x00, 0x01, 0x00 }, DevicePath, 0x00000805);

                // The address is sent low byte first, so 0xA0,0x14 is 0x14A0; Default2 fills
                // 0x14A0 and 0x14A2 to 0x14A4.
                SetFeature(new byte[] { 0x0C, 0xDE, 0xA0, 0x14, BraviRo.Properties.Resources.Default2[0xA0] }, DevicePath, 0x00000805);
                SetFeature(new byte[] { 0x0C, 0xDE, 0xA2, 0x14, BraviRo.Properties.Resources.Default2[0xA2] }, DevicePath, 0x00000805);
                SetFeature(new byte[] { 0x0C, 0xDE, 0xA3, 0x14, BraviRo.Properties.Resources.Default2[0xA3] }, DevicePath, 0x00000805);
                SetFeature(new byte[] { 0x0C, 0xDE, 0xA4, 0x14, BraviRo.Properties.Resources.Default2[0xA4] }, DevicePath, 0x00000805);


               



                // Default3 fills 0x18A2 to 0x18A4 first and 0x18A0 last.
                SetFeature(new byte[] { 0x0C, 0xDE, 0xA2, 0x18, BraviRo.Properties.Resources.Default3[0xA2] }, DevicePath, 0x00000805);
                SetFeature(new byte[] { 0x0C, 0xDE, 0xA3, 0x18, BraviRo.Properties.Resources.Default3[0xA3] }, DevicePath, 0x00000805);
                SetFeature(new byte[] { 0x0C, 0xDE, 0xA4, 0x18, BraviRo.Properties.Resources.Default3[0xA4], 0x00 }, DevicePath, 0x00000805);

                SetFeature(new byte[] { 0x0C, 0xDE, 0xA0, 0x18, BraviRo.Properties.Resources.Default3[0xA0] }, DevicePath, 0x00000805);


            }



            // Replaces the caller's array with the 0x404-byte reply to 0xC4 0x0C, pausing 150 ms
            // on each side.
            buffer = HIDSetFeature(new byte[] { 0x0C, 0xC4, 0x0C, (byte)nProfile, 0x00 }, DevicePath, DevicePath, 0x00000404, 0x05, 1, 0x00000404
                                    , 150);

            for (int i = 0; i < 128; i++)
            {
                // Address is 4096 + nProfile*1024 + 768 + i. For profile 1 and i 0 that is 5888 =
                // 0x1700, sent as 0x00 then 0x17.
                GetBuffer = HIDSetFeature(new byte[] { 0x0C, 0xDF, (byte)((4096 + nProfile * 1024 + 768 + i) % 256), (byte)((4096 + nProfile * 1024 + 768 + i) / 256), 0x00, 0x00 }, DevicePath, DevicePath, 0x00000404, 0x0C, 0, 0x00000404, 5);
                if (GetBuffer[0] != 0xB0)
                {
                    return 0;
                }
                // The offset of 4 matches the left shift below, so each byte ends at
                // buffer[768+i].
                buffer[768 + 4 + i] = GetBuffer[4];
            }
            HIDSetFeature(new byte[] { 0x0C, 0xC4, 0x0F, 0x00, 0x01, 0x00, 0x01 }, DevicePath, DevicePath, 0x00000404, 0x0C, 1, 0x00000404
                                      , 5);


            // Drops the 4 header bytes and zeroes the last four, leaving 0x400 data bytes plus
            // padding.
            for (int i = 0; i < buffer.Length - 4; i++)
            {
                buffer[i] = buffer[i + 4];
            }
            buffer[buffer.Length - 4] = 0x00;
            buffer[buffer.Length - 3] = 0x00;
            buffer[buffer.Length - 2] = 0x00;
            buffer[buffer.Length - 1] = 0x00;
            return 1;
        }

        /// <summary>
        /// Writes each of the first 896 bytes where getBuffer differs from Buffer, then copies that
        /// byte into Buffer so it mirrors the device. Both arrays need at least 896 bytes. It
        /// returns whether anything differed, and 0xC4 0x00 follows only when something changed and
        /// UIwrite is set.
        /// </summary>
        internal static bool WriteProfileData(string HIDDEVICE, int NowProfile, byte[] getBuffer, ref byte[] Buffer, bool UIwrite)
        {
            bool ProfileDataDiffrent = false;
            int WriteCounter = 0;
            if (getBuffer == null || Buffer == null)
                return false;
            for (int i = 0; i < 896; i++)
            {
                if (getBuffer[i] != Buffer[i])
                {
                    // Sent once, before the first differing byte; if nothing differs, no command
                    // is sent.
                    if (WriteCounter == 0)
                    {
                        HIDSetFeature(new byte[] { 0x0C, 0xC4, 0x0F, 0x00, 0x00, 0x00, 0x0F }, HIDDEVICE, HIDDEVICE, 0x00000404, 0x0C, 1, 0x00000404, 30);
                    }
                    WriteCounter++;
                    ProfileDataDiffrent = true;
                    // Address is NowProfile*1024 + 4096 + i; profile 2 and i 5 give 6149 = 0x1805,
                    // sent as 0x05 then 0x18.
                    SetFeature(new byte[] { 0x0C, 0xDE, (byte)((NowProfile * 1024 + 4096 + i) % 256), (byte)((NowProfile * 1024 + 4096 + i) / 256), getBuffer[i], 0x00, 0x00 }, HIDDEVICE, 0x00000805);
                    Buffer[i] = getBuffer[i];
                }
            }
            if (ProfileDataDiffrent && UIwrite)
            {
                SetFeature(new byte[] { 0x0C, 0xC4, 0x00, 0x00, 0x00, 0x00, 0x00 }, HIDDEVICE, 0x00000805);
            }
            return ProfileDataDiffrent;
        }

        //--
        public static bool commandToWriteMacroData(string HID, string MOUSE, byte nMacro, byte[] Data)
        {
            // Builds a 2053-byte report: 0x04, 0x00, the macro number, a checksum, then the first
            // 0x800 bytes of Data. Data must be at least that long.
            byte[] SFBuffer = new byte[2053];
            Byte CheckBit = 0;
            for (int i = 0; i < 0x800; i++)
            {
                SFBuffer[4 + i] = Data[i];
                // Byte addition wraps modulo 256. For example, a data sum of 0x1234 leaves 0x34,
                // and the checksum becomes 0xFF - 0x34 + 1 = 0xCC, so 0x34 + 0xCC wraps to 0.
                CheckBit += SFBuffer[4 + i];
            }
            // A sum of 0 keeps checksum 0, since the formula would give 0x100, which
            // Convert.ToByte rejects.
            if (Convert.ToInt16(CheckBit) != 0)
                CheckBit = Convert.ToByte(0xFF - CheckBit + 1);

            SFBuffer[0] = 0x04;
            SFBuffer[1] = 0x00;
            SFBuffer[2] = nMacro;
            SFBuffer[3] = Convert.ToByte(CheckBit);
            return SetFeature(SFBuffer, HID, 0x00000805);
        }

    }



}
