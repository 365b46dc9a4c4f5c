using System;
using System.Windows;

namespace BraviRo
{
    /// <summary>
    /// The application. App.xaml holds the resources the windows look up by key; Main shows the
    /// main window and runs the message loop.
    /// </summary>
    public partial class App : Application
    {
        [STAThread]
        public static void Main()
        {
            App app = new App();
            app.InitializeComponent();

            MainWindow window = new MainWindow();
            // A second instance closes its window in the constructor, which also takes it off
            // app.MainWindow, and has already asked the application to shut down.
            if (app.MainWindow == window)
                window.Show();

            app.Run();
        }
    }
}
