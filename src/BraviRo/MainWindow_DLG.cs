/*
 * Keeps a shared byte buffer, m_Memory, in step with the window's controls and rebuilds the
 * captions when the language changes. Click, check and slider handlers write settings at fixed
 * offsets: 0 for polling, 2 for angle snapping, 3 for gain, 16 for level and mode flag bits, 17
 * for the active level, 18 to 37 for CPI pairs and 48 for its reset. UpdateUIPage_LED reads
 * offsets 17, 159 and 160 and buffer blocks 0 to 4 back into the lighting page, and it needs the
 * color sequence objects that ListingLEDResource creates first. Slider drags pause m_SystemTick
 * and m_Memory.IsActivated between press and release, and then InformCpiChanged rewrites the CPI
 * bytes for the slider that moved.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Resources;
using System.Text.RegularExpressions;
using Interop_IC;
using ICGM62_Revenger_V2;
using System.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;
namespace BraviRo
{
    public partial class MainWindow :Window,  System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Hands the current language to GM62, to the three dialog classes through their static
        /// m_language fields, to the Project command strings and to NotifyIconObject before it sets
        /// this window's own captions.
        /// </summary>
        public void UITranslatedByLanguage()
        {
            GM62.setSelectedLanguage(language);
            DlgNewMacro.m_language = language;
            DlgProfileManager.m_language = language;
            DlgProfileSelect.m_language = language;
            Project.strCmdAbout = language.getTranslatedMsg(42);
            Project.strCmdLauchUIX = language.getTranslatedMsg(43);
            Project.strCmdWeb = language.getTranslatedMsg(44);
            Project.strCmdExit = language.getTranslatedMsg(45);
            NotifyIconObject.setSelectedLanguage(language);
            // Captions are looked up by message index, and several controls share one index. For
            // example, message 120 labels LED1_OFF, LED2_OFF and ANGLE_OFF, so a change to that
            // one message changes all three.
            this.MBTN_PM.Content = (object) language.getTranslatedMsg(0);
            this.CUR_PROFILE.Content = (object) language.getTranslatedMsg(2);
            this.MBTN_DPI.Content = (object) language.getTranslatedMsg(3);
            this.NAME_PERFORMANCE.Content = (object) language.getTranslatedMsg(3);
            this.MBTN_KEY.Content = (object) language.getTranslatedMsg(4);
            this.MBTN_LED.Content = (object) language.getTranslatedMsg(5);
            this.IDP.Content = (object) language.getTranslatedMsg(6);
            this.SNIPER_IDP.Content = (object) language.getTranslatedMsg(6);
            this.NAME_SNIPER.Content = (object) language.getTranslatedMsg(7);
            this.NAME_POLLING.Content = (object) language.getTranslatedMsg(8);
            this.NAME_ANGLE.Content = (object) language.getTranslatedMsg(9);
            this.NAME_CLIBRATION.Content = (object) language.getTranslatedMsg(10);
            this.PBTN_CUSTOM.Content = (object) language.getTranslatedMsg(11);
            this.NAME_DOF.Content = (object) language.getTranslatedMsg(20);
            this.Reset.Content = (object) language.getTranslatedMsg(21);
            this.MCBTN_EDIT.Content = (object) language.getTranslatedMsg(23);
            this.MCBTN_DELETE.Content = (object) language.getTranslatedMsg(24);
            this.MCBTN_IMPORT.Content = (object) language.getTranslatedMsg(25);
            this.MCBTN_EXPORT.Content = (object) language.getTranslatedMsg(26);
            this.MCBTN_COPY.Content = (object) language.getTranslatedMsg(27);
            this.KBTN_BS.Content = (object) language.getTranslatedMsg(55);
            this.KBTN_AD.Content = (object) language.getTranslatedMsg(56);
            this.KBTN_MC.Content = (object) language.getTranslatedMsg(57);
            this.TIP.Content = (object) language.getTranslatedMsg(58);
            this.TIP1.Content = (object) language.getTranslatedMsg(59);
            this.TIP2.Content = (object) language.getTranslatedMsg(60);
            this.BTNFL_NAME.Content = (object) language.getTranslatedMsg(61);
            this.BTNFR_NAME.Content = (object) language.getTranslatedMsg(62);
            this.BTNFW_NAME.Content = (object) language.getTranslatedMsg(64);
            this.BTNFU_NAME.Content = (object) language.getTranslatedMsg(65);
            this.BTNFD_NAME.Content = (object) language.getTranslatedMsg(66);
            this.BTNX1_NAME.Content = (object) language.getTranslatedMsg(67);
            this.BTNX2_NAME.Content = (object) language.getTranslatedMsg(68);
            this.BTNFDPI_NAME.Content = (object) language.getTranslatedMsg(73);
            this.LBTNFUNC.Content = (object) language.getTranslatedMsg(61);
            this.RBTNFUNC.Content = (object) language.getTranslatedMsg(62);
            this.LFUNC_DCLK.Content = (object) language.getTranslatedMsg(63);
            this.LFUNC_MBTN.Content = (object) language.getTranslatedMsg(64);
            this.LFUNC_SCROLLUP.Content = (object) language.getTranslatedMsg(65);
            this.LFUNC_SCROLLDOWN.Content = (object) language.getTranslatedMsg(66);
            this.LFUNC_BTN4.Content = (object) language.getTranslatedMsg(67);
            this.LFUNC_BTN5.Content = (object) language.getTranslatedMsg(68);
            this.LDPIUP.Content = (object) language.getTranslatedMsg(71);
            this.LDPIDOWN.Content = (object) language.getTranslatedMsg(72);
            this.LFUNC_DPICYCLE.Content = (object) language.getTranslatedMsg(73);
            this.LFUNC_MODEU.Content = (object) language.getTranslatedMsg(75);
            this.LFUNC_MODED.Content = (object) language.getTranslatedMsg(76);
            this.LFUNC_MODEC.Content = (object) language.getTranslatedMsg(77);
            // Each mode label is a translated message followed by a space and a fixed digit, so
            // IMODE2 shows message 79 then " 2" and MODE2 shows message 1 then " 2".
            this.IMODE1.Content = (object) (language.getTranslatedMsg(79) + " 1");
            this.IMODE2.Content = (object) (language.getTranslatedMsg(79) + " 2");
            this.IMODE3.Content = (object) (language.getTranslatedMsg(79) + " 3");
            this.MODE1.Content = (object) (language.getTranslatedMsg(1) + " 1");
            this.MODE2.Content = (object) (language.getTranslatedMsg(1) + " 2");
            this.MODE3.Content = (object) (language.getTranslatedMsg(1) + " 3");
            this.BSBTnShortcut.Content = (object) language.getTranslatedMsg(69);
            this.BSBTnQLAUNCH.Content = (object) language.getTranslatedMsg(81);
            this.MULTIMEDIA_PLY.Content = (object) language.getTranslatedMsg(86);
            this.FUNC_STOP.Content = (object) language.getTranslatedMsg(87);
            this.LFUNC_PREV.Content = (object) language.getTranslatedMsg(88);
            this.LFUNC_NEXT.Content = (object) language.getTranslatedMsg(89);
            this.LFUNC_VOLU.Content = (object) language.getTranslatedMsg(90);
            this.LFUNC_VOLD.Content = (object) language.getTranslatedMsg(91);
            this.BSDBTNMUTE.Content = (object) language.getTranslatedMsg(92);
            this.LFUNC_MUTE.Content = (object) language.getTranslatedMsg(92);
            this.MCBTN_NEWG.Content = (object) language.getTranslatedMsg(93);
            this.MCBTN_NEWM.Content = (object) language.getTranslatedMsg(94);
            this.CUR_MACROG.Content = (object) language.getTranslatedMsg(95);
            // MCBTN_DELETE already got message 24 above. Because this assignment runs later,
            // message 110 is the caption that stays.
            this.MCBTN_DELETE.Content = (object) language.getTranslatedMsg(110);
            this.LED1_ON.Content = (object) language.getTranslatedMsg(119);
            this.LED2_ON.Content = (object) language.getTranslatedMsg(119);
            this.LED1_OFF.Content = (object) language.getTranslatedMsg(120);
            this.LED2_OFF.Content = (object) language.getTranslatedMsg(120);
            this.ANGLE_OFF.Content = (object) language.getTranslatedMsg(120);
            this.LED1_BREATH.Content = (object) language.getTranslatedMsg(121);
            this.LED2_BREATH.Content = (object) language.getTranslatedMsg(121);
            this.LED1_SWIFT.Content = (object) language.getTranslatedMsg(122);
            this.LED2_SWIFT.Content = (object) language.getTranslatedMsg(122);
            this.LED2_Flow.Content = (object) language.getTranslatedMsg(123);
            this.LED1_Flow.Content = (object) language.getTranslatedMsg(123);
            this.NAME_SPEED1.Content = (object) language.getTranslatedMsg(124);
            this.NAME_SPEED2.Content = (object) language.getTranslatedMsg(124);
            this.NAME_BRIGHT1.Content = (object) language.getTranslatedMsg(125);
            this.NAME_BRIGHT2.Content = (object) language.getTranslatedMsg(125);
            this.SNIPERDPI.Content = (object) language.getTranslatedMsg(7);
            this.ANGLE_ON.Content = (object) language.getTranslatedMsg(127);
            this.LOW.Content = (object) language.getTranslatedMsg(128);
            this.MIDDLE.Content = (object) language.getTranslatedMsg(129);
            this.HIGH.Content = (object) language.getTranslatedMsg(130);
            // Language indexes 6 and 7 get a wider left margin for ANGLE_OFF, and index 7 also
            // widens HIGH. Language_Selected passes 6 for the button named PT and 7 for RU. Any
            // other index uses 123 for ANGLE_OFF and 110 for HIGH.
            if (language.getSelectedLanguageIndex() == 6)
            {
                ANGLE_OFF.Margin = new Thickness(133, 35, 0, 0);
                HIGH.Margin = new Thickness(110, 35, 0, 0);
            }
            else if (language.getSelectedLanguageIndex() == 7)
            {
                ANGLE_OFF.Margin = new Thickness(133, 35, 0, 0);
                HIGH.Margin = new Thickness(120, 35, 0, 0);
            }
            else
            {
                ANGLE_OFF.Margin = new Thickness(123, 35, 0, 0);
                HIGH.Margin = new Thickness(110, 35, 0, 0);
            }
            // These three strings go into static fields on Project instead of onto this window's
            // controls.
            Project.strDelayTime = language.getTranslatedMsg(132);
            Project.strFirmware = language.getTranslatedMsg(133);
            Project.strSoftware = language.getTranslatedMsg(134);
            FontWeight isNeedBold;
            // isTilteNeedBold picks a single weight, which is then applied to the page headers and
            // main labels below.
            if (language.isTilteNeedBold)
                isNeedBold = FontWeights.Bold;
            else
                isNeedBold = FontWeights.Normal;
            this.MBTN_DPI.FontWeight = isNeedBold;
            this.MBTN_PM.FontWeight = isNeedBold;
            this.MBTN_KEY.FontWeight = isNeedBold;
            this.MBTN_LED.FontWeight = isNeedBold;
            this.MBTN_PM.FontWeight = isNeedBold;
            this.CUR_PROFILE.FontWeight = isNeedBold;
            this.NAME_PERFORMANCE.FontWeight = isNeedBold;
            this.NAME_SNIPER.FontWeight = isNeedBold;
            this.NAME_POLLING.FontWeight = isNeedBold;
            this.NAME_ANGLE.FontWeight = isNeedBold;
            this.Reset.FontWeight = isNeedBold;
            this.NAME_CLIBRATION.FontWeight = isNeedBold;
            this.NAME_DOF.FontWeight = isNeedBold;
            this.MCBTN_EDIT.FontWeight = isNeedBold;
            this.MCBTN_DELETE.FontWeight = isNeedBold;
            this.MCBTN_IMPORT.FontWeight = isNeedBold;
            this.MCBTN_EXPORT.FontWeight = isNeedBold;
            this.MCBTN_COPY.FontWeight = isNeedBold;
            this.KBTN_BS.FontWeight = isNeedBold;
            this.KBTN_AD.FontWeight = isNeedBold;
            this.KBTN_MC.FontWeight = isNeedBold;
        }

        #region "Polling Selected"
        /// <summary>
        /// Each polling handler stores one code at offset 0 and changes nothing else: 2000RPS
        /// stores 0, 1000RPS 1, 500RPS 2, 250RPS 4 and 125RPS 8.
        /// </summary>
        private void Selected_2000RPS(object sender, RoutedEventArgs e)
        {
            m_Memory[0] = 0;
        }

        private void Selected_1000RPS(object sender, RoutedEventArgs e)
        {
            m_Memory[0] = 1;
        }

        private void Selected_500RPS(object sender, RoutedEventArgs e)
        {
            m_Memory[0] = 2;
        }

        private void Selected_250RPS(object sender, RoutedEventArgs e)
        {
            m_Memory[0] = 4;
        }

        private void Selected_125RPS(object sender, RoutedEventArgs e)
        {
            m_Memory[0] = 8;
        }
        #endregion

        #region "ANGLE Snapping"
        /// <summary>
        /// Off writes 0 and on writes 128 at offset 2. AngleSnap_Enabled and AngleSnap_Disabled
        /// below write the same two values, so both pairs of handlers leave the buffer in the same
        /// state.
        /// </summary>
        private void Selected_SNAP_OFF(object sender, RoutedEventArgs e)
        {
            m_Memory[2] = 0;
        }

        private void Selected_SNAP_ON(object sender, RoutedEventArgs e)
        {
            m_Memory[2] = 128;
        }
        #endregion

        #region "DoF GAIN"
        /// <summary>
        /// The gain codes at offset 3 do not follow the order of the names: LOW writes 2, MIDDLE
        /// writes 3 and HIGH writes 0.
        /// </summary>
        private void Selected_DoF_LOW(object sender, RoutedEventArgs e)
        {
            m_Memory[3] = 2;
        }

        private void Selected_DoF_MIDDLE(object sender, RoutedEventArgs e)
        {
            m_Memory[3] = 3;
        }

        private void Selected_DoF_HIGH(object sender, RoutedEventArgs e)
        {
            m_Memory[3] = 0;
        }
        #endregion

        #region "DPI"
        private void AngleSnap_Enabled(object sender, RoutedEventArgs e)
        {
            m_Memory[2] = 128;
        }

        private void AngleSnap_Disabled(object sender, RoutedEventArgs e)
        {
            m_Memory[2] = 0;
        }


        /// <summary>
        /// Offset 16 holds one enable bit per level, from bit 0 (0x01) for level 1 to bit 3 (0x08)
        /// for level 4. Enabling first calls the bool overload for the controls and then sets the
        /// bit.
        /// </summary>
        private void DPI1_Enabled(object sender, RoutedEventArgs e)
        {
            DPI1_Enabled(true);
            m_Memory[16] |= 0x01;
        }

        /// <summary>
        /// One of the first three levels is turned off only while another of DPTL1 to DPTL3 is
        /// still checked; otherwise its box is checked again. This keeps at least one of those
        /// three levels enabled, and DPTL4 does not count toward that rule. The mask 0xFE clears
        /// only bit 0.
        /// </summary>
        private void DPI1_Disabled(object sender, RoutedEventArgs e)
        {
            if (DPTL2.IsChecked.Value || DPTL3.IsChecked.Value)
            {
                DPI1_Enabled(false);
                m_Memory[16] &= 0xFE;
            }
            else
                DPTL1.IsChecked = true;
        }

        private void DPI2_Enabled(object sender, RoutedEventArgs e)
        {
            DPI2_Enabled(true);
            m_Memory[16] |= 0x02;
        }

        /// <summary>
        /// Follows the same rule as DPI1_Disabled; the mask 0xFD clears only bit 1.
        /// </summary>
        private void DPI2_Disabled(object sender, RoutedEventArgs e)
        {
            if (DPTL3.IsChecked.Value || DPTL1.IsChecked.Value)
            {
                DPI2_Enabled(false);
                m_Memory[16] &= 0xFD;
            }
            else
                DPTL2.IsChecked = true;
        }

        private void DPI3_Enabled(object sender, RoutedEventArgs e)
        {
            DPI3_Enabled(true);
            m_Memory[16] |= 0x04;
        }

        /// <summary>
        /// Follows the same rule as DPI1_Disabled; the mask 0xFB clears only bit 2.
        /// </summary>
        private void DPI3_Disabled(object sender, RoutedEventArgs e)
        {
            if (DPTL2.IsChecked.Value || DPTL1.IsChecked.Value)
            {
                DPI3_Enabled(false);
                m_Memory[16] &= 0xFB;
            }
            else
                DPTL3.IsChecked = true;
        }

        private void DPI4_Enabled(object sender, RoutedEventArgs e)
        {
            DPI4_Enabled(true);
            m_Memory[16] |= 0x08;
        }

        /// <summary>
        /// Level 4 has no guard, because the first three levels already keep one level enabled. The
        /// mask 0xF7 clears only bit 3.
        /// </summary>
        private void DPI4_Disabled(object sender, RoutedEventArgs e)
        {
            DPI4_Enabled(false);
            m_Memory[16] &= 0xF7;
        }

        /// <summary>
        /// The active level is stored at offset 17 as 0x30 plus the level index, so DPI3 writes
        /// 0x32. UpdateUIPage_LED gets the index back with the mask 0xF (0x32 &amp; 0xF = 2). The
        /// same index goes to IcGM.setCurrentDPI with false as its second argument. A sender whose
        /// name matches none of the four changes neither value.
        /// </summary>
        private void SetTo_DPI(object sender, RoutedEventArgs e)
        {
            var S = sender as System.Windows.Controls.RadioButton;

            if (S.Name == "DPI1")
            {
                m_Memory[17] = 0x30;
                IcGM.setCurrentDPI(0, false);
            }
            else if (S.Name == "DPI2")
            {
                m_Memory[17] = 0x31;
                IcGM.setCurrentDPI(1, false);
            }
            else if (S.Name == "DPI3")
            {
                m_Memory[17] = 0x32;
                IcGM.setCurrentDPI(2, false);
            }
            else if (S.Name == "DPI4")
            {
                m_Memory[17] = 0x33;
                IcGM.setCurrentDPI(3, false);
            }
        }

        /// <summary>
        /// Bit 6 (64) of offset 16 marks separate X and Y sniper values, and SwapToSniperDependent
        /// clears that bit with 191 (0xBF). Each swap shows one panel, hides the other, and then
        /// calls ShowSniperDpiSlider once the flag is written.
        /// </summary>
        private void SwapToSniperIndependent(object sender, RoutedEventArgs e)
        {
            this.SNIPER_DPI.Visibility = Visibility.Hidden;
            this.SNIPER_XYDPI.Visibility = Visibility.Visible;
            m_Memory[16] |= 64;
            ShowSniperDpiSlider();
        }

        private void SwapToSniperDependent(object sender, RoutedEventArgs e)
        {
            this.SNIPER_XYDPI.Visibility = Visibility.Hidden;
            this.SNIPER_DPI.Visibility = Visibility.Visible;
            m_Memory[16] &= 191;
            ShowSniperDpiSlider();
        }

        /// <summary>
        /// Bit 7 (128) of offset 16 marks separate X and Y values for the levels. The bit is set
        /// before ShowDpiSlider runs.
        /// </summary>
        private void SwapToDpiIndependent(object sender, RoutedEventArgs e)
        {
            this.DPI_DEP.Visibility = Visibility.Hidden;
            this.DPI_IDP.Visibility = Visibility.Visible;
            m_Memory[16] |= 128;
            ShowDpiSlider();
        }

        /// <summary>
        /// Must run before UpdateUIPage_LED, which calls Copy on the sequence objects created here.
        /// Each sequence has a B object and an R object, and both are later filled from the same
        /// buffer block with the flag false or true. TryFindResource returns null for a missing
        /// key, which leaves the style field null.
        /// </summary>
        public void ListingLEDResource()
        {
            LedDpi1SequnceB = new LedColorSequnce();
            LedDpi2SequnceB = new LedColorSequnce();
            LedDpi3SequnceB = new LedColorSequnce();
            LedDpi4SequnceB = new LedColorSequnce();
            LedDpi1SequnceR = new LedColorSequnce();
            LedDpi2SequnceR = new LedColorSequnce();
            LedDpi3SequnceR = new LedColorSequnce();
            LedDpi4SequnceR = new LedColorSequnce();
            LedLogoSequnceB = new LedColorSequnce();
            LedLogoSequnceR = new LedColorSequnce();

            m_EnableStyle = (Style)this.TryFindResource("GBTN_COLOR");
            m_DisableStyle = (Style)this.TryFindResource("GBTN_COLOR_DIS");

            // Both lighting zones get the same ten swatches in the same order, LEDxC1 to LEDxC10,
            // and each swatch's brush is held in its DataContext.
            this.LED1C1.DataContext = new SolidColorBrush(Color.FromRgb(255, 0, 0));
            this.LED2C1.DataContext = new SolidColorBrush(Color.FromRgb(255, 0, 0));
            this.LED1C2.DataContext = new SolidColorBrush(Color.FromRgb(255, 50, 0));
            this.LED2C2.DataContext = new SolidColorBrush(Color.FromRgb(255, 50, 0));
            this.LED1C3.DataContext = new SolidColorBrush(Color.FromRgb(255, 255, 0));
            this.LED2C3.DataContext = new SolidColorBrush(Color.FromRgb(255, 255, 0));
            this.LED1C4.DataContext = new SolidColorBrush(Color.FromRgb(120, 255, 0));
            this.LED2C4.DataContext = new SolidColorBrush(Color.FromRgb(120, 255, 0));
            this.LED1C5.DataContext = new SolidColorBrush(Color.FromRgb(0, 255, 0));
            this.LED2C5.DataContext = new SolidColorBrush(Color.FromRgb(0, 255, 0));
            this.LED1C6.DataContext = new SolidColorBrush(Color.FromRgb(0, 255, 255));
            this.LED2C6.DataContext = new SolidColorBrush(Color.FromRgb(0, 255, 255));
            this.LED1C7.DataContext = new SolidColorBrush(Color.FromRgb(0, 0, 255));
            this.LED2C7.DataContext = new SolidColorBrush(Color.FromRgb(0, 0, 255));
            this.LED1C8.DataContext = new SolidColorBrush(Color.FromRgb(255, 0, 120));
            this.LED2C8.DataContext = new SolidColorBrush(Color.FromRgb(255, 0, 120));
            this.LED1C9.DataContext = new SolidColorBrush(Color.FromRgb(120, 0, 255));
            this.LED2C9.DataContext = new SolidColorBrush(Color.FromRgb(120, 0, 255));
            this.LED1C10.DataContext = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            this.LED2C10.DataContext = new SolidColorBrush(Color.FromRgb(255, 255, 255));

            // createColorPickerPixels also fills g_PixelsStride through its out parameter,
            // alongside the returned pixel data.
            ColorPickerPixels = createColorPickerPixels(out g_PixelsStride);
        }

        public void UpdateUIPage_LED()
        {
            // Buffer blocks 0 to 2 feed the first three level sequences, once with false into the
            // B object and once with true into the R object.
            LedDpi1SequnceB.Copy(m_Memory, 0, false);
            LedDpi2SequnceB.Copy(m_Memory, 1, false);
            LedDpi3SequnceB.Copy(m_Memory, 2, false);

            LedDpi1SequnceR.Copy(m_Memory, 0, true);
            LedDpi2SequnceR.Copy(m_Memory, 1, true);
            LedDpi3SequnceR.Copy(m_Memory, 2, true);

            // The low nibble of offset 17 is the level index that SetTo_DPI wrote.
            selectedLEDUI_DPI(m_Memory[17] & 0xF);

            // Every level shows the front zone's one setting, kept alike in the first three blocks.
            // For level code 3, offset 159 decides the effect: 0 shows Swift and any other value
            // shows Flow. Code 4 always shows Flow.
            switch (updateLEDUI_DPILevel(0))
            {
                case 0: OptionLED1_Selected(LED1_OFF, null); break;
                case 1: OptionLED1_Selected(LED1_ON, null); break;
                case 2: OptionLED1_Selected(LED1_BREATH, null); break;
                case 3:
                    if (m_Memory[159] == 0)
                        OptionLED1_Selected(LED1_SWIFT, null);
                    else
                        OptionLED1_Selected(LED1_Flow, null);
                    break;
                case 4: OptionLED1_Selected(LED1_Flow, null); break;
            }

            // Block 4 holds the logo sequence. Offset 160 is passed to selectedLEDMethod_LOGO and
            // also picks the option below. A value above 4 selects no option, so the logo options
            // stay as they were.
            LedLogoSequnceB.Copy(m_Memory, 4, false);
            LedLogoSequnceR.Copy(m_Memory, 4, true);
            selectedLEDMethod_LOGO(m_Memory[160]);
            switch (m_Memory[160])
            {
                case 0: OptionLED2_Selected(LED2_OFF, null); break;
                case 1: OptionLED2_Selected(LED2_ON, null); break;
                case 2: OptionLED2_Selected(LED2_BREATH, null); break;
                case 3: OptionLED2_Selected(LED2_SWIFT, null); break;
                case 4: OptionLED2_Selected(LED2_Flow, null); break;
            }
        }

        public void selectedLEDUI_DPI(int nDpi)
        {
            // The active level's button is checked; a level outside 0 to 3 checks the first.
            switch (nDpi)
            {
                case 1: this.LBTN_DPI2.IsChecked = true; break;
                case 2: this.LBTN_DPI3.IsChecked = true; break;
                case 3: this.LBTN_DPI4.IsChecked = true; break;
                default: this.LBTN_DPI1.IsChecked = true; nDpi = 0; break;
            }
            // m_nLEDDpi keeps the index after normalizing, so an input such as 9 is stored as 0.
            m_nLEDDpi = nDpi;
        }

        /// <summary>
        /// Checks R without running OptionDPI_Selected: it removes the handler, sets IsChecked and
        /// then adds the handler back. Removing a handler that is not attached does nothing, so
        /// after this call the handler is attached at least once whether it was before or not.
        /// </summary>
        internal void setCheckedDPILEDOption(RadioButton R)
        {
            R.Checked -= OptionDPI_Selected;
            R.IsChecked = true;
            R.Checked += OptionDPI_Selected;
        }
        #endregion

        /// <summary>
        /// Does the reverse of SwapToDpiIndependent: the panels swap the other way, and the mask
        /// 127 (0x7F) clears only bit 7 before ShowDpiSlider runs.
        /// </summary>
        private void SwapToDpiDependent(object sender, RoutedEventArgs e)
        {
            this.DPI_IDP.Visibility = Visibility.Hidden;
            this.DPI_DEP.Visibility = Visibility.Visible;
            m_Memory[16] &= 127;
            ShowDpiSlider();
        }


        #region "UIX"
        private void DpiEdit_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox box = (TextBox)sender;

            try
            {
                // Every character outside 0 to 9 is removed first, so "12a5" becomes "125".
                // Assigning Text inside this handler can raise TextChanged again with the cleaned
                // text before the checks below run.
                box.Text = new Regex("[^0-9]").Replace(box.Text, "");

                int v = 0;
                // For example, 125 is 25 past a multiple of 50 and returns, 150 is forwarded, and
                // 20000 is replaced by 16000 and then forwarded. A digit string too long for int
                // fails TryParse and is forwarded as it is.
                if (int.TryParse(box.Text, out v))
                {
                    // Values under 100, or not a whole multiple of 50, return without being
                    // forwarded, so a user can type a multi-digit number through short prefixes.
                    // Text that does not parse, such as an empty box, is still forwarded.
                    if (v < 100)
                        return;
                    else if (v > 16000)
                        box.Text = "16000";
                    else if (v % 50 != 0)
                        return;
                }
                // The one-argument overload receives the box. Any exception from that call or from
                // the cleanup above is caught, and the handler simply ends.
                DpiEdit_TextChanged(sender);
            }
            catch (System.Exception ex)
            {
            }
        }
        #endregion

        private void Cali_Clicked(object sender, RoutedEventArgs e)
        {
            ShowCalibrationDialog();
        }

        /// <summary>
        /// Shows message 39 through ShowWarningDialog. ResetToDefault runs only when that call
        /// returns true, so a false result leaves every setting untouched.
        /// </summary>
        private void ResetAll_Clicked(object sender, RoutedEventArgs e)
        {
            string strStringTable = language.getTranslatedMsg(39);
            if (!ShowWarningDialog(strStringTable, false, false))
                return;
            ResetToDefault();
        }

        private void Default_Clicked(object sender, RoutedEventArgs e)
        {
            // Writes 0 at offset 48 and changes nothing else.
            m_Memory[48] = 0;
        }

        private void RemoveSurface_Clicked(object sender, RoutedEventArgs e)
        {
            // Entries with an index below Project.DefaultMousePads.Length are never removed. With
            // three defaults, index 2 returns while index 3 can be removed. No selection (index
            // -1) also returns here.
            if ((PadLIST.SelectedIndex < Project.DefaultMousePads.Length) || (PadLIST.SelectedIndex >= PadLIST.Items.Count))
                return;

            string STR = language.getTranslatedMsg(12);
            DlgWarning warningDialog = new DlgWarning();
            warningDialog.setSelectedLanguage(language);
            warningDialog.setMessage(STR);

            if (ShowDialog(warningDialog) == false)
                return;

            // The stored pad is removed before the list item, while SelectedIndex still points at
            // it. Removing the item first would change SelectedIndex before it is read.
            removeMousePad(PadLIST.SelectedIndex);
            PadLIST.Items.RemoveAt(PadLIST.SelectedIndex);
            // Selection moves to index 0, which raises SelectionChanged when the index changes.
            // IsMoreThanOnePad then runs on the shorter list.
            PadLIST.SelectedIndex = 0;
            IsMoreThanOnePad();
        }

        private void MousePad_Selected(object sender, SelectionChangedEventArgs e)
        {
            ComboBox padList = sender as ComboBox;
            int index = padList.SelectedIndex;
            // An index of -1, as when the selection is cleared, returns before any pad data is
            // read. Otherwise the chosen pad's parameters are passed, with the same index, to
            // writeCalibratedData.
            if (index < 0 || index >= padList.Items.Count)
                return;

            byte[] parameters = getMousePadParameters(index);
            writeCalibratedData(index, parameters);
        }

        public void InformCpiChanged(object sender)
        {
            // Reading a pair into gs_cpiValue and writing it back leaves that pair unchanged, so a
            // single-axis slider's only net effect is the new gs_cpiValue. A combined slider also
            // copies its X pair onto its Y pair, so after a move both axes hold the same value.
            Slider senderSlider = sender as Slider;
            if (senderSlider.Name == "DPI1_SLIDERX")
            {
                // CPI is stored in steps of 50 as a little-endian 16-bit value, low byte first. For
                // example, 12800 is stored as 0 at offset 20 and 1 at offset 21. For each level,
                // the X pair sits two bytes above the Y pair: DPI1 uses X at 20/21 and Y at 18/19.
                gs_cpiValue = m_Memory[20] + (m_Memory[21] * 256);
                m_Memory[20] = (byte)(gs_cpiValue % 256);
                m_Memory[21] = (byte)(gs_cpiValue / 256);
                return;
            }
            if (senderSlider.Name == "DPI1_SLIDERY")
            {
                gs_cpiValue = m_Memory[18] + (m_Memory[19] * 256);
                m_Memory[18] = (byte)(gs_cpiValue % 256);
                m_Memory[19] = (byte)(gs_cpiValue / 256);
                return;
            }
            if (senderSlider.Name == "DPI1_SLIDER")
            {
                // Example: if 20/21 hold 64 and 0, gs_cpiValue becomes 64, and 18/19 are also set
                // to 64 and 0.
                gs_cpiValue = m_Memory[20] + (m_Memory[21] * 256);
                m_Memory[20] = (byte)(gs_cpiValue % 256);
                m_Memory[21] = (byte)(gs_cpiValue / 256);
                m_Memory[18] = (byte)(gs_cpiValue % 256);
                m_Memory[19] = (byte)(gs_cpiValue / 256);
                return;
            }
            if (senderSlider.Name == "DPI2_SLIDERX")
            {
                gs_cpiValue = m_Memory[24] + (m_Memory[25] * 256);
                m_Memory[24] = (byte)(gs_cpiValue % 256);
                m_Memory[25] = (byte)(gs_cpiValue / 256);
                return;
            }
            if (senderSlider.Name == "DPI2_SLIDERY")
            {
                gs_cpiValue = m_Memory[22] + (m_Memory[23] * 256);
                m_Memory[22] = (byte)(gs_cpiValue % 256);
                m_Memory[23] = (byte)(gs_cpiValue / 256);
                return;
            }
            if (senderSlider.Name == "DPI2_SLIDER")
            {
                gs_cpiValue = m_Memory[24] + (m_Memory[25] * 256);
                m_Memory[24] = (byte)(gs_cpiValue % 256);
                m_Memory[25] = (byte)(gs_cpiValue / 256);
                m_Memory[22] = (byte)(gs_cpiValue % 256);
                m_Memory[23] = (byte)(gs_cpiValue / 256);
                return;
            }
            if (senderSlider.Name == "DPI3_SLIDERX")
            {
                gs_cpiValue = m_Memory[28] + (m_Memory[29] * 256);
                m_Memory[28] = (byte)(gs_cpiValue % 256);
                m_Memory[29] = (byte)(gs_cpiValue / 256);
                return;
            }
            if (senderSlider.Name == "DPI3_SLIDERY")
            {
                gs_cpiValue = m_Memory[26] + (m_Memory[27] * 256);
                m_Memory[26] = (byte)(gs_cpiValue % 256);
                m_Memory[27] = (byte)(gs_cpiValue / 256);
                return;
            }
            if (senderSlider.Name == "DPI3_SLIDER")
            {
                gs_cpiValue = m_Memory[28] + (m_Memory[29] * 256);
                m_Memory[28] = (byte)(gs_cpiValue % 256);
                m_Memory[29] = (byte)(gs_cpiValue / 256);
                m_Memory[26] = (byte)(gs_cpiValue % 256);
                m_Memory[27] = (byte)(gs_cpiValue / 256);
                return;
            }
            if (senderSlider.Name == "DPI4_SLIDERX")
            {
                gs_cpiValue = m_Memory[32] + (m_Memory[33] * 256);
                m_Memory[32] = (byte)(gs_cpiValue % 256);
                m_Memory[33] = (byte)(gs_cpiValue / 256);
                return;
            }
            if (senderSlider.Name == "DPI4_SLIDERY")
            {
                gs_cpiValue = m_Memory[30] + (m_Memory[31] * 256);
                m_Memory[30] = (byte)(gs_cpiValue % 256);
                m_Memory[31] = (byte)(gs_cpiValue / 256);
                return;
            }
            if (senderSlider.Name == "DPI4_SLIDER")
            {
                gs_cpiValue = m_Memory[32] + (m_Memory[33] * 256);
                m_Memory[32] = (byte)(gs_cpiValue % 256);
                m_Memory[33] = (byte)(gs_cpiValue / 256);
                m_Memory[30] = (byte)(gs_cpiValue % 256);
                m_Memory[31] = (byte)(gs_cpiValue / 256);
                return;
            }
            if (senderSlider.Name == "SNIPER_SLIDERXY")
            {
                // The sniper X pair is at 34/35 and the Y pair at 36/37, and this combined slider
                // copies X into Y. Each of the ten 5-byte slots from 80 to 129 whose first byte is
                // 16 then gets the sniper values: Y low at +1, X low at +2, Y high at +3 and X
                // high at +4. For example, slot 3 starts at 95, and if m_Memory[95] is 16 then 97
                // and 99 take offsets 34 and 35.
                gs_cpiValue = m_Memory[34] + (m_Memory[35] * 256);
                m_Memory[34] = (byte)(gs_cpiValue % 256);
                m_Memory[35] = (byte)(gs_cpiValue / 256);
                m_Memory[36] = (byte)(gs_cpiValue % 256);
                m_Memory[37] = (byte)(gs_cpiValue / 256);
                for (int num = 0; num < 10; num++)
                {
                    if (m_Memory[80 + num * 5] == 16)
                    {
                        m_Memory[80 + num * 5 + 2] = m_Memory[34];
                        m_Memory[80 + num * 5 + 4] = m_Memory[35];
                        m_Memory[80 + num * 5 + 1] = m_Memory[36];
                        m_Memory[80 + num * 5 + 3] = m_Memory[37];
                    }
                }

                return;
            }
            if (senderSlider.Name == "SNIPER_SLIDERX")
            {
                // Only the X bytes (+2 and +4) of matching slots are updated here, and their Y
                // bytes stay as they were.
                gs_cpiValue = m_Memory[34] + (m_Memory[35] * 256);
                m_Memory[34] = (byte)(gs_cpiValue % 256);
                m_Memory[35] = (byte)(gs_cpiValue / 256);
                for (int num = 0; num < 10; num++)
                {
                    if (m_Memory[80 + num * 5] == 16)
                    {
                        m_Memory[80 + num * 5 + 2] = m_Memory[34];
                        m_Memory[80 + num * 5 + 4] = m_Memory[35];
                    }
                }

                return;
            }
            if (senderSlider.Name == "SNIPER_SLIDERY")
            {
                // Only the Y bytes (+1 and +3) of matching slots change here, and their X bytes
                // stay as they were.
                gs_cpiValue = m_Memory[36] + (m_Memory[37] * 256);
                m_Memory[36] = (byte)(gs_cpiValue % 256);
                m_Memory[37] = (byte)(gs_cpiValue / 256);
                for (int num = 0; num < 10; num++)
                {
                    if (m_Memory[80 + num * 5] == 16)
                    {
                        m_Memory[80 + num * 5 + 1] = m_Memory[36];
                        m_Memory[80 + num * 5 + 3] = m_Memory[37];
                    }
                }
            }
        }

        private void Language_Selected(object sender, RoutedEventArgs e)
        {
            // Each language button maps by its Name to an index for changeLanguage, in the order
            // CN, DE, EN, ES, JA, KO, PT, RU, TW, giving 0 to 8. A button with any other name
            // changes nothing. The margin cases for 6 and 7 in UITranslatedByLanguage follow this
            // numbering.
            if((sender as RadioButton).Name == "CN")
                changeLanguage(0);
            else if ((sender as RadioButton).Name == "DE")
                changeLanguage(1);
            else if ((sender as RadioButton).Name == "EN")
                changeLanguage(2);
            else if ((sender as RadioButton).Name == "ES")
                changeLanguage(3);
            else if ((sender as RadioButton).Name == "JA")
                changeLanguage(4);
            else if ((sender as RadioButton).Name == "KO")
                changeLanguage(5);
            else if ((sender as RadioButton).Name == "PT")
                changeLanguage(6);
            else if ((sender as RadioButton).Name == "RU")
                changeLanguage(7);
            else if ((sender as RadioButton).Name == "TW")
                changeLanguage(8);
        }

        #region "CPI SLIDER"
        private void SliderHold_Changed(object sender, MouseButtonEventArgs e)
        {
            // A press on a slider stops m_SystemTick and sets m_Memory.IsActivated to false. Both
            // stay that way until SliderRelease_Changed runs, so a press with no matching release
            // leaves them paused.
            m_SystemTick.Stop();
            m_Memory.IsActivated = false;
        }

        private void SliderRelease_Changed(object sender, MouseButtonEventArgs e)
        { 
            // Release undoes the hold steps in reverse order. The slider's value has already been
            // stored through its DPI box's binding; InformCpiChanged then rewrites the byte pairs.
            m_Memory.IsActivated = true;
            m_SystemTick.Start();
            InformCpiChanged(sender);
        }
        #endregion
    }
}
