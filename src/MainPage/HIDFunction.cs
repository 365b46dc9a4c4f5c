using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace MainPage
{
    /// <summary>
    /// Finds the mouse among the HID devices.
    /// </summary>
    internal static class HIDFunction
    {
        // Vendor and product id of the mouse (the ids in its registry value names).
        const ushort MouseVID = 0x12CF;
        const ushort MousePID = 0x0407;
        // Length of the largest feature report Functions sends (report 0x04, a macro); only the
        // collection that carries the feature reports has it.
        const ushort FeatureLength = 0x805;

        /// <summary>
        /// Handle of the first path in [1] of the last listing, kept open for GetMName and
        /// GetPName; IntPtr.Zero while no mouse is listed.
        /// </summary>
        internal static IntPtr OpenHIDHandle = IntPtr.Zero;

        /// <summary>
        /// Lists the HID interfaces of the mouse: [0] every path with its vendor and product id,
        /// [1] those of them that take the feature reports.
        /// </summary>
        internal static ArrayList[] ListForHidDevice()
        {
            ArrayList[] DeviceList = new ArrayList[] { new ArrayList(), new ArrayList() };
            IntPtr FoundHandle = IntPtr.Zero;

            Guid HidGuid;
            NativeMethods.HidD_GetHidGuid(out HidGuid);
            IntPtr DeviceInfoSet = NativeMethods.SetupDiGetClassDevs(ref HidGuid, IntPtr.Zero, IntPtr.Zero, NativeMethods.DIGCF_PRESENT | NativeMethods.DIGCF_DEVICEINTERFACE);
            if (DeviceInfoSet != NativeMethods.INVALID_HANDLE_VALUE)
            {
                NativeMethods.SP_DEVICE_INTERFACE_DATA InterfaceData = new NativeMethods.SP_DEVICE_INTERFACE_DATA();
                InterfaceData.cbSize = Marshal.SizeOf(InterfaceData);
                for (uint index = 0; NativeMethods.SetupDiEnumDeviceInterfaces(DeviceInfoSet, IntPtr.Zero, ref HidGuid, index, ref InterfaceData); index++)
                {
                    string Path = GetDevicePath(DeviceInfoSet, ref InterfaceData);
                    if (Path == null)
                        continue;

                    IntPtr Handle = NativeMethods.CreateFile(Path, 0, 3, IntPtr.Zero, NativeMethods.OPEN_EXISTING, 0, IntPtr.Zero);
                    if (Handle == NativeMethods.INVALID_HANDLE_VALUE)
                        continue;

                    Define.CompareDevice = new NativeMethods.HIDD_ATTRIBUTES();
                    Define.CompareDevice.Size = Marshal.SizeOf(Define.CompareDevice);
                    if (NativeMethods.HidD_GetAttributes(Handle, ref Define.CompareDevice)
                        && Define.CompareDevice.VendorID == MouseVID && Define.CompareDevice.ProductID == MousePID)
                    {
                        DeviceList[0].Add(Path);
                        if (GetFeatureLength(Handle) >= FeatureLength)
                        {
                            DeviceList[1].Add(Path);
                            if (FoundHandle == IntPtr.Zero)
                            {
                                // Kept open for GetMName and GetPName.
                                FoundHandle = Handle;
                                continue;
                            }
                        }
                    }
                    NativeMethods.CloseHandle(Handle);
                }
                NativeMethods.SetupDiDestroyDeviceInfoList(DeviceInfoSet);
            }

            if (OpenHIDHandle != IntPtr.Zero)
                NativeMethods.CloseHandle(OpenHIDHandle);
            OpenHIDHandle = FoundHandle;
            return DeviceList;
        }

        /// <summary>
        /// Device path of one interface, or null.
        /// </summary>
        static string GetDevicePath(IntPtr DeviceInfoSet, ref NativeMethods.SP_DEVICE_INTERFACE_DATA InterfaceData)
        {
            uint RequiredSize;
            NativeMethods.SetupDiGetDeviceInterfaceDetail(DeviceInfoSet, ref InterfaceData, IntPtr.Zero, 0, out RequiredSize, IntPtr.Zero);
            if (RequiredSize == 0)
                return null;

            IntPtr Detail = Marshal.AllocHGlobal((int)RequiredSize);
            try
            {
                // cbSize of SP_DEVICE_INTERFACE_DETAIL_DATA_W: 8 on 64-bit, 6 on 32-bit; the path
                // follows the 4-byte cbSize.
                Marshal.WriteInt32(Detail, IntPtr.Size == 8 ? 8 : 6);
                if (!NativeMethods.SetupDiGetDeviceInterfaceDetail(DeviceInfoSet, ref InterfaceData, Detail, RequiredSize, out RequiredSize, IntPtr.Zero))
                    return null;
                return Marshal.PtrToStringUni(new IntPtr(Detail.ToInt64() + 4));
            }
            finally
            {
                Marshal.FreeHGlobal(Detail);
            }
        }

        /// <summary>
        /// FeatureReportByteLength of the collection, 0 when it cannot be read.
        /// </summary>
        static ushort GetFeatureLength(IntPtr Handle)
        {
            IntPtr PreparsedData;
            if (!NativeMethods.HidD_GetPreparsedData(Handle, out PreparsedData))
                return 0;
            NativeMethods.HIDP_CAPS Caps;
            int Status = NativeMethods.HidP_GetCaps(PreparsedData, out Caps);
            NativeMethods.HidD_FreePreparsedData(PreparsedData);
            if (Status != NativeMethods.HIDP_STATUS_SUCCESS)
                return 0;
            return Caps.FeatureReportByteLength;
        }
    }
}
