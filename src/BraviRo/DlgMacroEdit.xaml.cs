using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;

namespace BraviRo
{
    /// <summary>
    /// A .mac file is the 2048 bytes the mouse takes for one macro (MacroMemory sends it whole):
    /// the count of code bytes in bytes 3 and 4, low byte first, and the codes from byte 56 to
    /// the end, 1992 at most, as MainWindow.loadMacroFromFile checks.
    /// </summary>
    static class MacroFile
    {
        internal const int C_MACRO_FILE_SIZE = 2048;
        internal const int C_MACRO_CODE_OFFSET = 56;
        internal const int C_MACRO_CODE_MAX = C_MACRO_FILE_SIZE - C_MACRO_CODE_OFFSET;

        /// <summary>
        /// Decodes the codes of a macro file, one item each, until the count is used up or a code
        /// is unknown.
        /// </summary>
        internal static List<MacroInstructSet> getMacroItems(byte[] buffer)
        {
            List<MacroInstructSet> items = new List<MacroInstructSet>();
            int nEnd = C_MACRO_CODE_OFFSET + buffer[3] + buffer[4] * 256;
            if (nEnd > buffer.Length)
                nEnd = buffer.Length;

            int i = C_MACRO_CODE_OFFSET;
            while (i < nEnd)
            {
                byte[] parm = new byte[4];
                for (int j = 0; j < 4 && (i + 1 + j) < nEnd; j++)
                {
                    parm[j] = buffer[i + 1 + j];
                }
                MacroInstructSet item = MacroCodes.getMacroItem(buffer[i], parm[0], parm[1], parm[2], parm[3]);
                if (item == null)
                    break;
                items.Add(item);
                i += item.Codes.Length;
            }
            return items;
        }

        /// <summary>
        /// Builds the 2048-byte file from the items' codes, keeping the first 56 bytes of header
        /// when one is given. Returns null when the codes exceed 1992 bytes.
        /// </summary>
        internal static byte[] buildMacroFile(IEnumerable<MacroInstructSet> items, byte[] header)
        {
            byte[] buffer = new byte[C_MACRO_FILE_SIZE];
            if (header != null)
            {
                Array.Copy(header, buffer, Math.Min(C_MACRO_CODE_OFFSET, header.Length));
            }

            int nCount = 0;
            foreach (MacroInstructSet item in items)
            {
                if (nCount + item.Codes.Length > C_MACRO_CODE_MAX)
                    return null;
                Array.Copy(item.Codes, 0, buffer, C_MACRO_CODE_OFFSET + nCount, item.Codes.Length);
                nCount += item.Codes.Length;
            }
            buffer[3] = (byte)(nCount & 0xFF);
            buffer[4] = (byte)((nCount >> 8) & 0xFF);
            return buffer;
        }
    }

    /// <summary>
    /// Interaction logic for DlgMacroEdit.xaml: records key, mouse button and wheel events with
    /// the delays between them into a macro of the current macro group, lists them as MacroCodes
    /// describes them and saves the .mac file.
    /// </summary>
    public partial class DlgMacroEdit : System.Windows.Window
    {
        private Languages m_language;
        private ObservableCollection<MacroInstructSet> m_Items = new ObservableCollection<MacroInstructSet>();
        // The file as it was loaded; its header bytes are kept when it is saved again.
        private byte[] m_Buffer = null;

        private bool m_bRecording = false;
        private Stopwatch m_Timer = new Stopwatch();

        private bool m_bCreateNew = false;
        public bool IsCreateNew
        {
            get { return m_bCreateNew; }
            set
            {
                m_bCreateNew = value;
                setTitle();
            }
        }

        private string m_strMacroName = string.Empty;
        /// <summary>
        /// The macro's file name in the current group, without ".mac". MACRONAME shows it; after
        /// OK both hold the saved name, after Cancel both hold the name the dialog opened with.
        /// </summary>
        public string strMacroName
        {
            get { return m_strMacroName; }
            set
            {
                m_strMacroName = value;
                MACRONAME.Text = value;
            }
        }

        public DlgMacroEdit()
        {
            this.InitializeComponent();

            MACROITEMS.ItemsSource = m_Items;
        }

        public void setSelectedLanguage(Languages language)
        {
            m_language = language;

            NAME_MACRO.Content = language.getTranslatedMsg(238);
            BTN_RECORD.Content = language.getTranslatedMsg(m_bRecording ? 240 : 239);
            BTN_DELETE.Content = language.getTranslatedMsg(24);
            DBTN_YES.Content = language.getTranslatedMsg(203);
            DBTN_NO.Content = language.getTranslatedMsg(204);
            setTitle();
        }

        private void setTitle()
        {
            if (m_language == null)
                return;
            // New macro (94) or Edit (23), as the main window's macro buttons say.
            DLG_TITLE.Content = m_language.getTranslatedMsg(m_bCreateNew ? 94 : 23);
        }

        /// <summary>
        /// Loads name.mac of the current macro group into the list for editing.
        /// </summary>
        public void LoadMacroFromFile(string name)
        {
            byte[] buffer;

            IsCreateNew = false;
            strMacroName = name;
            m_Items.Clear();
            if (MainWindow.loadMacroFromFile(name, out buffer))
            {
                m_Buffer = buffer;
                foreach (MacroInstructSet item in MacroFile.getMacroItems(buffer))
                {
                    m_Items.Add(item);
                }
            }
        }

