using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;

namespace BraviRo
{
    /// <summary>
    /// Interaction logic for DlgProfileSelect.xaml: the name, picture and three linked programs of a
    /// new or edited profile. On OK it saves the profile file under the name in DLG1_PFNAME; the
    /// caller deletes the old file after a rename.
    /// </summary>
    public partial class DlgProfileSelect : System.Windows.Window
    {
        public static Languages m_language;
        /// <summary>
        /// Shared with the caller, which reads the picture back from memory.Picture.
        /// </summary>
        public Memory memory;
        public bool IsEditMode { get; set; }

        // The name the caller put in DLG1_PFNAME before the dialog opened.
        private string strOriginalName = string.Empty;

        public DlgProfileSelect()
        {
            this.InitializeComponent();

            // The caller reads Content.ToString() of each path after OK, so none may stay null.
            DLG1_IMGNAME.Content = string.Empty;
            DLG1_PATH1NAME.Content = string.Empty;
            DLG1_PATH2NAME.Content = string.Empty;
            DLG1_PATH3NAME.Content = string.Empty;
        }

        public void setSelectedLanguage(Languages language)
        {
            m_language = language;

            NAME_PFNAME.Content = language.getTranslatedMsg(230);
            NAME_IMGNAME.Content = language.getTranslatedMsg(231);
            NAME_PATH1NAME.Content = language.getTranslatedMsg(232) + " 1";
            NAME_PATH2NAME.Content = language.getTranslatedMsg(232) + " 2";
            NAME_PATH3NAME.Content = language.getTranslatedMsg(232) + " 3";
            BTN_IMGNAME.Content = language.getTranslatedMsg(233);
            BTN_PATH1NAME.Content = language.getTranslatedMsg(233);
            BTN_PATH2NAME.Content = language.getTranslatedMsg(233);
            BTN_PATH3NAME.Content = language.getTranslatedMsg(233);
            DBTN_YES.Content = language.getTranslatedMsg(203);
            DBTN_NO.Content = language.getTranslatedMsg(204);
        }

        private void StartWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if ((string.IsNullOrEmpty(Project.strCurFontName) != true) && (Project.CurFontFamily != null))
            {
                this.FontFamily = Project.CurFontFamily;
            }

            this.ShowInTaskbar = false;

            // New (22) or Edit (23), as on the profile manager's buttons.
            if (m_language != null)
            {
                DLG_TITLE.Content = m_language.getTranslatedMsg(IsEditMode ? 23 : 22);
            }

            strOriginalName = DLG1_PFNAME.Text;
            if (DLG1_IMGNAME.Content == null)
            {
                DLG1_IMGNAME.Content = string.Empty;
            }
            if (DLG1_PATH1NAME.Content == null)
                DLG1_PATH1NAME.Content = string.Empty;
            if (DLG1_PATH2NAME.Content == null)
                DLG1_PATH2NAME.Content = string.Empty;
            if (DLG1_PATH3NAME.Content == null)
                DLG1_PATH3NAME.Content = string.Empty;

            DLG1_PFNAME.Focus();
            DLG1_PFNAME.SelectAll();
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

        private void Picture_Clicked(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.FileName = "";
            dlg.InitialDirectory = null;
            dlg.Filter = "Image File(*.png;*.jpg;*.bmp;*.gif)|*.png;*.jpg;*.jpeg;*.bmp;*.gif";
            if (dlg.ShowDialog() == true && string.IsNullOrEmpty(dlg.FileName) != true)
            {
                DLG1_IMGNAME.Content = dlg.FileName;
            }
        }

        private void Path_Clicked(object sender, RoutedEventArgs e)
        {
            ContentControl target;
            if (sender == BTN_PATH1NAME)
                target = DLG1_PATH1NAME;
            else if (sender == BTN_PATH2NAME)
                target = DLG1_PATH2NAME;
            else
                target = DLG1_PATH3NAME;

            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.FileName = "";
            dlg.InitialDirectory = null;
            dlg.Filter = "Program(*.exe)|*.exe";
            if (dlg.ShowDialog() == true && string.IsNullOrEmpty(dlg.FileName) != true)
            {
                target.Content = dlg.FileName;
            }
        }

        private void Yes_Clicked(object sender, RoutedEventArgs e)
        {
            string strName = DLG1_PFNAME.Text.Trim();
            if (strName.Length == 0)
            {
                return;
            }
            // A rename that changes only the letter case would name the same file on Windows, and
            // the caller deletes the old file after a rename, so the old name is kept.
            if (strName.Equals(strOriginalName, StringComparison.OrdinalIgnoreCase))
            {
                strName = strOriginalName;
            }
            // A new profile, or a renamed one, never overwrites another profile's file.
            else if (File.Exists(Project.ProfileFolder + strName + ".pf"))
            {
                DlgWarning.ShowMessage(this, m_language, 38);
                return;
            }
            DLG1_PFNAME.Text = strName;

            // A picture picked from a file is copied into the image folder and kept by its name
            // there, as NameToImagePathConverter reads it.
            string strPicture = DLG1_IMGNAME.Content.ToString();
            if (File.Exists(strPicture))
            {
                string strImage = MainWindow.getNewFileName(Path.GetFileNameWithoutExtension(strPicture), ".png", false);
                try
                {
                    File.Copy(strPicture, MainWindow.getFilePath(strImage, ".png"));
                    strPicture = strImage;
                    DLG1_IMGNAME.Content = strPicture;
                }
                catch (Exception)
                {
                }
            }

            memory.Picture = strPicture;
            memory.LinkProgram1 = DLG1_PATH1NAME.Content.ToString();
            memory.LinkProgram2 = DLG1_PATH2NAME.Content.ToString();
            memory.LinkProgram3 = DLG1_PATH3NAME.Content.ToString();

            // Passing null keeps the profile's mode; after a rename the caller moves the device
            // mode to the new name itself.
            if (memory.saveProfileToFile(strName, null, null, null, null) == false)
            {
                DlgWarning.ShowMessage(this, m_language, 234);
                return;
            }

            this.DialogResult = true;
        }

        private void No_Clicked(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
