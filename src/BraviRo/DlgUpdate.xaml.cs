using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace BraviRo
{
    /// <summary>
    /// Interaction logic for DlgUpdate.xaml: the progress of a firmware or software update.
    /// While it is open its window is MainWindow.m_hWndUpdate, the target of the update
    /// messages: 0x9101 with wParam 2 and lParam the percent done, 0x7FFF when the update is
    /// ready or 0x10000 when it failed. A software update closes at once with the result, as its
    /// caller reports a failure itself; a firmware update shows the result until OK.
    /// </summary>
    public partial class DlgUpdate : System.Windows.Window
    {
        private const int WM_UPDATE = 0x9101;
        private const int UPDATE_PROGRESS = 2;
        private const int UPDATE_DONE = 0x7FFF;
        private const int UPDATE_FAIL = 0x10000;

        private Languages m_language;
        private bool m_bFirmware;
        private bool m_bResult;
        private HwndSource m_Source;

        public DlgUpdate()
        {
            this.InitializeComponent();
        }

        public bool IsUpgradeForFirmware
        {
            set
            {
                m_bFirmware = value;
                setTexts();
            }
        }

        public void setSelectedLanguage(Languages language)
        {
            m_language = language;

            DBTN_OK.Content = language.getTranslatedMsg(203);
            setTexts();
        }

        private void setTexts()
        {
            if (m_language == null)
                return;

            if (m_bFirmware)
            {
                DLG_TITLE.Content = m_language.getTranslatedMsg(205);
                DLG_MSG.Text = m_language.getTranslatedMsg(207);
            }
            else
            {
                DLG_TITLE.Content = m_language.getTranslatedMsg(206);
                DLG_MSG.Text = m_language.getTranslatedMsg(208);
            }
        }

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            m_Source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            m_Source.AddHook(WndProc);
            MainWindow.m_hWndUpdate = m_Source.Handle;

            // Marks the firmware update as running: if the mouse drops off the bus meanwhile,
            // ListDevice_Tick closes this dialog and reconnects the mouse when it is back.
            if (m_bFirmware)
                MainPage.Define.FirmwareUpdateFlag = true;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            MainWindow.m_hWndUpdate = IntPtr.Zero;
            if (m_Source != null)
                m_Source.RemoveHook(WndProc);
        }

        private IntPtr WndProc(IntPtr hwnd, int Msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            if ((Msg == WM_UPDATE) && ((int)wParam.ToInt64() == UPDATE_PROGRESS))
            {
                int value = (int)lParam.ToInt64();
                if (value == UPDATE_DONE)
                {
                    updateFinished(true);
                }
                else if (value == UPDATE_FAIL)
                {
                    updateFinished(false);
                }
                else
                {
                    DLG_PROGRESS.Value = value;
                    DLG_PERCENT.Content = value.ToString() + "%";
                }
                handled = true;
            }
            return IntPtr.Zero;
        }

        private void updateFinished(bool bSuccess)
        {
            if (!m_bFirmware)
            {
                this.DialogResult = bSuccess;
                return;
            }

            m_bResult = bSuccess;
            if (bSuccess)
            {
                DLG_PROGRESS.Value = DLG_PROGRESS.Maximum;
                DLG_PERCENT.Content = "100%";
            }
            if (m_language != null)
                DLG_MSG.Text = m_language.getTranslatedMsg(bSuccess ? 209 : 210);
            DBTN_OK.Visibility = Visibility.Visible;
        }

        private void StartWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if ((string.IsNullOrEmpty(Project.strCurFontName) != true) && (Project.CurFontFamily != null))
            {
                this.FontFamily = Project.CurFontFamily;
            }

            this.ShowInTaskbar = false;
        }

        private void OK_Clicked(object sender, RoutedEventArgs e)
        {
            this.DialogResult = m_bResult;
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
    }
}
