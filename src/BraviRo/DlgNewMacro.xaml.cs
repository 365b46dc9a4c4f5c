using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;

namespace BraviRo
{
    /// <summary>
    /// Interaction logic for DlgNewMacro.xaml. Skin 0 asks for a new macro group's name, skin 1 for
    /// a launcher's program path and skin 2 captures a shortcut key as its 5-byte function code.
    /// </summary>
    public partial class DlgNewMacro : System.Windows.Window
    {
        public static Languages m_language;

        private int m_nSkinType = 0;
        /// <summary>
        /// 0 is a new macro group, 1 a launcher program, 2 a shortcut key.
        /// </summary>
        public int SkinType
        {
            get { return m_nSkinType; }
            set
            {
                m_nSkinType = value;
                PANEL_GROUP.Visibility = (value == 0) ? Visibility.Visible : Visibility.Collapsed;
                PANEL_PATH.Visibility = (value == 1) ? Visibility.Visible : Visibility.Collapsed;
                PANEL_KEY.Visibility = (value == 2) ? Visibility.Visible : Visibility.Collapsed;
                // Enter and Esc are part of a shortcut, so they close only the other skins.
                DBTN_YES.IsDefault = (value != 2);
                DBTN_NO.IsCancel = (value != 2);
                setTitle();
            }
        }

        public string strMacroGroupName { get; private set; }
        public string strPath { get; private set; }

        /// <summary>
        /// The shortcut as GM62.funcHotkey lays it out: C_CODE_SHORTCUT, the modifier bits (bit 0
        /// L-Ctrl to bit 7 R-Win, as HidTable.strModifier), two HID key codes and a spare 0.
        /// </summary>
        public byte[] KeyCode { get; private set; }

        // Keys held down now; when the last is released the next key starts a new shortcut.
        private HashSet<Key> m_HeldKeys = new HashSet<Key>();

        public DlgNewMacro()
        {
            this.InitializeComponent();

            KeyCode = (byte[])GM62.funcHotkey.Clone();
            strPath = string.Empty;
            PATHNAME.Content = string.Empty;
            GROUPNAME.Text = MainWindow.getNewFileName(string.Empty, ".grp", false);
            SkinType = 0;
        }

        public void setSelectedLanguage(Languages language)
        {
            m_language = language;

            NAME_GROUP.Content = language.getTranslatedMsg(235);
            NAME_PATH.Content = language.getTranslatedMsg(236);
            NAME_KEY.Content = language.getTranslatedMsg(237);
            BTN_PATH.Content = language.getTranslatedMsg(233);
            DBTN_YES.Content = language.getTranslatedMsg(203);
            DBTN_NO.Content = language.getTranslatedMsg(204);
            setTitle();
        }

        private void setTitle()
        {
            if (m_language == null)
                return;
            // New group (93), launcher (81) and shortcut (69), as the main window labels them.
            if (m_nSkinType == 1)
                DLG_TITLE.Content = m_language.getTranslatedMsg(81);
            else if (m_nSkinType == 2)
                DLG_TITLE.Content = m_language.getTranslatedMsg(69);
            else
                DLG_TITLE.Content = m_language.getTranslatedMsg(93);
        }

        private void StartWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if ((string.IsNullOrEmpty(Project.strCurFontName) != true) && (Project.CurFontFamily != null))
            {
                this.FontFamily = Project.CurFontFamily;
            }

            this.ShowInTaskbar = false;

            if (m_nSkinType == 0)
            {
                GROUPNAME.Focus();
                GROUPNAME.SelectAll();
            }
            else if (m_nSkinType == 2)
            {
                this.PreviewKeyDown += Shortcut_PreviewKeyDown;
                this.PreviewKeyUp += Shortcut_PreviewKeyUp;
                this.Focus();
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DragMove();
            }
            catch (InvalidOperationException)
            {
                ;
            }
        }

        private void Path_Clicked(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.FileName = "";
            dlg.InitialDirectory = null;
            dlg.Filter = "Program(*.exe)|*.exe";
            if (dlg.ShowDialog() == true && string.IsNullOrEmpty(dlg.FileName) != true)
            {
                PATHNAME.Content = dlg.FileName;
            }
        }

        /// <summary>
        /// Bit of the modifier byte for a modifier key, 0 for any other key.
        /// </summary>
        internal static byte modifierBit(Key key)
        {
            switch (key)
            {
                case Key.LeftCtrl: return 0x01;
                case Key.LeftShift: return 0x02;
                case Key.LeftAlt: return 0x04;
                case Key.LWin: return 0x08;
                case Key.RightCtrl: return 0x10;
                case Key.RightShift: return 0x20;
                case Key.RightAlt: return 0x40;
                case Key.RWin: return 0x80;
                default: return 0;
            }
        }

        private void Shortcut_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // With Alt held, WPF reports the key as Key.System and the real key in SystemKey.
            Key key = (e.Key == Key.System) ? e.SystemKey : e.Key;
            e.Handled = true;
            if (e.IsRepeat)
                return;

            // The first key after all were released starts a new shortcut.
            if (m_HeldKeys.Count == 0)
            {
                KeyCode = (byte[])GM62.funcHotkey.Clone();
            }
            m_HeldKeys.Add(key);

            byte bit = modifierBit(key);
            if (bit != 0)
            {
                KeyCode[1] |= bit;
            }
            else
            {
                byte hid = HidTable.keyToHidCode(key);
                // Two keys at most; a third is ignored.
                if (hid != 0 && KeyCode[2] != hid && KeyCode[3] != hid)
                {
                    if (KeyCode[2] == 0)
                        KeyCode[2] = hid;
                    else if (KeyCode[3] == 0)
                        KeyCode[3] = hid;
                }
            }
            KEYNAME.Content = HidTable.strCodeSequnces(KeyCode);
        }

        private void Shortcut_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            Key key = (e.Key == Key.System) ? e.SystemKey : e.Key;
            e.Handled = true;
            m_HeldKeys.Remove(key);
        }

        private void Yes_Clicked(object sender, RoutedEventArgs e)
        {
            if (m_nSkinType == 1)
            {
                strPath = PATHNAME.Content.ToString();
                if (File.Exists(strPath) == false)
                    return;
            }
            else if (m_nSkinType == 2)
            {
                if (KeyCode[1] == 0 && KeyCode[2] == 0)
                    return;
            }
            else
            {
                string strName = GROUPNAME.Text.Trim();
                if (strName.Length == 0)
                    return;
                if (strName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 ||
                    MainWindow.IsNameNotExist(MainWindow.getFilePath(strName, ".grp"), true) == false)
                {
                    DlgWarning.ShowMessage(this, m_language, 241);
                    return;
                }
                strMacroGroupName = strName;
            }

            this.DialogResult = true;
        }

        private void No_Clicked(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
