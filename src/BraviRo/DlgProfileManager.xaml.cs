/*
 * Lists the saved profile files as radio buttons in a dialog and lets the user create, edit,
 * delete, import, export, copy and reset them. When the window loads, the list is cleared and
 * refilled from the .pf files in the profile folder, and default profiles are added until there
 * are three. Checking a button stores it in currentProfile and its tooltip in strProfileName. The
 * action handlers read that pair, so a selection must come first, and IsAnyItemSelected recomputes
 * which buttons are enabled. Handlers that change files set bFileListChanged, which the OK button
 * returns as the dialog result, while child dialogs run modally with this window disabled and
 * MainWindow.m_CurrentDiloag pointing to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.IO;

namespace BraviRo
{
    /// <summary>
    /// Plain holder of three strings: a profile's name, its mode text and its icon.
    /// </summary>
    class ProfileManagement
    {
        public string Name { get; set; }
        public string Mode { get; set; }
        public string Icon { get; set; }
    }

    /// <summary>
    /// Interaction logic for DlgProfileManager.xaml
    /// </summary>
    public partial class DlgProfileManager : System.Windows.Window
    {
        /// <summary>
        /// Cleared when the window loads and set by handlers that add, remove, rename or rewrite
        /// profile entries; Yes_Clicked returns it as the DialogResult.
        /// </summary>
        public bool bFileListChanged;
        /// <summary>
        /// The radio button last checked in PROFILELIST; it is null until the user picks one, and
        /// again after deleting the last entry.
        /// </summary>
        public System.Windows.Controls.RadioButton currentProfile;
        /// <summary>
        /// Working profile shared by Edit and Reset, which both reload it from strProfileName
        /// before using it.
        /// </summary>
        public Memory m_Memory = new Memory();
        public bool[] isNeedRst = new bool[3];
        /// <summary>
        /// Name of the selected profile, copied from the checked button's tooltip; handlers use it
        /// to find the .pf file and to ask which device mode holds it.
        /// </summary>
        public string strProfileName { get; set; }
        /// <summary>
        /// Static, so the language set last is shared by every instance; the warning and edit
        /// dialogs are given it, so setSelectedLanguage must run before any handler that opens
        /// them.
        /// </summary>
        public static Languages m_language;

        /// <summary>
        /// Mouse position relative to the window, refreshed on every move and read when the left
        /// button goes down.
        /// </summary>
        Point gs_WindowMouseXY = new Point(0, 0);

        public DlgProfileManager()
        {
            this.InitializeComponent();

            // New bool arrays already start false; the loop sets all three entries explicitly.
            for (int nCount = 0; nCount < 3; nCount++)
            {
                isNeedRst[nCount] = false;
            }
        }

        /// <summary>
        /// Stores the language and sets each caption from a numbered translated message.
        /// </summary>
        public void setSelectedLanguage(Languages language)
        {
            m_language = language;

            DLG_TITLE.Content = language.getTranslatedMsg(0);
            BTN_RESET.Content = language.getTranslatedMsg(21);
            BTN_NEW.Content = language.getTranslatedMsg(22);
            BTN_EDIT.Content = language.getTranslatedMsg(23);
            BTN_DELETE.Content = language.getTranslatedMsg(24);
            BTN_IMPORT.Content = language.getTranslatedMsg(25);
            BTN_EXPORT.Content = language.getTranslatedMsg(26);
            BTN_COPY.Content = language.getTranslatedMsg(27);
        }

        public void listingProfileManage()
        {
            Memory memory = new Memory();
            string[] fs;

            // Removes children from the end, so each index is still valid when it is reached.
            for (int nCount = this.PROFILELIST.Children.Count - 1; nCount >= 0; nCount--)
            {
                this.PROFILELIST.Children.RemoveAt(nCount);
            }

            // Only .pf files directly in the profile folder are read; subfolders are not searched.
            fs = System.IO.Directory.GetFiles(Project.ProfileFolder, "*.pf", System.IO.SearchOption.TopDirectoryOnly);
            for (int i = 0; fs.Length > i; i++)
            {
                String strName = MainWindow.getFileName(fs[i], ".pf");
                // One Memory object is reused for every file, and a file that fails to load gets
                // no entry.
                if (memory.loadProfileFromFile(strName))
                {
                    // A profile named in ProfileNameByMode gets that mode index, for example 1
                    // when its name matches entry 1 ignoring case; any other profile gets 3, the
                    // same value an import uses.
                    int nSelectedProfile = isProfileInDeviceBeSelected(strName);
                    if (nSelectedProfile >= 0)
                    {
                        memory.Mode = nSelectedProfile;
                    }
                    else
                    {
                        memory.Mode = 3;
                    }
                    this.PROFILELIST.Children.Add(createProfileManageItem(strName, memory.ModeName, memory.Picture));
                }
            }

            // Counts every .pf file found, including those that failed to load; with one file,
            // nCount runs 1 and 2, creating Profile2 and Profile3, and with three or more files
            // nothing is created.
            for (int nCount = fs.Length; nCount < 3; nCount++)
            {
                createDefaultProfile(nCount);
            }

            IsAnyItemSelected();
        }

        /// <summary>
        /// Builds ProfileN, where N is nProfile + 1, from the embedded default resource with Mode
        /// set to nProfile, adds it with no picture and saves it with the mode index as text;
        /// nProfile 0 gives Profile1 in mode 0.
        /// </summary>
        private void createDefaultProfile(int nProfile)
        {
            String strName;
            Memory memory = new Memory();

            strName = "Profile" + (nProfile + 1).ToString();

            memory.Mode = nProfile;
            if (memory.loadProfile(BraviRo.Properties.Resources.Default))
            {
                this.PROFILELIST.Children.Add(createProfileManageItem(strName, memory.ModeName, string.Empty));
            }
            memory.saveProfileToFile(strName, nProfile.ToString(), null, null, null);
        }

        /// <summary>
        /// Edit, Export, Copy and Reset need only a selection, but Delete also requires that no
        /// device mode holds the selected profile, so a profile in a mode cannot be deleted here.
        /// </summary>
        public bool IsAnyItemSelected()
        {
            bool nResult = (currentProfile != null);

            this.BTN_EDIT.IsEnabled = nResult;
            this.BTN_EXPORT.IsEnabled = nResult;
            this.BTN_COPY.IsEnabled = nResult;
            this.BTN_RESET.IsEnabled = nResult;
            if (nResult == true && isProfileInDeviceBeSelected(strProfileName) < 0)
                this.BTN_DELETE.IsEnabled = true;
            else
                this.BTN_DELETE.IsEnabled = false;

            return nResult;
        }

        /// <summary>
        /// Linear search of Project.ProfileNameByMode ignoring case; returns the first matching
        /// index, the same number used for Mode and for the reset bit, or -1 when no mode holds the
        /// name.
        /// </summary>
        public int isProfileInDeviceBeSelected(String profileName)
        {
            for (int nCount = 0; nCount < Project.ProfileNameByMode.Length; nCount++)
            {
                if (Project.ProfileNameByMode[nCount].Equals(profileName, StringComparison.OrdinalIgnoreCase))
                {
                    return nCount;
                }
            }
            return -1;
        }

        /// <summary>
        /// Creates each level of a nested key under the current user's Software key, reopening from
        /// the top for each step, then stores key as a string value whose name ends in profile and
        /// num; for example, _0_2 is the third linked program of the first mode.
        /// </summary>
        private void setLinkProgramReg(int profile,int num, String key)
        {
            Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", true).CreateSubKey("Cougar");
            Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", true).OpenSubKey("Cougar", true).CreateSubKey("UIX");
            Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", true).OpenSubKey("Cougar", true).OpenSubKey("UIX", true).CreateSubKey("IcGm61Dll");
            Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", true).OpenSubKey("Cougar", true).OpenSubKey("UIX", true).OpenSubKey("IcGm61Dll", true).SetValue("Dispatcher_id12cf0407_" + profile + "_" + num, key);
        }

        /// <summary>
        /// Builds one list entry: a radio button with the PMIconStyle resource, bound to a
        /// NameBinding. Tag keeps the mode text, which SelectedProfile_Changed and Edit_Clicked
        /// compare with Mode 1 to Mode 3, and ToolTip keeps the name, which becomes strProfileName
        /// when the button is checked.
        /// </summary>
        public System.Windows.UIElement createProfileManageItem(String name, String mode, String path)
        {
            // A null mode becomes empty, so Tag and the binding always hold a string.
            if (mode == null)
                mode = "";
            
            System.Windows.Controls.RadioButton result = new RadioButton()
            {
                Style = (Style)TryFindResource("PMIconStyle"),
                FontFamily = Project.CurFontFamily,
            };
            result.DataContext = new NameBinding() { Name = name, Mode = mode, Picture = path };
            result.Tag = mode;
            result.ToolTip = name;
            result.IsChecked = false;
            result.Checked += new RoutedEventHandler(SelectedProfile_Changed);

            return result;
        }

        /// <summary>
        /// Copies style, font and picture from an existing entry, but Mode is empty and Tag is left
        /// unset, so checking the copy sends no mode command to the device.
        /// </summary>
        public System.Windows.UIElement duplicateProfileManageItem(RadioButton r, String name)
        {
            System.Windows.Controls.RadioButton result = new RadioButton()
            {
                Style = r.Style,
                FontFamily = r.FontFamily,
            };
            result.DataContext = new NameBinding() { Name = name, Mode = string.Empty, Picture = (r.DataContext as NameBinding).Picture };
            result.ToolTip = name;
            result.IsChecked = false;
            result.Checked += new RoutedEventHandler(SelectedProfile_Changed);

            return result;
        }

        /// <summary>
        /// Replaces the whole binding object so that bindings on DataContext pick up the new
        /// values; Tag is not touched, so the entry keeps its mode.
        /// </summary>
        public void changeProfileManageItem(RadioButton r, String name, String mode, String path)
        {
            r.DataContext = new NameBinding() { Name = name, Mode = mode, Picture = path };
            r.ToolTip = name;
        }

        /// <summary>
        /// Changes Mode on the existing binding object in place, leaving Tag as it was.
        /// </summary>
        public void changeProfileManageItemMode(RadioButton r, String mode)
        {
            (r.DataContext as NameBinding).Mode = mode;
        }

        /// <summary>
        /// Opens the profile dialog in create mode, with a fresh Memory loaded from the default
        /// resource and the proposed name; on OK it adds an entry under the name typed in the
        /// dialog and marks the list changed.
        /// </summary>
        private void ShowDialog_CreateDefaultProfile(String name, Memory memory)
        {
            this.IsEnabled = false;

            DlgProfileSelect profile = new DlgProfileSelect();
            profile.setSelectedLanguage(m_language);

            profile.memory = new Memory();
            profile.memory.loadProfile(BraviRo.Properties.Resources.Default);

            profile.DLG1_PFNAME.Text = name;

            MainWindow.m_CurrentDiloag = profile;
            profile.IsEditMode = false;
            profile.Topmost = true;
            bool? result = profile.ShowDialog();
            if (result == true)
            {
                profile.memory.ProfileName = profile.DLG1_PFNAME.Text;
                this.PROFILELIST.Children.Add(createProfileManageItem(profile.memory.ProfileName, profile.memory.ModeName, profile.memory.Picture));
                bFileListChanged = true;
            }

            MainWindow.m_CurrentDiloag = this;

            profile = null;
            this.IsEnabled = true;
        }

        /// <summary>
        /// Applies the project font only when a font name is set and the family exists, then resets
        /// the changed flag and fills the list.
        /// </summary>
        private void StartWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if ((string.IsNullOrEmpty(Project.strCurFontName) != true) && (Project.CurFontFamily != null))
            {
                this.FontFamily = Project.CurFontFamily;
            }

            this.ShowInTaskbar = false;

            bFileListChanged = false;
            
            listingProfileManage();
        }

        /// <summary>
        /// OK returns true only if a profile entry changed during this session; Cancel always
        /// returns false.
        /// </summary>
        private void Yes_Clicked(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = bFileListChanged;
        }

        private void No_Clicked(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Shows a modal warning, using the given text unless it is null or empty, and returns true
        /// when the user confirms; this window stays disabled until the warning closes.
        /// </summary>
        private bool ShowWarningDialog(string strMsg = null)
        {
            DlgWarning warning = new DlgWarning();
            warning.setSelectedLanguage(m_language);
            if (string.IsNullOrEmpty(strMsg) != true)
            {
                warning.setMessage(strMsg);
            }

            this.IsEnabled = false;

            MainWindow.m_CurrentDiloag = warning;
            warning.Topmost = true;
            bool result = warning.ShowDialog().Value;

            MainWindow.m_CurrentDiloag = this;

            warning = null;
            this.IsEnabled = true;

            return result;
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            gs_WindowMouseXY = Mouse.GetPosition(this);
        }

        /// <summary>
        /// Dragging starts only when the pointer is in the top 100 units of the window; DragMove
        /// throws InvalidOperationException when the left button is no longer down, and that
        /// exception is swallowed.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (gs_WindowMouseXY.Y < 100)
                    DragMove();
            }
            catch (InvalidOperationException)
            {
                ;
            }
        }

        /// <summary>
        /// Proposes a free name built from NewProfile and opens the create dialog with it.
        /// </summary>
        private void New_Clicked(object sender, RoutedEventArgs e)
        {
            string newName = MainWindow.getNewFileName("NewProfile", ".pf", false);

            ShowDialog_CreateDefaultProfile(newName, m_Memory);
        }

        /// <summary>
        /// Reloads the selected profile, fills the dialog with its name, picture and three linked
        /// programs, and after OK copies the edited name and links back. If the profile belongs to
        /// the main window's current mode, the main memory is updated as well. In both branches a
        /// Tag of Mode 1, 2 or 3 writes the three links to registry slots 0 to 2 of profile 0, 1 or
        /// 2.
        /// </summary>
        private void Edit_Clicked(object sender, RoutedEventArgs e)
        {
            // Returns before the window is disabled, so a failed load leaves everything unchanged.
            if (m_Memory.loadProfileFromFile(strProfileName) == false)
            {
                return;
            }

            this.IsEnabled = false;
            DlgProfileSelect profile = new DlgProfileSelect();
            profile.setSelectedLanguage(m_language);
            profile.memory = m_Memory;

            profile.DLG1_PFNAME.Text = strProfileName;
            profile.DLG1_IMGNAME.Content = m_Memory.Picture;
            profile.DLG1_PATH1NAME.Content = m_Memory.LinkProgram1;
            profile.DLG1_PATH2NAME.Content = m_Memory.LinkProgram2;
            profile.DLG1_PATH3NAME.Content = m_Memory.LinkProgram3;

            profile.IsEditMode = true;

            MainWindow.m_CurrentDiloag = profile;
            profile.Topmost = true;
            bool? result = profile.ShowDialog();
            // Changes are applied only when the selected entry is still in the list.
            if ((result == true) && (currentProfile != null) && (PROFILELIST.Children.Contains(currentProfile) == true))
            {
                m_Memory.ProfileName = profile.DLG1_PFNAME.Text;
                m_Memory.LinkProgram1 = profile.DLG1_PATH1NAME.Content.ToString();
                m_Memory.LinkProgram2 = profile.DLG1_PATH2NAME.Content.ToString();
                m_Memory.LinkProgram3 = profile.DLG1_PATH3NAME.Content.ToString();
                // Tag is kept when the entry is rewritten; an entry made by Copy has no Tag and
                // gets empty mode text.
                if (currentProfile.Tag != null)
                    changeProfileManageItem(currentProfile, m_Memory.ProfileName, currentProfile.Tag.ToString(), m_Memory.Picture);
                else
                    changeProfileManageItem(currentProfile, m_Memory.ProfileName, "", m_Memory.Picture);
                // A profile held by no mode gives -1 here; otherwise this matches when the edited
                // profile is the one in the main window's current mode.
                if (isProfileInDeviceBeSelected(strProfileName) == MainWindow.m_Memory.Mode)
                {
                    // The main window renames the mode's profile first; then its memory takes the
                    // edited picture, name and links and is flagged to refresh its UI.
                    MainWindow.changeProfileByMode(MainWindow.m_Memory.Mode, m_Memory.ProfileName);
                    MainWindow.m_Memory.Picture = m_Memory.Picture;
                    MainWindow.m_Memory.ProfileName = m_Memory.ProfileName;
                    MainWindow.m_Memory.LinkProgram1 = m_Memory.LinkProgram1;
                    MainWindow.m_Memory.LinkProgram2 = m_Memory.LinkProgram2;
                    MainWindow.m_Memory.LinkProgram3 = m_Memory.LinkProgram3;
                    MainWindow.m_Memory.IsNeedRefreshUI = true;
                    bFileListChanged = true;

                    // Tag text picks the first registry argument (Mode 1 is 0, Mode 2 is 1, Mode 3
                    // is 2), and the second argument numbers the linked program from 0.
                    if (currentProfile.Tag != null)
                    { 
                       if (currentProfile.Tag.ToString() == "Mode 1")
                       {
                            setLinkProgramReg(0, 0, m_Memory.LinkProgram1);
                            setLinkProgramReg(0, 1, m_Memory.LinkProgram2);
                            setLinkProgramReg(0, 2, m_Memory.LinkProgram3);
                       }
                       else if (currentProfile.Tag.ToString() == "Mode 2")
                       {
                            setLinkProgramReg(1, 0, m_Memory.LinkProgram1);
                            setLinkProgramReg(1, 1, m_Memory.LinkProgram2);
                            setLinkProgramReg(1, 2, m_Memory.LinkProgram3);
                       }
                       else if (currentProfile.Tag.ToString() == "Mode 3")
                       {
                           setLinkProgramReg(2, 0, m_Memory.LinkProgram1);
                           setLinkProgramReg(2, 1, m_Memory.LinkProgram2);
                           setLinkProgramReg(2, 2, m_Memory.LinkProgram3);
                       }
                    }
                }
                else
                {
                    // The same registry writes, for a profile that is not in the main window's
                    // current mode.
                    if (currentProfile.Tag != null)
                    { 
                        if (currentProfile.Tag.ToString() == "Mode 1")
                        {
                            setLinkProgramReg(0, 0, m_Memory.LinkProgram1);
                            setLinkProgramReg(0, 1, m_Memory.LinkProgram2);
                            setLinkProgramReg(0, 2, m_Memory.LinkProgram3);
                        }
                        else if (currentProfile.Tag.ToString() == "Mode 2")
                        {
                            setLinkProgramReg(1, 0, m_Memory.LinkProgram1);
                            setLinkProgramReg(1, 1, m_Memory.LinkProgram2);
                            setLinkProgramReg(1, 2, m_Memory.LinkProgram3);
                        }
                        else if (currentProfile.Tag.ToString() == "Mode 3")
                        {
                            setLinkProgramReg(2, 0, m_Memory.LinkProgram1);
                            setLinkProgramReg(2, 1, m_Memory.LinkProgram2);
                            setLinkProgramReg(2, 2, m_Memory.LinkProgram3);
                        }
                    }
                }
            }

            // A rename leaves the file under the new name, so the old .pf file is removed. A
            // missing or locked file is ignored. If loading failed earlier the method returned
            // before this point, so an unchanged name deletes nothing. The mode that holds the
            // profile, the main list and the selection follow the new name.
            if (m_Memory.ProfileName != strProfileName)
            {
                try
                {
                    File.Delete(Project.ProfileFolder + strProfileName + ".pf");
                }
                catch (Exception)
                {
                }
                MainWindow.changeProfileByName(strProfileName, m_Memory.ProfileName);
                bFileListChanged = true;
                strProfileName = m_Memory.ProfileName;
            }

            // Restores the current-dialog pointer and re-enables this window after the edit dialog
            // closes.
            MainWindow.m_CurrentDiloag = this;

            profile = null;
            this.IsEnabled = true;
        }


        /// <summary>
        /// Asks for confirmation, deletes the file and removes the entry, then checks the entry
        /// that moves into the freed index, which runs SelectedProfile_Changed and updates the
        /// selection. Deleting the second of four entries checks the former third; deleting the
        /// last entry leaves nothing selected.
        /// </summary>
        private void Delete_Clicked(object sender, RoutedEventArgs e)
        {
            if ((currentProfile == null) || (string.IsNullOrEmpty(strProfileName) == true))
            {
                return;
            }
            if (ShowWarningDialog(m_language.getTranslatedMsg(30)) == false)
            {
                return;
            }

            // The file is deleted before the list changes, so if File.Delete throws, the entry
            // stays.
            File.Delete(MainWindow.getFilePath(strProfileName, ".pf"));
            int nCurIndex = PROFILELIST.Children.IndexOf(currentProfile);
            
            this.PROFILELIST.Children.Remove(currentProfile);
            if ((nCurIndex >= 0) && (nCurIndex < PROFILELIST.Children.Count))
            {
                (PROFILELIST.Children[nCurIndex] as RadioButton).IsChecked = true;
            }
            else
            {
                currentProfile = null;
                strProfileName = string.Empty;
            }
            
            bFileListChanged = true;

            IsAnyItemSelected();
        }

        /// <summary>
        /// Loads the chosen file to make sure it parses as a profile, then writes its bytes into
        /// the profile folder under the file's own name without the extension. A name that already
        /// exists there is refused, and any SystemException shows a warning instead of escaping.
        /// </summary>
        private void Import_Clicked(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.FileName = "";
            dlg.InitialDirectory = null;
            dlg.Filter = "Profile File(*.Pf)|*.pf;*.PF";
            bool? result = dlg.ShowDialog();
            if (result == true)
            {
                if (string.IsNullOrEmpty(dlg.FileName) != true)
                {
                    try
                    {
                        Memory memory = new Memory();
                        if (memory.loadProfileFromFullPath(dlg.FileName) == false)
                        {
                            ShowWarningDialog(m_language.getTranslatedMsg(137));
                            return;
                        }

                        // This strips the ".pf" extension in any case to get the profile name.
                        string fileName = System.Text.RegularExpressions.Regex.Replace(dlg.SafeFileName, @"\.pf$", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        // The converter turns a profile name into its full path in the profile
                        // folder, and that path is used for both the exists check and the write.
                        string fileFullPath = new MainWindow.profileItemConverter().ConvertBack(fileName, null, null, null) as string;
                        if (File.Exists(fileFullPath))
                        {
                            ShowWarningDialog(m_language.getTranslatedMsg(38));
                            return;
                        }
                        // An imported profile is in no mode, as a copy is.
                        memory.Mode = 3;
                        // Writes the loaded memory's profile bytes rather than copying the source
                        // file.
                        File.WriteAllBytes(fileFullPath, memory.Profile);
                        this.PROFILELIST.Children.Add(createProfileManageItem(fileName, memory.ModeName, memory.Picture));
                        bFileListChanged = true;
                    }
                    catch (SystemException)
                    {
                        ShowWarningDialog("Fail in Import profile");
                    }
                }
                else
                {
                    ShowWarningDialog("No Selected Item!");
                }
            }
        }

        /// <summary>
        /// Copies the selected profile's file to the chosen path, overwriting any file already
        /// there; the suggested file name is the profile name plus .pf, and copy failures show a
        /// warning.
        /// </summary>
        private void Export_Clicked(object sender, RoutedEventArgs e)
        {
            if ((currentProfile == null) || (string.IsNullOrEmpty(strProfileName) == true))
            {
                return;
            }

            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.FileName = strProfileName + ".pf";
            dlg.InitialDirectory = null;
            dlg.Filter = "Profile File(*.Pf)|*.pf;*.PF";
            bool? result = dlg.ShowDialog();
            if (result == true)
            {
                if (dlg.FileName != string.Empty)
                {
                    try
                    {
                        File.Copy(MainWindow.getFilePath(strProfileName, ".pf"), dlg.FileName, true);
                    }
                    catch (SystemException)
                    {
                        ShowWarningDialog("Fail in export the selected profile.");
                    }
                }
                else
                {
                    ShowWarningDialog("No Selected Item!");
                }
            }
        }
        

        /// <summary>
        /// Copies the selected file under a new name derived from the current one and adds an entry
        /// from duplicateProfileManageItem, so the copy shows no mode; an empty new name cancels.
        /// </summary>
        private void Copy_Clicked(object sender, RoutedEventArgs e)
        {
            if ((currentProfile == null) || (string.IsNullOrEmpty(strProfileName) == true))
            {
                return;
            }
            string newName = MainWindow.getNewFileName(strProfileName, ".pf", true);
            if (string.IsNullOrEmpty(newName) == true)
            {
                return;
            }
            string newPath = MainWindow.getFilePath(newName, ".pf");
            File.Copy(MainWindow.getFilePath(strProfileName, ".pf"), newPath, true);
            this.PROFILELIST.Children.Add(duplicateProfileManageItem(currentProfile, newName));

            bFileListChanged = true;
        }

        /// <summary>
        /// With nothing selected, confirming message 39 sets all three low bits of
        /// IsNeedResetDevice (7 is binary 111), one per mode. Otherwise, after confirmation, the
        /// selected profile is loaded, its picture and links are cleared, the default resource is
        /// loaded over it, and the file is saved under the same name.
        /// </summary>
        private void Reset_Clicked(object sender, RoutedEventArgs e)
        {
            if ((currentProfile == null) || (string.IsNullOrEmpty(strProfileName) == true))
            {
                if (ShowWarningDialog(m_language.getTranslatedMsg(39)))
                {
                    MainWindow.m_Memory.IsNeedResetDevice |= 7;
                }
                return;
            }
            if (ShowWarningDialog(m_language.getTranslatedMsg(29)) == false)
            {
                return;
            }

            if (m_Memory.loadProfileFromFile(strProfileName) == false)
            {
                return;
            }
            m_Memory.Picture = string.Empty;
            m_Memory.LinkProgram1 = string.Empty;
            m_Memory.LinkProgram2 = string.Empty;
            m_Memory.LinkProgram3 = string.Empty;
            m_Memory.loadProfile(BraviRo.Properties.Resources.Default);

            int nCurProfile = isProfileInDeviceBeSelected(strProfileName);
            if (nCurProfile >= 0)
            {
                // Only the holding mode's bit is set; for example, a profile in mode 2 sets 1 << 2
                // = 4.
                MainWindow.m_Memory.IsNeedResetDevice |= 1 << nCurProfile;
            }

            // The entry loses its picture and takes the mode text of the reset memory; its Tag
            // stays as before.
            changeProfileManageItem(currentProfile, strProfileName, m_Memory.ModeName, string.Empty);

            m_Memory.saveProfileToFile(strProfileName, null, null, null, null);
        }

        /// <summary>
        /// Runs whenever a button is checked. A Tag of Mode 1, 2 or 3 sends a feature report to the
        /// device whose last byte is 0, 1 or 2, and any other Tag, or none, sends nothing; the
        /// tooltip then becomes strProfileName and the button states are refreshed.
        /// </summary>
        private void SelectedProfile_Changed(object sender, RoutedEventArgs e)
        {
            currentProfile = sender as RadioButton;
            if (currentProfile.Tag != null)
            {
                switch (currentProfile.Tag.ToString())
                {
                    case "Mode 1":
                        {
                            MainPage.Functions.SetFeature(new byte[] { 12, 196, 7, 0 }, MainWindow.DevicePath, 2053u);
                            break;
                        }
                    case "Mode 2":
                        {
                            MainPage.Functions.SetFeature(new byte[] { 12, 196, 7, 1 }, MainWindow.DevicePath, 2053u);
                            break;
                        }
                    case "Mode 3":
                        {
                            MainPage.Functions.SetFeature(new byte[] { 12, 196, 7, 2 }, MainWindow.DevicePath, 2053u);
                            break;
                        }
                }
            }

            strProfileName = currentProfile.ToolTip.ToString();

            IsAnyItemSelected();
        }

        /// <summary>
        /// Turns wheel movement into horizontal scrolling: a wheel step up with Delta 120 lowers
        /// the offset by 120, moving the view left. Marking the event handled stops the viewer's
        /// default wheel scrolling.
        /// </summary>
        private void ListViewScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scrollViewer = (ScrollViewer)sender;
            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - e.Delta);

            e.Handled = true;
        }
    }
}
