/*
 * Shows the versions the caller fills in: setSelectedLanguage translates the title and OK button,
 * loading applies the chosen project font, dragging the window body moves it, and OK closes it
 * with a true result.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace BraviRo
{
    /// <summary>
    /// Interaction logic for DlgAbout.xaml: the software and firmware versions, which the caller
    /// puts into DLG_VER_AP and DLG_VER_FW.
    /// </summary>
    public partial class DlgAbout : System.Windows.Window
    {
        public DlgAbout()
        {
            this.InitializeComponent();
        }

        public void setSelectedLanguage(Languages language)
        {
            DLG_TITLE.Content = language.getTranslatedMsg(42);
            DBTN_OK.Content = language.getTranslatedMsg(203);
        }

        private void StartWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Both a font name and a loaded family are needed; otherwise the XAML font stays.
            if ((string.IsNullOrEmpty(Project.strCurFontName) != true) && (Project.CurFontFamily != null))
            {
                this.FontFamily = Project.CurFontFamily;
            }

            this.ShowInTaskbar = false;
        }

        private void OK_Clicked(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws InvalidOperationException when the left button is no longer
                // pressed, so that press is ignored.
                DragMove();
            }
            catch (InvalidOperationException)
            {
                ;
            }
        }
    }
}
