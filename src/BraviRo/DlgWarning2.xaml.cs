/*
 * A modal message dialog whose title and button texts come from the Languages passed to
 * setSelectedLanguage, while setMessage fills the body. changeSkinToUseOK hides No and relabels
 * Yes; it works before or after setSelectedLanguage, as both end in setYesText. Each button sets
 * DialogResult, which closes the window.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace BraviRo
{
    /// <summary>
    /// Interaction logic for DlgWarning2.xaml: DlgWarning for messages over 100 characters,
    /// which scroll. Yes and OK close with true, No and Esc with false.
    /// </summary>
    public partial class DlgWarning2 : System.Windows.Window
    {
        private Languages m_language;
        private bool m_bUseOK;

        public DlgWarning2()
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

        private void setYesText()
        {
            // Until a language is set the button keeps its text; after that it takes id 203 in OK
            // mode, otherwise 201.
            if (m_language != null)
                DBTN_YES.Content = m_language.getTranslatedMsg(m_bUseOK ? 203 : 201);
        }

        private void StartWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The shared font replaces the window's only when both a font name and a family are
            // set.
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
                // DragMove throws InvalidOperationException when the left button is no longer
                // down, so that case is ignored.
                DragMove();
            }
            catch (InvalidOperationException)
            {
                ;
            }
        }
    }
}
