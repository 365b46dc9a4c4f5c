using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BraviRo
{
    /// <summary>
    /// Interaction logic for DlgCalibration.xaml: calibrates the mouse to a new surface.
    /// Start writes the calibration time into the mouse, which then calibrates and reports
    /// start, success or failure (MainWindow.Dispatch_Caibration). After a success the
    /// surface parameters are read back from the mouse into CaliParms, and OK saves them under
    /// SurfaceName.
    /// </summary>
    public partial class DlgCalibration : System.Windows.Window
    {
        /// <summary>
        /// Memory-map positions of the nine parameters, in the order writeCalibratedData takes
        /// them. The surface level (53) comes last: writeCalibratedData sets it itself.
        /// </summary>
        private static readonly int[] CaliParmPositions =
        {
            GM62.C_POS_PIXEL_THRD, GM62.C_POS_SQUAL,
            GM62.C_POS_SURFACE1_PIXEL_THRD, GM62.C_POS_SURFACE1_SQUAL,
            GM62.C_POS_SURFACE2_PIXEL_THRD, GM62.C_POS_SURFACE2_SQUAL,
            GM62.C_POS_SURFACE3_PIXEL_THRD, GM62.C_POS_SURFACE3_SQUAL,
            GM62.C_POS_CUR_SURFACE_LEVEL
        };

        private Languages m_language;
        private byte[] m_CaliParms = new byte[9];
        private bool m_bCalibrated;

        public DlgCalibration()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Calibration time, from m_Memory[C_POS_CALI_TIMER]; Start writes it into the mouse.
        /// </summary>
        public byte CalibrationDurty { get; set; }

        public string SurfaceName
        {
            get { return DLG_SURFACE.Text.Trim(); }
        }

        public byte[] CaliParms
        {
            get { return m_CaliParms; }
        }

        public void setSelectedLanguage(Languages language)
        {
            m_language = language;

            DLG_TITLE.Content = language.getTranslatedMsg(10);
            DLG_NAMETITLE.Content = language.getTranslatedMsg(211);
            DLG_MSG.Text = language.getTranslatedMsg(212);
            DBTN_START.Content = language.getTranslatedMsg(213);
            DBTN_OK.Content = language.getTranslatedMsg(203);
            DBTN_CANCEL.Content = language.getTranslatedMsg(204);
        }

        public void Calibrated_Start()
        {
            m_bCalibrated = false;
            DBTN_START.IsEnabled = false;
            setMessage(214);
            IsReadyToSave();
        }

        public void Calibrated_Success()
        {
            m_bCalibrated = readCaliParms();
            DBTN_START.IsEnabled = true;
            setMessage(m_bCalibrated ? 215 : 216);
            IsReadyToSave();
        }

        public void Calibrated_Fail()
        {
            m_bCalibrated = false;
            DBTN_START.IsEnabled = true;
            setMessage(216);
            IsReadyToSave();
        }

        private void setMessage(int id)
        {
            if (m_language != null)
                DLG_MSG.Text = m_language.getTranslatedMsg(id);
        }

        /// <summary>
        /// Reads the parameters the mouse has calibrated from its current profile, one byte a
        /// read as Functions.ReadProfile reads the macro area. False when a read is not answered.
        /// </summary>
        private bool readCaliParms()
        {
            int nBase = 4096 + MainWindow.m_Memory.Mode * 1024;
            byte[] parms = new byte[CaliParmPositions.Length];

            for (int i = 0; i < CaliParmPositions.Length; i++)
            {
                int nAddr = nBase + CaliParmPositions[i];
                byte[] GetBuffer = MainPage.Functions.HIDSetFeature(new byte[] { 0x0C, 0xDF, (byte)(nAddr % 256), (byte)(nAddr / 256), 0x00, 0x00 }, MainWindow.DevicePath, MainWindow.DevicePath, 0x00000404, 0x0C, 0, 0x00000404, 5);
                if (GetBuffer[0] != 0xB0)
                {
                    return false;
                }
                parms[i] = GetBuffer[4];
            }
            m_CaliParms = parms;
            return true;
        }

        /// <summary>
        /// OK needs a calibration and a name. MousePad.ini separates its fields with commas, so
        /// a name must hold none.
        /// </summary>
        private void IsReadyToSave()
        {
            DBTN_OK.IsEnabled = m_bCalibrated && (SurfaceName.Length > 0) && (SurfaceName.IndexOf(',') < 0);
        }

        private void StartWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if ((string.IsNullOrEmpty(Project.strCurFontName) != true) && (Project.CurFontFamily != null))
            {
                this.FontFamily = Project.CurFontFamily;
            }

            this.ShowInTaskbar = false;
        }

        private void Start_Clicked(object sender, RoutedEventArgs e)
        {
            int nAddr = 4096 + MainWindow.m_Memory.Mode * 1024 + GM62.C_POS_CALI_TIMER;

            m_bCalibrated = false;
            IsReadyToSave();
            MainPage.Functions.SetFeature(new byte[] { 0x0C, 0xDE, (byte)(nAddr % 256), (byte)(nAddr / 256), CalibrationDurty, 0x00, 0x00 }, MainWindow.DevicePath, 0x00000805);
        }

        private void Surface_TextChanged(object sender, TextChangedEventArgs e)
        {
            IsReadyToSave();
        }

        private void OK_Clicked(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void Cancel_Clicked(object sender, RoutedEventArgs e)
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
