// Stands in for the mouse maker's device library (its device class), which cannot be had.
// Only the members MainWindow calls, each doing its work: on the mouse through the project's
// own HID feature reports (MainPage.Functions), on the registry and on processes.
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;
using BraviRo;
using Interop_IC;

namespace ICGM62_Revenger_V2
{
    /// <summary>
    /// The mouse as MainWindow drives it: the first mouse found by scaningConnectedDevices.
    /// </summary>
    public class GmDevice
    {
        // The key MainWindow.GetLinkProfileData reads and DlgProfileManager writes; a value per
        // profile and slot, e.g. "Dispatcher_id12cf0407_1_2".
        const string RegKey = @"Software\Cougar\UIX\IcGm61Dll";
        const string LinkValue = "Dispatcher_id12cf0407_";
        const string LaunchValue = "Launchpad_id12cf0407_";

        // Mouse memory: the bytes of profile n sit at 4096 + n * 1024 (WriteProfileData), byte
        // 0x0E holds 0x30 plus the current profile (getCurrentProfile), and byte 0xEC is 1 once
        // the memory is in this program's layout (ReadProfile).
        const int ProfileBytes = 896;
        const int AddrCurrentProfile = 0x0E;
        const int AddrEepromVersion = 0xEC;
        const byte EepromVersion = 1;

        string m_DevicePath = "";
        // What each profile of the mouse holds, as last read or written here; null until then.
        byte[][] m_Held = new byte[3][];
        IntPtr m_hRawDevice = IntPtr.Zero;
        // The 5-byte event processInfoReport hands out; allocated once, it lives with the window.
        readonly IntPtr m_Event = Marshal.AllocHGlobal(5);

        /// <summary>
        /// Lists the mice and takes the first for the commands; returns how many were found, or
        /// -1 for none. What was known of the profiles of an earlier mouse is dropped.
        /// </summary>
        public int scaningConnectedDevices()
        {
            ArrayList[] list = MainPage.HIDFunction.ListForHidDevice();
            m_Held = new byte[3][];
            if (list[1].Count == 0)
            {
                m_DevicePath = "";
                return -1;
            }
            m_DevicePath = list[1][0].ToString();
            return list[1].Count;
        }

        /// <summary>
        /// Switches the mouse's effects on for this program (the report MainWindow sends to show
        /// its LED); true when the mouse acknowledges.
        /// </summary>
        public bool activatingBraviRo()
        {
            return showEffects()[0] == 0xB0;
        }

        /// <summary>
        /// Has the window told of HID interfaces coming and going (WM_DEVICECHANGE).
        /// </summary>
        public void monitorDeviceConnectionStatus(IntPtr hWnd)
        {
            IcNative.DEV_BROADCAST_DEVICEINTERFACE filter = new IcNative.DEV_BROADCAST_DEVICEINTERFACE();
            filter.dbcc_size = Marshal.SizeOf(filter);
            filter.dbcc_devicetype = IcNative.DBT_DEVTYP_DEVICEINTERFACE;
            IcNative.HidD_GetHidGuid(out filter.dbcc_classguid);
            IcNative.RegisterDeviceNotification(hWnd, ref filter, IcNative.DEVICE_NOTIFY_WINDOW_HANDLE);
        }

