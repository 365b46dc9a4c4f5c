/*
 * Handles the macro manager and the key assignment page of the main window. The macro handlers
 * copy, create and delete .mac files and group folders on disk and keep MACROLIST and MACROGRPLIST
 * in step with them. They work in the group named by strCurrentMacroGroupName, which
 * MacroGroup_Selected sets. A drag starts in Drag_MouseLeftButtonDown, which stores the source in
 * m_draggedSource, and ends in Drag_Drop, which either clears a function or passes the dragged
 * item's byte code to AssinKeyFunction. AssinKeyFunction finds the target's index and memory
 * offset from its control name, writes the code into m_Memory and sets the label text from
 * findFunctionName.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace BraviRo
{
    /// <summary>
    /// MainWindow.xaml 的說明
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        //-------------------Macor Manager-------
        private void MacroImport_Clicked(object sender, RoutedEventArgs e)
        {
            // Copies a .mac file the user picks into the current macro group and shows it in
            // MACROLIST. A cancelled dialog does nothing and shows no warning.
            Microsoft.Win32.OpenFileDialog openFile = new Microsoft.Win32.OpenFileDialog();
            openFile.FileName = "";
            openFile.InitialDirectory = null;
            openFile.Filter = "Macro File(*.MAC)|*.mac;*.Mac";

            if (openFile.ShowDialog() == true)
            {
                // The group test comes after the dialog, so with no current group the user picks a
                // file first and only then sees the warning.
                if ((openFile.FileName != string.Empty) && (strCurrentMacroGroupName != null))
                {
                    try
                    {
                        // The copy overwrites a file of the same name in the current group. The
                        // list item is appended only for a new name.
                        string strTarget = macroNameToPath(openFile.SafeFileName, false);
                        bool bExisted = File.Exists(strTarget);
                        File.Copy(openFile.FileName, strTarget, true);
                        if (!bExisted)
                            MACROLIST.Children.Add(createMacroItem(openFile.SafeFileName));
                    }
                    catch (System.SystemException)
                    {
                        // Any SystemException from building the path, the copy or the new list
                        // item ends here with one generic warning. MACROLIST is only changed after
                        // the copy succeeds.
                        ShowWarningDialog("Fail in Import macro", false, false);
                    }

                }
                else
                {
                    ShowWarningDialog("No Selected Item!", false, false);
                }
            }
        }

        /// <summary>
        /// Exports the selected macro by copying its file to a path the user picks. The selection
        /// is read from strCurrentMacroName, so with no macro selected the dialog never opens.
        /// </summary>
        private void MacroExport_Clicked(object sender, RoutedEventArgs e)
        {

            String selectedMacroName = strCurrentMacroName;
            if (selectedMacroName == null)
            {
                ShowWarningDialog("No Selected Item!", false, false);
                return;
            }
            // The source path is built before the dialog opens. If that file is missing, File.Copy
            // throws and the export warning is shown.
            String src = macroNameToPath(selectedMacroName, true);

            Microsoft.Win32.SaveFileDialog saveFile = new Microsoft.Win32.SaveFileDialog();
            // The dialog starts with the macro's own name, so accepting it unchanged keeps that
            // name.
            saveFile.FileName = selectedMacroName;
            saveFile.InitialDirectory = null;
            saveFile.Filter = "Macro File(*.MAC)|*.mac;*.Mac";
            if (saveFile.ShowDialog() == true)
            {
                if ((saveFile.FileName != string.Empty) && (strCurrentMacroGroupName != null))
                {
                    try
                    {
                        // SaveFileDialog asks before replacing a file by default, and the
                        // overwrite flag lets the copy then go through.
                        File.Copy(src, saveFile.FileName, true);
                    }
                    catch (System.SystemException)
                    {
                        ShowWarningDialog("Fail in export the selected profile.", false, false);
                    }
                }
                else
                {
                    ShowWarningDialog("No Selected Item!", false, false);
                }
            }
        }

        /// <summary>
        /// Asks for a group name and creates the group only when the dialog returns true. A false
        /// or null result leaves the disk and MACROGRPLIST unchanged.
        /// </summary>
        private void NewGroup_Clicked(object sender, RoutedEventArgs e)
        {
            DlgNewMacro dlgNewMacro = new DlgNewMacro();
            dlgNewMacro.setSelectedLanguage(language);

            if (ShowDialog(dlgNewMacro) == true)
            {
                createNewMacroGroup(dlgNewMacro.strMacroGroupName);
            }
            dlgNewMacro = null;
        }

        /// <summary>
        /// Opens the macro editor in create mode with a proposed name from getNewFileName. The
        /// editor may change that name, and the list then shows the name it hands back.
        /// </summary>
        private void NewMacro_Clicked(object sender, RoutedEventArgs e)
        {
            DlgMacroEdit dlgMacroEdit = new DlgMacroEdit();
            dlgMacroEdit.setSelectedLanguage(language);
            dlgMacroEdit.IsCreateNew = true;
            dlgMacroEdit.strMacroName = getNewFileName(String.Empty, ".mac", false);
            if (ShowDialog(dlgMacroEdit) == true)
            {
                // Only a confirmed dialog adds an item, so a cancelled new macro never shows in
                // the list.
                MACROLIST.Children.Add(createMacroItem(dlgMacroEdit.strMacroName));
            }
            dlgMacroEdit = null;
        }

        /// <summary>
        /// Opens the selected macro in the editor and, if it was saved under a new name, relabels
        /// its list item.
        /// </summary>
        private void MacroEdit_Clicked(object sender, RoutedEventArgs e)
        {
            // The position is read before the dialog, so the item relabelled afterwards is the one
            // selected when editing began. If it is negative, the indexer below throws and the
            // empty catch leaves the list as it was.
            int selectIndex = getCurrentSelectedMacro();
            String selectedMacroName = strCurrentMacroName;
            if (selectedMacroName == null)
            {
                return;
            }
            // A macro whose file is gone from disk is not opened. The handler returns without a
            // warning.
            if (!File.Exists(macroNameToPath(selectedMacroName, true)))
            {
                return;
            }
            DlgMacroEdit dlgMacroEdit = new DlgMacroEdit();
            dlgMacroEdit.setSelectedLanguage(language);
            dlgMacroEdit.LoadMacroFromFile(selectedMacroName);
            // Only a saved change of name is copied to the list item's text and tooltip.
            if (ShowDialog(dlgMacroEdit) == true && dlgMacroEdit.MACRONAME.Text != selectedMacroName)
            {
                try
                {
                    (MACROLIST.Children[selectIndex] as System.Windows.Controls.RadioButton).Content = dlgMacroEdit.MACRONAME.Text;
                    (MACROLIST.Children[selectIndex] as System.Windows.Controls.RadioButton).ToolTip = dlgMacroEdit.MACRONAME.Text;
                }
                catch (System.Exception)
                {
                }
            }
            dlgMacroEdit = null;
        }

        /// <summary>
        /// Duplicates the selected macro inside its group. When no macro is selected but a group
        /// is, it duplicates the whole group folder instead. A selected macro takes precedence over
        /// a selected group.
        /// </summary>
        private void MacroCopy_Clicked(object sender, RoutedEventArgs e)
        {
            int selectIndex = getCurrentSelectedMacro();
            if (selectIndex >= 0)
            {
                String selectedMacroName = getSelectedMacroName(selectIndex);
                String src = macroNameToPath(selectedMacroName, true);
                if (File.Exists(src))
                {
                    // File.Copy is called without the overwrite flag, so this step depends on
                    // getNewFileName returning a name that has no file yet.
                    String newFileName = getNewFileName(selectedMacroName, ".mac", true);
                    File.Copy(src, macroNameToPath(newFileName, true));
                    MACROLIST.Children.Add(createMacroItem(newFileName));
                }
            }
            else if ((MACROGRPLIST.SelectedIndex >= 0) && (MACROGRPLIST.SelectedIndex < MACROGRPLIST.Items.Count))
            {
                // ConvertBack turns the current group name into its folder path. Directory.Exists
                // then keeps the copy from running for a group whose folder is gone.
                String pathSource = (String)new macroGroupConverter().ConvertBack(strCurrentMacroGroupName, null, null, null);
                if (Directory.Exists(pathSource))
                {
                    String newFileName = getNewFileName(strCurrentMacroGroupName, ".grp", true);
                    String pathDest = (String)new macroGroupConverter().ConvertBack(newFileName, null, null, null);
                    DirectoryCopy(pathSource, pathDest, true);
                    MACROGRPLIST.Items.Add(prepareUIComboBoxItem(newFileName));
                    // Going from one group to two is when the group list stops holding a single
                    // item. Only then are the multi-item state and the macro buttons refreshed,
                    // and later copies leave them alone.
                    if (MACROGRPLIST.Items.Count == 2)
                    {
                        IsMoreThanOneItem(MACROGRPLIST, "Macro", 0);
                        enableMacroUI();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the selected macro's file or, with no macro selected, the whole current group
        /// folder. Each needs a confirmation first, and a false answer from ShowWarningDialog
        /// returns at once.
        /// </summary>
        private void MacroDelete_Clicked(object sender, RoutedEventArgs e)
        {
            int selectIndex = getCurrentSelectedMacro();
            if (selectIndex >= 0)
            {
                // Message 97 is the macro confirmation and 96 below is the group one. Both are
                // looked up in the language table.
                System.String warnMsg = language.getTranslatedMsg(97);
                if (!ShowWarningDialog(warnMsg, false, false))
                {
                    return;
                }
                String fileName = getSelectedMacroName(selectIndex);
                String filePath = macroNameToPath(fileName, true);
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                    // The list item is removed by the same index its name was read from, so
                    // MACROLIST order must match the names getSelectedMacroName returns. If the
                    // file is already gone, neither the file nor the item is removed.
                    MACROLIST.Children.RemoveAt(selectIndex);
                }
            }
            else if ((MACROGRPLIST.SelectedIndex >= 0) && (MACROGRPLIST.SelectedIndex < MACROGRPLIST.Items.Count))
            {
                System.String warnMsg = language.getTranslatedMsg(96);
                if (!ShowWarningDialog(warnMsg, false, false))
                {
                    return;
                }
                String path = (String)new macroGroupConverter().ConvertBack(strCurrentMacroGroupName, null, null, null);
                if (Directory.Exists(path))
                {
                    // The recursive flag removes the folder together with every macro file and
                    // subfolder in it.
                    Directory.Delete(path, true);
                    MACROGRPLIST.Items.RemoveAt(MACROGRPLIST.SelectedIndex);
                    // The first remaining group becomes the current one.
                    if (MACROGRPLIST.Items.Count > 0)
                        MACROGRPLIST.SelectedIndex = 0;
                    // These calls run even when the list is now empty, so the UI also catches up
                    // with the case of no groups left.
                    IsMoreThanOneItem(MACROGRPLIST, "Macro", 0);
                    enableMacroUI();
                }

            }
        }

        /// <summary>
        /// Each group item carries its group name in DataContext rather than in its text. That name
        /// becomes the current group, which import, export, copy, delete and macro drops all read.
        /// </summary>
        private void MacroGroup_Selected(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (MACROGRPLIST.SelectedItem != null)
            {
                strCurrentMacroGroupName = (String)(MACROGRPLIST.SelectedItem as System.Windows.Controls.ComboBoxItem).DataContext;
                ListingMacros();
            }
            else
            {
                // With no group selected, none is current, the macro list is emptied and editing
                // is disabled.
                strCurrentMacroGroupName = null;
                removeAllMacroItems();
                MCBTN_EDIT.IsEnabled = false;
            }
        }

        /// <summary>
        /// Selecting a macro item enables editing and export. MacroGroup_Selected turns editing off
        /// again when no group is selected.
        /// </summary>
        private void MacroItem_Clicked(object sender, RoutedEventArgs e)
        {
            MCBTN_EDIT.IsEnabled = true;
            MCBTN_EXPORT.IsEnabled = true;
        }
        //--------------------------------------- 功能指定分割線---------------------------------------

        public void UpdateUIPage_KEY()
        {
            // Redraws all ten device buttons from the codes held in m_Memory. Call it after
            // m_Memory changes from outside this page so the page matches the stored functions.
            ShowKeyFunction(this.BTNFL, m_Memory.buttonL);
            ShowKeyFunction(this.BTNFR, m_Memory.buttonR);
            ShowKeyFunction(this.BTNFW, m_Memory.buttonM);
            ShowKeyFunction(this.BTNX1, m_Memory.buttonX1);
            ShowKeyFunction(this.BTNX2, m_Memory.buttonX2);
            ShowKeyFunction(this.BTNB7, m_Memory.buttonB7);
            ShowKeyFunction(this.BTNB8, m_Memory.buttonB8);
            ShowKeyFunction(this.BTNFDPI, m_Memory.buttonDpi);
            ShowKeyFunction(this.BTNFU, m_Memory.scrollUp);
            ShowKeyFunction(this.BTNFD, m_Memory.scrollDown);
        }


        /// <summary>
        /// Each call subscribes the three tab handlers again, so it should run once. A second call
        /// would make each handler run twice per check.
        /// </summary>
        public void addKeyDynamicEventHandle()
        {
            KBTN_BS.Checked += new RoutedEventHandler(SubPageBasic_Selected);
            KBTN_AD.Checked += new RoutedEventHandler(SubPageAdvance_Selected);
            KBTN_MC.Checked += new RoutedEventHandler(SubPageMacro_Selected);
            DraggableAdorner.operatingLayer(BTNFR);
        }

        /// <summary>
        /// Each palette button's DataContext becomes its FunctionTable entry. Drag_Drop later casts
        /// that DataContext to byte[] and assigns it, so these entries are the codes written to
        /// device buttons. Entries 23 to 25 get no palette button here.
        /// </summary>
        public void createKeyFunctionBinding()
        {
            BSBTNL.DataContext = GM62.FunctionTable[(0)];
            BSBTNR.DataContext = GM62.FunctionTable[(1)];
            BSBTNM.DataContext = GM62.FunctionTable[(2)];
            BSBTN4.DataContext = GM62.FunctionTable[(3)];
            BSBTN5.DataContext = GM62.FunctionTable[(4)];
            BSBTNU.DataContext = GM62.FunctionTable[(5)];
            BSBTND.DataContext = GM62.FunctionTable[(6)];
            BSDBCLK.DataContext = GM62.FunctionTable[(7)];
            BSBTnShortcut.DataContext = GM62.FunctionTable[(8)];

            BSBTNDPI1.DataContext = GM62.FunctionTable[(9)];
            BSBTNDPI2.DataContext = GM62.FunctionTable[(10)];
            BSBTNDPI3.DataContext = GM62.FunctionTable[(11)];
            BSBTNDPI4.DataContext = GM62.FunctionTable[(12)];
            BSBTNDPIU.DataContext = GM62.FunctionTable[(13)];
            BSDBTNPID.DataContext = GM62.FunctionTable[(14)];
            BSDBTNPICYCLE.DataContext = GM62.FunctionTable[(15)];

            BSBTnSniper.DataContext = GM62.FunctionTable[(16)];

            BSBTNMM1.DataContext = GM62.FunctionTable[(17)];
            BSBTNMM2.DataContext = GM62.FunctionTable[(18)];
            BSBTNMM3.DataContext = GM62.FunctionTable[(19)];
            BSBTNMMU.DataContext = GM62.FunctionTable[(20)];
            BSBTNMMD.DataContext = GM62.FunctionTable[(21)];
            BSDBTNMMC.DataContext = GM62.FunctionTable[(22)];

            BSBTNMODE1.DataContext = GM62.FunctionTable[(26)];
            BSBTNMODE2.DataContext = GM62.FunctionTable[(27)];
            BSBTNMODE3.DataContext = GM62.FunctionTable[(28)];
            BSBTnQLAUNCH.DataContext = GM62.FunctionTable[(29)];

            BSBTNPLAY.DataContext = GM62.FunctionTable[(30)];
            BSBTNSTOP.DataContext = GM62.FunctionTable[(31)];
            BSBTNPREV.DataContext = GM62.FunctionTable[(32)];
            BSBTNNEXT.DataContext = GM62.FunctionTable[(33)];
            BSBTNVOLI.DataContext = GM62.FunctionTable[(34)];
            BSDBTNVOLD.DataContext = GM62.FunctionTable[(35)];
            BSDBTNMUTE.DataContext = GM62.FunctionTable[(36)];
        }

        /// <summary>
        /// Shows the key assignment page, hides the other two pages, then restores whichever sub
        /// tab is checked. If none of the three tabs is checked, the sub pages keep their last
        /// visibility.
        /// </summary>
        public void ShowPage_KEY()
        {
            PagePerformance.Visibility = System.Windows.Visibility.Collapsed;
            PageKeyAssignment.Visibility = System.Windows.Visibility.Visible;
            PageLighting.Visibility = System.Windows.Visibility.Collapsed;
            if (KBTN_BS.IsChecked == true)
            {
                ShowSubPage_Basic();
            }
            else if (KBTN_AD.IsChecked == true)
            {
                ShowSubPage_Advance();
            }
            else if (KBTN_MC.IsChecked == true)
            {
                ShowSubPage_Macro();
            }
        }

        /// <summary>
        /// Shows only the basic tab. The advance panels inside their own tab keep whatever state
        /// they had.
        /// </summary>
        public void ShowSubPage_Basic()
        {
            SubPageBasic.Visibility = System.Windows.Visibility.Visible;
            SubPageAdvance.Visibility = System.Windows.Visibility.Collapsed;
            SubPageMacro.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the advance tab and, inside it, only the panel SUBPAGELIST selects. All seven
        /// panels are collapsed first so that at most one is visible, then index 0 (shortcut)
        /// through 6 (media) picks the one to show.
        /// </summary>
        public void ShowSubPage_Advance()
        {
            SubPageBasic.Visibility = System.Windows.Visibility.Collapsed;
            SubPageAdvance.Visibility = System.Windows.Visibility.Visible;
            SubPageMacro.Visibility = System.Windows.Visibility.Collapsed;

            SubPageAssignShortcut.Visibility = System.Windows.Visibility.Collapsed;
            SubPageAssignDPI.Visibility = System.Windows.Visibility.Collapsed;
            SubPageAssignSniper.Visibility = System.Windows.Visibility.Collapsed;
            SubPageAssignModeControl.Visibility = System.Windows.Visibility.Collapsed;
            SubPageAssignMode.Visibility = System.Windows.Visibility.Collapsed;
            SubPageAssignLaunch.Visibility = System.Windows.Visibility.Collapsed;
            SubPageAssignMedia.Visibility = System.Windows.Visibility.Collapsed;

            switch (SUBPAGELIST.SelectedIndex)
            {
                case 0:
                    {
                        SubPageAssignShortcut.Visibility = System.Windows.Visibility.Visible;
                        break;
                    }
                case 1:
                    {
                        SubPageAssignDPI.Visibility = System.Windows.Visibility.Visible;
                        break;
                    }
                case 2:
                    {
                        SubPageAssignSniper.Visibility = System.Windows.Visibility.Visible;
                        break;
                    }
                case 3:
                    {
                        SubPageAssignModeControl.Visibility = System.Windows.Visibility.Visible;
                        break;
                    }
                case 4:
                    {
                        SubPageAssignMode.Visibility = System.Windows.Visibility.Visible;
                        break;
                    }
                case 5:
                    {
                        SubPageAssignLaunch.Visibility = System.Windows.Visibility.Visible;
                        break;
                    }
                case 6:
                    {
                        SubPageAssignMedia.Visibility = System.Windows.Visibility.Visible;
                        break;
                    }
                // A SelectedIndex of -1 or above 6 leaves every panel collapsed.
                default:
                    break;
            }
        }

        public void ShowSubPage_Macro()
        {
            SubPageBasic.Visibility = System.Windows.Visibility.Collapsed;
            SubPageAdvance.Visibility = System.Windows.Visibility.Collapsed;
            SubPageMacro.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Starts a drag from a palette item, a list item or a device button.
        /// </summary>
        private void Drag_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Workaround 對 FunctionBind 的 XMAL 改更 Binding方式，以免 Source 因為 Adorner 的關係變成 false
            if (sender.GetType() == typeof(System.Windows.Controls.RadioButton))
            {
                (sender as System.Windows.Controls.RadioButton).IsChecked = true;
            }
            
            // A device button that holds no function can't be dragged. The handler returns before
            // marking the event handled, so the event keeps routing.
            if (IsDeviceButtonSetting(sender) && IsDisabledFunction(sender))
            {//ignore function items that were previously none.
                return;
            }
            e.Handled = true;
            // Drag_Drop reads this source for drops on the window. It clears it once a drop passes
            // its left-button checks, unless an exception comes first.
            this.m_draggedSource = sender as System.Windows.FrameworkElement;
            DraggableAdorner.Drag_MouseDown(sender, e, this, 300, 60, 34, 33);
        }

        /// <summary>
        /// The visual feedback is left to DraggableAdorner. Marking the event handled stops it from
        /// routing any further.
        /// </summary>
        private void Drag_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            DraggableAdorner.Drag_GiveFeedbackEvent(sender, e);
            e.Handled = true;
        }

        /// <summary>
        /// Handles a drop in three stages. First it refuses changes that would take code 1,1,0,0,0
        /// from its last button. Next it handles removals when a button's function or a list item
        /// is dragged off onto the window. Otherwise it assigns the dragged RadioButton's code to
        /// the target through AssinKeyFunction. Everything after the first checks runs inside a try
        /// whose catch ignores every exception.
        /// </summary>
        private void Drag_Drop(object sender, DragEventArgs e)
        {
            // DraggableAdorner is told about the drop before any of the checks below decide
            // whether the drop takes effect.
            DraggableAdorner.Drag_Drop(sender, e);

            //Evaluate the drag:
            if (sender is MainWindow)
            {
                // A drop on the window itself is judged by the dragged button rather than by the
                // window. A source that is no mouse button goes on, to be removed from its list.
                if (IsDeviceButtonSetting(m_draggedSource) && CheckLeftButton(m_draggedSource))
                {
                    return;
                }
            }
            else
            {
                // CheckLeftButton returns true for any target without a device-button label, so a
                // drop on anything other than a device button or the window stops here. It also
                // returns true when the target is the last button showing code 1,1,0,0,0, which
                // keeps that code on at least one button.
                if (CheckLeftButton(sender))
                {
                    return;
                }
            }

            try
            {
                //Remove Drop-Target Items from UI
                if (!IsDeviceButtonSetting(sender))
                {
                    if (IsDeviceButtonSetting(m_draggedSource))
                    {
                        // A device button's function is cleared only when the pointer ends outside
                        // the box from -33 to 67 across and -33 to 66 down, measured from the
                        // button's top-left corner. For example, a release at (80, 10) clears it,
                        // while one at (50, 50) falls through to the rest of the handler.
                        Point offset = e.GetPosition(m_draggedSource);
                        if (offset.X < -33 || offset.X > 67
                            || offset.Y < -33 || offset.Y > 66)
                        {
                            setToDisabledFunction(m_draggedSource);
                            m_draggedSource = null;
                            return;
                        }
                    }
                    else if (e.Source.GetType() != typeof(System.Windows.Controls.RadioButton))
                    {//避免取得 Line 時 與 IsChecked 出現衝突
                        // Reached for a list or palette item whose drop event source is not a
                        // RadioButton. Only launcher icons and shortcut items are removed here;
                        // other items fall through unchanged.
                        System.Windows.FrameworkElement source = m_draggedSource;
                        if (source.GetType() == typeof(System.Windows.Controls.RadioButton))
                        {
                            // Item kinds are told apart by comparing their Style by reference with
                            // the resource TryFindResource returns.
                            if ((source as System.Windows.Controls.RadioButton).Style == (System.Windows.Style)this.TryFindResource("TQLAUNCHICON"))
                            {
                                // A launcher icon dragged off the device removes its stored
                                // program path, which is found by the icon's tooltip. The list is
                                // then built again from the file, so each icon keeps its line's
                                // number.
                                removeLaunchProgram(source.ToolTip.ToString());
                                ListingAppLauchers();
                                m_draggedSource = null;
                                return;
                            }
                            else if ((source as System.Windows.Controls.RadioButton).Style == (System.Windows.Style)this.TryFindResource("TSUBBTNSHORTCUT")
                                && !((byte[])(source as System.Windows.Controls.RadioButton).DataContext).SequenceEqual(GM62.funcHotkey))
                            {
                                // A shortcut item dragged off is removed from the list and from
                                // Shortcut.ini. The blank entry stays.
                                removeShortcut(SHORTCUTLIST.Children.IndexOf(source));
                                SHORTCUTLIST.Children.Remove(source);
                                m_draggedSource = null;
                                return;
                            }
                        }
                    }
                }

                // 如果沒有中燈源的話，或者是宏，那麼就清除所有的選取
                if (m_draggedSource != e.Source
                    || (m_draggedSource.GetType() == typeof(System.Windows.Controls.RadioButton)
                    && ((m_draggedSource as System.Windows.Controls.RadioButton).Style != (System.Windows.Style)this.TryFindResource("TSUBBTNMACRO"))))
                {
                    // Checks are cleared on both the source and the target so that neither stays
                    // highlighted after the drop. The only case that keeps them is a macro item,
                    // or a non-RadioButton, dropped on itself, so a macro stays selected in
                    // MACROLIST.
                    if (m_draggedSource.GetType() == typeof(System.Windows.Controls.RadioButton))
                    {
                        (m_draggedSource as System.Windows.Controls.RadioButton).IsChecked = false;
                    }
                    if (sender.GetType() == typeof(System.Windows.Controls.RadioButton))
                    {
                        (sender as System.Windows.Controls.RadioButton).IsChecked = false;
                    }
                }

                // Clearing the source before the position test means a drop rejected below leaves
                // no stale source for the next drag.
                m_draggedSource = null;

                // Only the left 40 units of the target take the function. For example, a release
                // at X 55 does nothing more, while one at X 20 goes on to assign.
                Point p = e.GetPosition(sender as IInputElement);
                if (p.X < 0 || p.X > 40)
                {
                    return;
                }

                IDataObject data = e.Data;

                // The dragged RadioButton travels in the drag data, and only that kind of payload
                // is assigned.
                if (data.GetDataPresent(typeof(System.Windows.Controls.RadioButton)))
                {

                    System.Windows.Controls.RadioButton source = data.GetData(typeof(System.Windows.Controls.RadioButton)) as System.Windows.Controls.RadioButton;
                    // The target's old Style is kept so that a refused assignment can put it back.
                    // Its DataContext is replaced either way, with the same byte array the source
                    // holds rather than a copy.
                    System.Windows.Style t = (sender as System.Windows.Controls.RadioButton).Style;
                    (sender as System.Windows.Controls.RadioButton).Style = source.Style;
                    (sender as System.Windows.Controls.RadioButton).DataContext = (byte[])source.DataContext;

                    // Only a first byte of 6 carries a name. It is taken from the dragged item's
                    // text, or a mouse button's label, and becomes both the label and the stored
                    // macro name. A mouse button's macro is taken from that button's group.
                    string pName = String.Empty;
                    // The current group is saved because a mouse button's macro swaps it for that
                    // button's group. It is put back after AssinKeyFunction returns, whatever the
                    // result.
                    string strTempGroup = strCurrentMacroGroupName;
                    if (((byte[])source.DataContext)[0] == 6)
                    {
                        if (IsDeviceButtonSetting(source))
                        {
                            pName = getDeviceButtonLabel(source).Content.ToString();
                            strCurrentMacroGroupName = m_Memory.getMacroGroup(getDeviceButtonIndex(source));
                        }
                        else
                            pName = source.Content.ToString();
                    }
                    // For example, say BTNX1's code starts with 6 and its label reads Combo, and
                    // it is dropped on BTNB7. The current group becomes button 3's group, Combo is
                    // written at offset 0x6E, and that group is recorded for button 6.
                    if (!AssinKeyFunction(sender, (byte[])source.DataContext, pName))
                    {
                        (sender as System.Windows.Controls.RadioButton).Style = t;
                    }
                    strCurrentMacroGroupName = strTempGroup;
                }

            }
            catch (System.Exception)
            {
            }
            // Every path that reaches here, including one that threw inside the try, marks the
            // drop handled. The early returns above do not.
            e.Handled = true;
        }

        /// <summary>
        /// Returns true to block a change to targetObj. That happens when the target has no
        /// device-button label, or when its label shows the name of code 1,1,0,0,0 and no other of
        /// the ten labels does. Labels are compared by their text.
        /// </summary>
        private bool CheckLeftButton(object targetObj)
        {
            System.Windows.Controls.Label labelTarget = getDeviceButtonLabel(targetObj);
            if (labelTarget == null)
            {
                return true;
            }

            // The name comes from findFunctionName, so it matches the text AssinKeyFunction puts
            // on a label for that code.
            string strFunctionName = findFunctionName(new byte[] { 1, 1, 0, 0, 0 });
            if (labelTarget.Content.ToString() == strFunctionName)
            {
                // The count includes the target itself, which is already known to match. For
                // example, if BTNFL and BTNX1 both show the name the count is 2 and the change is
                // allowed; with BTNFL alone it is 1 and the change is blocked.
                byte cnt = 0;
                if (BTNFL_NAME.Content.ToString() == strFunctionName)
                {
                    cnt++;
                }
                if (BTNFR_NAME.Content.ToString() == strFunctionName)
                {
                    cnt++;
                }
                if (BTNFD_NAME.Content.ToString() == strFunctionName)
                {
                    cnt++;
                }
                if (BTNFW_NAME.Content.ToString() == strFunctionName)
                {
                    cnt++;
                }
                if (BTNFU_NAME.Content.ToString() == strFunctionName)
                {
                    cnt++;
                }
                if (BTNFDPI_NAME.Content.ToString() == strFunctionName)
                {
                    cnt++;
                }
                if (BTNX1_NAME.Content.ToString() == strFunctionName)
                {
                    cnt++;
                }
                if (BTNX2_NAME.Content.ToString() == strFunctionName)
                {
                    cnt++;
                }
                if (BTNB7_NAME.Content.ToString() == strFunctionName)
                {
                    cnt++;
                }
                if (BTNB8_NAME.Content.ToString() == strFunctionName)
                {
                    cnt++;
                }
                if (cnt <= 1)
                {
                    ShowWarningDialog(language.getTranslatedMsg(138), true, true);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the function code into targetObj's slot in m_Memory and sets its label. It
        /// returns false only for a target with no memory offset or a cancelled dialog. Any
        /// exception inside is swallowed and the method still returns true, so the caller keeps the
        /// new style even then.
        /// </summary>
        public bool AssinKeyFunction(object targetObj, byte[] function, String funcName = null)
        {
            try
            {
                // The index and the offset both come from the button's name. The index selects the
                // macro, group and launcher slots, and the offset gives where in m_Memory the code
                // is written.
                int nButtonIndex = getDeviceButtonIndex(targetObj);
                int nMemOffset = getDeviceButtonMemoryOffset(targetObj);

                if (nMemOffset < 0)
                {
                    return false;
                }
                else
                {
                    // A first byte of 15 is handled as a launcher. A fifth byte of 0 opens the
                    // program dialog; any other value is taken as the position of a program
                    // already stored.
                    if (function[0] == 15)
                    {
                        if (function[4] == 0)
                        {
                            DlgNewMacro dlgNewMacro = new DlgNewMacro();
                            dlgNewMacro.setSelectedLanguage(language);
                            dlgNewMacro.SkinType = 1;
                            if (ShowDialog(dlgNewMacro) == false)
                            {
                                return false;
                            }
                            else
                            {
                                // The new item's position is the list count before Add. For
                                // example, with three programs listed it is created with 3, and
                                // nIndex below reads 4 - 1 = 3.
                                System.Windows.Controls.RadioButton tempUI = (System.Windows.Controls.RadioButton)createAppItem(dlgNewMacro.strPath, (byte)APPLIST.Children.Count);
                                APPLIST.Children.Add(tempUI);
                                (targetObj as System.Windows.Controls.RadioButton).Style = tempUI.Style;
                                (targetObj as System.Windows.Controls.RadioButton).Background = tempUI.Background;
                                appendLaunchProgram(dlgNewMacro.strPath);
                                // The new entry is the last child, so its index is Count - 1. Its
                                // code, with that index in the fifth byte, is what gets written.
                                int nIndex = APPLIST.Children.Count - 1;
                                function = (byte[])tempUI.DataContext;
                                setupLauncherForUIX(targetObj, nIndex);
                            }
                            dlgNewMacro = null;
                        }
                        else
                        {
                            (targetObj as System.Windows.Controls.RadioButton).Background = (System.Windows.Media.Brush)getLaunchProgramIcon(function[4]);
                            setupLauncherForUIX(targetObj, function[4]);
                        }
                    }
                    else if (function.SequenceEqual(GM62.funcHotkey))
                    {
                        // The blank shortcut code asks the user for a key combination. The code
                        // the dialog returns replaces it, is added to SHORTCUTLIST and the stored
                        // shortcuts, and is then written to the slot.
                        DlgNewMacro dlgNewMacro = new DlgNewMacro();
                        dlgNewMacro.setSelectedLanguage(language);
                        dlgNewMacro.SkinType = 2;
                        if (ShowDialog(dlgNewMacro) == false)
                        {
                            return false;
                        }
                        function = dlgNewMacro.KeyCode;
                        System.Windows.Controls.RadioButton tempUI = (System.Windows.Controls.RadioButton)createShortcutItem(function);
                        SHORTCUTLIST.Children.Add(tempUI);
                        (targetObj as System.Windows.Controls.RadioButton).Style = tempUI.Style;
                        appendShortcut(function);
                        dlgNewMacro = null;
                    }
                    else if (function[0] == 6)
                    {
                        // 在宏操作下，要將 fucntion[4] 指向 該快捷鍵對應的index
                        function[4] = (byte)nButtonIndex;
                    }

                    // For a macro, the button index goes into the fifth byte of the array passed
                    // in, which for a drag is the dragged item's DataContext. A first byte of 16
                    // does not store the rest of the passed code. Instead, slot bytes 1 to 4 take
                    // m_Memory bytes 36, 34, 37 and 35, in that order.
                    if (function[0] == 16)
                    {
                        m_Memory[nMemOffset] = function[0];
                        m_Memory[nMemOffset + 1] = m_Memory[36];
                        m_Memory[nMemOffset + 3] = m_Memory[37];
                        m_Memory[nMemOffset + 2] = m_Memory[34];
                        m_Memory[nMemOffset + 4] = m_Memory[35];
                    }
                    else
                    {
                        // Every other code is copied from nMemOffset onward. Adjacent slots start
                        // five bytes apart, so BTNX1's slot at 0x5F comes right after BTNFW's at
                        // 0x5A.
                        m_Memory.Copy(function, nMemOffset);
                    }

                    // 設定顯示文字
                    System.Windows.Controls.Label label = getDeviceButtonLabel(targetObj);
                    // A macro shows the name passed in, records it with the current group, then
                    // queues the name in m_MacroMemory for the current mode and writes it back.
                    // Any other code clears the button's macro name and group, so a button that
                    // held a macro forgets it, and shows findFunctionName's text.
                    if (function[0] == 6)
                    {
                        label.Content = funcName;
                        m_Memory.setMacroName(nButtonIndex, funcName);
                        m_Memory.setMacroGroup(nButtonIndex, strCurrentMacroGroupName);
                        m_MacroMemory.writeBackQueue(m_Memory.Mode, nButtonIndex, funcName);
                        m_MacroMemory.writeBack();
                    }
                    else
                    {
                        m_Memory.setMacroName(nButtonIndex, null);
                        m_Memory.setMacroGroup(nButtonIndex, null);
                        label.Content = findFunctionName(function);
                    }
                }
            }
            catch (System.Exception)
            {
            }
            return true;
        }

        /************************** 2012/10/23 加入開啟程式在滑鼠UI的功能 **************************/
        public void setupLauncherForUIX(object targetObj, int i)
        {
            // 設定程式到按鍵上
            int btnIdx = getDeviceButtonIndex(targetObj);
            // Needs both a program position and a known button. The stored path for that position,
            // if not null or empty, is then sent to IcGM with the current mode and button index.
            // Otherwise nothing is sent and no warning is shown.
            if (i >= 0 && btnIdx >= 0)
            {
                string path = getLaunchProgram(i);
                if (path != null && path != "")
                {
                    IcGM.setupLaunchpad(m_Memory.Mode, btnIdx, path);
                }
            }
        }

        /// <summary>
        /// Maps a device button's Name to the start of its slot in m_Memory. Any other element
        /// gives -1. So do null and a non-FrameworkElement, since the as cast yields null and the
        /// NullReferenceException is caught.
        /// </summary>
        public int getDeviceButtonMemoryOffset(object source)
        {
            try
            {
                System.Windows.FrameworkElement sh = source as System.Windows.FrameworkElement;
                if (sh.Name.Equals("BTNFL"))
                {
                    return 0x50;
                }
                else if (sh.Name.Equals("BTNFR"))
                {
                    return 0x55;
                }
                else if (sh.Name.Equals("BTNFW"))
                {
                    return 0x5A;
                }
                else if (sh.Name.Equals("BTNFU"))
                {
                    // The two scroll entries sit at 0x82 and 0x87, apart from the run from 0x50 to
                    // 0x73 that the other eight buttons use.
                    return 0x82;
                }
                else if (sh.Name.Equals("BTNFD"))
                {
                    return 0x87;
                }
                else if (sh.Name.Equals("BTNX1"))
                {
                    return 0x5F;
                }
                else if (sh.Name.Equals("BTNX2"))
                {
                    return 0x64;
                }
                else if (sh.Name.Equals("BTNFDPI"))
                {
                    return 0x73;
                }
                else if (sh.Name.Equals("BTNB7"))
                {
                    return 0x6E;
                }
                else if (sh.Name.Equals("BTNB8"))
                {
                    return 0x69;
                }
                return -1;
            }
            catch (System.Exception)
            {
            }
            return -1;
        }

        /// <summary>
        /// Maps a button index (getDeviceButtonIndex) to the slot offset the name-based overload
        /// gives that button. Indices 8 and 9, and anything else not listed, return -1.
        /// </summary>
        public int getDeviceButtonMemoryOffset(int nBtnIdx)
        {
            // Indices 0 to 7 give 0x50 plus five times the index. For example, 7 gives 0x50 + 35 =
            // 0x73, which is BTNFDPI's slot in the name-based overload.
            switch (nBtnIdx)
            {
                case 0:
                    {
                        return 0x50;
                    }
                case 1:
                    {
                        return 0x55;
                    }
                case 2:
                    {
                        return 0x5A;
                    }
                case 3:
                    {
                        return 0x5F;
                    }
                case 4:
                    {
                        return 0x64;
                    }
                case 5:
                    {
                        return 0x69;
                    }
                case 6:
                    {
                        return 0x6E;
                    }
                case 7:
                    {
                        return 0x73;
                    }
                case 10:
                    {
                        return 0x87;
                    }
                case 11:
                    {
                        return 0x82;
                    }
            }
            return -1;
        }

        /// <summary>
        /// Returns the label that shows a device button's function, or null for anything else.
        /// CheckLeftButton treats null as "not a device button".
        /// </summary>
        public System.Windows.Controls.Label getDeviceButtonLabel(object source)
        {
            try
            {
                System.Windows.FrameworkElement sh = source as System.Windows.FrameworkElement;
                if (sh.Name.Equals("BTNFL"))
                {
                    return BTNFL_NAME;
                }
                else if (sh.Name.Equals("BTNFR"))
                {
                    return BTNFR_NAME;
                }
                else if (sh.Name.Equals("BTNFW"))
                {
                    return BTNFW_NAME;
                }
                else if (sh.Name.Equals("BTNFU"))
                {
                    return BTNFU_NAME;
                }
                else if (sh.Name.Equals("BTNFD"))
                {
                    return BTNFD_NAME;
                }
                else if (sh.Name.Equals("BTNX1"))
                {
                    return BTNX1_NAME;
                }
                else if (sh.Name.Equals("BTNX2"))
                {
                    return BTNX2_NAME;
                }
                else if (sh.Name.Equals("BTNB7"))
                {
                    return BTNB7_NAME;
                }
                else if (sh.Name.Equals("BTNB8"))
                {
                    return BTNB8_NAME;
                }
                else if (sh.Name.Equals("BTNFDPI"))
                {
                    return BTNFDPI_NAME;
                }
                return null;
            }
            catch (System.Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Gives each device button the index used for m_Memory's macro names and groups, for IcGM
        /// launcher setup and for the int overload of getDeviceButtonMemoryOffset. BTNB8 is 5,
        /// BTNB7 is 6, scroll down is 10 and scroll up is 11; no button here uses 8 or 9.
        /// </summary>
        public int getDeviceButtonIndex(object source)
        {
            try
            {
                System.Windows.FrameworkElement sh = source as System.Windows.FrameworkElement;
                if (sh.Name.Equals("BTNFL"))
                {
                    return 0;
                }
                else if (sh.Name.Equals("BTNFR"))
                {
                    return 1;
                }
                else if (sh.Name.Equals("BTNFW"))
                {
                    return 2;
                }
                else if (sh.Name.Equals("BTNFU"))
                {
                    return 11;
                }
                else if (sh.Name.Equals("BTNFD"))
                {
                    return 10;
                }
                else if (sh.Name.Equals("BTNX1"))
                {
                    return 3;
                }
                else if (sh.Name.Equals("BTNX2"))
                {
                    return 4;
                }
                else if (sh.Name.Equals("BTNFDPI"))
                {
                    return 7;
                }
                else if (sh.Name.Equals("BTNB7"))
                {
                    return 6;
                }
                else if (sh.Name.Equals("BTNB8"))
                {
                    return 5;
                }
                return -1;
            }
            catch (System.Exception)
            {
            }
            return -1;
        }

        /// <summary>
        /// Picks the style that shows a function code on a button, through the position
        /// indexOfFunctionTable gives the code. Any index without a case, such as 27 to 29, gets
        /// TSUBBTN_FRAME.
        /// </summary>
        public System.Windows.Style findFunctionStyle(byte[] functionCode)
        {
            int nIndex = indexOfFunctionTable(functionCode);
            switch (nIndex)
            {
                case 0:
                    {
                        return BSBTNL.Style;
                    }
                case 1:
                    {
                        return BSBTNR.Style;
                    }
                case 2:
                    {
                        return BSBTNM.Style;
                    }
                case 3:
                    {
                        return BSBTN4.Style;
                    }
                case 4:
                    {
                        return BSBTN5.Style;
                    }
                case 5:
                    {
                        return BSBTNU.Style;
                    }
                case 6:
                    {
                        return BSBTND.Style;
                    }
                case 7:
                    {
                        return BSDBCLK.Style;
                    }
                case 8:
                    {
                        // Indices 8 and 26 take a named resource instead of a palette button's
                        // style. TryFindResource gives null if that resource is missing.
                        return ((System.Windows.Style)this.TryFindResource("TSUBBTNSHORTCUT"));
                    }
                case 9:
                    {
                        return BSBTNDPI1.Style;
                    }
                case 10:
                    {
                        return BSBTNDPI2.Style;
                    }
                case 11:
                    {
                        return BSBTNDPI3.Style;
                    }
                case 12:
                    {
                        return BSBTNDPI4.Style;
                    }
                case 13:
                    {
                        return BSBTNDPIU.Style;
                    }
                case 14:
                    {
                        return BSDBTNPID.Style;
                    }
                case 15:
                    {
                        return BSDBTNPICYCLE.Style;
                    }
                case 16:
                    {
                        return BSBTnSniper.Style;
                    }
                case 17:
                    {
                        return BSBTNMM1.Style;
                    }
                case 18:
                    {
                        return BSBTNMM2.Style;
                    }
                case 19:
                    {
                        return BSBTNMM3.Style;
                    }
                case 20:
                    {
                        return BSBTNMMU.Style;
                    }
                case 21:
                    {
                        return BSBTNMMD.Style;
                    }
                case 22:
                    {
                        return BSDBTNMMC.Style;
                    }
                case 23:
                    {
                        return BSBTNMODE1.Style;
                    }
                case 24:
                    {
                        return BSBTNMODE2.Style;
                    }
                case 25:
                    {
                        return BSBTNMODE3.Style;
                    }
                case 26:
                    {
                        return ((System.Windows.Style)this.TryFindResource("TSUBBTNQLAUNCH"));
                    }
                case 30:
                    {
                        return BSBTNPLAY.Style;
                    }
                case 31:
                    {
                        return BSBTNSTOP.Style;
                    }
                case 32:
                    {
                        return BSBTNPREV.Style;
                    }
                case 33:
                    {
                        return BSBTNNEXT.Style;
                    }
                case 34:
                    {
                        return BSBTNVOLI.Style;
                    }
                case 35:
                    {
                        return BSDBTNVOLD.Style;
                    }
                case 36:
                    {
                        return BSDBTNMUTE.Style;
                    }
                case 37:
                    {
                        // Index 37 has no palette button. It takes the TSUBBTNMACRO style, which
                        // Drag_Drop also compares against.
                        return ((System.Windows.Style)this.TryFindResource("TSUBBTNMACRO"));
                    }
            }
            return (System.Windows.Style)this.TryFindResource("TSUBBTN_FRAME");
        }

        /// <summary>
        /// Turns a function code into the text shown on a button label. Most indices give a fixed
        /// GM62 string. Indices 8, 26 and 37 build the text from the code and fall back to a fixed
        /// string on failure, and indices without a case give strFuncDisabled.
        /// </summary>
        public string findFunctionName(byte[] functionCode)
        {
            int nIndex = indexOfFunctionTable(functionCode);
            switch (nIndex)
            {
                case 0:
                    {
                        return GM62.strFuncButtonL;
                    }
                case 1:
                    {
                        return GM62.strFuncButtonR;
                    }
                case 2:
                    {
                        return GM62.strFuncButtonM;
                    }
                case 3:
                    {
                        return GM62.strFuncButtonX1;
                    }
                case 4:
                    {
                        return GM62.strFuncButtonX2;
                    }
                case 5:
                    {
                        return GM62.strFuncScrollUp;
                    }
                case 6:
                    {
                        return GM62.strFuncScrollDown;
                    }
                case 7:
                    {
                        return GM62.strFuncDoubleClks;
                    }
                case 8:
                    {
                        try
                        {
                            // A shortcut is shown as its key sequence from HidTable. If that
                            // throws, the generic hotkey text is used instead.
                            return (HidTable.strCodeSequnces(functionCode));
                        }
                        catch (System.Exception)
                        { }
                        return GM62.strFuncHotkey;
                    }
                case 9:
                    {
                        return GM62.strFuncDpi1;
                    }
                case 10:
                    {
                        return GM62.strFuncDpi2;
                    }
                case 11:
                    {
                        return GM62.strFuncDpi3;
                    }
                case 12:
                    {
                        return GM62.strFuncDpi4;
                    }
                case 13:
                    {
                        return GM62.strFuncDpiInc;
                    }
                case 14:
                    {
                        return GM62.strFuncDpiDec;
                    }
                case 15:
                    {
                        return GM62.strFuncDpiCycle;
                    }
                case 16:
                    {
                        return GM62.strFuncAim;
                    }
                case 17:
                    {
                        return GM62.strFuncMode1;
                    }
                case 18:
                    {
                        return GM62.strFuncMode2;
                    }
                case 19:
                    {
                        return GM62.strFuncMode3;
                    }
                case 20:
                    {
                        return GM62.strFuncModeInc;
                    }
                case 21:
                    {
                        return GM62.strFuncModeDec;
                    }
                case 22:
                    {
                        return GM62.strFuncModeCycle;
                    }
                case 23:
                    {
                        return GM62.strFuncIMode1;
                    }
                case 24:
                    {
                        return GM62.strFuncIMode2;
                    }
                case 25:
                    {
                        return GM62.strFuncIMode3;
                    }
                case 26:
                    {
                        try
                        {
                            // For a launcher, the fifth byte is the program's position. The name
                            // shown is the file name without its folder or extension; for example,
                            // a path ending in tool.exe shows tool.
                            String path = getLaunchProgram(functionCode[4]);
                            if (path != null)
                            {
                                return System.IO.Path.GetFileNameWithoutExtension(path);
                            }
                        }
                        catch (System.Exception)
                        { }
                        return GM62.strFuncLaunch;
                    }
                case 30:
                    {
                        return GM62.strFuncPlay;
                    }
                case 31:
                    {
                        return GM62.strFuncStop;
                    }
                case 32:
                    {
                        return GM62.strFuncPrev;
                    }
                case 33:
                    {
                        return GM62.strFuncNext;
                    }
                case 34:
                    {
                        return GM62.strFuncVolInc;
                    }
                case 35:
                    {
                        return GM62.strFuncVolDec;
                    }
                case 36:
                    {
                        return GM62.strFuncMute;
                    }
                case 37:
                    {
                        try
                        {
                            // For a macro, the fifth byte is the button index AssinKeyFunction
                            // stored there, so the name is read from that button's macro slot.
                            // Indices above 11, or an empty name, give strFuncMacro.
                            int nIdx = functionCode[4];
                            if (nIdx >= 0 && nIdx < 12)
                            {
                                String str = m_Memory.getMacroName(nIdx);
                                if (!String.IsNullOrEmpty(str))
                                {
                                    return str;
                                }
                            }
                        }
                        catch (System.Exception)
                        { }
                        return GM62.strFuncMacro;
                    }
                default:
                    break;
            }
            return GM62.strFuncDisabled;
        }
    }
}
