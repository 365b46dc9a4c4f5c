/*
 * Manages the connection to a HID device and its stored profiles from a WPF window.
 * IsDeviceConnected lists HID devices, takes the first path in the second list and then does one
 * of three things: stops the timers and shows a warning, runs a firmware upgrade, or loads
 * settings and starts the timers. LoadConfigurationFromDevice reads three profiles from the device
 * once into cached arrays and copies the chosen one into the working buffer.
 * WriteConfigurationToDevice and WritebackConfigurationToDeviceAndFile send a modified buffer back
 * to the device and then save it to a file. Macro helpers read the checked radio button in the
 * macro list.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Threading;
using System.Diagnostics;

namespace BraviRo {
    public partial class MainWindow : Window {
        /// <summary>
        /// Refreshed on each IsDeviceConnected call; only index 1 is read here, where its count
        /// decides the connection state and its first item becomes DevicePath.
        /// </summary>
        internal static System.Collections.ArrayList[] DeviceList;
        public FrameworkElement m_draggedSource = null;
        DlgCalibration m_DlgCali;
        ICGM62_Revenger_V2.GmDevice IcGM = new ICGM62_Revenger_V2.GmDevice();
        /// <summary>
        /// Marked volatile so each read fetches the latest written value instead of one cached by a
        /// thread.
        /// </summary>
        private volatile int gs_cpiValue;
        /// <summary>
        /// When true, IsDeviceConnected returns false at once, without listing devices or touching
        /// any timer.
        /// </summary>
        public bool bIsLockDevice { get; set; }

        private System.Threading.Thread Link;
        private System.Windows.Threading.DispatcherTimer m_SystemTick;
        private System.Windows.Threading.DispatcherTimer ListDevice;
        private MacroMemory m_MacroMemory;
        public static IntPtr m_hWnd;
        public int m_nConnected;
        public int m_nConnectedBefore;
        private bool CloseFWWindowFlag;
        private bool FWUpdateDone;
        private System.Diagnostics.Process[] allProcesses;
        private static System.Threading.Mutex m_Mutex;

        /// <summary>
        /// Returns false when locked, when no device is listed, or when a required upgrade fails.
        /// Returns true after a successful upgrade or after a normal setup. With zero devices it
        /// clears DevicePath, stops both tick timers, shows the warning and restarts ListDevice so
        /// that device listing starts again.
        /// </summary>
        internal bool IsDeviceConnected() {
            if (bIsLockDevice) {
                return false;
            }

            DeviceList = MainPage.HIDFunction.ListForHidDevice();
            if (DeviceList[1].Count > 0) {
                DevicePath = DeviceList[1][0].ToString();

                // disable DSP functions, do not ack it
                MainPage.Functions.HIDSetFeature(new byte[] { 0x0C, 0xC4, 0x0F, 0x00, 0x01, 0x00, 0x00 }, DevicePath, DevicePath, 0x404, 0x0C, 1, 0x404, 5);
            }
            // Runs whether or not the list was empty, before the count is checked.
            IcGM.scaningConnectedDevices();
            m_nConnected = DeviceList[1].Count;
            if (m_nConnected <= 0) {
                DevicePath = "";
                m_SystemTick.Stop();
                LinkToProgram.Stop();
                NoDeviceConnected();
                ListDevice.Start();
                return false;
            }

            // All owned windows are closed before UpgradingFirmware runs. OLDDevice is cleared
            // whatever the result, and the profile load and timer starts below are skipped in both
            // cases.
            if (MainPage.Functions.isNewerFirmwareVersionExist(DevicePath)) {
                System.Windows.WindowCollection ownedWindow = this.OwnedWindows;
                for (int index = 0; ownedWindow.Count > index; ++index)
                    ownedWindow[index].Close();

                if (!UpgradingFirmware()) {
                    OLDDevice = "";
                    return false;
                }

                OLDDevice = "";
                return true;
            }

            // Settings are loaded before m_SystemTick, the tray icon and LinkToProgram are
            // started.
            loadProfileAndSettings(-1, true);

            m_SystemTick.Start();
            NotifyIconObject.Show(true);

            IcGM.monitorInfoReport(m_hWnd);
            LinkToProgram.Start();

            return true;
        }
        public void DeviceConnected() {
            // IsDeviceConnected always runs because it comes first in the &&. The current dialog
            // is hidden only on success and only when it is a window other than this one.
            if (IsDeviceConnected() && m_CurrentDiloag != null && m_CurrentDiloag != this) {
                m_CurrentDiloag.Hide();
            }
        }

        /// <summary>
        /// Sends the window to the tray, then returns whatever ShowWarningDialog returns for
        /// translated message 41.
        /// </summary>
        public bool NoDeviceConnected()
        {

            ShowInSystemTray();

            string strMessage = language.getTranslatedMsg(41);

      

            return ShowWarningDialog(strMessage, true, false);
        }

        /// <summary>
        /// Each of the three profile caches is filled only while it is null, by reading device slot
        /// 0, 1 or 2 through the shared scratch array ProfileTempData. If a read returns 0 or less,
        /// that cache is set back to null and the method returns without changing the working
        /// buffer, so the next call tries that slot again. Caches that are already filled are never
        /// read again.
        /// </summary>
        public void LoadConfigurationFromDevice(int nProfile, bool bInform = true)
        {
            if (Memory.Profile1TempData == null)
            {
                // The cache takes the current working-buffer length, and the copy loop copies that
                // many bytes out of ProfileTempData.
                Memory.Profile1TempData = new byte[m_Memory.Buffer.Length];

                if (MainPage.Functions.ReadProfile(DevicePath, 0, ref Memory.ProfileTempData, 896, null) > 0)
                {
                    for (int i = 0; Memory.Profile1TempData.Length > i; i++)
                    {
                        Memory.Profile1TempData[i] = Memory.ProfileTempData[i];
                    }
                }
                else
                {
                    Memory.Profile1TempData = null;
                    return;
                }
            }

            if (Memory.Profile2TempData == null)
            {
                Memory.Profile2TempData = new byte[m_Memory.Buffer.Length];

                if (MainPage.Functions.ReadProfile(DevicePath, 1, ref Memory.ProfileTempData, 896, null) > 0)
                {
                    for (int i = 0; Memory.Profile2TempData.Length > i; i++)
                    {
                        Memory.Profile2TempData[i] = Memory.ProfileTempData[i];
                    }
                }
                else
                {
                    Memory.Profile2TempData = null;
                    return;
                }
            }

            if (Memory.Profile3TempData == null)
            {
                Memory.Profile3TempData = new byte[m_Memory.Buffer.Length];

                if (MainPage.Functions.ReadProfile(DevicePath, 2, ref Memory.ProfileTempData, 896, null) > 0)
                {
                    for (int i = 0; Memory.Profile3TempData.Length > i; i++)
                    {
                        Memory.Profile3TempData[i] = Memory.ProfileTempData[i];
                    }
                }
                else
                {
                    Memory.Profile3TempData = null;
                    return;
                }
            }



            // Example: nProfile 1 makes Buffer and ProfileTempData two new copies of
            // Profile2TempData, so later edits leave the cache unchanged. Values outside 0 to 2,
            // such as -1, copy nothing, but Mode is still set and the UI is still refreshed.
            switch (nProfile)
            {
                case 0:
                    {
                        m_Memory.Buffer = new byte[Memory.Profile1TempData.Length];
                        Memory.ProfileTempData = new byte[Memory.Profile1TempData.Length];
                        for (int i = 0; Memory.ProfileTempData.Length > i; ++i)
                        {
                            Memory.ProfileTempData[i] = Memory.Profile1TempData[i];
                            m_Memory.Buffer[i] = Memory.Profile1TempData[i];
                        }

                        break;
                    }


                case 1:
                    {
                        m_Memory.Buffer = new byte[Memory.Profile2TempData.Length];
                        Memory.ProfileTempData = new byte[Memory.Profile2TempData.Length];
                        for (int i = 0; Memory.ProfileTempData.Length > i; ++i)
                        {
                            Memory.ProfileTempData[i] = Memory.Profile2TempData[i];
                            m_Memory.Buffer[i] = Memory.Profile2TempData[i];
                        }

                        break;
                    }

                case 2:
                    {
                        m_Memory.Buffer = new byte[Memory.Profile3TempData.Length];
                        Memory.ProfileTempData = new byte[Memory.Profile3TempData.Length];
                        for (int i = 0; Memory.ProfileTempData.Length > i; ++i)
                        {
                            Memory.ProfileTempData[i] = Memory.Profile3TempData[i];
                            m_Memory.Buffer[i] = Memory.Profile3TempData[i];
                        }

                        break;
                    }
            }

            m_Memory.DoubleBuffering();

            m_Memory.Mode = nProfile;
            // With bInform false, the shown profile changes without telling the device which
            // profile is current.
            if (bInform) MainPage.Functions.setCurrentProfile(DevicePath, nProfile);

            updateUIStatus();
            // The blank-profile check runs after the UI update, so a profile of all 0xFF is shown
            // first and then reset.
            CheckAndRecoverProfileFromMemoryFailure();
        }

        /// <summary>
        /// Treats the profile as blank when the first 32 bytes read through the indexer all equal
        /// 0xFF. In that case it calls ResetToDefault and returns true. The first byte that differs
        /// returns false.
        /// </summary>
        private bool CheckAndRecoverProfileFromMemoryFailure()
        {
            for (int i = 0; i < 32; ++i)
            {
                if (m_Memory[i] != 0xFF) //prevent memory allocation fail
                {
                    return false;
                }
            }
            ResetToDefault();
            return true;
        }
        /// <summary>
        /// Mode must be 0, 1 or 2, otherwise nothing is written. An unmodified buffer returns true
        /// without contacting the device. A failed write returns false and leaves IsModified set.
        /// </summary>
        public bool WriteConfigurationToDevice(bool bDiscardModifiedValue = true)
        {
            if ((m_Memory.Mode < 0) || (m_Memory.Mode >= 3))
            {
                return false;
            }


            if ( m_Memory.IsModified )
            {
                // Writes 896 bytes from getBuffer into the device slot given by Mode.
                if ( IcGM.writeProfile( m_Memory.Mode, m_Memory.getBuffer, 896, null))
                {
                    // With the default true, the flag is cleared after a successful write; false
                    // keeps the buffer marked as modified.
                    m_Memory.IsModified = !bDiscardModifiedValue;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Mode indexes ProfileNameByMode only after WriteConfigurationToDevice has returned true,
        /// which requires Mode to be 0 to 2. The validity flag from saveProfile is discarded.
        /// </summary>
        public bool WritebackConfigurationToDeviceAndFile( bool bDiscardModifiedValue = true )
        {
            bool bIsValid;
            // The && short-circuits, so the file is saved only after the device write succeeds.
            return WriteConfigurationToDevice(bDiscardModifiedValue) && saveProfile( Project.ProfileNameByMode[m_Memory.Mode], ref m_Memory.Profile, out bIsValid );
        }

        /// <summary>
        /// Scans the children from last to first and returns the index of the first checked one it
        /// finds, or -1 when none is checked. A child that is not a RadioButton makes the as-cast
        /// null, so reading IsChecked throws, and the catch also returns -1.
        /// </summary>
        public int getCurrentSelectedMacro()
        {
            try
            {
                for (int i = MACROLIST.Children.Count - 1; i >= 0; --i)
                {
                    if (((MACROLIST.Children[i]) as System.Windows.Controls.RadioButton).IsChecked == true)
                    {
                        return i;
                    }
                }
                return -1;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns the Content text of child i. It returns null for an index out of range, such as
        /// the -1 from getCurrentSelectedMacro, for a child that is not a RadioButton, or for null
        /// Content.
        /// </summary>
        public string getSelectedMacroName(int i)
        {
            try
            {
                if (0 <= i && i < MACROLIST.Children.Count)
                {
                    return ((MACROLIST.Children[i]) as System.Windows.Controls.RadioButton).Content.ToString();
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Combines both helpers, so no checked macro yields null.
        /// </summary>
        public string strCurrentMacroName
        {
            get
            {
                try
                {
                    return getSelectedMacroName(getCurrentSelectedMacro());
                }
                catch (Exception)
                {
                }
                return null;
            }
        }

        /// <summary>
        /// The four list buttons follow the enabled state of the group list. Edit and export are
        /// only switched off here; when the list is enabled, their state is left as it was.
        /// </summary>
        public void enableMacroUI()
        {
            MCBTN_NEWM.IsEnabled = MACROGRPLIST.IsEnabled;
            MCBTN_IMPORT.IsEnabled = MACROGRPLIST.IsEnabled;
            MCBTN_DELETE.IsEnabled = MACROGRPLIST.IsEnabled;
            MCBTN_COPY.IsEnabled = MACROGRPLIST.IsEnabled;
            if ( false == MACROGRPLIST.IsEnabled )
            {
                MCBTN_EDIT.IsEnabled = false;
                MCBTN_EXPORT.IsEnabled = false;
            }
        }

        private int g_PixelsStride;
        private byte[] ColorPickerPixels;

        public int m_nLEDDpi;
        public LedColorSequnce LedDpi1SequnceR;
        public LedColorSequnce LedDpi2SequnceR;
        public LedColorSequnce LedDpi3SequnceR;
        public LedColorSequnce LedDpi4SequnceR;
        public LedColorSequnce LedLogoSequnceR;

        public LedColorSequnce LedDpi1SequnceB;
        public LedColorSequnce LedDpi2SequnceB;
        public LedColorSequnce LedDpi3SequnceB;
        public LedColorSequnce LedDpi4SequnceB;
        public LedColorSequnce LedLogoSequnceB;

        private Style m_DisableStyle;
        private Style m_EnableStyle;

        System.Windows.Media.Color C;

        #region GetIcon Function

        //GetIcon function
        [DllImport("shell32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        /// <summary>
        /// SHGFI_ICON asks SHGetFileInfo to put an icon handle into SHFILEINFO. It is combined by
        /// OR with SHGFI_LARGEICON or SHGFI_SMALLICON.
        /// </summary>
        public const uint SHGFI_ICON = 0x100;
        public const uint SHGFI_LARGEICON = 0x0; // 'Large icon
        public const uint SHGFI_SMALLICON = 0x1; // 'Small icon

        #endregion

        #region Window Function Such As Close, Min, Drag

        /// <summary>
        /// Releases a GDI object handle, which garbage collection does not free.
        /// </summary>
        [DllImport("gdi32.dll", SetLastError = true)]
        private static extern bool DeleteObject(IntPtr hObject);

        //font
        [DllImport("gdi32", EntryPoint = "AddFontResource")]
        public static extern int AddFontResourceA(string lpFileName);
        /// <summary>
        /// EntryPoint binds these C# names to gdi32 exports. Under the default ANSI charset, the
        /// runtime resolves for example AddFontResource to AddFontResourceA.
        /// </summary>
        [DllImport("gdi32", EntryPoint = "RemoveFontResource")]
        public static extern int RemoveFontResourceA(string lpFileName);

        //Check Internet Connected
        [DllImport("wininet.dll")]
        public static extern bool InternetGetConnectedState(out int conState, int reder);

        // ProcessID
        [DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, ExactSpelling = true)]
        private static extern System.IntPtr GetForegroundWindow();
        /// <summary>
        /// Gives the id of the process that owns a window. Paired with GetForegroundWindow, it
        /// identifies the process of the active window.
        /// </summary>
        [DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        private static extern int GetWindowThreadProcessId(IntPtr handle, out int processId);

        //Find hWnd
        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);   
        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
        /// <summary>
        /// These are ShowWindow nCmdShow codes: 9 restores a minimized window, and 1 shows it in
        /// its normal state.
        /// </summary>
        private const int SW_RESTORE = 9;
        private const int SW_SHOWNORMAL = 1;



        /// <summary>
        /// SendMessage waits until the target window has processed the message, while PostMessage
        /// only queues it and returns.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern long SendMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);
        [DllImport("user32.dll")]
        public static extern long PostMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);

        #endregion

        #region Color Picker (frome topmost window)

        //Color picker custom function
        [DllImport("gdi32.dll")]
        internal static extern uint GetPixel(IntPtr hdc, int nXPos, int nYPos);
        /// <summary>
        /// Device contexts from GetWindowDC, GetDC or GetDCEx must each be returned with ReleaseDC.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern IntPtr GetWindowDC(IntPtr hWnd);
        [DllImport("gdi32.dll")]
        public static extern bool DPtoLP(IntPtr hdc,
                                         [System.Runtime.InteropServices.In]
                                [System.Runtime.InteropServices.Out]
                                 System.Windows.Point[] lpPoints,
                                int nCount);
        [DllImport("user32")]
        internal static extern IntPtr GetDC(IntPtr hWnd);
        [DllImport("user32.dll")]
        public static extern IntPtr GetDCEx(IntPtr hWnd, IntPtr hrgnClip, DeviceContextValues flags);

        [DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        private static extern IntPtr GetDesktopWindow();

        [DllImport("user32", CharSet=System.Runtime.InteropServices.CharSet.Auto)]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(ref System.Windows.Point lpPoint);

        /// <summary>
        /// dwRop is the raster-operation code that decides how source pixels combine with the
        /// destination.
        /// </summary>
        [DllImport("gdi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, ExactSpelling = true, SetLastError = true)]
        public static extern int BitBlt(IntPtr hDC, int x, int y, int nWidth, int nHeight, IntPtr hSrcDC, int xSrc, int ySrc, Int32 dwRop);

        #endregion
    }
}//namespace BraviRo