        /// <summary>
        /// Registers the window for the input reports of the mouse's collection (WM_INPUT), also
        /// while the window is in the background.
        /// </summary>
        public void monitorInfoReport(IntPtr hWnd)
        {
            m_hRawDevice = IntPtr.Zero;
            uint count = 0;
            uint size = (uint)Marshal.SizeOf(typeof(IcNative.RAWINPUTDEVICELIST));
            IcNative.GetRawInputDeviceList(null, ref count, size);
            IcNative.RAWINPUTDEVICELIST[] devices = new IcNative.RAWINPUTDEVICELIST[count];
            if (count == 0 || IcNative.GetRawInputDeviceList(devices, ref count, size) == uint.MaxValue)
                return;

            foreach (IcNative.RAWINPUTDEVICELIST device in devices)
            {
                if (device.dwType != IcNative.RIM_TYPEHID || !String.Equals(getRawDeviceName(device.hDevice), m_DevicePath, StringComparison.OrdinalIgnoreCase))
                    continue;

                IcNative.RID_DEVICE_INFO_HID info = new IcNative.RID_DEVICE_INFO_HID();
                info.cbSize = (uint)Marshal.SizeOf(info);
                uint infoSize = info.cbSize;
                if (IcNative.GetRawInputDeviceInfo(device.hDevice, IcNative.RIDI_DEVICEINFO, ref info, ref infoSize) == uint.MaxValue)
                    return;

                IcNative.RAWINPUTDEVICE[] rid = new IcNative.RAWINPUTDEVICE[1];
                rid[0].usUsagePage = info.usUsagePage;
                rid[0].usUsage = info.usUsage;
                rid[0].dwFlags = IcNative.RIDEV_INPUTSINK;
                rid[0].hwndTarget = hWnd;
                if (IcNative.RegisterRawInputDevices(rid, 1, (uint)Marshal.SizeOf(typeof(IcNative.RAWINPUTDEVICE))))
                    m_hRawDevice = device.hDevice;
                return;
            }
        }

        /// <summary>
        /// Reads the input of one WM_INPUT (lParam; wParam tells foreground or background, both
        /// count). A report of the mouse holds its report ID, then the event code and its
        /// arguments; for a mode, DPI, calibration or DPI lock event (GM62.C_RPTCMD_*) this
        /// returns the 5-byte event, valid until the next call. Anything else gives IntPtr.Zero;
        /// a launcher button's report starts the program set up for that button.
        /// </summary>
        public IntPtr processInfoReport(int wParam, IntPtr lParam)
        {
            uint headerSize = (uint)Marshal.SizeOf(typeof(IcNative.RAWINPUTHEADER));
            uint size = 0;
            IcNative.GetRawInputData(lParam, IcNative.RID_INPUT, IntPtr.Zero, ref size, headerSize);
            if (m_hRawDevice == IntPtr.Zero || size < headerSize + 8)
                return IntPtr.Zero;

            IntPtr raw = Marshal.AllocHGlobal((int)size);
            try
            {
                if (IcNative.GetRawInputData(lParam, IcNative.RID_INPUT, raw, ref size, headerSize) == uint.MaxValue)
                    return IntPtr.Zero;

                IcNative.RAWINPUTHEADER header = (IcNative.RAWINPUTHEADER)Marshal.PtrToStructure(raw, typeof(IcNative.RAWINPUTHEADER));
                if (header.dwType != IcNative.RIM_TYPEHID || header.hDevice != m_hRawDevice)
                    return IntPtr.Zero;

                // RAWHID: the size of a report, their count, then the reports.
                int sizeHid = Marshal.ReadInt32(raw, (int)headerSize);
                int count = Marshal.ReadInt32(raw, (int)headerSize + 4);
                byte[] reports = new byte[sizeHid * count];
                Marshal.Copy(IntPtr.Add(raw, (int)headerSize + 8), reports, 0, reports.Length);

                for (int n = 0; n < count; n++)
                {
                    IntPtr ev = decodeReport(reports, n * sizeHid, sizeHid);
                    if (ev != IntPtr.Zero)
                        return ev;
                }
                return IntPtr.Zero;
            }
            finally
            {
                Marshal.FreeHGlobal(raw);
            }
        }

