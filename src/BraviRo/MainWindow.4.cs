/*
 * Handlers and helpers behind the main window's LED brightness sliders, macro group and macro
 * lists, profile lists, quick-launch programs, shortcuts, mouse-pad presets and update checks.
 * Most state lives in flat files under the project folders: a directory per macro group holding
 * .mac files, .pf profile files, and the Launcher.ini, Shortcut.ini, MousePad.ini and Profile.ini
 * settings files. Listing methods rebuild a UI collection from those files, and matching
 * append/remove methods edit the same files, so list positions and file order must stay in step.
 * Brightness handlers write straight into the device memory image m_Memory and ask the device to
 * reload. The software update path checks a version file on the web, downloads and unpacks a newer
 * setup in the background, and reports progress to the update dialog by window messages.
 */
namespace BraviRo
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    using System.Net;
    using System.Net.NetworkInformation;
    using System.Text.RegularExpressions;
    using System.Windows.Media;
    using System.Windows.Controls.Primitives;
    using System.Threading;
    using System.Drawing;
    using System.Windows.Interop;
    using Microsoft.Win32;
    using System.Security.Principal;


    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector
    {
        /*Current LED brightness*/
        private void LED1Bright_Changed(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The DPI LED data repeats in three blocks 95 bytes apart, each starting at Addr, so
            // each write below is done once per block.
            int Addr = getCurrentDPILEDSequencesAddress();
            byte value;

            value = (byte)BRIGHT_SLIDER.Value;
            // The slider value is cast to a byte and clamped up to at least 7, so a slider at 0 to
            // 6 still writes 7.
            if (value < 7) value = 7; //very low

            if (LED1_ON.IsChecked == true)
            {
                // With LED1_ON checked only the first byte of each block is set, e.g. Addr 10
                // writes offsets 10, 105 and 200.
                for (int i = 0; i < 3; i++) m_Memory[i * 95 + Addr] = value;
            }
            else
            {
                // In the other mode the first byte of the block is read as an entry count, and
                // brightness sits in the first byte of each 4-byte entry from Addr+1 on; with len
                // 3 and Addr 10 the first block writes 11, 15 and 19.
                int len = m_Memory[Addr];
                for (int i = 0; i < 3; i++)
                {
                    int offset = i * 95 + Addr + 1;
                    for (int j = 0; j < len; j++, offset += 4) m_Memory[offset] = value;
                }
            }

            /*Device Output Enable*/
            if (null != e)
                IcGM.ledEffectReload();
        }

        /// <summary>
        /// Same scheme as LED1Bright_Changed, but the logo data is one block only; a null event
        /// argument updates memory without asking the device to reload.
        /// </summary>
        private void LED2Bright_Changed(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int Addr = getCurrentLOGOSequencesAddress();
            byte value;

            value = (byte)BRIGHT2_SLIDER.Value;
            if (value < 7) value = 7; //very low

            // When LED2_ON is checked, the block's first byte is the brightness itself rather than
            // the entry count read in the other branch.
            if (LED2_ON.IsChecked == true)
            {
                m_Memory[Addr] = value;
            }
            else
            {
                int len = m_Memory[Addr];
                int offset = Addr + 1;
                for (int j = 0; j < len; j++, offset += 4) m_Memory[offset] = value;
            }

            /*Device Output Enable*/
            if (null != e)
                IcGM.ledEffectReload();
        }

        /// <summary>
        /// Shared by the static path helpers below; null means no group is selected, which makes
        /// ListingMacros show nothing and macroNameToPath fall back to the macro root folder.
        /// </summary>
        public static string strCurrentMacroGroupName { get; set; }
        private void ListingMacroGroups()
        {
            MACROGRPLIST.Items.Clear();
            // Macro groups are directories whose names end in .grp directly under the macro
            // folder; files are not listed here.
            string[] strMacroGroup = Directory.GetDirectories(Project.MacroFolder, "*.grp", SearchOption.TopDirectoryOnly);
            for (int i = 0; i < strMacroGroup.Length; i++)
            {
                MACROGRPLIST.Items.Add(createFileListItem(strMacroGroup[i], ".grp"));
            }
            // Only a non-empty list gets a selection; an empty one stays at index -1.
            if (strMacroGroup.Length > 0) // set Macro Group as default group
                MACROGRPLIST.SelectedIndex = 0;

            IsMoreThanOneItem(MACROGRPLIST, "Macro", 0);
            enableMacroUI();
        }

        /// <summary>
        /// Clears the macro buttons, then adds one radio button per .mac file in the folder of the
        /// current group.
        /// </summary>
        private void ListingMacros()
        {
            // remove all proviously exist items
            for (int i = (MACROLIST.Children.Count - 1); i >= 0; i--) MACROLIST.Children.RemoveAt(i);

            // if Macro Group has no item, return.
            if (strCurrentMacroGroupName == null) return;

            // Listing Macro that is existed in current Group.
            string[] strMacros = Directory.GetFiles(((new macroGroupConverter()).ConvertBack(strCurrentMacroGroupName, null, null, null) as string) + "\\", "*.mac", SearchOption.TopDirectoryOnly);
            // The group name is turned back into its folder path by macroGroupConverter; files in
            // subfolders are not included.
            for (int i = 0; i < strMacros.Length; i++)
            {
                MACROLIST.Children.Add(createMacroItem(strMacros[i]));
            }
            // Each new button starts unchecked, so edit and export are disabled until a macro is
            // checked.
            MCBTN_EDIT.IsEnabled = false;
            MCBTN_EXPORT.IsEnabled = false;
        }
        private void removeAllMacroItems()
        {
            for (int i = (MACROLIST.Children.Count - 1); i >= 0; i--)
            {
                MACROLIST.Children.RemoveAt(i);
            }
        }
        /// <summary>
        /// Creates the group folder first; if that or any later step throws, the exception is
        /// swallowed and the list may be left unchanged.
        /// </summary>
        private void createNewMacroGroup(string GroupName)
        {
            try
            {
                Directory.CreateDirectory((new macroGroupConverter()).ConvertBack(GroupName, null, null, null) as string);
                MACROGRPLIST.Items.Add(prepareUIComboBoxItem(GroupName));
                // When the new group is the second entry, the shared update helpers run in place
                // of the selection and button enabling below.
                if (MACROGRPLIST.Items.Count == 2)
                {
                    IsMoreThanOneItem(MACROGRPLIST, "Macro", 0);
                    enableMacroUI();
                }
                else
                {
                    MACROGRPLIST.SelectedIndex = MACROGRPLIST.Items.Count - 1;
                    MCBTN_DELETE.IsEnabled = true;
                    MCBTN_COPY.IsEnabled = true;
                    MCBTN_NEWM.IsEnabled = true;
                    MCBTN_IMPORT.IsEnabled = true;
                }
            }
            catch (System.Exception)
            {
                return;
            }
        }
        /// <summary>
        /// Short form that builds the path inside the currently selected group.
        /// </summary>
        private static string macroNameToPath(string name, bool bNeedExtName = true)
        {
            return macroNameToPath(strCurrentMacroGroupName, name, bNeedExtName);
        }
        /// <summary>
        /// Gives group folder, backslash, name and optionally .mac; with no current group the name
        /// is appended straight to Project.MacroFolder. Any exception gives an empty string.
        /// </summary>
        private static string macroNameToPath(string grpName, string name, bool bNeedExtName = true)
        {
            string strPath = null;
            try
            {
                // The test is on the current group, not on grpName, so a group passed in is
                // ignored while no group is selected.
                if (strCurrentMacroGroupName != null)
                {
                    strPath = (new macroGroupConverter()).ConvertBack(grpName, null, null, null) as string;
                    strPath += "\\";
                    strPath += name;
                }
                else
                {
                    strPath = Project.MacroFolder + name;
                }
                if (bNeedExtName) strPath += ".mac";
            }
            catch (System.Exception)
            {
                return string.Empty;
            }
            return strPath;
        }
        /// <summary>
        /// Writes the macro bytes under name, first renaming the old file when the name changed;
        /// returns false if the target exists and overwriting is not forced, or if any I/O step
        /// throws.
        /// </summary>
        internal static bool saveMacroFile(string Oldname, string name, ref byte[] buffer, bool bForce = false)
        {
            try
            {
                string strPathNew;
                if (Oldname != name)
                {
                    try
                    {
                        string strPathOld = macroNameToPath(Oldname);
                        strPathNew = macroNameToPath(name);
                        // If the move throws (old file missing or new name taken), the error is
                        // swallowed and bForce stays as passed, so the later existence check can
                        // still refuse the write.
                        System.IO.File.Move(strPathOld, strPathNew);
                        // The file now under the new name is this macro's own, so it is overwritten.
                        bForce = true;
                    }
                    catch (System.Exception)
                    { }
                }
                strPathNew = macroNameToPath(name);
                if (!bForce && File.Exists(strPathNew)) return false;
                System.IO.File.WriteAllBytes(strPathNew, buffer);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }

        }
        /// <summary>
        /// On success buffer holds the file bytes; on a size or count failure it still holds the
        /// bytes read while the method returns false.
        /// </summary>
        internal static bool loadMacroFromFile(string name, out byte[] buffer)
        {
            try
            {
                string Path = macroNameToPath(name);
                if (String.IsNullOrEmpty(Path) || !File.Exists(Path))
                {
                    buffer = null;
                    return false;
                }

                try
                {
                    buffer = System.IO.File.ReadAllBytes(Path);
                }
                catch (System.Exception )
                {
                    buffer = new byte[1];
                    return false;
                }

                // A macro file must be exactly 2048 bytes.
                if (buffer.Length != 2048) return false;
                // Bytes 3 and 4 form a little-endian count; e.g. 0xC8 and 0x07 give 200 + 7*256 =
                // 1992, the largest value accepted.
                if ((buffer[3] + buffer[4] * 256) > 1992) // check function count ,  1992/8 = 249.
                    return false;

                return true;
            }
            catch (System.Exception)
            {
                buffer = null;
                return false;
            }
        }
        /// <summary>
        /// Fills the profile list from the .pf files, first seeding three profiles when fewer than
        /// three exist.
        /// </summary>
        private void ListingProfiles()
        {
            PROFILELIST.Items.Clear();
            string[] strProfiles = Directory.GetFiles(Project.ProfileFolder, "*.pf", SearchOption.TopDirectoryOnly);
            // With fewer than three profiles, Profile1 to Profile3 are written from the built-in
            // default profile, each saved with Mode set to its index 0 to 2, and the folder is
            // read again.
            if (strProfiles.Length < 3)
            {
                Memory mem = new Memory();
                if (mem.loadProfile(BraviRo.Properties.Resources.Default))
                {
                    for (int i = 0; i < 3; i++)
                    {
                        string fileName = "Profile" + (1 + i).ToString();
                        mem.Mode = i;
                        mem.saveProfileToFile(fileName, i.ToString(), null, null, null);
                    }
                }
                mem = null;
                strProfiles = Directory.GetFiles(Project.ProfileFolder, "*.pf", SearchOption.TopDirectoryOnly);
            }

            for (int i = 0; i < strProfiles.Length; i++)
            {
                PROFILELIST.Items.Add(createFileListItem(strProfiles[i], ".pf"));
            }

            IsMoreThanOneItem(PROFILELIST, "Profile", 0);
        }
        /// <summary>
        /// Lists the profiles that the current mode may pick, leaving out the names tied to the
        /// other two modes.
        /// </summary>
        private void rebuildProfileListForCurrentMode(int nProfile)
        {
            string[] strList = new string[3];
            // Example: nProfile 1 puts the names for modes 0 and 2 into strList[0] and strList[1];
            // strList[2] stays null.
            for (int i = 0, j = 0; i < 3; i++)
            {
                if (i != nProfile)
                {
                    strList[j] = Project.ProfileNameByMode[i];
                    j++;
                }
            }
            PROFILELIST.Items.Clear();
            string[] strFileList = Directory.GetFiles(Project.ProfileFolder, "*.pf", SearchOption.TopDirectoryOnly);
            for (int i = 0; i < strFileList.Length; i++)
            {
                string Name = getFileName(strFileList[i], ".pf");
                // Names are compared without regard to case, so a file differing only in case from
                // a profile of another mode is hidden too.
                if (!Name.Equals(strList[0], StringComparison.OrdinalIgnoreCase) && !Name.Equals(strList[1], StringComparison.OrdinalIgnoreCase))
                {
                    PROFILELIST.Items.Add(createFileListItem(strFileList[i], ".pf"));
                }
            }

            IsMoreThanOneItem(PROFILELIST, "Profile", 0);
        }
        /// <summary>
        /// Finds a list entry by its DataContext string with an exact, case-sensitive match; a null
        /// name or no match gives -1.
        /// </summary>
        internal int findProfileItem(string strName)
        {
            if (null != strName)
            {
                for (int i = 0; i < PROFILELIST.Items.Count; i++)
                {
                    ComboBoxItem item = (ComboBoxItem)PROFILELIST.Items[i];
                    if (strName == (string)item.DataContext)
                        return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// bExist reports whether the file was already there before it was overwritten; on any
        /// exception it is false and the method returns false.
        /// </summary>
        internal static bool saveProfile(string name, ref byte[] buffer, out bool bExist)
        {
            try
            {
                string strPath = (new profileItemConverter()).ConvertBack(name, null, null, null) as string;
                bExist = File.Exists(strPath);
                System.IO.File.WriteAllBytes(strPath, buffer);
                return true;
            }
            catch (System.Exception)
            {
                bExist = false;
                return false;
            }
        }
        /// <summary>
        /// Reads the named profile file and passes it through copyProfile's header check into the
        /// caller's buffer.
        /// </summary>
        internal static bool loadProfile(string name, ref byte[] profile)
        {
            try
            {
                byte[] buffer;
                buffer = System.IO.File.ReadAllBytes((new profileItemConverter()).ConvertBack(name, null, null, null) as string);
                return copyProfile(ref buffer, ref profile);

            }
            catch (System.Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// profile must be at least as long as buffer, and at least 0x2010 bytes when the version
        /// is reset; otherwise an exception is caught and false is returned.
        /// </summary>
        internal static bool copyProfile(ref byte[] buffer, ref byte[] profile)
        {
            try
            {
                if (buffer[0] != 0x61 || buffer[1] != 0x6D) return false; //"am" check header of file
                buffer.CopyTo(profile, 0);
                // When byte 3 is not 5 it is set to 5 and offsets 0x810 through 0x200F (6144
                // bytes) are cleared in the copy; the source buffer is not changed.
                if (buffer[3] != 5) // For Protocol v1.3, version 5. It is no compatible with this version app.
                {
                    profile[3] = 5;
                    for (int i = 0x810; i < 0x2010; i++) profile[i] = 0;
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Profile.ini holds one profile name per mode, one per line; anything other than exactly
        /// three lines, or a missing file, is replaced with the default names. The result is true
        /// on every path that returns.
        /// </summary>
        public bool ListingProfileByMode()
        {
            string strPath = Project.SettingsFolder + @"Profile.ini";
            if (System.IO.File.Exists(strPath))
            {
                string[] strData;
                strData = System.IO.File.ReadAllLines(strPath);
                if (strData.Length == 3)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        Project.ProfileNameByMode[i] = strData[i];
                    }
                    return true;
                }
            }
            System.IO.File.WriteAllLines(strPath, Project.DefualtProfileNameByMode);
            for (int i = 0; i < Project.DefualtProfileNameByMode.Length; i++)
            {
                Project.ProfileNameByMode[i] = Project.DefualtProfileNameByMode[i];
            }
            return true;
        }
        /// <summary>
        /// Returns false for a mode outside 0 to 2 or an unchanged name, otherwise saves the new
        /// mapping; a null name throws.
        /// </summary>
        public static bool changeProfileByMode(int nMode, string newProfileName)
        {
            if (nMode < 0 || nMode >= 3) return false;
            if (newProfileName.Equals(Project.ProfileNameByMode[nMode], StringComparison.Ordinal)) return false;
            Project.ProfileNameByMode[nMode] = newProfileName;
            return rebuildProfileByMode();
        }
        /// <summary>
        /// Every mode mapped to the old name is renamed, so one profile used by two modes changes
        /// in both; false if no mode used it.
        /// </summary>
        public static bool changeProfileByName(string oldProfileName, string newProfileName)
        {
            bool bSuccess = false;
            for (int i = 0; i < Project.ProfileNameByMode.Length; i++)
            {
                if (oldProfileName.Equals(Project.ProfileNameByMode[i], StringComparison.Ordinal))
                {
                    bSuccess = true;
                    Project.ProfileNameByMode[i] = newProfileName;
                }
            }
            if (!bSuccess) return false;
            return rebuildProfileByMode();
        }
        /// <summary>
        /// Rewrites Profile.ini from the in-memory mapping; it returns true unless the write
        /// throws.
        /// </summary>
        public static bool rebuildProfileByMode()
        {
            string strPath = Project.SettingsFolder + @"Profile.ini";
            System.IO.File.WriteAllLines(strPath, Project.ProfileNameByMode);
            return true;
        }
        /// <summary>
        /// Rebuilds the launcher buttons from Launcher.ini, one path per line, skipping paths whose
        /// file no longer exists.
        /// </summary>
        public void ListingAppLauchers()
        {
            // The loop stops at index 1, so the first child is kept and launcher items start at
            // index 1 when it is present.
            for (int i = (APPLIST.Children.Count - 1); i > 0; i--)
            {
                APPLIST.Children.RemoveAt(i);
            }
            string fileName = Project.SettingsFolder + @"Launcher.ini";
            if (!File.Exists(fileName)) return;
            string[] paths = File.ReadAllLines(fileName);
            foreach (string path in paths)
            {
                // The button's index in APPLIST becomes its launch parameter, so it lines up with
                // the 1-based index taken by getLaunchProgram.
                if (File.Exists(path))
                    APPLIST.Children.Add(createAppItem(path, (byte)(APPLIST.Children.Count)));
            }
        }
        /// <summary>
        /// Shortcut.ini is a flat run of 5-byte records, one per shortcut button, read in file
        /// order.
        /// </summary>
        public void ListingShortcuts()
        {
            // As with the launcher list, child 0 is kept, so shortcut buttons sit at indexes from
            // 1, which is the numbering removeShortcut expects.
            for (int i = (SHORTCUTLIST.Children.Count - 1); i > 0; i--)
            {
                SHORTCUTLIST.Children.RemoveAt(i);
            }
            string fileName = Project.SettingsFolder + @"Shortcut.ini";
            if (!File.Exists(fileName)) return;
            byte[] bytes = File.ReadAllBytes(fileName);
            for (int i = 0; i < bytes.Length; i += 5)
            {
                byte[] buffer = new byte[5];
                for (int j = 0; j < 5; j++) buffer[j] = bytes[i + j];
                SHORTCUTLIST.Children.Add(createShortcutItem(buffer));
            }
        }
        /// <summary>
        /// Each line of MousePad.ini is a comma-separated record whose first field is the pad name
        /// shown in the list; a missing or empty file brings back the defaults.
        /// </summary>
        public void ListingMousePad()
        {
            for (int i = (PadLIST.Items.Count - 1); i >= 0; i--)
                PadLIST.Items.RemoveAt(i);

            string fileName = Project.SettingsFolder + @"MousePad.ini";
            if (!File.Exists(fileName))
            {
                listDefaultMousePads();
                return;
            }
            string[] AllItems = File.ReadAllLines(fileName);
            if (AllItems.Length == 0)
            {
                listDefaultMousePads();
                return;
            }
            for (int i = 0; i < AllItems.Length; i++)
            {
                string[] items = AllItems[i].Split(',');
                PadLIST.Items.Add(prepareUIComboBoxItem(items[0]));
            }
            IsMoreThanOnePad();
        }
        /// <summary>
        /// Adds the built-in pad records to the list, starting a new MousePad.ini with the first
        /// record when none exists, then appending the rest.
        /// </summary>
        public void listDefaultMousePads()
        {
            string fileName = Project.SettingsFolder + @"MousePad.ini";
            bool bCreatedFile = false;
            // If the file already exists, even empty, every default record is appended to it
            // instead of replacing it.
            if (File.Exists(fileName))
                bCreatedFile = true;
            for (int i = 0; i < Project.DefaultMousePads.Length; i++)
            {
                string[] intems = Project.DefaultMousePads[i].Split(',');
                if (!bCreatedFile)
                {
                    File.WriteAllText(fileName, Project.DefaultMousePads[i] + Environment.NewLine);
                    bCreatedFile = true;
                }
                else
                    File.AppendAllText(fileName, Project.DefaultMousePads[i] + Environment.NewLine);
                PadLIST.Items.Add(prepareUIComboBoxItem(intems[0]));
            }
            IsMoreThanOnePad();
        }
        /// <summary>
        /// Shows a file as a combo box item under its bare name, e.g. the Game.pf file in the
        /// profile folder becomes Game.
        /// </summary>
        public object createFileListItem(string Path, string extName)
        {
            string strName = getFileName(Path, extName);
            return prepareUIComboBoxItem(strName);
        }
        /// <summary>
        /// Every macro button shares the same GM62.funcMacro object as DataContext; buttons differ
        /// only by the macro name in Content.
        /// </summary>
        public UIElement createMacroItem(string path)
        {
            string strName = getFileName(path, ".mac");
            UIElement elem = (new RadioButton
            {
                Style = (Style)this.TryFindResource("TSUBBTNMACRO"),
                FontFamily = Project.CurFontFamily,
                DataContext = GM62.funcMacro,
                Content = strName,
                ToolTip = strName,
                IsChecked = false
            });
            (elem as ToggleButton).PreviewMouseLeftButtonDown += Drag_MouseLeftButtonDown;
            (elem as ToggleButton).GiveFeedback += Drag_GiveFeedback;

            (elem as ToggleButton).Checked += MacroItem_Clicked;
            return elem;
        }
        public UIElement createAppItem(string path, byte param = 0)
        {
            // funcLaunch is cloned so that setting the launch index at byte 4 does not change the
            // shared template.
            byte[] operand = (byte[])GM62.funcLaunch.Clone();
            operand[4] = param;

            UIElement elem = new RadioButton();
            // If reading the icon or any setting throws, the button is still returned with
            // whatever was set before the failure.
            try
            {
                string strName = System.IO.Path.GetFileNameWithoutExtension(path);

                (elem as RadioButton).Style = (Style)this.TryFindResource("TQLAUNCHICON");
                (elem as RadioButton).FontFamily = Project.CurFontFamily;
                (elem as RadioButton).DataContext = operand;
                (elem as RadioButton).Content = strName;
                (elem as RadioButton).ToolTip = path;
                (elem as RadioButton).Background = new ImageBrush(ToImageSource(path));
                (elem as RadioButton).IsChecked = false;
                (elem as ToggleButton).PreviewMouseLeftButtonDown += Drag_MouseLeftButtonDown;
                (elem as ToggleButton).GiveFeedback += Drag_GiveFeedback;
            }
            catch (System.Exception) { }
            return elem;
        }

        /// <summary>
        /// The 5-byte code is kept as DataContext and its readable text from HidTable is used as
        /// both label and tooltip.
        /// </summary>
        public UIElement createShortcutItem(byte[] code)
        {
            UIElement elem = new RadioButton();
            try
            {
                (elem as RadioButton).Style = (Style)this.TryFindResource("TSUBBTNSHORTCUT");
                (elem as RadioButton).FontFamily = Project.CurFontFamily;
                (elem as RadioButton).DataContext = code;
                (elem as RadioButton).Content = HidTable.strCodeSequnces(code);
                (elem as RadioButton).ToolTip = (elem as RadioButton).Content;
                (elem as RadioButton).IsChecked = false;
                (elem as ToggleButton).PreviewMouseLeftButtonDown += Drag_MouseLeftButtonDown;
                (elem as ToggleButton).GiveFeedback += Drag_GiveFeedback;
            }
            catch (System.Exception) { }
            return elem;
        }
        /// <summary>
        /// Strips doubled backslashes, the known folder for the extension, and the extension
        /// itself, removing every occurrence of each, not just prefix and suffix.
        /// </summary>
        internal static string getFileName(string path, string extName)
        {
            string strDelete = "";
            if (extName == ".mac")
                strDelete = ((new macroGroupConverter()).ConvertBack(strCurrentMacroGroupName, null, null, null) as string) + "\\";
            else if (extName == ".grp")
                strDelete = Project.MacroFolder;
            else if (extName == ".pf")
                strDelete = Project.ProfileFolder;
            else if (extName == ".png")
                strDelete = Project.ImageFolder;
            try
            {
                // For an extension not listed above strDelete stays empty, and String.Replace
                // throws on an empty search string, so the catch returns an empty string.
                return path.Replace(@"\\", @"\").Replace(strDelete, "").Replace(extName, "");
            }
            catch (System.Exception) { }
            return string.Empty;
        }
        /// <summary>
        /// Builds folder plus name plus extension for the four known extensions; any other
        /// extension gives null.
        /// </summary>
        internal static string getFilePath(string Name, string extName)
        {
            string strBuild;
            if (extName == ".mac")
                strBuild = ((new macroGroupConverter()).ConvertBack(strCurrentMacroGroupName, null, null, null) as string) + "\\";
            else if (extName == ".grp")
                strBuild = Project.MacroFolder;
            else if (extName == ".pf")
                strBuild = Project.ProfileFolder;
            else if (extName == ".png")
                strBuild = Project.ImageFolder;
            else
                return null;
            return strBuild + Name + extName;
        }
        /// <summary>
        /// Picks a name not yet used in the folder for that extension, falling back to a default
        /// base name when Name is empty; .grp names are checked as directories.
        /// </summary>
        internal static string getNewFileName(string Name, string extName, bool bDuplicated = false)
        {
            string strBuild;
            if (extName == ".mac")
            {
                if (Name.Length == 0)
                    Name = "NewMacro";
                strBuild = ((new macroGroupConverter()).ConvertBack(strCurrentMacroGroupName, null, null, null) as string) + "\\";
            }
            else if (extName == ".grp")
            {
                if (Name.Length == 0)
                    Name = "NewMacro";
                strBuild = Project.MacroFolder;
            }
            else if (extName == ".pf")
            {
                if (Name.Length == 0)
                    Name = "NewProfile";
                strBuild = Project.ProfileFolder;
            }
            else if (extName == ".png")
            {
                if (Name.Length == 0)
                    Name = "NewImage";
                strBuild = Project.ImageFolder;
            }
            else
                return null;
            // A copy gets _Copy appended once; a name already containing _Copy is left as is.
            if (bDuplicated && !Name.Contains("_Copy"))
                Name += "_Copy";
            if (IsNameNotExist(strBuild + Name + extName, (extName == ".grp") ? true : false)) return Name;
            else
            {
                // A name ending in two digits after an underscore loses that suffix before
                // renumbering, so Foo_03 is tried again as Foo_01, Foo_02 and so on.
                Regex reg = new Regex("_[0-9]{2}$");
                if (reg.Match(Name).Success)
                    Name = Name.Substring(0, Name.Length - 3);
                else if (IsNameNotExist(strBuild + Name + extName, (extName == ".grp") ? true : false)) return Name;
            }
            // Tries suffixes _01 to _99 in order; e.g. with Foo and Foo_01 taken, Foo_02 is
            // returned. If all 99 are taken, Copy is appended with no further existence check.
            for (int i = 1; i < 100; i++)
            {
                string str = Name + "_" + i.ToString("00");
                if (IsNameNotExist(strBuild + str + extName, (extName == ".grp") ? true : false)) return str;
            }
            return Name + "Copy";
        }
        /// <summary>
        /// True when nothing of the requested kind is at path; a directory does not count as a file
        /// or the other way round.
        /// </summary>
        internal static bool IsNameNotExist(string path, bool bIsDirectory = false)
        {
            if (bIsDirectory)
            {
                if (!Directory.Exists(path)) return true;
            }
            else if (!File.Exists(path)) return true;
            return false;
        }
        /// <summary>
        /// Shortens text to SmallerLength bytes of UTF-16, about two bytes per character, and adds
        /// an ellipsis; e.g. a 20-character name (40 bytes) is cut to 14 characters and then gets
        /// "...".
        /// </summary>
        internal static string SmallerString(string Data, int SmallerLength = 28)
        {
            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(Data);
            if (bytes.Length <= SmallerLength) return Data;
            while (bytes.Length > SmallerLength)
            {
                Data = Data.Remove(Data.Length - 1);
                bytes = System.Text.Encoding.Unicode.GetBytes(Data);
            }
            Data += "...";
            return Data;
        }
        /// <summary>
        /// Searches only the merged dictionaries of the application resources and compares by
        /// reference, returning the key of the first match or null.
        /// </summary>
        public static string FindNameFromResource(object resourceItem)
        {
            foreach (ResourceDictionary rd in Application.Current.Resources.MergedDictionaries)
            {
                foreach (object key in rd.Keys)
                {
                    if (rd[key] == resourceItem) return key.ToString();
                }
            }
            return null;
        }
        /// <summary>
        /// Copies the files of a directory into a destination it creates if needed, and recurses
        /// into subfolders only when copySubDirs is set.
        /// </summary>
        internal static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs = false)
        {
            // Get the subdirectories for the specified directory.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            DirectoryInfo[] dirs = dir.GetDirectories();

            // If the destination directory doesn't exist, create it. 
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string temppath = System.IO.Path.Combine(destDirName, file.Name);
                // Overwrite is off, so an existing file of the same name in the destination throws
                // and stops the copy partway.
                file.CopyTo(temppath, false);
            }

            // If copying subdirectories, copy them and their contents to new location. 
            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = System.IO.Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                }
            }
        }
        /// <summary>
        /// Fills a SHFILEINFO for the file by calling SHGetFileInfo twice, the second time asking
        /// for the icon, and wraps the returned icon handle.
        /// </summary>
        public static Icon GetExeFileIcon(string exeFilePath)
        {
            SHFILEINFO info = new SHFILEINFO();
            SHGetFileInfo(exeFilePath, (uint)0, ref info, (uint)Marshal.SizeOf(info), 0x101);
            SHGetFileInfo(exeFilePath, 0, ref info, (uint)Marshal.SizeOf(info), SHGFI_ICON);
            return System.Drawing.Icon.FromHandle(info.hIcon);
        }
        public static ImageSource ToImageSource(string exeFilePath)
        {
            // GetHbitmap creates a GDI bitmap that must be freed with DeleteObject after the WPF
            // copy is made; a failed free is raised as a Win32Exception.
            IntPtr hBitmap = GetExeFileIcon(exeFilePath).ToBitmap().GetHbitmap();
            var imageSource = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            if (!DeleteObject(hBitmap))
                throw new System.ComponentModel.Win32Exception();
            return imageSource;
        }

        /// <summary>
        /// Adds one path per line to Launcher.ini, creating the file on first use; it returns true
        /// unless the write throws.
        /// </summary>
        public bool appendLaunchProgram(string path)
        {
            string fileName = Project.SettingsFolder + @"Launcher.ini";
            if (File.Exists(fileName))
                File.AppendAllText(fileName, path + Environment.NewLine);
            else
                File.WriteAllText(fileName, path + Environment.NewLine);
            return true;
        }
        /// <summary>
        /// i is 1-based to match the launcher button indexes; 0 or less, a missing file or an index
        /// past the last line gives null.
        /// </summary>
        public string getLaunchProgram(int i)
        {
            if (0 >= i) return null;
            i--;
            string fileName = Project.SettingsFolder + @"Launcher.ini";
            if (!File.Exists(fileName)) return null;
            string[] paths = File.ReadAllLines(fileName);
            if (i < paths.Length)
            {
                return paths[i];
            }
            return null;
        }

        public System.Windows.Media.ImageBrush getLaunchProgramIcon(int i)
        {
            string path = getLaunchProgram(i);
            if (!String.IsNullOrEmpty(path))
                return new System.Windows.Media.ImageBrush(ToImageSource(path));
            return null;
        }
        /// <summary>
        /// Drops every line equal to path using string.CompareTo, then rewrites the file; returns
        /// false only when Launcher.ini is missing.
        /// </summary>
        public bool removeLaunchProgram(string path)
        {
            string fileName = Project.SettingsFolder + @"Launcher.ini";
            if (!File.Exists(fileName)) return false;
            string[] paths = File.ReadAllLines(fileName);
            paths = paths.Where(w => w.CompareTo(path) != 0).ToArray();
            File.WriteAllLines(fileName, paths);
            return true;
        }


        /// <summary>
        /// Appends the raw bytes to Shortcut.ini with no separator, so callers must pass 5-byte
        /// records for ListingShortcuts to split them back.
        /// </summary>
        public bool appendShortcut(byte[] function)
        {
            string fileName = Project.SettingsFolder + @"Shortcut.ini";
            if (File.Exists(fileName))
            {
                using (var stream = new FileStream(fileName, FileMode.Append, FileAccess.Write, FileShare.None))
                using (var writer = new BinaryWriter(stream))
                {
                    writer.Write(function);
                }
            }
            else
                File.WriteAllBytes(fileName, function);
            return true;
        }
        /// <summary>
        /// index is 1-based; record n covers bytes (n-1)*5 up to n*5-1, e.g. index 2 removes bytes
        /// 5 to 9 and the file is rewritten 5 bytes shorter.
        /// </summary>
        public bool removeShortcut(int index)
        {
            string fileName = Project.SettingsFolder + @"Shortcut.ini";
            if (!File.Exists(fileName) || index < 1) return false;
            index--;
            byte[] bytes = File.ReadAllBytes(fileName);
            if (bytes.Length >= (index * 5))
            {
                byte[] buffer = new byte[bytes.Length - 5];
                int j = 0;
                for (int i = 0; i < bytes.Length; i++)
                {
                    if (i < (index * 5) || i >= ((index + 1) * 5))
                    {
                        buffer[j++] = bytes[i];
                    }
                }
                File.WriteAllBytes(fileName, buffer);
            }

            return true;
        }
        /// <summary>
        /// Stores a pad as its name followed by each parameter after a comma and space, e.g. Pad
        /// with 3 and 4 becomes "Pad, 3, 4".
        /// </summary>
        public bool addMousePad(string name, byte[] parms)
        {
            string fileName = Project.SettingsFolder + @"MousePad.ini";

            for (int i = 0; i < parms.Length; i++)
                name += ", " + parms[i].ToString();

            if (File.Exists(fileName))
                File.AppendAllText(fileName, name + Environment.NewLine);
            else
                File.WriteAllText(fileName, name + Environment.NewLine);
            return true;
        }
        /// <summary>
        /// Removes the line at idx (0-based, matching PadLIST order) and rewrites the file.
        /// </summary>
        public bool removeMousePad(int idx)
        {
            string fileName = Project.SettingsFolder + @"MousePad.ini";
            if (!File.Exists(fileName) || idx < 0) return false;

            List<string> paths = File.ReadAllLines(fileName).ToList();
            paths.RemoveAt(idx);
            File.WriteAllLines(fileName, paths.ToArray());
            return true;
        }
        /// <summary>
        /// Parses the fields after the name into a 9-byte array; fields that fail to parse, and
        /// missing ones, stay 0, and leading spaces are accepted by byte.TryParse.
        /// </summary>
        public byte[] getMousePadParameters(int idx)
        {
            string fileName = Project.SettingsFolder + @"MousePad.ini";
            if (!File.Exists(fileName)) return null;
            string[] paths = File.ReadAllLines(fileName);
            if (idx >= paths.Length || idx < 0) return null;
            string[] items = paths[idx].Split(',');
            byte[] retVal = new byte[9];
            for (int i = 1; i < items.Length; i++)
                byte.TryParse(items[i], out retVal[i - 1]);
            return retVal;
        }
        private static Int32 InstallFont(string fontPath)
        {
            return AddFontResourceA(fontPath);
        }
        private static Int32 UninstallFont(string fontPath)
        {
            return RemoveFontResourceA(fontPath);
        }

        /// <summary>
        /// Asks InternetGetConnectedState only for the yes or no answer; the flags it returns are
        /// discarded.
        /// </summary>
        public static bool IsConnectedToInternet()
        {
            int Desc;
            return InternetGetConnectedState(out Desc, 0);
        }
        /// <summary>
        /// When the device EEPROM version check fails, an upgrade is needed; if the user declines
        /// the warning, the result is true only in that case.
        /// </summary>
        internal bool UpgradingFirmware()
        {
            ShowInSystemTray();

            string strWarning = language.getTranslatedMsg(46);
            bool bUpgradingNow = !IcGM.isEepromVersionCorrect();
            if (!ShowWarningDialog(strWarning, false, bUpgradingNow))
            {
                if (!bUpgradingNow) return false;
                return true;
            }
            // Writes a fixed flash byte and sets FWUpdateDone before opening the update dialog in
            // firmware mode, whose result is returned.
            IcGM.writeFlashByte(0xED, 0);
            FWUpdateDone = true;
            return ShowDialogForUpdating(true);
        }
        /// <summary>
        /// Needs an internet connection and an active device before checking the web version file;
        /// any exception gives false.
        /// </summary>
        internal bool UpgradingSoftware()
        {
            try
            {
                if (!IsConnectedToInternet()) return false;
                if (IcGM.scaningConnectedDevices() < 0 || !activatingSepcificDevice()) return false;
                string[] Lines = getVersionStringFromWeb();
                if (null == Lines) return false;
                if (String.IsNullOrEmpty(Lines[0])) return false;
                int index = 0;
                double version;
                // If the first line of the version file parses as a number, the second line holds
                // the setup file name; otherwise the first line does.
                if (double.TryParse(Lines[0], out version))
                    index = 1;
                if (String.IsNullOrEmpty(Lines[index])) return false;
                version = GetValueFromString("_Setup_v", Lines[index], 1);
                double firmware = GetValueFromString("FW", Lines[index], -1);
                if (version < 0) return false;
                // An update is offered only when the setup version taken from the file name is
                // above 4 or the firmware value is above 12.
                if (version > 4 || firmware > 12)
                {
                    ShowInSystemTray();
                    m_SystemTick.Stop();
                    LinkToProgram.Stop();
                    string strWarning = language.getTranslatedMsg(47);
                    if (!ShowWarningDialog(strWarning, false, false))
                    {
                        this.Show();
                        return false;
                    }

                    // The download itself runs in the background, so the update dialog below
                    // follows its progress through the messages sent by the download handlers.
                    if (downlaodSoftwareFromWeb(Lines[index]))
                    {
                        bool bRetVal = ShowDialogForUpdating(false);
                        if (!bRetVal)
                        {
                            ShowInSystemTray();
                            m_SystemTick.Stop();
                            LinkToProgram.Stop();
                            string strMessage = "Failure to download software update file!\n\nDownloaded File: " + Project.ZipPath;
                            ShowWarningDialog(strMessage, true, false);
                            this.Show();
                            // After a failure, the file manager opens at the downloaded file if it
                            // exists, or at the update folder otherwise.
                            if(File.Exists(Project.ZipPath))
                                IcGM.executeProcess(Project.FileManager, "/select, " + Project.ZipPath);
                            else
                                IcGM.executeProcess(Project.FileManager, "/select, " + Project.UpdateFolder);
                        }
                        else
                        {
                            // On success the unpacked setup is started and a running process of
                            // the app is ended by name.
                            IcGM.executeProcess(Project.ZipPath, null);
                            IcGM.killProcessByName("700M EVO.exe");
                        }
                        return bRetVal;
                    }
                }
            }
            catch (System.Exception)
            {
                return false;
            }
            return false;
        }
        /// <summary>
        /// The device is locked while the modal update dialog is open and the device list timer is
        /// set to one second; the dialog's result is returned.
        /// </summary>
        public bool ShowDialogForUpdating(bool bForFirmware = true)
        {
            this.bIsLockDevice = true;
            DlgUpdate dlg = new DlgUpdate();
            dlg.Owner = App.Current.MainWindow;
            dlg.setSelectedLanguage(language);
            dlg.IsUpgradeForFirmware = bForFirmware;
            ListDevice.Interval = new System.TimeSpan(0, 0, 0, 1, 0);
            bool bRetVal = ShowDialog(dlg).Value;
            this.bIsLockDevice = false;
            return bRetVal;
        }
        /// <summary>
        /// Returns the first two lines of the remote version file; the second is null when the file
        /// is empty, and any error gives null.
        /// </summary>
        public string[] getVersionStringFromWeb()
        {
            string[] Lines = new string[2];
            try
            {
                using (WebClient webClient = new WebClient())
                {
                    string url = @"https://updates.example/fileadmin/downloads/UIX_SYSTEM/700M_EVO/Version.txt";
                    System.IO.Stream stream = webClient.OpenRead(url);
                    StreamReader reader = new StreamReader(stream, System.Text.Encoding.ASCII);
                    Lines[0] = reader.ReadLine();
                    if (null != Lines[0])
                        Lines[1] = reader.ReadLine();
                    stream.Close();
                }
            }
            catch (System.Net.WebException) { return null; }
            catch (System.Exception) { return null; }
            return Lines;
        }
        /// <summary>
        /// Starts an asynchronous download into the update folder and returns true once it has
        /// started, not when it has finished.
        /// </summary>
        public bool downlaodSoftwareFromWeb(string file)
        {
            try
            {
                using (WebClient webClient = new WebClient())
                {
                    // The name the server gives is kept to a file name, so the download stays in
                    // the update folder.
                    file = System.IO.Path.GetFileName(file);
                    Uri url = new Uri(@"https://updates.example/fileadmin/downloads/UIX_SYSTEM/700M_EVO/" + file);
                    Project.ZipPath = Project.UpdateFolder + file;
                    // Specify a progress notification handler.
                    webClient.DownloadProgressChanged += (s, e) =>
                    {
                        // Each progress event sends the percentage to the update window handle.
                        MainWindow.SendMessage(m_hWndUpdate, 0x9101, 2, (unchecked((uint)e.ProgressPercentage)));
                    };
                    // Specify a handler for the file download complete event
                    webClient.DownloadFileCompleted += (s, e) =>
                    {
                        // When the download completes, the archive is unpacked; an empty result
                        // sends a different final value and leaves ZipPath on the archive.
                        string sDownloadZIP = UnpackingAppliction(Project.ZipPath);
                        if (String.IsNullOrEmpty(sDownloadZIP))
                        {
                            MainWindow.SendMessage(m_hWndUpdate, 0x9101, 2, 0x10000);
                            return;
                        }
                        // On success the final message is sent and, after a short pause, the
                        // archive is deleted and ZipPath points to the unpacked setup.
                        MainWindow.SendMessage(m_hWndUpdate, 0x9101, 2, 0x7FFF);
                        Thread.Sleep(500);
                        System.IO.File.Delete(Project.ZipPath);
                        Project.ZipPath = sDownloadZIP;
                    };
                    // Download the Web resource and save it into a file.
                    webClient.DownloadFileAsync(url, Project.ZipPath);
                }
            }
            catch (System.Net.WebException) { return false; }
            catch (System.Exception) { return false; }
            return true;
        }
    }
}
