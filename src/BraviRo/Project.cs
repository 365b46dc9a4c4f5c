using System;
using System.IO;

namespace BraviRo
{
    /// <summary>
    /// Settings shared by the whole program: its folders, the profile of each mode, the texts of
    /// the tray menu and the font in use.
    /// </summary>
    public static class Project
    {
        /// <summary>
        /// Root of the user's data: the application data folder + "BraviRo". Every folder ends with
        /// a separator, as callers append file names directly.
        /// </summary>
        private static readonly string HomeFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BraviRo") + Path.DirectorySeparatorChar;
        public static string ProfileFolder = HomeFolder + "Profile" + Path.DirectorySeparatorChar;
        public static string MacroFolder = HomeFolder + "Macro" + Path.DirectorySeparatorChar;
        public static string ImageFolder = HomeFolder + "Image" + Path.DirectorySeparatorChar;
        public static string SettingsFolder = HomeFolder + "Settings" + Path.DirectorySeparatorChar;
        public static string UpdateFolder = HomeFolder + "Update" + Path.DirectorySeparatorChar;

        /// <summary>
        /// Path of the downloaded update package.
        /// </summary>
        public static string ZipPath = string.Empty;

        /// <summary>
        /// Program that shows a file in its folder ("/select, path").
        /// </summary>
        public static string FileManager = "explorer.exe";

        /// <summary>
        /// Profile names of mode 1 to 3, as kept in Profile.ini.
        /// </summary>
        public static string[] DefualtProfileNameByMode = { "Profile1", "Profile2", "Profile3" };
        public static string[] ProfileNameByMode = { "Profile1", "Profile2", "Profile3" };

        /// <summary>
        /// Built-in surfaces, one "name, p1, ..., p9" line each, as in MousePad.ini: p1 pixel
        /// threshold, p2 minimal quality, p3..p8 thresholds and qualities of surfaces 1 to 3, p9
        /// unused. Zero leaves the sensor's own values.
        /// </summary>
        public static string[] DefaultMousePads = { "Default, 0, 0, 0, 0, 0, 0, 0, 0, 0" };

        // Texts of the tray menu and of the macro and about views, set from the language.
        public static string strCmdAbout = string.Empty;
        public static string strCmdLauchUIX = string.Empty;
        public static string strCmdWeb = string.Empty;
        public static string strCmdExit = string.Empty;
        public static string strDelayTime = string.Empty;
        public static string strFirmware = string.Empty;
        public static string strSoftware = string.Empty;

        /// <summary>
        /// Name of the font of the selected language; empty while the system font is used.
        /// </summary>
        public static string strCurFontName = string.Empty;

        // Kept as object so that loading this class needs no WPF assembly.
        private static object m_CurFontFamily = null;

        public static System.Windows.Media.FontFamily CurFontFamily
        {
            get { return (System.Windows.Media.FontFamily)m_CurFontFamily; }
            set { m_CurFontFamily = value; }
        }

        /// <summary>
        /// Writes the name of the mouse model under the program's registry key, beside the links
        /// of each mode.
        /// </summary>
        public static void createGamingModelRegistry(string modelName)
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Cougar\UIX\IcGm61Dll");
            key.SetValue("GamingModel", modelName);
            key.Close();
        }
    }
}
