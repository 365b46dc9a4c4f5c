using System;
using System.Windows;
using System.Windows.Input;

namespace BraviRo
{
    /// <summary>
    /// Interaction logic for DlgWarning.xaml: a message with Yes and No, or with OK alone.
    /// Yes and OK close with true, No and Esc with false.
    /// </summary>
    public partial class DlgWarning : System.Windows.Window
    {
        private Languages m_language;
        private bool m_bUseOK;

        public DlgWarning()
        {
            this.InitializeComponent();
        }

        public void setSelectedLanguage(Languages language)
        {
            m_language = language;

            DLG_TITLE.Content = language.getTranslatedMsg(200);
            DBTN_NO.Content = language.getTranslatedMsg(202);
            setYesText();
        }

        public void setMessage(string strMsg)
        {
            DLG_MSG.Text = strMsg;
        }

        /// <summary>
        /// One OK button in place of Yes and No.
        /// </summary>
        public void changeSkinToUseOK()
        {
            m_bUseOK = true;
            DBTN_NO.Visibility = Visibility.Collapsed;
            setYesText();
        }

        /// <summary>
        /// Shows message id with OK alone over owner, which stays disabled meanwhile.
        /// </summary>
        internal static void ShowMessage(Window owner, Languages language, int id)
        {
            DlgWarning warning = new DlgWarning();
            warning.setSelectedLanguage(language);
            warning.setMessage(language.getTranslatedMsg(id));
            warning.changeSkinToUseOK();

            owner.IsEnabled = false;
            MainWindow.m_CurrentDiloag = warning;
            warning.Topmost = true;
            warning.ShowDialog();
            MainWindow.m_CurrentDiloag = owner;
            owner.IsEnabled = true;
        }

        private void setYesText()
        {
            if (m_language != null)
                DBTN_YES.Content = m_language.getTranslatedMsg(m_bUseOK ? 203 : 201);
        }

        private void StartWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if ((string.IsNullOrEmpty(Project.strCurFontName) != true) && (Project.CurFontFamily != null))
            {
                this.FontFamily = Project.CurFontFamily;
            }

            this.ShowInTaskbar = false;
        }

        private void Yes_Clicked(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void No_Clicked(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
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