        /// <summary>
        /// Writes the first nBytes of buffer (a profile image, 896 bytes at most) into profile
        /// mode of the mouse. Only the bytes that differ from what the profile holds are sent;
        /// that is read from the mouse the first time. The name is not kept on the mouse.
        /// </summary>
        public bool writeProfile(int mode, byte[] buffer, int nBytes, string name)
        {
            if (m_DevicePath.Length == 0 || mode < 0 || mode >= 3 || buffer == null || buffer.Length < ProfileBytes)
                return false;

            if (m_Held[mode] == null)
            {
                byte[] held = null;
                if (MainPage.Functions.ReadProfile(m_DevicePath, mode, ref held, ProfileBytes, name) == 0)
                    return false;
                m_Held[mode] = held;
            }

            // Bytes past nBytes are left as the mouse holds them.
            byte[] image = (byte[])m_Held[mode].Clone();
            Array.Copy(buffer, image, Math.Min(nBytes, ProfileBytes));
            MainPage.Functions.WriteProfileData(m_DevicePath, mode, image, ref m_Held[mode], true);
            return true;
        }

        /// <summary>
        /// Has the mouse run its LED effects again from its memory.
        /// </summary>
        public void ledEffectReload()
        {
            showEffects();
        }

        /// <summary>
        /// Sets DPI level 0-3 in the mouse's current profile, which applies it at once: byte
        /// GM62.C_POS_DPI of the profile holds 0x30 plus the level. The level lives in the profile,
        /// so it is kept whatever bStore says.
        /// </summary>
        public void setCurrentDPI(int level, bool bStore)
        {
            int mode = getCurrentProfile();
            if (mode < 0)
                return;

            byte value = (byte)(GM62.C_BMP_DPI4LEVELs | level);
            // The two images differ in that byte only, so only it is sent.
            byte[] image = new byte[ProfileBytes];
            byte[] held = new byte[ProfileBytes];
            image[GM62.C_POS_DPI] = value;
            held[GM62.C_POS_DPI] = (byte)~value;
            MainPage.Functions.WriteProfileData(m_DevicePath, mode, image, ref held, true);

            if (m_Held[mode] != null)
                m_Held[mode][GM62.C_POS_DPI] = value;
        }

        /// <summary>
        /// The profile (0-2) the mouse is in, or -1 without a mouse.
        /// </summary>
        public int getCurrentProfile()
        {
            if (m_DevicePath.Length == 0)
                return -1;
            return MainPage.Functions.getCurrentProfile(m_DevicePath);
        }

        /// <summary>
        /// Switches the mouse to profile mode; with bStore it is also written as the mouse's
        /// current profile in its memory, which it starts with.
        /// </summary>
        public void setCurrentProfile(int mode, bool bStore)
        {
            if (m_DevicePath.Length == 0 || mode < 0 || mode >= 3)
                return;
            MainPage.Functions.setCurrentProfile(m_DevicePath, mode);
            if (bStore)
                writeFlashByte(AddrCurrentProfile, 0x30 | mode);
        }

