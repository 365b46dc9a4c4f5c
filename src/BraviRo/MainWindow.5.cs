/*
 * Configures a HID device from a WPF main window. The window keeps a single instance running,
 * watches window messages and foreground programs, and switches among three profiles (0 to 2).
 * StartWindow_Loaded wires settings, lists, bindings, event handlers and a message hook, then
 * probes the device. WndProc then turns device, tray and helper messages into profile switches,
 * dialogs or exit. Profile changes funnel through SwitchProfile and loadProfileAndSettings, which
 * write back the current state before loading the target and detach the profile list's selection
 * handler so a programmatic selection does not reload. A two-second timer polls the foreground
 * process on a worker thread, matches it against registry links, and lets the next tick apply the
 * linked profile.
 */
using MainPage;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Win32;

namespace BraviRo
{ 
    #region MainWindow
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Extracts every item of zipPath into folderPath through the Shell.Application COM object,
        /// creating the folder if needed, and returns once the files are written. Returns false
        /// when the zip is missing or any step throws.
        /// </summary>
        public static bool UnZip(string zipPath, string folderPath)
        {
            // Starts true and is only cleared by the catch, so any throw from the Shell calls, the
            // COM casts or the zip reading yields false.
            bool bRet = true;

            try
            {
                if (File.Exists(zipPath) == false)
                    return (false);

                // Created up front because NameSpace on a folder path that does not exist gives no
                // folder object to copy into.
                if (!Directory.Exists(folderPath))
                    Directory.CreateDirectory(folderPath);

                // Late-bound COM: the Shell object is reached through its ProgID and InvokeMember
                // rather than a compiled reference.
                Type objShellType = Type.GetTypeFromProgID("Shell.Application");
                Object objShell = Activator.CreateInstance(objShellType);
                // Options value passed as the second argument of CopyHere below.
                Object[] vCpoy = new Object[] { 20 };

                Object[] vFrom = new Object[] { (object)zipPath };
                // Opening the zip path as a Shell namespace yields a folder whose Items are the
                // archive's entries, which is how the Shell extracts without ZipFile.
                Shell32.Folder objZipFolder = (Shell32.Folder)objShellType.InvokeMember(
                    "NameSpace",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null,
                    objShell,
                    vFrom);

                Object[] vTo = new Object[] { (object)folderPath };
                // The destination is opened the same way, so CopyHere runs on the target folder
                // and pulls the zip's items into it.
                Shell32.Folder objComputerFolder = (Shell32.Folder)objShellType.InvokeMember(
                    "NameSpace",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null,
                    objShell,
                    vTo);

                objComputerFolder.CopyHere(objZipFolder.Items(), vCpoy[0]);

                // CopyHere returns while the Shell still writes the files, so each file of the
                // archive is waited for until it stands in the folder at its full length.
                using (ZipArchive zip = ZipFile.OpenRead(zipPath))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        // FullName keeps the entry's relative path, so nested entries are checked
                        // at their subfolder inside folderPath.
                        FileInfo file = new FileInfo(Path.Combine(folderPath, entry.FullName));
                        // Entries with an empty Name are directory entries and are not waited for.
                        // For a file entry of 2048 bytes, the loop sleeps until a file exists
                        // there and its Length reads 2048.
                        while (entry.Name.Length > 0 && (!file.Exists || file.Length != entry.Length))
                        {
                            Thread.Sleep(100);
                            // FileInfo caches its state, so without Refresh the Exists and Length
                            // checks would never see the Shell's progress.
                            file.Refresh();
                        }
                    }
                }
            }
            catch (Exception)
            {
                bRet = false;
            }

            return (bRet);
        }
        /// <summary>
        /// Unpacks the archive into the update folder, then runs the executable path derived from
        /// the zip name. Returns false without running anything when unpacking gives no path.
        /// </summary>
        public bool RunZipAppliction(string zipPath)
        {
            string exePath = UnpackingAppliction(zipPath);

            if (String.IsNullOrEmpty(exePath))
            {
                return false;
            }

            return IcGM.executeProcess(exePath, null);
        }
        /// <summary>
        /// Returns null when UnZip fails, which RunZipAppliction treats as "nothing to run".
        /// </summary>
        public string UnpackingAppliction(string zipPath)
        {
            if (!UnZip(zipPath, Project.UpdateFolder))
            {
                return null;
            }

            // The executable path is the zip path with its ".zip" ending swapped for ".exe",
            // case-insensitively, so "C:\Temp\Pack.ZIP" gives "C:\Temp\Pack.exe". It stays in the
            // zip's own folder, not Project.UpdateFolder.
            return (Regex.Replace(zipPath, @"\.zip$", ".exe", System.Text.RegularExpressions.RegexOptions.IgnoreCase));
        }
        /// <summary>
        /// Reads the run of digits right after the first occurrence of identifier in source and
        /// parses it as a double. nDotPos, when not -1, inserts a decimal point after that many
        /// digits. Example: identifier "V", source "V123", nDotPos 1 builds "1", then "1.", "1.2",
        /// "1.23" and returns 1.23. With nDotPos -1, "DPI1600x" and "DPI" give 1600.
        /// </summary>
        public static double  GetValueFromString(string identifier, string source, int nDotPos = -1)
        {
            // -1.0 is the shared "no value" result, also used when nothing follows the identifier
            // or no digit follows it.
            if (String.IsNullOrEmpty(identifier) || String.IsNullOrEmpty(source))
            {
                return -1.0;
            }

            // waiting for query next character。
            int nCheck = source.IndexOf(identifier) + identifier.Length;

            // start to query the numbers
            if (nCheck < source.Length && nCheck >= identifier.Length)
            {
                // new value here.
                char CheckText = source[nCheck];
                string strValue = string.Empty;

                // When the first character after the identifier is not a digit, strValue stays
                // empty and TryParse below fails, so -1.0 is returned.
                while (Char.IsNumber(CheckText) && nCheck < source.Length)
                {
                    if (strValue.Length == nDotPos)
                    {
                        strValue += ".";
                    }
                    strValue += CheckText.ToString();
                    // move nCheck to next character。
                    nCheck++;
                    // 換到的是結尾，就回傳其值。
                    if (nCheck >= source.Length)
                    {
                        break;

                    }
                    // goto next value.
                    CheckText = source[nCheck];
                }

                double nResult = 0.0;

                // InvariantCulture makes the inserted '.' the decimal separator whatever the
                // user's locale, so "1.23" never parses as 123.
                return double.TryParse(strValue, NumberStyles.Float, CultureInfo.InvariantCulture, out nResult) == true ? nResult : -1.0;
            }
            // 沒找到就回傳-1
            return -1.0;
        }
        /// <summary>
        /// Thin wrapper over the native helper's activation call.
        /// </summary>
        internal bool activatingSepcificDevice()
        {
            return IcGM.activatingBraviRo();
        }

        /// <summary>
        /// Drives the foreground-program poll. The constructor sets it to two seconds, LinkFunction
        /// shortens it to 1 ms once a linked program is found, and the tick restores two seconds
        /// after switching.
        /// </summary>
        DispatcherTimer LinkToProgram = new DispatcherTimer();

        #region Public variable
        public bool m_bLED1Breah = true;
        public bool m_bLED2Breah = true;
        #endregion

        #region Private variable
        private Languages             language      = new Languages();

        /// <summary>
        /// Result of the last GetLinkProfileData call: [0] program name, [1] "TRUE" on a match, [2]
        /// the matching profile index as text. The tick reads [1] and [2] to decide and perform a
        /// switch.
        /// </summary>
        private string[] temp = new string[2];


        /// <summary>
        /// Program whose link was last applied by the tick, or the empty name after an unmatched
        /// poll. LinkFunction compares it with NowApp to skip repeated lookups.
        /// </summary>
        private string CurrentApp = "";
        /// <summary>
        /// Foreground program seen by the latest poll: a full executable path, or only the process
        /// name when the module path cannot be read.
        /// </summary>
        private string NowApp     = "";
        private string OLDDevice  = "";
        // 是否需要寫入UI參數。
        private bool UIWrite = true;
        /// <summary>
        /// Last mouse position relative to this window. Window_MouseLeftButtonDown uses it to
        /// decide whether a press may drag the window.
        /// </summary>
        private Point gs_WindowMouseXY = new Point(0, 0);
        #endregion

        #region Constructor

        /// <summary>
        /// Only sets up the link timer, it does not start it. The single-instance check runs after
        /// InitializeComponent because it may call Close on this window.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            LinkToProgram.Interval = new TimeSpan(0, 0, 0, 2, 0);
            LinkToProgram.Tick += new EventHandler(LinkToProgram_Tick);


            makesureOnlyOneInstance();
        }

        #endregion

        /// <summary>
        /// Searches the registry links for AppName. The outer loop runs over the three profiles and
        /// the inner loop over three program slots each. Returns {"", "", ""} when nothing matches.
        /// With Contains true a substring match counts, which serves when only a process name is
        /// known.
        /// </summary>
        private string[] GetLinkProfileData(string AppName, bool Contains)
        {
            #region //get
            Microsoft.Win32.RegistryKey Key, Key2, Key3;

            // CreateSubKey opens the key or creates it when missing, so each chain below ensures
            // the next level exists before the final read-only open.
            Key = Microsoft.Win32.Registry.CurrentUser;
            Key = Key.OpenSubKey("Software", true);
            Key = Key.CreateSubKey("Cougar");


            Key2 = Microsoft.Win32.Registry.CurrentUser;
            Key2 = Key2.OpenSubKey("Software", true);
            Key2 = Key2.OpenSubKey("Cougar", true);
            Key2 = Key2.CreateSubKey("UIX");

            Key3 = Microsoft.Win32.Registry.CurrentUser;
            Key3 = Key3.OpenSubKey("Software", true);
            Key3 = Key3.OpenSubKey("Cougar", true);
            Key3 = Key3.OpenSubKey("UIX", true);
            Key3 = Key3.CreateSubKey("IcGm61Dll");

            // Final open is read-only on the innermost key; the three chains above only guarantee
            // that each level exists.
            Key = Microsoft.Win32.Registry.CurrentUser;
            Key = Key.OpenSubKey("Software", true);
            Key = Key.OpenSubKey("Cougar", true);
            Key = Key.OpenSubKey("UIX", true);
            Key = Key.OpenSubKey("IcGm61Dll");
            #endregion
            string[] RegProfileData = { "", "", "" };
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++) //一個 profile 有 3個 App name
                {
                    try
                    {
                        // A missing value makes GetValue return null and ToString throw. The catch
                        // below swallows that SystemException, so an empty slot is simply skipped.
                        string CheckAppName = Key.GetValue("Dispatcher_id12cf0407_" + i + "_" + j).ToString();
                        if (Contains)
                        {
                            if (CheckAppName.Contains(AppName))
                            {
                                RegProfileData[0] = AppName;
                                RegProfileData[1] = "TRUE";
                                RegProfileData[2] = i.ToString();
                                // The break leaves only the slot loop, so the search continues
                                // with the next profile, and a match there overwrites this result.
                                break;
                            }
                        }
                        else
                        {
                            if (AppName == CheckAppName)
                            {
                                RegProfileData[0] = AppName;
                                RegProfileData[1] = "TRUE";
                                RegProfileData[2] = i.ToString();
                                break;
                            }
                        }
                    }
                    catch (SystemException)
                    {

                    }
                }
            }
            return RegProfileData;
        }

        /// <summary>
        /// Runs on a worker thread started by each tick. It identifies the foreground window's
        /// process, looks up its link and, on a match, sends the profile index to the first device.
        /// It also shortens the timer so the UI thread switches soon. Any failure is swallowed and
        /// the poll just ends.
        /// </summary>
        private void LinkFunction()
        {
            try
            {
                IntPtr ForegroundWindow;
                uint processId;

                ForegroundWindow = NativeMethods.GetForegroundWindow();
                NativeMethods.GetWindowThreadProcessId(ForegroundWindow, out processId);
                Process X = Process.GetProcessById((int)processId);
                if (X != null)
                {
                    try
                    {
                        // Reading MainModule can throw for processes this one may not inspect. The
                        // catch then falls back to the process name and a substring search.
                        NowApp = X.MainModule.FileName;
                        // Same program as the one already applied: skip the registry lookup
                        // entirely.
                        if (NowApp == CurrentApp)
                            return;
                        temp = GetLinkProfileData(NowApp, false);

                    }
                    catch (Exception)
                    {
                        NowApp = X.ProcessName;
                        temp = GetLinkProfileData(NowApp, true);

                    }
                    // DeviceList[1] holds the found device paths; with none, nothing is sent and
                    // CurrentApp is left alone.
                    if (DeviceList[1].Count > 0)
                    {
                        if (temp[1] == "TRUE")
                        {
                            if (CurrentApp != NowApp)
                            {
                                // Tells the device to switch to the linked profile, whose index
                                // text is converted from temp[2]. The UI side of the switch is
                                // left to the next tick.
                                Functions.SetFeature(new byte[] { 12, 196, 7, Convert.ToByte(temp[2]) }, DeviceList[1][0], 2053);

                                // A 1 ms interval makes the next tick fire almost at once. That
                                // tick sees CurrentApp != NowApp with temp[1] "TRUE" and calls
                                // SwitchProfile.
                                LinkToProgram.Interval = new TimeSpan(0, 0, 0, 0, 1);
                            }
                        }
                        else
                        {
                            // temp[0] is "" when nothing matched, so CurrentApp becomes empty and
                            // the same unmatched program is looked up again on the next poll.
                            CurrentApp = temp[0];
                        }
                    }
                }
            }
            catch (SystemException)
            {

            }

        }

        /// <summary>
        /// Either applies a match found by the previous poll or starts a new poll; it never does
        /// both in one tick.
        /// </summary>
        private void LinkToProgram_Tick(object sender, EventArgs e)
        {
            if (CurrentApp != NowApp && temp[1] == "TRUE")
            {
                // Runs on the UI thread, so SwitchProfile can touch controls here. CurrentApp is
                // set afterwards so this match is not applied twice.
                SwitchProfile(Convert.ToByte(temp[2]));
                CurrentApp = NowApp;
                LinkToProgram.Interval = new TimeSpan(0, 0, 0, 2, 0);
                return;
            }
            // A poll still running from an earlier tick is aborted, so at most one LinkFunction
            // thread runs at a time.
            if (Link != null && Link.ThreadState == System.Threading.ThreadState.Running)
            {
                Link.Abort();
                Link = null;
            }

            Link = new Thread(new ThreadStart(LinkFunction));
            Link.Start();
        }

        #region Main Page Part
        #region Main Page Part (Behavior)
        /// <summary>
        /// Startup sequence. Settings and folders come first because later steps read the language
        /// and memory objects. addDynamicEventHandle must run before the Stop calls below because
        /// it creates m_SystemTick.
        /// </summary>
        private void StartWindow_Loaded(object sender, RoutedEventArgs e)
        {
            String[] startMode = Environment.GetCommandLineArgs();

            initialSoftwareSettings();
            initalCreateListResource();

            initiateToCreateBinding();

            //----------------------------------------------------
            // Show current UI page
            //----------------------------------------------------
            ShowCurrentPage();

            //================================================================
            // Registering UI menu event handle
            //================================================================
            addDynamicEventHandle();

            // The hook lets WndProc see raw Win32 messages: device changes, helper reports, tray
            // menu commands and the second-instance notice.
            m_hWnd = new WindowInteropHelper(this).Handle;
            HwndSource source = HwndSource.FromHwnd(m_hWnd);
            source.AddHook(new HwndSourceHook(WndProc));
            

            // Allowing WM_USERCHANGED through the message filter lets a second instance post it to
            // this window even if the two run at different privilege levels (see
            // makesureOnlyOneInstance).
            NativeMethods.CHANGEFILTERSTRUCT filter = new NativeMethods.CHANGEFILTERSTRUCT();
            filter.size = (uint)Marshal.SizeOf(filter);
            filter.info = NativeMethods.MessageFilterInfo.None;
            NativeMethods.ChangeWindowMessageFilterEx(m_hWnd, (uint)Win32Sets.WM_USERCHANGED, NativeMethods.ChangeWindowMessageFilterExAction.Allow, ref filter);

            //================================================================
            // Creating tray icon.
            //================================================================
            NotifyIconObject.Create(this, false);

            //================================================
            // check upgrading software. If it is, skip all.
            //================================================
            if (UpgradingSoftware())
            {
                ShowInSystemTray();
                
                m_SystemTick.Stop();
                LinkToProgram.Stop();

                return;
            }
            


            //================================================================
            // Check connected device
            //================================================================

            DeviceList = HIDFunction.ListForHidDevice();

            // The first listed device becomes the one every later feature report is sent to.
            if (DeviceList[1].Count > 0)
            {
                DevicePath = DeviceList[1][0].ToString();
                Functions.HIDSetFeature(new byte[] { 12, 196, 15, 0, 1, 0, 0 }, DevicePath, DevicePath, 0x404, 0x0C, 1, 0x404, 5); 

            }

            // Registers this window with the native helper so device reports arrive through
            // WndProc.
            IcGM.monitorDeviceConnectionStatus(m_hWnd);
            Functions.HIDSetFeature(new byte[] { 12, 196, 15, 0, 1, 0, 1 }, DevicePath, DevicePath, 0x404, 0x0C, 1, 0x404, 5); //show braviro LED

            //================================================================
            // Launch To System Tray If Need.
            //================================================================
            if ((startMode.Length > 1) && (String.Compare("/Automation", startMode[1], StringComparison.OrdinalIgnoreCase) == 0))
            {
                ShowInSystemTray();
                m_SystemTick.Stop();
                LinkToProgram.Stop();

                return;
            }
            
            IsDeviceConnected();
        }

        private void StartWindow_Closing(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// While a dialog runs through ShowDialog the main window is disabled. Activating the main
        /// window then raises the current dialog to topmost so it cannot hide behind it.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            if (!IsEnabled)
            {//if Connect Dialog Exist , always top most
                m_CurrentDiloag.Topmost = true;
                m_CurrentDiloag.ShowActivated = true;
            }
        }

        /// <summary>
        /// Dispatches hooked messages. It never sets handled and always returns zero, so WPF still
        /// processes every message too.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int Msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {            
            if (Msg == NativeMethods.WM_DEVICECHANGE)
            {
                if (wParam.ToInt32() == NativeMethods.DBT_DEVNODES_CHANGED)
                {
                    // Device node changes only start the ListDevice timer; the device re-check
                    // happens on its tick after Define.ListDelay seconds, not inside this message.
                    ListDevice.Start();
                }
            }
            else if (Msg == 0xFF)
            {
                // Hands the raw parameters to the native helper. A non-zero result points to a
                // report whose first byte selects the handler and whose next bytes are its
                // arguments.
                IntPtr XX = IcGM.processInfoReport((int)wParam, lParam);

                if (XX != IntPtr.Zero)
                {
                    byte[] data = new Byte[5];
                    // Exactly five bytes are copied, which covers the two arguments read by
                    // Dispatch_LockDPI.
                    Marshal.Copy(XX, data, 0, 5);
                    switch (data[0])
                    {
                        case 0xA3:
                            Dispatch_DPIChanged(data[1]);
                            break;
                        case 0xA2:
                            // A mode change reported by the device clears UIWrite before
                            // switching, unlike a switch started from the UI.
                            UIWrite = false;
                            Dispatch_ModeChanged(data[1]);
                            break;
                        case 0xAB:
                            Dispatch_Caibration(data[1]);
                            break;
                        case 0xAD:
                            Dispatch_LockDPI(data[1], data[2]);
                            break;

                    }
                }
            }
            else if (Msg == Win32Sets.WM_USERCHANGED)
            {
                // Posted by a second instance: with no device yet connected, the connection flow
                // runs, otherwise the hidden window is just shown again.
                if (m_nConnected == 0)
                {
                    DeviceConnected();
                }
                else
                {
                    this.Show();
                }
            }
            else if (Msg == Win32Sets.WM_COMMAND)
            {
                // Commands from the tray menu: lParam 1 opens the version dialog, 2 restores and
                // reconnects, 3 saves and exits.
                if (wParam.ToInt32() == 0x12CF)   //menu message
                {
                    if (lParam.ToInt32() == 1) 
                    {
                        VersionCheckAndUpdate();
                    }
                    else if (lParam.ToInt32() == 2)
                    {
                        this.WindowState = System.Windows.WindowState.Normal;
                        DeviceConnected();
                    }
                    else if (lParam.ToInt32() == 3)
                    {
                        // State is written to device and file and the current profile is set
                        // before Environment.Exit, because the exit ends the process at once
                        // without the normal window closing path.
                        WritebackConfigurationToDeviceAndFile(true);

                        IcGM.setCurrentProfile(m_Memory.Mode, true);

                        Environment.Exit(0);
                    }
                }
            }
            else if (Msg == 0x9101)
            {
                // Profile switch requested by the native helper, with the profile index in lParam.
                // SwitchProfile rejects indexes outside 0 to 2.
                if (wParam.ToInt32() == 4) //from dpi
                {
                    UIWrite = false;
                    SwitchProfile((int)lParam);
                }
               
            }

            return IntPtr.Zero;
        }
      



        #endregion
        #region Main Page Part (Procedures) in Init

        /// <summary>
        /// Builds data bindings for the LED, DPI and key pages. Must run after the list resources
        /// exist, as StartWindow_Loaded orders it.
        /// </summary>
        public void initiateToCreateBinding()
        {
            //================================================
            // LED
            //================================================
            createLEDBindValidation();
            createDpiBindValidation();

            //================================================
            // Key
            //================================================
            createKeyFunctionBinding();


        }


        /// <summary>
        /// Attaches page-selection handlers and the per-page handlers. It also creates the two UI
        /// timers, which later code stops and starts, so it must run before any of that.
        /// </summary>
        public void addDynamicEventHandle()
        {
            MBTN_DPI.Checked += new RoutedEventHandler(PageDPI_Selected);
            MBTN_KEY.Checked += new RoutedEventHandler(PageKEY_Selected);
            MBTN_LED.Checked += new RoutedEventHandler(PageLED_Selected);

            //================================================================
            // Add for page DPI
            //================================================================
            addDpiDynamicEventHandle();

            //================================================================
            // Add for page KEY
            //================================================================
            addKeyDynamicEventHandle();

            //================================================================
            // Add for page LED
            //================================================================
            addLEDDynamicEventHandle();

            //================================================================
            // register UI tick
            //================================================================
            m_SystemTick = new DispatcherTimer();
            m_SystemTick.Tick += new EventHandler(UIX_Tick);
            // The UI tick runs every 300 ms once started.
            m_SystemTick.Interval = new TimeSpan(0, 0, 0, 0, 300);

            // Re-check timer started by WndProc on device node changes.
            ListDevice = new DispatcherTimer();
            ListDevice.Tick += new EventHandler(ListDevice_Tick);
            ListDevice.Interval = new TimeSpan(0, 0, 0, Define.ListDelay, 0);//default check device state time

        }


        /// <summary>
        /// Returns the started process, or null when the start throws, for example for an invalid
        /// target.
        /// </summary>
        public static Process openWebDocument(string web)
        {
            try
            {
                return Process.Start(web);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// A named mutex marks the running instance; createNew false means another process already
        /// holds it. m_Mutex is kept in a field so the mutex stays held for this window's lifetime.
        /// </summary>
        private Boolean makesureOnlyOneInstance()
        {

            Boolean createNew;
            
            m_Mutex = new Mutex(false, "UIX for 700M EVO", out createNew);

            if (!createNew)
            {

                Process currentProcess = Process.GetCurrentProcess();
                allProcesses = Process.GetProcessesByName(currentProcess.ProcessName);

                // Only when another process of the same name exists and a device is present is the
                // older window notified and raised. In every duplicate case this window then
                // closes and the application shuts down.
                if (allProcesses.Length > 1)
                {
                    DeviceList = HIDFunction.ListForHidDevice();
                    if (DeviceList[1].Count > 0)
                    {
                        // Finds the running window by title, which must stay equal to the Title
                        // set in initialSoftwareSettings.
                        IntPtr hWnd = FindWindow(null, "UIX for 700M EVO"); //假如有開後台  再啟動

                        NativeMethods.PostMessage(hWnd, Win32Sets.WM_USERCHANGED, IntPtr.Zero, IntPtr.Zero);

                        ShowWindowAsync(hWnd, 9);
                        SetForegroundWindow(hWnd);
                    }
                }
                Close();
                Application.Current.Shutdown();
            }
            // Always returns true; a duplicate instance is handled by shutting down, not by the
            // return value.
            return (true);
        }

        #endregion
        #endregion

        #region Utility Class
        /// <summary>
        /// Process started by LaunchAndWaitApplication, set only while it waits for that process,
        /// so ActivateApp can bring it forward meanwhile.
        /// </summary>
        public static Process runningApp { get; set; }
        /// <summary>
        /// Blocks the calling thread until the started program exits. Start or wait failures are
        /// swallowed.
        /// </summary>
        public static void LaunchAndWaitApplication(string execFile, string arguments = null)
        {
            try
            {
                if (arguments != null)
                    runningApp = Process.Start(execFile, arguments);
                else
                    runningApp = Process.Start(execFile);
                runningApp.WaitForExit();
                runningApp = null;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Hides the window without activation, undoes maximizing and drops topmost; any exception
        /// is ignored.
        /// </summary>
        public static void ShiftWindowIntoBackground(Window window)
        {
            try
            {
                window.ShowActivated = false;

                if (window.Visibility != Visibility.Collapsed)
                    window.Visibility = Visibility.Collapsed;

                if (window.WindowState == WindowState.Maximized)
                    window.WindowState = WindowState.Normal;

                window.Topmost = false;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Does nothing when no launched program is being waited for.
        /// </summary>
        public static void ActivateApp()
        {
            try
            {
                if (runningApp != null)
                    SetForegroundWindow(runningApp.MainWindowHandle);
            }
            catch
            {
            }
        }
        #endregion
        #region Property Control

        /// <summary>
        /// true shows the mask image and disables the main content; false hides the mask and
        /// enables it again.
        /// </summary>
        public void lockingMainWindow(Boolean bLock)
        {
            if (bLock)
            {
                this.IMG_MASK.Visibility = Visibility.Visible;
            }
            else
            {
                this.IMG_MASK.Visibility = Visibility.Hidden;
            }
            this.UIX_MAIN.IsEnabled = !bLock;
        }

        #endregion
        #region Internal utility

        /// <summary>
        /// CreateDirectory does nothing for folders that already exist, so this is safe to repeat
        /// on every start.
        /// </summary>
        private void initialSoftwareSettings()
        {
            Project.createGamingModelRegistry("700M EVO");

            //================================================================
            // language support
            //================================================================
            InitialLanguageSetting();

            //================================================================
            // Check Folder exist
            //================================================================
            System.IO.Directory.CreateDirectory(Project.UpdateFolder);
            System.IO.Directory.CreateDirectory(Project.ProfileFolder);
            System.IO.Directory.CreateDirectory(Project.MacroFolder);
            System.IO.Directory.CreateDirectory(Project.ImageFolder);
            System.IO.Directory.CreateDirectory(Project.SettingsFolder);


            //================================================================
            // software setting for title and UIs.
            //================================================================
            APP_TITLE.Content = "700M EVO";
            // makesureOnlyOneInstance finds a running instance by this exact title.
            this.Title = "UIX for 700M EVO";
            //================================================================
            // memory structure
            //================================================================
            m_Memory = new Memory();
            m_MacroMemory = new MacroMemory();


        }
        /// <summary>
        /// Fills the page lists. createKeyAdvancedFunctionList comes last and needs the language
        /// loaded by initialSoftwareSettings for its translated group names.
        /// </summary>
        public void initalCreateListResource()
        {
            ListingLEDResource();
            ListingProfileByMode();
            ListingProfiles();
            ListingMacroGroups();
            ListingAppLauchers();
            ListingShortcuts();
            ListingMousePad();

            createKeyAdvancedFunctionList();
        }

        /// <summary>
        /// Shows the page whose menu button is checked, falling back to the LED page when neither
        /// DPI nor KEY is.
        /// </summary>
        public void ShowCurrentPage()
        {
            if (MBTN_DPI.IsChecked == true)
                this.ShowPage_DPI();
            else if (MBTN_KEY.IsChecked == true)
                this.ShowPage_KEY();
            else
                this.ShowPage_LED();
        }
        /// <summary>
        /// Returns false without showing anything for a null or empty message. Longer than 100
        /// characters uses DlgWarning2, otherwise DlgWarning. bOptionOK wins over bDisOptionCancel
        /// when both are set.
        /// </summary>
        public Boolean ShowWarningDialog(string strMsg = null, Boolean bOptionOK = false, Boolean bDisOptionCancel = false)
        {
            Boolean result = false;
            if (String.IsNullOrEmpty(strMsg))
                return false;
            if (strMsg.Length > 100)
            {
                DlgWarning2 dlg = new DlgWarning2();
                dlg.Owner = this;
                dlg.setSelectedLanguage(language);
                if (bOptionOK)
                {
                    dlg.changeSkinToUseOK();
                }
                else if (bDisOptionCancel)
                {
                    dlg.DBTN_NO.IsEnabled = false;
                }
                if (!String.IsNullOrEmpty(strMsg))
                {
                    dlg.setMessage(strMsg);
                }

                result = (Boolean)ShowDialog(dlg);

                dlg = null;
            }
            else
            {
                
                DlgWarning dlg = new DlgWarning();
                dlg.Owner = this;
                dlg.setSelectedLanguage(language);
                if (bOptionOK)
                {
                    dlg.changeSkinToUseOK();
                }
                else if (bDisOptionCancel)
                {
                    dlg.DBTN_NO.IsEnabled = false;
                }
                if (!String.IsNullOrEmpty(strMsg))
                {
                    dlg.setMessage(strMsg);
                }

                result = (Boolean)ShowDialog(dlg);

                dlg = null;
            }
            return result;
        }

        public void ShowPMDialog(string strMsg = null)
        {
            // load profile manager dialog.
            DlgProfileManager dlg = new DlgProfileManager();

            dlg.setSelectedLanguage(language);

            // Cleared before the dialog so that only changes made inside it can request the UI
            // refresh checked afterwards.
            m_Memory.IsNeedRefreshUI = false;


            Boolean result  =(Boolean) ShowDialog(dlg);

            // Detached while the list is rebuilt and reselected, so setting SelectedIndex does not
            // run ProfileList_SelectionChanged and reload a profile.
            PROFILELIST.SelectionChanged -= new SelectionChangedEventHandler(ProfileList_SelectionChanged);
            if (result)
            {
                // if finished. restore current profile is existed. or set it to 1.
                rebuildProfileListForCurrentMode(m_Memory.Mode);
            }
     

            // reset the UI.
            int nProfileItem = findProfileItem(Project.ProfileNameByMode[m_Memory.Mode]);

            if (nProfileItem >= 0)
                PROFILELIST.SelectedIndex = nProfileItem;


            // Check reset memory is needed.
            if ((m_Memory.IsNeedResetDevice & (1 << m_Memory.Mode)) != 0)
            {
                ResetToDefault();
            }

            PROFILELIST.SelectionChanged += new SelectionChangedEventHandler(ProfileList_SelectionChanged);


            //Check refresh UI.
            if (m_Memory.IsNeedRefreshUI == true)
            {
                m_Memory.IsNeedRefreshUI = false;

                ShowModeICon(m_Memory.Mode);

                IcGM.setupProfileLink(m_Memory.Mode, 0, m_Memory.LinkProgram1);
                IcGM.setupProfileLink(m_Memory.Mode, 1, m_Memory.LinkProgram2);
                IcGM.setupProfileLink(m_Memory.Mode, 2, m_Memory.LinkProgram3);
            }


            dlg = null;
        }

        /// <summary>
        /// Stops the UI tick while calibrating, then on success adds the new surface, selects it
        /// and writes its parameters. The tick is started again whatever the result.
        /// </summary>
        public void ShowCalibrationDialog()
        {
            //Stop tick     
            m_SystemTick.Stop();

            m_DlgCali = new DlgCalibration();

            m_DlgCali.setSelectedLanguage(language);

            // assign current DPI durty as basic calibration value
            m_DlgCali.CalibrationDurty = m_Memory[49];

            Boolean result =(Boolean) ShowDialog(m_DlgCali);

            if (result == true)
            {
                // write down parameters
                addMousePad(m_DlgCali.SurfaceName, m_DlgCali.CaliParms);

                // regist Pad name to ComboBox
                PadLIST.Items.Add(prepareUIComboBoxItem(m_DlgCali.SurfaceName));

                IsMoreThanOnePad();

                // reset the calibration to be current one.
                PadLIST.SelectionChanged -= new SelectionChangedEventHandler(MousePad_Selected);
                // The new pad was appended, so its index is Count - 1; the handler is off so this
                // selection does not run MousePad_Selected.
                PadLIST.SelectedIndex = PadLIST.Items.Count - 1;
                PadLIST.SelectionChanged += new SelectionChangedEventHandler(MousePad_Selected);

                // write current parameter back 
                writeCalibratedData(PadLIST.SelectedIndex, m_DlgCali.CaliParms);
                // Memory index 41 receives the index of the newly selected pad.
                m_Memory[41] = (byte)PadLIST.SelectedIndex;
            }

            m_DlgCali = null;

            //Re-assign tick
            m_SystemTick.Start();
        }

        /// <summary>
        /// Masks and disables the main window for the dialog's lifetime and records it for
        /// OnActivated. An exception while showing restores the window and returns false.
        /// </summary>
        public Boolean? ShowDialog(Window dlg)
        {
            IMG_MASK.Visibility = Visibility.Visible;
            IsEnabled = false;
            m_CurrentDiloag = dlg;
            dlg.Topmost = true;
            Boolean? result = false;
            try
            {
                result = dlg.ShowDialog();
                m_CurrentDiloag = this;
                IsEnabled = true;
                IMG_MASK.Visibility = Visibility.Hidden;
            }
            catch (Exception) //Some Error . avoid to destroy the main page 
            {
                IsEnabled = true;
                IMG_MASK.Visibility = Visibility.Hidden;
                return false;
            }          
            return result;
        }


        /// <summary>
        /// The order of these seven groups fixes their indexes in SUBPAGELIST; index 0 is selected
        /// first.
        /// </summary>
        public void createKeyAdvancedFunctionList()
        {
            SUBPAGELIST.Items.Clear();
           
            SUBPAGELIST.Items.Add(prepareUIComboBoxItem(language.getTranslatedMsg((int)Define.LanguageID.KeyAssignment_KeyGroup_Mouse)));
            SUBPAGELIST.Items.Add(prepareUIComboBoxItem(language.getTranslatedMsg((int)Define.LanguageID.KeyAssignment_KeyGroup_System)));
            SUBPAGELIST.Items.Add(prepareUIComboBoxItem(language.getTranslatedMsg((int)Define.LanguageID.KeyAssignment_KeyGroup_Functions)));
            SUBPAGELIST.Items.Add(prepareUIComboBoxItem(language.getTranslatedMsg((int)Define.LanguageID.KeyAssignment_KeyGroup_Media)));
            SUBPAGELIST.Items.Add(prepareUIComboBoxItem(language.getTranslatedMsg((int)Define.LanguageID.KeyAssignment_KeyGroup_Launcher)));
            SUBPAGELIST.Items.Add(prepareUIComboBoxItem(language.getTranslatedMsg((int)Define.LanguageID.KeyAssignment_KeyGroup_DPIControl)));
            SUBPAGELIST.Items.Add(prepareUIComboBoxItem(language.getTranslatedMsg((int)Define.LanguageID.KeyAssignment_KeyGroup_MacroGroup)));

            SUBPAGELIST.SelectedIndex = 0;
            IsMoreThanOneItem(SUBPAGELIST, "SubPage");
        }
        /// <summary>
        /// DataContext keeps the full name, which ProfileList_SelectionChanged reads to load the
        /// file. The shown Content may be shortened, and the tooltip carries the full name.
        /// </summary>
        public ComboBoxItem prepareUIComboBoxItem(string name)
        {
            ComboBoxItem item;
            item = new ComboBoxItem();
            item.DataContext = name;
            item.Content = SmallerString(name);
            item.ToolTip = name;

            return item;
        }
        // decoration comboBox list editor.
        public Boolean IsMoreThanOneItem(ComboBox combolist, string name, int initSelected = 0)
        {
            Boolean result;

            if (combolist.Items.Count > 1)
            {
                Application.Current.Resources[name + "Sel_N"] = Application.Current.Resources["ComboBoxHaveItems_N"];
                Application.Current.Resources[name + "Sel_O"] = Application.Current.Resources["ComboBoxHaveItems_O"];
                result = true;
            }
            else
            {
                Application.Current.Resources[name + "Sel_N"] = Application.Current.Resources["ComboBoxNoItem_N"];
                Application.Current.Resources[name + "Sel_O"] = Application.Current.Resources["ComboBoxNoItem_O"];
                result = false;
            }

            if (combolist.Items.Count > 0)
            {
                combolist.IsEnabled = true;
                return true;
            }
            else
            {
                combolist.IsEnabled = false;
            }


            return (result);
        }

        #endregion
        #region Firmware Related Operation

        /// <summary>
        /// During an upgrade it returns at once. Otherwise it shows the about dialog with both
        /// versions and returns true whatever the dialog result.
        /// </summary>
        public Boolean VersionCheckAndUpdate()
        {
            int oldversion;

            if (UpgradingSoftware())
                return true;

            string strAP = Project.strSoftware + " V" + (4.0).ToString("0.00");
            string strFW = Project.strFirmware;
            

            oldversion = IcGM.getFirmwareVersion();
            // A firmware version of 5 shows as " V1.05" and 12 as " V1.12"; zero or a negative
            // value gives the unknown-version text.
            if (oldversion > 0)
                strFW += String.Format(" V1.{0:00}", oldversion);
            else
                strFW += " is Unknown Version.";

            DlgAbout dlg = new DlgAbout();

            dlg.setSelectedLanguage(language);

            dlg.DLG_VER_AP.Content = strAP;

            dlg.DLG_VER_FW.Content = (strFW);

            this.ShowDialog(dlg);

            return (true);
        }
        #endregion

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            gs_WindowMouseXY = Mouse.GetPosition(this);
        }

        /// <summary>
        /// Only presses in the top 100 pixels, left of the window's width, start a drag.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (gs_WindowMouseXY.X < Width && gs_WindowMouseXY.Y < 100)
                {
                    // DragMove throws InvalidOperationException when the left button is no longer
                    // down; the catch ignores that case.
                    this.DragMove();
                }
            }
            catch(InvalidOperationException)
            {
            }
        }

        #region Common Switch SubProcedures
        private void ShowInSystemTray()
        {
            this.Hide();
            NotifyIconObject.Show(true);
        }

        #endregion
        #region Mode Control + Window

        /// <summary>
        /// Closing only hides to the tray; exiting is done by tray command 3 in WndProc.
        /// </summary>
        private void Exit_Clicked(object sender, RoutedEventArgs e)
        {
            ShowInSystemTray();
        }

        private void Mini_Clicked(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
            // Minimizing also writes the current configuration to device and file.
            WritebackConfigurationToDeviceAndFile(true);
        }

        private void Web_Clicked(object sender, RoutedEventArgs e)
        {
            openWebDocument("https://vendor.example/");
        }

        #endregion
        #region Profile
        /// <summary>
        /// Loads the chosen profile file into m_Memory and applies it to links, UI, macros and
        /// hardware. The profile name comes from the item's DataContext.
        /// </summary>
        private void ProfileList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {


            // List View changed
            if (PROFILELIST.SelectedIndex < 0)
                return;

            // Update profile list
            if ((PROFILELIST.Items.Count <= 0) ||  PROFILELIST.SelectedIndex >= PROFILELIST.Items.Count)
                return;

            ComboBoxItem item = (ComboBoxItem)PROFILELIST.Items[PROFILELIST.SelectedIndex];

            PROFILELIST.ToolTip = item.ToolTip;

            string name = (string)item.DataContext;


            // Copy of the state before loading, used below to save under the name bound to the
            // current mode when a different file was chosen.
            Memory stLinkMem = new Memory();
            stLinkMem.Copy(m_Memory);

            if (m_Memory.loadProfileFromFile(name) == true)
            {
                //當前devide的model與所載入profile 的model 不同時， 切換為新的 model
                if (m_Memory.Mode != getModeSetting())
                {
                    m_Memory.Mode = getModeSetting();
                    bool bSaved;
                    saveProfile(name, ref m_Memory.Profile, out bSaved);
                }
                // focus point:  to avoid save profile to another profile. need check Mode which you load from file and Modesetting from device.
                if (name.Equals(Project.ProfileNameByMode[m_Memory.Mode], StringComparison.Ordinal) == false)
                {
                    stLinkMem.Mode = 3;
                    bool bLinkSaved;
                    saveProfile(Project.ProfileNameByMode[m_Memory.Mode], ref stLinkMem.Profile, out bLinkSaved);
                }

                IcGM.setupProfileLink(m_Memory.Mode, 0, m_Memory.LinkProgram1);
                IcGM.setupProfileLink(m_Memory.Mode, 1, m_Memory.LinkProgram2);
                IcGM.setupProfileLink(m_Memory.Mode, 2, m_Memory.LinkProgram3);

                updateUIStatus();

                // Load macro list.
                loadProfileMacrosFromFileToDevice();

                // change hardware according to mode
                changeProfileByMode(m_Memory.Mode, name);

                // need to refresh the device ?
                if (m_Memory.IsModified)
                {
                    // The UI tick is stopped while the device is written, so a tick cannot run in
                    // the middle of the update.
                    m_SystemTick.Stop();
                    UpdateToDeviceImmediately(UIWrite);
                    m_SystemTick.Start();
                }
            }


        }

        /// <summary>
        /// Refreshes the mode buttons, profile icon and the three pages from m_Memory.
        /// </summary>
        internal void updateUIStatus()
        {
            ShowModeSetting(m_Memory.Mode);
            ShowModeICon(m_Memory.Mode);
            UpdateUIPage_DPI();
            UpdateUIPage_KEY();
            UpdateUIPage_LED();
        }

        /// <summary>
        /// For each button whose function is a macro with a group and name whose file exists,
        /// queues and writes that macro for the current mode. Always returns true.
        /// </summary>
        internal Boolean loadProfileMacrosFromFileToDevice()
        {
            // Look up the keys assigned as macros.
            for (int i = 0; i < (int)Define.ButtonOrder.Max; i++)
            {
                int offset = getDeviceButtonMemoryOffset(i);

                if (m_Memory[offset] == (byte)Define.KeyFunctionType.Macro)
                {
                    string strGroup = m_Memory.getMacroGroup(i);
                    string strName = m_Memory.getMacroName(i);
                    if (!String.IsNullOrWhiteSpace(strGroup) && !String.IsNullOrWhiteSpace(strName) &&
                        File.Exists(macroNameToPath(strGroup, strName)))
                    {
                        // strCurrentMacroGroupName is switched to the button's group for the
                        // write-back and restored afterwards, so the user's selected group is
                        // unchanged.
                        string strTempGroup = strCurrentMacroGroupName;
                        strCurrentMacroGroupName = strGroup;

                        m_MacroMemory.writeBackQueue(m_Memory.Mode, i, strName);
                        m_MacroMemory.writeBack();

                        strCurrentMacroGroupName = strTempGroup;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Checks the radio button for modes 0 to 2; any other value leaves the buttons as they
        /// are.
        /// </summary>
        private void ShowModeSetting(int nMode)
        {
            switch (nMode)
            {
                case 0:
                    PROFILE1.IsChecked = true;
                    break;
                case 1:
                    PROFILE2.IsChecked = true;
                    break;
                case 2:
                    PROFILE3.IsChecked = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reads the checked radio button back into a mode index, falling back to 0 when none is
        /// checked.
        /// </summary>
        private int getModeSetting()
        {

            if (PROFILE1.IsChecked == true)
                return 0;
            else if (PROFILE2.IsChecked == true)
                return 1;
            else if (PROFILE3.IsChecked == true)
                return 2;


            return 0;//default
        }

        private void Dispatch_ModeChanged(byte byMode)
        {
            // SwitchProfile clears IsActivated while it runs, so reports arriving mid-switch are
            // ignored.
            if (!m_Memory.IsActivated)      // Don't trans when loading memory
                return;

            //"byMode" is Value of mode on device.
            //"m_Memory.Mode" is Value of mode on memory.

            if (byMode != m_Memory.Mode)
            {
                // bInformDevice is false because the device reported this mode itself.
                SwitchProfile((int)byMode, false); //Changed the mode.			
            }

        }

        /// <summary>
        /// Without a custom picture the mode number is used as the image name, so mode 1 resolves
        /// the name "1"; otherwise the profile's picture is used.
        /// </summary>
        private void ShowModeICon(int nMode)
        {
            if (String.IsNullOrEmpty(m_Memory.Picture))                       
                IMG_PROFILE.Source = (ImageSource)new NameToImagePathConverter().Convert(m_Memory.Mode.ToString(), null, null, null);
            else
                IMG_PROFILE.Source = (ImageSource)new NameToImagePathConverter().Convert(m_Memory.Picture, null, null, null);            
        }


        /// <summary>
        /// Points the shared "ProfileIcon" resource at the icon for modes 0 to 2; other modes leave
        /// it unchanged.
        /// </summary>
        private void changePictureResource()
        {
            switch (m_Memory.Mode)
            {
                case 0:
                    Application.Current.Resources["ProfileIcon"] = Application.Current.Resources["ProfileIcon0"];
                    break;
                case 1:
                    Application.Current.Resources["ProfileIcon"] = Application.Current.Resources["ProfileIcon1"];
                    break;
                case 2:
                    Application.Current.Resources["ProfileIcon"] = Application.Current.Resources["ProfileIcon2"];
                    break;
                default:
                    break;
            }
        }

        private void SwitchProfile(int nProfile, Boolean bInformDevice = true)
        {
            // An index outside 0 to 2 is replaced by the device's current profile, and by 0 if
            // that is out of range too. For example, -1 with the device at profile 2 switches to
            // 2.
            if (nProfile < 0 || nProfile >= 3)          // Check valid value
            {
                nProfile = IcGM.getCurrentProfile();
                if (nProfile < 0 || nProfile >= 3)
                {
                    nProfile = 0;       // Prevent wrong value from device
                }
            }
  
            if (nProfile == m_Memory.Mode) return;//it is from the same profile.no need to switch




            // The tick is stopped, memory deactivated and the three profile buttons disabled, so
            // no tick, device report or click can start another switch halfway.
            m_SystemTick.Stop();
            m_Memory.IsActivated = false;
            PROFILE1.IsEnabled = false;
            PROFILE2.IsEnabled = false;
            PROFILE3.IsEnabled = false;

            //====================================================================
            // Write current profile back to profile and settings file.
            //====================================================================

            WritebackConfigurationToDeviceAndFile(true);

            // Load destination profile
            loadProfileAndSettings(nProfile, bInformDevice);


            // Start tick
            m_SystemTick.Start();

            // Activate action
            m_Memory.IsActivated = true;
            PROFILE1.IsEnabled = true;
            PROFILE2.IsEnabled = true;
            PROFILE3.IsEnabled = true;
        }


        /// <summary>
        /// Loads profile nProfile from its file and from the device with the selection handler
        /// detached. Every return path reattaches the handler.
        /// </summary>
        internal void loadProfileAndSettings(int nProfile = -1, Boolean bInform = true)
        {

            //========================================================================
            // block intentional profile change events.
            //========================================================================
            PROFILELIST.SelectionChanged -= new SelectionChangedEventHandler(ProfileList_SelectionChanged);

            if (nProfile < 0 || nProfile >= 3)
            {
                // With no valid index given, the profile currently active on the device is used.
                nProfile = Functions.getCurrentProfile(DevicePath);
            }
            
            // rebuild profile list first.
            rebuildProfileListForCurrentMode(nProfile);

          
            int nProfileItem = findProfileItem(Project.ProfileNameByMode[nProfile]);

            // When the profile's name is not in the rebuilt list, the file load and reset check
            // are skipped and only the device configuration is read.
            if (nProfileItem >= 0)
            {
                PROFILELIST.SelectedIndex = nProfileItem;

                if (m_Memory.loadProfileFromFile(Project.ProfileNameByMode[nProfile]))
                {
                    IcGM.setupProfileLink(nProfile, 0, m_Memory.LinkProgram1);
                    IcGM.setupProfileLink(nProfile, 1, m_Memory.LinkProgram2);
                    IcGM.setupProfileLink(nProfile, 2, m_Memory.LinkProgram3);
                }


                // Check reset memory is needed.
                if ((m_Memory.IsNeedResetDevice & (1 << m_Memory.Mode)) != 0)
                {
                    // After a reset the function returns early, so the device configuration is not
                    // loaded and the window is not shown here.
                    ResetToDefault();

                    PROFILELIST.SelectionChanged += new SelectionChangedEventHandler(ProfileList_SelectionChanged);
                    return;
                }
            }

            LoadConfigurationFromDevice(nProfile, bInform);
            PROFILELIST.SelectionChanged += new SelectionChangedEventHandler(ProfileList_SelectionChanged);
            // Shows the window, which may have been hidden to the tray.
            this.Show();
        }
        #endregion
    }

    #endregion
}
