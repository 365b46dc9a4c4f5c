/*
 * Shows the mouse's settings in the main window and writes user edits back into the shared
 * `m_Memory` buffer, whose numbered bytes hold the device profile. Key-assignment helpers look up
 * a key's byte code in `GM62.FunctionTable` and choose the label, style or launch icon for its
 * button. On the performance page, `UpdateUIPage_DPI` decodes bytes 0, 2, 3, 16, 17 and 41 into
 * radio buttons, sliders and the pad list. `DpiEdit_TextChanged` encodes edited CPI text back into
 * 16-bit little-endian pairs and then redraws the page from the buffer. The general settings
 * reload a default profile by mode and pick a language and a font, falling back when the font is
 * not installed.
 */
using System;
using System.Drawing.Text;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace BraviRo
{
    public partial class MainWindow
    {
        #region Common UI interface

        /// <summary>
        /// Returns an index into the function table, or -1 when nothing matches. Codes whose first
        /// byte is hotkey, macro, go-to-app or sniper-DPI map to fixed `FuncIdx` slots whatever
        /// their other bytes hold, because those codes carry per-key data. Every other code must
        /// match a table entry exactly in length and in every byte.
        /// </summary>
        public int indexOfFunctionTable(byte[] function)
        {
            if (function[0] == (byte)FuncBIOS.BIOS_HotKeys)
                return (int)FuncIdx.BIOS_HotKeys;
            else if (function[0] == (byte)FuncBIOS.BIOS_Macro)
                return (int)FuncIdx.BIOS_KeyMacro;
            else if (function[0] == (byte)FuncGeneric.GENERIC_GOTO_APP)
                return (int)FuncIdx.GENERIC_GOTO_APP;
            else if (function[0] == (byte)FuncGeneric.GENERIC_SNIPER_DPI)
                return (int)FuncIdx.GENERIC_SNIPER_DPI;

            // Scans the table in order and returns the first entry that matches exactly.
            for (int i = 0; i < GM62.FunctionTable.Length; ++i)
                if (IsSameFunctionCode(function, (byte[])GM62.FunctionTable[i]))
                    return i;

            return -1;
        }
        /// <summary>
        /// Compares byte by byte. Arrays of different lengths never match, so a code with extra
        /// trailing bytes is not equal to its shorter prefix.
        /// </summary>
        public bool IsSameFunctionCode(byte[] source, byte[] targetCode)
        {
            if (source.Length != targetCode.Length)
                return false;

            for (int i = 0; i < source.Length; ++i)
                if (source[i] != targetCode[i])
                    return false;

            return true;
        }
        /// <summary>
        /// Tells device-button controls apart from other senders by their element `Name`. Only the
        /// ten names listed count.
        /// </summary>
        public bool IsDeviceButtonSetting(Object source)
        {
            try
            {
                // A source that is not a `FrameworkElement` becomes null here. The `Name` access
                // then throws, and the catch below turns that into false.
                FrameworkElement finder = source as FrameworkElement;
                if (finder.Name.Equals("BTNFL"))
                    return true;
                else if (finder.Name.Equals("BTNFR"))
                    return true;
                else if (finder.Name.Equals("BTNFW"))
                    return true;
                else if (finder.Name.Equals("BTNFU"))
                    return true;
                else if (finder.Name.Equals("BTNFD"))
                    return true;
                else if (finder.Name.Equals("BTNX1"))
                    return true;
                else if (finder.Name.Equals("BTNX2"))
                    return true;
                else if (finder.Name.Equals("BTNFDPI"))
                    return true;
                else if (finder.Name.Equals("BTNB7"))
                    return true;
                else if (finder.Name.Equals("BTNB8"))
                    return true;
                else
                    return false;
            }
            catch (Exception)
            {
            }

            return false;
        }
        /// <summary>
        /// Compares by reference against the "TSUBBTN_FRAME" style resource. This is the same style
        /// `setToDisabledFunction` assigns, so a disabled button is recognised by its look.
        /// </summary>
        public bool IsDisabledFunction(Object obj)
        {
            return (obj as RadioButton).Style == TryFindResource("TSUBBTN_FRAME");
        }
        public void setToDisabledFunction(Object targetObj)
        {
            (targetObj as RadioButton).Style = (Style)TryFindResource("TSUBBTN_FRAME");
            // Stores the disabled code with a null name, after the disabled style has been set.
            AssinKeyFunction(targetObj, GM62.funcDisabled, null);
        }
        /// <summary>
        /// Shows a key's assigned function on its button and label and keeps the code array in
        /// `DataContext`.
        /// </summary>
        public void ShowKeyFunction(RadioButton KEY, byte[] codes)
        {
            // When bit 0x20 of byte 16 is set, a DPI-cycle code is displayed as disabled. This
            // rewrites the first byte of the caller's array in place, so the stored `DataContext`
            // holds the changed code too.
            if (GM62.funcDpiCycle[0] == codes[0] && (m_Memory[16] & 0x20) == 0x20)
                codes[0] = GM62.funcDisabled[0];
            getDeviceButtonLabel(KEY).Content = findFunctionName(codes);
            if (codes[0] == (byte)FuncGeneric.GENERIC_GOTO_APP)
            {
                // For go-to-app codes, byte 4 selects which launch program's icon to use. If an
                // icon exists, the method returns early and leaves `DataContext` unchanged.
                ImageBrush icon = getLaunchProgramIcon(codes[4]);
                if (icon != null)
                {
                    KEY.Style = (Style)TryFindResource("TQLAUNCHICON");
                    KEY.Background = icon;
                    return;
                }
            }
            KEY.Style = findFunctionStyle(codes);
            KEY.DataContext = codes;
        }

        #endregion

        #region Page Newbie

        private void SubPageBasic_Selected(object sender, RoutedEventArgs e)
        {
            ShowSubPage_Basic();
        }

        private void SubPageAdvance_Selected(object sender, RoutedEventArgs e)
        {
            ShowSubPage_Advance();
        }

        private void SubPageMacro_Selected(object sender, RoutedEventArgs e)
        {
            ShowSubPage_Macro();
        }

        /// <summary>
        /// A double click resets the key to the hotkey function with an empty name, unless
        /// `CheckLeftButton` reports the sender as the left button.
        /// </summary>
        private void FuncSetting_DoubleClicked(object sender, MouseButtonEventArgs e)
        {
            if (CheckLeftButton(sender)) return;
            AssinKeyFunction(sender, GM62.funcHotkey, string.Empty);
        }

        #endregion

        #region Page Performance

        /// <summary>
        /// Binds each DPI text box to its slider. In linked mode both XY boxes of a level share one
        /// slider, so typing in either one updates the other.
        /// </summary>
        public void createDpiBindValidation()
        {
            bindingDpiValidation(DPI1_XY_X, DPI1_SLIDER);
            bindingDpiValidation(DPI1_XY_Y, DPI1_SLIDER);
            bindingDpiValidation(DPI1_X, DPI1_SLIDERX);
            bindingDpiValidation(DPI1_Y, DPI1_SLIDERY);

            bindingDpiValidation(DPI2_XY_X, DPI2_SLIDER);
            bindingDpiValidation(DPI2_XY_Y, DPI2_SLIDER);
            bindingDpiValidation(DPI2_X, DPI2_SLIDERX);
            bindingDpiValidation(DPI2_Y, DPI2_SLIDERY);

            bindingDpiValidation(DPI3_XY_X, DPI3_SLIDER);
            bindingDpiValidation(DPI3_XY_Y, DPI3_SLIDER);
            bindingDpiValidation(DPI3_X, DPI3_SLIDERX);
            bindingDpiValidation(DPI3_Y, DPI3_SLIDERY);

            bindingDpiValidation(DPI4_XY_X, DPI4_SLIDER);
            bindingDpiValidation(DPI4_XY_Y, DPI4_SLIDER);
            bindingDpiValidation(DPI4_X, DPI4_SLIDERX);
            bindingDpiValidation(DPI4_Y, DPI4_SLIDERY);

            bindingDpiValidation(SNIPER_XY_X, SNIPER_SLIDERXY);
            bindingDpiValidation(SNIPER_XY_Y, SNIPER_SLIDERXY);
            bindingDpiValidation(SNIPER_X, SNIPER_SLIDERX);
            bindingDpiValidation(SNIPER_Y, SNIPER_SLIDERY);
        }

        public void bindingDpiValidation(TextBox text, Slider slider)
        {
            Binding binding = new Binding("Value");
            binding.Source = slider;
            // PropertyChanged validates and pushes to the slider on every keystroke, not only when
            // focus is lost. The slider's steps of 50 show as CPI.
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // The converter maps between slider steps and displayed CPI. The validation rule
            // rejects text outside the allowed DPI range before it reaches the slider.
            binding.Converter = new dpiStepConverter();
            binding.ValidationRules.Add(new DpiRangeValidationRule());
            text.SetBinding(TextBox.TextProperty, binding);
        }

        /// <summary>
        /// Subscribes handlers with +=, so calling this a second time attaches each handler twice.
        /// All nine language buttons share `Language_Selected`.
        /// </summary>
        public void addDpiDynamicEventHandle()
        {
            //IDP,SDP
            IDP.Checked += SwapToDpiIndependent;
            IDP.Unchecked += SwapToDpiDependent;
            SNIPER_IDP.Checked += SwapToSniperIndependent;
            SNIPER_IDP.Unchecked += SwapToSniperDependent;

            //DPI1,2,3,4
            DPTL1.Checked += DPI1_Enabled;
            DPTL1.Unchecked += DPI1_Disabled;

            DPTL2.Checked += DPI2_Enabled;
            DPTL2.Unchecked += DPI2_Disabled;

            DPTL3.Checked += DPI3_Enabled;
            DPTL3.Unchecked += DPI3_Disabled;

            DPTL4.Checked += DPI4_Enabled;
            DPTL4.Unchecked += DPI4_Disabled;

            //TRR,ANGEL,DOF
            RPS_2000.Checked += Selected_2000RPS;
            RPS_1000.Checked += Selected_1000RPS;
            RPS_500.Checked += Selected_500RPS;
            RPS_250.Checked += Selected_250RPS;
            RPS_125.Checked += Selected_125RPS;

            LOW.Checked += Selected_DoF_LOW;
            MIDDLE.Checked += Selected_DoF_MIDDLE;
            HIGH.Checked += Selected_DoF_HIGH;

            ANGLE_OFF.Checked += Selected_SNAP_OFF;
            ANGLE_ON.Checked += Selected_SNAP_ON;

            CN.Checked += Language_Selected;
            DE.Checked += Language_Selected;
            EN.Checked += Language_Selected;
            ES.Checked += Language_Selected;
            JA.Checked += Language_Selected;
            KO.Checked += Language_Selected;
            PT.Checked += Language_Selected;
            RU.Checked += Language_Selected;
            TW.Checked += Language_Selected;
        }

        /// <summary>
        /// Shows only the performance page. Within it, the checkboxes choose between the linked-XY
        /// panels and the separate X/Y panels for normal and sniper DPI.
        /// </summary>
        public void ShowPage_DPI()
        {
            PagePerformance.Visibility = Visibility.Visible;
            PageKeyAssignment.Visibility = Visibility.Collapsed;
            PageLighting.Visibility = Visibility.Collapsed;

            if (IDP.IsChecked == true)
            {
                DPI_DEP.Visibility = Visibility.Collapsed;
                DPI_IDP.Visibility = Visibility.Visible;
            }
            else
            {
                DPI_DEP.Visibility = Visibility.Visible;
                DPI_IDP.Visibility = Visibility.Collapsed;
            }

            if (SNIPER_IDP.IsChecked == true)
            {
                SNIPER_DPI.Visibility = Visibility.Collapsed;
                SNIPER_XYDPI.Visibility = Visibility.Visible;
            }
            else
            {
                SNIPER_DPI.Visibility = Visibility.Visible;
                SNIPER_XYDPI.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Checks the radio button for DPI levels 0–3. Any other value leaves the current selection
        /// as it is.
        /// </summary>
        public void ShowSelectedDpiLevel(int nDpi)
        {
            switch (nDpi)
            {
                case 0:
                    DPI1.IsChecked = true;
                    break;

                case 1:
                    DPI2.IsChecked = true;
                    break;

                case 2:
                    DPI3.IsChecked = true;
                    break;

                case 3:
                    DPI4.IsChecked = true;
                    break;
            }
        }
        /// <summary>
        /// Bit 0x80 of byte 16 selects separate X/Y DPI. Each level stores X as a little-endian
        /// pair at 20, 24, 28 and 32, and Y at 18, 22, 26 and 30. For example, bytes 32 and 0 give
        /// slider value 32 + 0×256 = 32.
        /// </summary>
        public void ShowDpiSlider()
        {
            if ((m_Memory[16] & 0x80) == 0)
            {
                // In linked mode only the X pair is read, because edits in this mode write the
                // same value to both pairs.
                DPI1_SLIDER.Value = (double)m_Memory[20 + 0] + (double)m_Memory[20 + 1] * 256;
                DPI2_SLIDER.Value = (double)m_Memory[24 + 0] + (double)m_Memory[24 + 1] * 256;
                DPI3_SLIDER.Value = (double)m_Memory[28 + 0] + (double)m_Memory[28 + 1] * 256;
                DPI4_SLIDER.Value = (double)m_Memory[32 + 0] + (double)m_Memory[32 + 1] * 256;
            }
            else
            {
                DPI1_SLIDERX.Value = (double)m_Memory[20 + 0] + (double)m_Memory[20 + 1] * 256;
                DPI1_SLIDERY.Value = (double)m_Memory[18 + 0] + (double)m_Memory[18 + 1] * 256;

                DPI2_SLIDERX.Value = (double)m_Memory[24 + 0] + (double)m_Memory[24 + 1] * 256;
                DPI2_SLIDERY.Value = (double)m_Memory[22 + 0] + (double)m_Memory[22 + 1] * 256;

                DPI3_SLIDERX.Value = (double)m_Memory[28 + 0] + (double)m_Memory[28 + 1] * 256;
                DPI3_SLIDERY.Value = (double)m_Memory[26 + 0] + (double)m_Memory[26 + 1] * 256;

                DPI4_SLIDERX.Value = (double)m_Memory[32 + 0] + (double)m_Memory[32 + 1] * 256;
                DPI4_SLIDERY.Value = (double)m_Memory[30 + 0] + (double)m_Memory[30 + 1] * 256;
            }
        }
        /// <summary>
        /// Bit 0x40 of byte 16 selects separate sniper X/Y. X is stored at 34–35 and Y at 36–37. In
        /// linked mode the X pair alone feeds the single slider.
        /// </summary>
        public void ShowSniperDpiSlider()
        {
            if ((m_Memory[16] & 0x40) == 0)
            {
                SNIPER_SLIDERXY.Value = (double)m_Memory[34 + 0] + (double)m_Memory[34 + 1] * 256;
            }
            else
            {
                SNIPER_SLIDERX.Value = (double)m_Memory[34 + 0] + (double)m_Memory[34 + 1] * 256;
                SNIPER_SLIDERY.Value = (double)m_Memory[36 + 0] + (double)m_Memory[36 + 1] * 256;
            }
        }

        /// <summary>
        /// Enables or disables every control of level 1 together, so its radio button, its sliders
        /// and its text boxes in both layouts stay in step. Levels 2 to 4 below follow the same
        /// pattern.
        /// </summary>
        private void DPI1_Enabled(bool bEnable)
        {
            DPI1.IsEnabled = bEnable;
            DPI1_SLIDER.IsEnabled = bEnable;
            DPI1_SLIDERX.IsEnabled = bEnable;
            DPI1_SLIDERY.IsEnabled = bEnable;
            DPI1_XY_X.IsEnabled = bEnable;
            DPI1_XY_Y.IsEnabled = bEnable;
            DPI1_X.IsEnabled = bEnable;
            DPI1_Y.IsEnabled = bEnable;
        }

        private void DPI2_Enabled(bool bEnable)
        {
            DPI2.IsEnabled = bEnable;
            DPI2_SLIDER.IsEnabled = bEnable;
            DPI2_SLIDERX.IsEnabled = bEnable;
            DPI2_SLIDERY.IsEnabled = bEnable;
            DPI2_XY_X.IsEnabled = bEnable;
            DPI2_XY_Y.IsEnabled = bEnable;
            DPI2_X.IsEnabled = bEnable;
            DPI2_Y.IsEnabled = bEnable;
        }
        private void DPI3_Enabled(bool bEnable)
        {
            DPI3.IsEnabled = bEnable;
            DPI3_SLIDER.IsEnabled = bEnable;
            DPI3_SLIDERX.IsEnabled = bEnable;
            DPI3_SLIDERY.IsEnabled = bEnable;
            DPI3_XY_X.IsEnabled = bEnable;
            DPI3_XY_Y.IsEnabled = bEnable;
            DPI3_X.IsEnabled = bEnable;
            DPI3_Y.IsEnabled = bEnable;
        }
        private void DPI4_Enabled(bool bEnable)
        {
            DPI4.IsEnabled = bEnable;
            DPI4_SLIDER.IsEnabled = bEnable;
            DPI4_SLIDERX.IsEnabled = bEnable;
            DPI4_SLIDERY.IsEnabled = bEnable;
            DPI4_XY_X.IsEnabled = bEnable;
            DPI4_XY_Y.IsEnabled = bEnable;
            DPI4_X.IsEnabled = bEnable;
            DPI4_Y.IsEnabled = bEnable;
        }
        /// <summary>
        /// Rebuilds the whole performance page from the buffer. The DPI sliders are filled before
        /// the mode checkboxes are set.
        /// </summary>
        public void UpdateUIPage_DPI()
        {
            // The low four bits of byte 17 hold the active level. For example, 0x12 & 15 gives 2,
            // which selects DPI3.
            ShowSelectedDpiLevel(m_Memory[17] & 15);
            ShowDpiSlider();

            IDP.IsChecked = ((m_Memory[16] & 0x80)== 0) ? false : true;

            ShowSniperDpiSlider();            
            SNIPER_IDP.IsChecked = ((m_Memory[16] & 0x40) == 0) ? false : true;

            // Bits 0–3 of byte 16 each enable one DPI level, from DPTL1 to DPTL4.
            DPTL1.IsChecked = ((m_Memory[16] & 0x01) == 0) ? false : true;           
            DPTL2.IsChecked = ((m_Memory[16] & 0x02) == 0) ? false : true;            
            DPTL3.IsChecked = ((m_Memory[16] & 0x04) == 0) ? false : true;           
            DPTL4.IsChecked = ((m_Memory[16] & 0x08) == 0) ? false : true;
            
            // Byte 0 encodes the report rate: 0x00 is 2000, 0x01 is 1000, 0x02 is 500, 0x04 is 250
            // and 0x08 is 125. Any other value leaves all five buttons as they are.
            switch (m_Memory[0])
            {
                case 0x00:
                    RPS_2000.IsChecked = true;
                    break;

                case 0x01:
                    RPS_1000.IsChecked = true;
                    break;

                case 0x02:
                    RPS_500.IsChecked = true;
                    break;

                case 0x04:
                    RPS_250.IsChecked = true;
                    break;

                case 0x08:
                    RPS_125.IsChecked = true;
                    break;
            }

            // Bit 0x80 of byte 2 turns angle snapping on.
            if ((m_Memory[2] & 0x80) == 0)
                ANGLE_OFF.IsChecked = true;
            else
                ANGLE_ON.IsChecked = true;

            // Byte 3 holds the DoF setting: 0x03 is middle and 0x00 is high. Every other value
            // shows as low.
            switch (m_Memory[3])
            {
                case 0x03:
                    MIDDLE.IsChecked = true;
                    break;

                case 0x00:
                    HIGH.IsChecked = true;
                    break;

                default:
                    LOW.IsChecked = true;
                    break;
            }

            // Detaches the selection handler while the index is set from the buffer, so loading
            // the page does not fire `MousePad_Selected`. The handler is attached again
            // afterwards.
            PadLIST.SelectionChanged -= MousePad_Selected;
            // A stored pad index beyond the list falls back to the first pad. For example, 5 with
            // three items selects 0.
            if (m_Memory[41] >= PadLIST.Items.Count)
                PadLIST.SelectedIndex = 0;
            else
                PadLIST.SelectedIndex = m_Memory[41];
            PadLIST.SelectionChanged += MousePad_Selected;
        }

        /// <summary>
        /// Converts the box's CPI text to slider steps of 50 and writes them into the matching byte
        /// pair. For example, "12800" gives 256, which is stored as low byte 0 and high byte 1.
        /// </summary>
        public void DpiEdit_TextChanged(Object sender)
        {
            TextBox finder = sender as TextBox;
            // Expects numeric text. Integer division drops any remainder, so 1625 is stored as 32
            // steps, the same as 1600.
            int val = Convert.ToInt16(finder.Text) / 50;

            // Each branch requires both the box name and the current linked or separate mode to
            // match. A box that belongs to the hidden layout therefore writes nothing.
            if (finder.Name == "SNIPER_X" && SNIPER_IDP.IsChecked == true)
            {
                m_Memory[34] = (byte)(val % 0x100);
                m_Memory[35] = (byte)(val / 0x100);
                InformCpiChanged(SNIPER_SLIDERX);
            }
            else if (finder.Name == "SNIPER_Y" && SNIPER_IDP.IsChecked == true)
            {
                m_Memory[36] = (byte)(val % 0x100);
                m_Memory[37] = (byte)(val / 0x100);
                InformCpiChanged(SNIPER_SLIDERY);
            }
            else if ((finder.Name == "SNIPER_XY_Y" || finder.Name == "SNIPER_XY_X") && SNIPER_IDP.IsChecked == false)
            {
                // In linked sniper mode one value fills both the X and the Y pairs, which keeps
                // them equal if the mode is switched later.
                m_Memory[34] = (byte)(val % 0x100);
                m_Memory[35] = (byte)(val / 0x100);
                m_Memory[36] = (byte)(val % 0x100);
                m_Memory[37] = (byte)(val / 0x100);
                InformCpiChanged(SNIPER_SLIDERXY);
            }
            else if (finder.Name == "DPI1_X" && IDP.IsChecked == true)
            {
                m_Memory[20] = (byte)(val % 0x100);
                m_Memory[21] = (byte)(val / 0x100);
                InformCpiChanged(DPI1_SLIDERX);
            }
            else if (finder.Name == "DPI1_Y" && IDP.IsChecked == true)
            {
                m_Memory[18] = (byte)(val % 0x100);
                m_Memory[19] = (byte)(val / 0x100);
                InformCpiChanged(DPI1_SLIDERY);
            }
            else if ((finder.Name == "DPI1_XY_X" || finder.Name == "DPI1_XY_Y") && IDP.IsChecked == false)
            {
                // In linked mode both the X pair (20–21) and the Y pair (18–19) get the same
                // value. Levels 2 to 4 below use their own pairs in the same way.
                m_Memory[20] = (byte)(val % 0x100);
                m_Memory[21] = (byte)(val / 0x100);
                m_Memory[18] = (byte)(val % 0x100);
                m_Memory[19] = (byte)(val / 0x100);
                InformCpiChanged(DPI1_SLIDER);
            }
            else if (finder.Name == "DPI2_X" && IDP.IsChecked == true)
            {
                m_Memory[24] = (byte)(val % 0x100);
                m_Memory[25] = (byte)(val / 0x100);
                InformCpiChanged(DPI2_SLIDERX);
            }
            else if (finder.Name == "DPI2_Y" && IDP.IsChecked == true)
            {
                m_Memory[22] = (byte)(val % 0x100);
                m_Memory[23] = (byte)(val / 0x100);
                InformCpiChanged(DPI2_SLIDERY);
            }
            else if ((finder.Name == "DPI2_XY_X" || finder.Name == "DPI2_XY_Y") && IDP.IsChecked == false)
            {
                m_Memory[24] = (byte)(val % 0x100);
                m_Memory[25] = (byte)(val / 0x100);
                m_Memory[22] = (byte)(val % 0x100);
                m_Memory[23] = (byte)(val / 0x100);
                InformCpiChanged(DPI2_SLIDER);
            }
            else if (finder.Name == "DPI3_X" && IDP.IsChecked == true)
            {
                m_Memory[28] = (byte)(val % 0x100);
                m_Memory[29] = (byte)(val / 0x100);
                InformCpiChanged(DPI3_SLIDERX);
            }
            else if (finder.Name == "DPI3_Y" && IDP.IsChecked == true)
            {
                m_Memory[26] = (byte)(val % 0x100);
                m_Memory[27] = (byte)(val / 0x100);
                InformCpiChanged(DPI3_SLIDERY);
            }
            else if ((finder.Name == "DPI3_XY_X" || finder.Name == "DPI3_XY_Y") && IDP.IsChecked == false)
            {
                m_Memory[28] = (byte)(val % 0x100);
                m_Memory[29] = (byte)(val / 0x100);
                m_Memory[26] = (byte)(val % 0x100);
                m_Memory[27] = (byte)(val / 0x100);
                InformCpiChanged(DPI3_SLIDER);
            }
            else if (finder.Name == "DPI4_X" && IDP.IsChecked == true)
            {
                m_Memory[32] = (byte)(val % 0x100);
                m_Memory[33] = (byte)(val / 0x100);
                InformCpiChanged(DPI4_SLIDERX);
            }
            else if (finder.Name == "DPI4_Y" && IDP.IsChecked == true)
            {
                m_Memory[30] = (byte)(val % 0x100);
                m_Memory[31] = (byte)(val / 0x100);
                InformCpiChanged(DPI4_SLIDERY);
            }
            else if ((finder.Name == "DPI4_XY_X" || finder.Name == "DPI4_XY_Y") && IDP.IsChecked == false)
            {
                m_Memory[32] = (byte)(val % 0x100);
                m_Memory[33] = (byte)(val / 0x100);
                m_Memory[30] = (byte)(val % 0x100);
                m_Memory[31] = (byte)(val / 0x100);
                InformCpiChanged(DPI4_SLIDER);
            }

            // Redraws the page from the buffer after every edit, including edits that matched no
            // branch above.
            UpdateUIPage_DPI();
        }
        /// <summary>
        /// Changes the active level while `m_SystemTick` is stopped and the buffer is deactivated.
        /// The radio check and the profile write therefore finish before either one resumes.
        /// </summary>
        private void Dispatch_DPIChanged(byte byDpi)
        {
            m_SystemTick.Stop();
            m_Memory.IsActivated = false;
            switch (byDpi)
            {
                case 0:
                    DPI1.IsChecked = true;
                    // The level is stored as 0x30 plus the level in profile byte 33. Values
                    // outside 0–3 change nothing, but the tick and activation still restart.
                    m_Memory.Profile[33] = 0x30;
                    break;

                case 1:
                    DPI2.IsChecked = true;
                    m_Memory.Profile[33] = 0x31;
                    break;

                case 2:
                    DPI3.IsChecked = true;
                    m_Memory.Profile[33] = 0x32;
                    break;

                case 3:
                    DPI4.IsChecked = true;
                    m_Memory.Profile[33] = 0x33;
                    break;

                default:
                    break;
            }
            m_SystemTick.Start();
            m_Memory.IsActivated = true;
        }
        /// <summary>
        /// Passes calibration events 0 (start), 1 (success) and 2 (fail) to the calibration dialog
        /// when one is open. Other values and a null dialog are ignored.
        /// </summary>
        public void Dispatch_Caibration(byte action)
        {
            switch (action)
            {
                case 0:
                    if (m_DlgCali != null)
                        m_DlgCali.Calibrated_Start();
                    break;
                case 1:
                    if (m_DlgCali != null)
                        m_DlgCali.Calibrated_Success();
                    break;
                case 2:
                    if (m_DlgCali != null)
                        m_DlgCali.Calibrated_Fail();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Action 0 clears and action 1 sets bit 0x20 of profile byte 32. Both write 0x30 | Level
        /// to byte 33 and refresh the key page. For example, Level 2 gives 0x32. Other actions do
        /// nothing.
        /// </summary>
        public void Dispatch_LockDPI(byte action, byte Level)
        {
            switch (action)
            {
                case 0: //Unlock DPI
                    m_Memory.Profile[32] &= 0xDF;
                    m_Memory.Profile[33] = (byte)(0x30 | Level);
                    UpdateUIPage_KEY();
                    break;

                case 1: //Lock DPI      
                    m_Memory.Profile[32] |= 0x20;
                    m_Memory.Profile[33] = (byte)(0x30 | Level);
                    UpdateUIPage_KEY();
                    break;
            }
        }

        /// <summary>
        /// Switches the pad combo box between its with-items and no-items styles by replacing
        /// shared application resources, which every control using those keys picks up.
        /// </summary>
        public bool IsMoreThanOnePad()
        {
            bool showCalibration;
            if (PadLIST.Items.Count > 1)
            {
                Application.Current.Resources["MousePadSel_N"] = Application.Current.Resources["ComboBox175x25HaveItems_N"];
                Application.Current.Resources["MousePadSel_O"] = Application.Current.Resources["ComboBox175x25HaveItems_O"];
                showCalibration = true;
            }
            else
            {
                Application.Current.Resources["MousePadSel_N"] = Application.Current.Resources["ComboBox175x25NoItem_N"];
                Application.Current.Resources["MousePadSel_O"] = Application.Current.Resources["ComboBox175x25NoItem_O"];
                showCalibration = false;
            }

            // Only pads beyond the built-in defaults make CLOSE_CALIBRATION available, and then
            // the method returns true. Otherwise it returns whether more than one pad is listed.
            if (PadLIST.Items.Count > Project.DefaultMousePads.Length)
            {
                CLOSE_CALIBRATION.IsEnabled = true;
                return true;
            }
            else
            {
                CLOSE_CALIBRATION.IsEnabled = false;
                return showCalibration;
            }
        }
        /// <summary>
        /// Accepts exactly nine bytes and returns false otherwise. Bytes 0–7 go to buffer bytes 51,
        /// 52 and 54–59, and the ninth byte is not copied.
        /// </summary>
        public bool writeCalibratedData(int idx, Byte[] parms)
        {
            if (parms.Length != 9) return false;

            // The pad index is cast to a byte, so only values 0–255 keep their meaning.
            m_Memory[41] = (byte)idx;
            m_Memory[52] = parms[1];
            m_Memory[51] = parms[0];
            m_Memory[54] = parms[2];
            m_Memory[55] = parms[3];
            m_Memory[56] = parms[4];
            m_Memory[57] = parms[5];
            m_Memory[58] = parms[6];
            m_Memory[59] = parms[7];
            // Byte 53 is set to 1 whenever calibration data is written.
            m_Memory[53] = 1;
            return true;
        }
        #endregion

        #region General Settings

        /// <summary>
        /// Reloads the built-in default profile for the current mode (0–2) while the tick is
        /// stopped. It clears the picture and the three linked programs, refreshes the UI, then
        /// writes the result to the device. A mode outside 0–2 loads no profile but still clears
        /// those values and writes.
        /// </summary>
        public void ResetToDefault()
        {
            m_SystemTick.Stop();
            switch (m_Memory.Mode)
            {
                case 0: m_Memory.loadProfile(BraviRo.Properties.Resources.Default); break;
                case 1: m_Memory.loadProfile(BraviRo.Properties.Resources.Default2); break;
                case 2: m_Memory.loadProfile(BraviRo.Properties.Resources.Default3); break;
            }
            m_Memory.Picture = null;
            m_Memory.LinkProgram1 = null;
            m_Memory.LinkProgram2 = null;
            m_Memory.LinkProgram3 = null;
            updateUIStatus();
            UpdateToDeviceImmediately(this.UIWrite);
            m_SystemTick.Start();
        }

        /// <summary>
        /// Applies the font even when the language file failed to load. In that case it loads the
        /// default language and returns without checking a button or translating the UI.
        /// </summary>
        public void InitialLanguageSetting()
        {
            bool loaded = language.selectingLanguage();
            selectingFontFamily(language.getSelectedFont());
            if (!loaded)
            {
                //read file error : default set English
                language.loadDefaultLanguage();
                return;
            }

            // Index 2 has no case of its own and, like any index not listed, checks EN.
            switch (language.getSelectedLanguageIndex())
            {
                case 0: CN.IsChecked = true; break;
                case 1: DE.IsChecked = true; break;
                case 3: ES.IsChecked = true; break;
                case 4: JA.IsChecked = true; break;
                case 5: KO.IsChecked = true; break;
                case 6: PT.IsChecked = true; break;
                case 7: RU.IsChecked = true; break;
                case 8: TW.IsChecked = true; break;
                default: EN.IsChecked = true; break;
            }
            UITranslatedByLanguage();
        }

        /// <summary>
        /// Accepts a font that is installed, comparing names without regard to case or surrounding
        /// spaces. Otherwise five named fonts are loaded from an embedded resource or a font file.
        /// Returns whether `Project.CurFontFamily` ends up non-null, and on success also applies it
        /// to the window.
        /// </summary>
        public bool selectingFontFamily(string fontName)
        {
            InstalledFontCollection installedFonts = new InstalledFontCollection();
            if (Array.Exists(installedFonts.Families, f => f.Name.ToLower().Trim() == fontName.ToLower().Trim()))
            {
                Project.CurFontFamily = new FontFamily(fontName);
                Project.strCurFontName = fontName;
            }
            else if ("MicroGrammaDMedExt".Equals(fontName, StringComparison.OrdinalIgnoreCase))
            {
                Project.CurFontFamily = Languages.findFontFromResource(fontName, "MICROGME.TTF");
                Project.strCurFontName = fontName;
            }
            else if ("Microsoft YaHei UI".Equals(fontName, StringComparison.OrdinalIgnoreCase))
            {
                Project.CurFontFamily = Languages.findFontFromPath(fontName, "MSYH.TTC");
                Project.strCurFontName = fontName;
            }
            else if ("Meiryo UI".Equals(fontName, StringComparison.OrdinalIgnoreCase))
            {
                Project.CurFontFamily = Languages.findFontFromPath(fontName, "meiryo.ttc");
                Project.strCurFontName = fontName;
            }
            else if ("Arial Unicode MS".Equals(fontName, StringComparison.OrdinalIgnoreCase))
            {
                Project.CurFontFamily = Languages.findFontFromPath(fontName, "ARIALUNI.TTF");
                Project.strCurFontName = fontName;
            }
            else if ("微軟正黑體".Equals(fontName, StringComparison.OrdinalIgnoreCase))
            {
                Project.CurFontFamily = Languages.findFontFromPath(fontName, "msjhbd.ttf");
                Project.strCurFontName = fontName;
            }



            // Releases the installed-font collection once the lookups are done.
            installedFonts.Dispose();

            // When no branch above matched, this test sees whatever family an earlier call left in
            // `Project.CurFontFamily`. It falls back to the window's current font only if that is
            // null.
            if (Project.CurFontFamily == null)
            {
                Project.CurFontFamily = this.FontFamily;
                return false;
            }
            else
            {
                Project.strCurFontName = fontName;
                this.FontFamily = Project.CurFontFamily;
                return true;
            }
        }

        /// <summary>
        /// The steps run in order: the index picks the font, the translated texts are applied, the
        /// advanced key list is rebuilt in the new language, and then the key page is redrawn from
        /// it.
        /// </summary>
        public void changeLanguage(int languageIndex)
        {
            language.setSelectedLanguageIndex(languageIndex);
            selectingFontFamily(language.getSelectedFont());
            UITranslatedByLanguage();
            createKeyAdvancedFunctionList();
            UpdateUIPage_KEY();
        }

        #endregion
    }
}