        /// <summary>
        /// Links a program to profile mode in slot 0-2: MainWindow switches to that profile while
        /// the program is in the foreground. A null path clears the slot.
        /// </summary>
        public void setupProfileLink(int mode, int slot, string path)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegKey))
            {
                key.SetValue(LinkValue + mode + "_" + slot, path ?? "");
            }
        }

        /// <summary>
        /// Sets the program a launcher button starts in profile mode (see processInfoReport).
        /// </summary>
        public void setupLaunchpad(int mode, int buttonIndex, string path)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegKey))
            {
                key.SetValue(LaunchValue + mode + "_" + buttonIndex, path ?? "");
            }
        }

        /// <summary>
        /// Firmware version the mouse reports (byte 3 of its reply to the version query), or -1.
        /// </summary>
        public int getFirmwareVersion()
        {
            byte[] reply = MainPage.Functions.HIDSetFeature(new byte[] { 0x0C, 0xC4, 0x08, 0x00, 0x00 }, m_DevicePath, m_DevicePath, 0x805, 0x0C, 1, 0x805, 200);
            if (reply[0] != 0xB0)
                return -1;
            return reply[3];
        }

        /// <summary>
        /// True when the mouse memory is in the layout this program writes (byte 0xEC is 1).
        /// </summary>
        public bool isEepromVersionCorrect()
        {
            // Memory is read with the mouse's effects stopped, as ReadProfile does.
            MainPage.Functions.HIDSetFeature(new byte[] { 0x0C, 0xC4, 0x0F, 0x00, 0x01, 0x00, 0x00 }, m_DevicePath, m_DevicePath, 0x404, 0x0C, 1, 0x404, 5);
            byte[] reply = MainPage.Functions.HIDSetFeature(new byte[] { 0x0C, 0xDF, (byte)(AddrEepromVersion % 256), (byte)(AddrEepromVersion / 256), 0x00, 0x00 }, m_DevicePath, m_DevicePath, 0x404, 0x0C, 1, 0x404, 5);
            showEffects();
            return reply[0] == 0xB0 && reply[4] == EepromVersion;
        }

        /// <summary>
        /// Writes one byte of the mouse memory at addr.
        /// </summary>
        public void writeFlashByte(int addr, int value)
        {
            MainPage.Functions.SetFeature(new byte[] { 0x0C, 0xDE, (byte)(addr % 256), (byte)(addr / 256), (byte)value, 0x00 }, m_DevicePath, 0x805);
        }

        /// <summary>
        /// Starts file, with args when not null; false when it cannot be started.
        /// </summary>
        public bool executeProcess(string file, string args)
        {
            try
            {
                if (args != null)
                    Process.Start(file, args);
                else
                    Process.Start(file);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Ends every process of that program, given by file name ("name.exe").
        /// </summary>
        public void killProcessByName(string name)
        {
            foreach (Process process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(name)))
            {
                try
                {
                    process.Kill();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The report that switches the mouse's effects and LED on; returns its reply.
        /// </summary>
        byte[] showEffects()
        {
            return MainPage.Functions.HIDSetFeature(new byte[] { 0x0C, 0xC4, 0x0F, 0x00, 0x01, 0x00, 0x01 }, m_DevicePath, m_DevicePath, 0x404, 0x0C, 1, 0x404, 5);
        }

        /// <summary>
        /// One input report from start: report ID, event code, arguments.
        /// </summary>
        IntPtr decodeReport(byte[] reports, int start, int length)
        {
            if (length < 2)
                return IntPtr.Zero;

            switch (reports[start + 1])
            {
                case GM62.C_RPTCMD_PFSW:
                case GM62.C_RPTCMD_DPISW:
                case GM62.C_RPTCMD_CALI:
                case GM62.C_RPTCMD_LOCKDPI:
                    byte[] ev = new byte[5];
                    Array.Copy(reports, start + 1, ev, 0, Math.Min(5, length - 1));
                    Marshal.Copy(ev, 0, m_Event, 5);
                    return m_Event;
                case GM62.C_CODE_LAUNCH:
                    // The argument is the button; its program is the one set for the mouse's
                    // current profile.
                    if (length > 2)
                        launch(getCurrentProfile(), reports[start + 2]);
                    break;
            }
            return IntPtr.Zero;
        }

        void launch(int mode, int buttonIndex)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegKey))
            {
                object path = key == null ? null : key.GetValue(LaunchValue + mode + "_" + buttonIndex);
                if (path != null && path.ToString().Length > 0)
                    executeProcess(path.ToString(), null);
            }
        }

        static string getRawDeviceName(IntPtr hDevice)
        {
            uint size = 0;
            IcNative.GetRawInputDeviceInfo(hDevice, IcNative.RIDI_DEVICENAME, null, ref size);
            StringBuilder name = new StringBuilder((int)size + 1);
            if (IcNative.GetRawInputDeviceInfo(hDevice, IcNative.RIDI_DEVICENAME, name, ref size) == uint.MaxValue)
                return null;
            return name.ToString();
        }
    }
}