        private int getCodeLength()
        {
            int nCount = 0;
            foreach (MacroInstructSet item in m_Items)
            {
                nCount += item.Codes.Length;
            }
            return nCount;
        }

        private void StartWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if ((string.IsNullOrEmpty(Project.strCurFontName) != true) && (Project.CurFontFamily != null))
            {
                this.FontFamily = Project.CurFontFamily;
            }

            this.ShowInTaskbar = false;

            MACRONAME.Focus();
            MACRONAME.SelectAll();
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

        private void setRecording(bool bRecording)
        {
            m_bRecording = bRecording;
            m_Timer.Reset();
            if (m_language != null)
                BTN_RECORD.Content = m_language.getTranslatedMsg(bRecording ? 240 : 239);
            BTN_DELETE.IsEnabled = !bRecording;
            MACRONAME.IsEnabled = !bRecording;
        }

        /// <summary>
        /// Appends a recorded item, preceded by the delay since the item before it. Recording stops
        /// when the macro would grow past 1992 bytes.
        /// </summary>
        private void addRecordedItem(MacroInstructSet item)
        {
            if (item == null || item.Codes == null || item.Codes[0] == 0)
                return;

            MacroInstructSet delay = null;
            if (m_Timer.IsRunning)
            {
                long nDelay = Math.Min(m_Timer.ElapsedMilliseconds, 0xFFFF);
                if (nDelay > 0)
                    delay = MacroCodes.getDelayData((int)nDelay);
            }

            int nLength = getCodeLength() + item.Codes.Length + ((delay != null) ? delay.Codes.Length : 0);
            if (nLength > MacroFile.C_MACRO_CODE_MAX)
            {
                setRecording(false);
                DlgWarning.ShowMessage(this, m_language, 242);
                return;
            }

            if (delay != null)
                m_Items.Add(delay);
            m_Items.Add(item);
            MACROITEMS.ScrollIntoView(item);
            m_Timer.Restart();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!m_bRecording)
                return;
            // Every key goes into the macro while recording, none to the dialog's controls.
            e.Handled = true;
            if (e.IsRepeat)
                return;
            // With Alt held, WPF reports the key as Key.System and the real key in SystemKey.
            Key key = (e.Key == Key.System) ? e.SystemKey : e.Key;
            addRecordedItem(MacroCodes.getKeyInData(key, false));
        }

        private void Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (!m_bRecording)
                return;
            e.Handled = true;
            Key key = (e.Key == Key.System) ? e.SystemKey : e.Key;
            addRecordedItem(MacroCodes.getKeyInData(key, true));
        }

        private void Items_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!m_bRecording)
                return;
            e.Handled = true;
            addRecordedItem(MacroCodes.getButtonInData(e.ChangedButton, false));
        }

        private void Items_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!m_bRecording)
                return;
            e.Handled = true;
            addRecordedItem(MacroCodes.getButtonInData(e.ChangedButton, true));
        }

        private void Items_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!m_bRecording)
                return;
            e.Handled = true;
            addRecordedItem(MacroCodes.getWheelInData(e.Delta));
        }

        private void Record_Clicked(object sender, RoutedEventArgs e)
        {
            setRecording(!m_bRecording);
            // Keys pressed while recording must not reach the button that started it.
            if (m_bRecording)
                MACROITEMS.Focus();
        }

        private void Delete_Clicked(object sender, RoutedEventArgs e)
        {
            MacroInstructSet[] selected = new MacroInstructSet[MACROITEMS.SelectedItems.Count];
            MACROITEMS.SelectedItems.CopyTo(selected, 0);
            foreach (MacroInstructSet item in selected)
            {
                m_Items.Remove(item);
            }
        }

        private void Yes_Clicked(object sender, RoutedEventArgs e)
        {
            setRecording(false);

            string strName = MACRONAME.Text.Trim();
            if (strName.Length == 0)
            {
                return;
            }
            // A new macro, or a renamed one, never overwrites another macro of the group.
            if (strName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 ||
                ((m_bCreateNew || !strName.Equals(m_strMacroName, StringComparison.OrdinalIgnoreCase)) &&
                 File.Exists(MainWindow.getFilePath(strName, ".mac"))))
            {
                DlgWarning.ShowMessage(this, m_language, 241);
                return;
            }

            byte[] buffer = MacroFile.buildMacroFile(m_Items, m_Buffer);
            if (buffer == null)
            {
                DlgWarning.ShowMessage(this, m_language, 242);
                return;
            }
            // An edited macro is renamed first, then overwritten.
            if (MainWindow.saveMacroFile(m_bCreateNew ? strName : m_strMacroName, strName, ref buffer, !m_bCreateNew) == false)
            {
                DlgWarning.ShowMessage(this, m_language, 234);
                return;
            }

            strMacroName = strName;
            this.DialogResult = true;
        }

        private void No_Clicked(object sender, RoutedEventArgs e)
        {
            setRecording(false);
            // The caller compares MACRONAME with the name it opened; nothing was renamed.
            MACRONAME.Text = m_strMacroName;
            this.DialogResult = false;
        }
    }
}
