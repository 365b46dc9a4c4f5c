/*
 * Holds constants and mutable static settings shared by the program. These are executable and
 * mutex names, web addresses, status messages, device state, pacing values, and enums for message
 * ids and button slots. The non-const fields can be reassigned from any class, and the change is
 * seen everywhere at once.
 */
using System;

namespace MainPage
{
    internal static class Define
    {

        /// <summary>
        /// 檢查軟體更新用的變數
        /// </summary>
        internal static bool FirmwareUpdateFlag = false;
        

        internal const string appOSD = "IrisJPOSD.exe";

        internal const string appSTATISTIC = "Sample Stats Plus.exe";
        internal const string mutexSTATISTIC = "Sample Stats Plus";

        internal const string webHelp = "http://www.vendor.example/";
        /// <summary>
        /// The help and home addresses are currently the same.
        /// </summary>
        internal const string webHome = "http://www.vendor.example/";

        //保存寫入flash 的 device path
        internal static string MouseDevice = "";
        
        internal static double Opacity = 0.6;
        internal static int ListDelay = 3;

        private static byte[] Pstr = new byte[127];

        internal static NativeMethods.HIDD_ATTRIBUTES CompareDevice = new NativeMethods.HIDD_ATTRIBUTES();
        internal static System.IntPtr GetDLLProHandle = System.IntPtr.Zero;
        internal static System.IntPtr DLLHandle = System.IntPtr.Zero;




        //1.12 測試IC delay
        internal static int CommandDelay = 1;

        internal static bool PlugDevice = false;

        /// <summary>
        /// The status texts are static fields rather than const, so they can be replaced at run
        /// time.
        /// </summary>
        internal static String DeviceError = "DeviceError!!";
        internal static String NoDevice = "Device Can not Ready!!please wait!!";
        internal static String MutiDevice = "Muti Device!!Please remove other Device.";
        internal static String connect = "Device connect!!";
        internal static String Restoring = "Restoring。。。";
        internal static String RestoreSuccess = "Restore Success!!";
        internal static String BootLoader = "Device is into Boot Loader Mode!!";
        internal static String SelectMouse = "Selected the SAMPLE MOUSE II";
        internal static String SelectMouseII = "Selected the SAMPLE MOUSE";
        internal static String remove = "Device was removed!!";
        internal static string notsupport = "Device do not support!!";
        internal static string autoplug = "Device will auto plug,please wait!!";
        internal static string Replug = "Please plug and re updated mouse firmware!! ";
        internal static String needupdate = "Device need update firmware!!";
        internal static String notneedupdate = "Device not need update firmware!!";
        internal static string Updating = "Firmware updating,do not operate your computer!!";

        /// <summary>
        /// Also the fallback that Functions.GetMName and GetPName return when the device gives no
        /// usable string.
        /// </summary>
        internal static String BasicMouse = "Mouse Bootloader";

        //燒錄
        internal static string burning = "Restoring to default...";
        internal static string burnOK = "Restore sucesses!!";
        internal static string burnfail = "Restore fail,please reset to default!!";
        internal static string needreset = "Device need set to default!!";
        //Firmware Update
        internal static string updatefail = "Firmware update fail,please plug and re updated mouse firmware!!";
        internal static string updatesuccese = "Firmware update success!!,please plug mouse!!";

        /// <summary>
        /// Message ids of the key group names, in the same table as Languages.getTranslatedMsg.
        /// </summary>
        internal enum LanguageID
        {
            /// <summary>
            /// The ids run 140 to 146 in declaration order, each member one above the last; for
            /// example, KeyAssignment_KeyGroup_Media is 143.
            /// </summary>
            KeyAssignment_KeyGroup_Mouse = 140,
            KeyAssignment_KeyGroup_System,
            KeyAssignment_KeyGroup_Functions,
            KeyAssignment_KeyGroup_Media,
            KeyAssignment_KeyGroup_Launcher,
            KeyAssignment_KeyGroup_DPIControl,
            KeyAssignment_KeyGroup_MacroGroup
        }

        /// <summary>
        /// Button indices 0 to 11 of getDeviceButtonMemoryOffset(int).
        /// </summary>
        internal enum ButtonOrder
        {
            /// <summary>
            /// Max is a count, not a button.
            /// </summary>
            Max = 12
        }

        /// <summary>
        /// First byte of a button slot (GM62.C_CODE_*).
        /// </summary>
        internal enum KeyFunctionType
        {
            Macro = 0x06
        }
    }
}
