/*
 * Drives the lighting page for two LED zones, the DPI zone on the LED1 controls and the logo zone
 * on the LED2 controls, by moving values between the shared m_Memory byte buffer and the WPF
 * controls. Stored mode bytes check the matching mode radio buttons. Showing a mode's sub-page
 * enables or disables that zone's speed, brightness and colour controls, and swaps between the
 * basic colour picker and the colour sequence picker. The flags m_bLED1Breah and m_bLED2Breah are
 * set when a breath, swift or flow sub-page is shown, and they choose which speed layout and
 * colour block address are read, so sub-pages must be shown before the slider readers run, as
 * ShowPage_LED does. Colour writes go the other way: the DPI on-colour is copied into three
 * 95-byte blocks, and sequence colours go into fixed 30-byte tables and are then handed to the
 * selected LedColorSequnce.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;

using Forms = System.Windows.Forms;

using System.Timers;
using System.Collections.Concurrent;
using System.Windows.Media.Animation;

namespace BraviRo
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        #region DPI, LED燈 相關設定
        /// <summary>
        /// Maps a stored DPI-zone mode code to one checked radio button. Setting IsChecked raises
        /// that button's Checked event when its state changes, so once addLEDDynamicEventHandle has
        /// run, this also reaches OptionLED1_Selected.
        /// </summary>
        public void selectedLEDMethod_DPI(int nMethod)
        {
            switch (nMethod)
            {
                case (int)Global.LED_METHOD_TYPE.PATTERN_DISABLE:
                    LED1_OFF.IsChecked = true;
                    break;
                case (int)Global.LED_METHOD_TYPE.PATTERN_STATIC:
                    LED1_ON.IsChecked = true;
                    break;
                case (int)Global.LED_METHOD_TYPE.PATTERN_BREATH:
                    LED1_BREATH.IsChecked = true;
                    break;
                case (int)Global.LED_METHOD_TYPE.PATTERN_SWIFT:
                    // A swift code is split by the separate swift-type byte. Only ONE_LED shows
                    // the swift button, and any other stored type shows the flow button instead,
                    // so a zone stored as swift can display as flow.
                    if (m_Memory[(int)Global.LedAddrDefine.LED_Swift_Type] == (int)Global.LED_SWIFT_TYPE.ONE_LED)
                    {
                        LED1_SWIFT.IsChecked = true;
                    }
                    else
                    {
                        LED1_Flow.IsChecked = true;
                    }
                    break;
                case (int)Global.LED_METHOD_TYPE.PATTERN_FLOW:
                    LED1_Flow.IsChecked = true;
                    break;
                // Unknown codes leave whatever button was already checked.
                default:
                    break;
            }
        }
        /// <summary>
        /// This is the logo-zone counterpart. It has no swift-type check, so a swift code always
        /// selects LED2_SWIFT.
        /// </summary>
        public void selectedLEDMethod_LOGO(int nMethod)
        {
            switch (nMethod)
            {
                case (int)Global.LED_METHOD_TYPE.PATTERN_DISABLE:
                    LED2_OFF.IsChecked = true;
                    break;
                case (int)Global.LED_METHOD_TYPE.PATTERN_STATIC:
                    LED2_ON.IsChecked = true;
                    break;
                case (int)Global.LED_METHOD_TYPE.PATTERN_BREATH:
                    LED2_BREATH.IsChecked = true;
                    break;
                case (int)Global.LED_METHOD_TYPE.PATTERN_SWIFT:
                    LED2_SWIFT.IsChecked = true;
                    break;
                case (int)Global.LED_METHOD_TYPE.PATTERN_FLOW:
                    LED2_Flow.IsChecked = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Each DPI level owns a 95-byte block in m_Memory, so the method byte for level n is at 95
        /// * n plus LED1_Method_Select. For example, nDpi 2 reads offset 190 + LED1_Method_Select.
        /// The raw byte is returned even when it matches no known mode and no button changes.
        /// </summary>
        public byte updateLEDUI_DPILevel(int nDpi)
        {
            int nOffset = 95 * nDpi;
            byte nLedType = m_Memory[nOffset + (int)Global.LedAddrDefine.LED1_Method_Select];
            selectedLEDMethod_DPI(nLedType);
            return nLedType;
        }

        /// <summary>
        /// Pairs each RGB text box with its slider for both zones, so typing a number moves the
        /// slider and moving the slider rewrites the text.
        /// </summary>
        public void createLEDBindValidation()
        {
            bindingValidation(LED1R, LED1R_SLIDER);
            bindingValidation(LED1G, LED1G_SLIDER);
            bindingValidation(LED1B, LED1B_SLIDER);

            bindingValidation(LED2R, LED2R_SLIDER);
            bindingValidation(LED2G, LED2G_SLIDER);
            bindingValidation(LED2B, LED2B_SLIDER);
        }

        /// <summary>
        /// Ten colour swatches per zone share one click handler, the four DPI level buttons share
        /// OptionDPI_Selected, and each zone's five mode buttons share one Checked handler. Each
        /// call adds another subscription, so the handlers run once for every call made.
        /// </summary>
        public void addLEDDynamicEventHandle()
        {
            //DPI
            LED1C1.Click += new RoutedEventHandler(LED1_ColorPicked);
            LED1C2.Click += new RoutedEventHandler(LED1_ColorPicked);
            LED1C3.Click += new RoutedEventHandler(LED1_ColorPicked);
            LED1C4.Click += new RoutedEventHandler(LED1_ColorPicked);
            LED1C5.Click += new RoutedEventHandler(LED1_ColorPicked);
            LED1C6.Click += new RoutedEventHandler(LED1_ColorPicked);
            LED1C7.Click += new RoutedEventHandler(LED1_ColorPicked);
            LED1C8.Click += new RoutedEventHandler(LED1_ColorPicked);
            LED1C9.Click += new RoutedEventHandler(LED1_ColorPicked);
            LED1C10.Click += new RoutedEventHandler(LED1_ColorPicked);

            //LOGO
            LED2C1.Click += new RoutedEventHandler(LED2_ColorPicked);
            LED2C2.Click += new RoutedEventHandler(LED2_ColorPicked);
            LED2C3.Click += new RoutedEventHandler(LED2_ColorPicked);
            LED2C4.Click += new RoutedEventHandler(LED2_ColorPicked);
            LED2C5.Click += new RoutedEventHandler(LED2_ColorPicked);
            LED2C6.Click += new RoutedEventHandler(LED2_ColorPicked);
            LED2C7.Click += new RoutedEventHandler(LED2_ColorPicked);
            LED2C8.Click += new RoutedEventHandler(LED2_ColorPicked);
            LED2C9.Click += new RoutedEventHandler(LED2_ColorPicked);
            LED2C10.Click += new RoutedEventHandler(LED2_ColorPicked);

            //headler
            LBTN_DPI1.Checked += new RoutedEventHandler(OptionDPI_Selected);
            LBTN_DPI2.Checked += new RoutedEventHandler(OptionDPI_Selected);
            LBTN_DPI3.Checked += new RoutedEventHandler(OptionDPI_Selected);
            LBTN_DPI4.Checked += new RoutedEventHandler(OptionDPI_Selected);

            // Only Checked is subscribed, not Unchecked, so the handler runs for the newly
            // selected mode button and not for the one being cleared.
            LED1_ON.Checked += new RoutedEventHandler(OptionLED1_Selected);
            LED1_OFF.Checked += new RoutedEventHandler(OptionLED1_Selected);
            LED1_BREATH.Checked += new RoutedEventHandler(OptionLED1_Selected);
            LED1_SWIFT.Checked += new RoutedEventHandler(OptionLED1_Selected);
            LED1_Flow.Checked += new RoutedEventHandler(OptionLED1_Selected);

            LED2_ON.Checked += new RoutedEventHandler(OptionLED2_Selected);
            LED2_OFF.Checked += new RoutedEventHandler(OptionLED2_Selected);
            LED2_BREATH.Checked += new RoutedEventHandler(OptionLED2_Selected);
            LED2_SWIFT.Checked += new RoutedEventHandler(OptionLED2_Selected);
            LED2_Flow.Checked += new RoutedEventHandler(OptionLED2_Selected);
        }

        /// <summary>
        /// The binding targets TextBox.Text with the slider's Value as source.
        /// UpdateSourceTrigger.PropertyChanged pushes each keystroke to the slider instead of
        /// waiting for focus loss. Text that fails ByteRangeValidationRule is not written to the
        /// slider.
        /// </summary>
        public void bindingValidation(TextBox text, Slider slider)
        {
            Binding binding = new Binding("Value")
            {
                Source = slider
            };
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            binding.ValidationRules.Add(new ByteRangeValidationRule());
            text.SetBinding(TextBox.TextProperty, binding);
        }
        #endregion

        #region LED燈面板 處理
        public void ShowPage_LED()
        {
            // Only one of the three pages is visible at a time. This method shows the lighting
            // page and hides the other two.
            PagePerformance.Visibility = Visibility.Hidden;
            PageKeyAssignment.Visibility = Visibility.Hidden;
            PageLighting.Visibility = Visibility.Visible;

            // set default LED state
            if (LED1_ON.IsChecked == true)
            {
                // Each chain calls the sub-page method for whichever mode button is checked. If
                // none is checked, no sub-page runs, the controls keep their previous enabled
                // state, and the breath flag keeps its last value.
                ShowSubPage_LedOn(LED1_ON);
            }
            else if (LED1_OFF.IsChecked == true)
            {
                ShowSubPage_LedOff(LED1_OFF);
            }
            else if (LED1_BREATH.IsChecked == true)
            {
                ShowSubPage_LedBreath(LED1_BREATH);
            }
            else if (LED1_SWIFT.IsChecked == true)
            {
                ShowSubPage_LedSwift(LED1_SWIFT);
            }
            else if (LED1_Flow.IsChecked == true)
            {
                ShowSubPage_LedFlow(LED1_Flow);
            }

            // The logo zone runs its own chain. Its sub-page methods touch only LED2 controls and
            // m_bLED2Breah, so the two chains do not affect each other.
            if (LED2_ON.IsChecked == true)
            {
                ShowSubPage_LedOn(LED2_ON);
            }
            else if (LED2_OFF.IsChecked == true)
            {
                ShowSubPage_LedOff(LED2_OFF);
            }
            else if (LED2_BREATH.IsChecked == true)
            {
                ShowSubPage_LedBreath(LED2_BREATH);
            }
            else if (LED2_SWIFT.IsChecked == true)
            {
                ShowSubPage_LedSwift(LED2_SWIFT);
            }
            else if (LED2_Flow.IsChecked == true)
            {
                ShowSubPage_LedFlow(LED2_Flow);
            }

            ////比喻最后要更新slider,因为前面有更改到数值,但还是沿用之前的UI设定
            ShowCurrentDpiSpeed();
            // These readers depend on the checked mode and on the breath flags just set by the
            // sub-pages, which is why they come after both chains.
            ShowCurrentLOGOSpeed();
            ShowCurrentDpiBrightness();
            ShowCurrentLOGOBrightness();
            ShowCurrentDpiColorSettings();
            ShowCurrentLOGOColorSettings();

            // Checks the first RadioButton in the sequence panel whose Style is the same object as
            // m_EnableStyle, then stops. Children that are not radio buttons are skipped. If no
            // button matches, nothing is checked.
            for (int i = 0; LED1COLOR_SEQ.Children.Count > i; i++)
            {
                if (LED1COLOR_SEQ.Children[i] is RadioButton)
                {
                    RadioButton rb = (RadioButton)LED1COLOR_SEQ.Children[i];
                    if (rb.Style == m_EnableStyle)
                    {

                        rb.IsChecked = true;
                        break;
                    }
                }
            }

            for (int i = 0; LED2COLOR_SEQ.Children.Count > i; i++)
            {
                if (LED2COLOR_SEQ.Children[i] is RadioButton)
                {
                    RadioButton rb = (RadioButton)LED2COLOR_SEQ.Children[i];
                    if (rb.Style == m_EnableStyle)
                    {

                        rb.IsChecked = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches on the control's Name string, so a button whose Name matches neither literal
        /// changes nothing. Off disables every speed, brightness and colour control for the zone
        /// and leaves the breath flag untouched.
        /// </summary>
        public void ShowSubPage_LedOff(RadioButton b)
        {
            if (b.Name == "LED1_OFF")
            {
                // state UI control
                NAME_SPEED1.IsEnabled = false;
                // In Off mode the basic picker is still made visible, while disabled, and the
                // sequence picker is hidden.
                SPEED_SLIDER.IsEnabled = false;

                NAME_BRIGHT1.IsEnabled = false;
                BRIGHT_SLIDER.IsEnabled = false;

                LED1_PICKBAR.IsEnabled = false;
                LED1_DISPLAY.IsEnabled = false;

                LED1R_SLIDER.IsEnabled = false;
                LED1R.IsEnabled = false;
                LED1G_SLIDER.IsEnabled = false;
                LED1G.IsEnabled = false;
                LED1B_SLIDER.IsEnabled = false;
                LED1B.IsEnabled = false;

                LED1_BASIC.IsEnabled = false;
                LED1_SEQ.IsEnabled = false;

                //ColorPicker
                LED1_BASIC.Visibility = Visibility.Visible;
                LED1_SEQ.Visibility = Visibility.Hidden;
            }
            else if (b.Name == "LED2_OFF")
            {
                NAME_SPEED2.IsEnabled = false;
                SPEED2_SLIDER.IsEnabled = false;

                NAME_BRIGHT2.IsEnabled = false;
                BRIGHT2_SLIDER.IsEnabled = false;

                LED2_PICKBAR.IsEnabled = false;
                LED2_DISPLAY.IsEnabled = false;

                LED2R_SLIDER.IsEnabled = false;
                LED2R.IsEnabled = false;
                LED2G_SLIDER.IsEnabled = false;
                LED2G.IsEnabled = false;
                LED2B_SLIDER.IsEnabled = false;
                LED2B.IsEnabled = false;

                LED2_BASIC.IsEnabled = false;
                LED2_SEQ.IsEnabled = false;

                //ColorPicker

                LED2_BASIC.Visibility = Visibility.Visible;
                LED2_SEQ.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// A static colour has no speed, so only the speed controls stay disabled. Brightness and
        /// colour become editable, and the basic single-colour picker is shown.
        /// </summary>
        public void ShowSubPage_LedOn(RadioButton b)
        {
            if (b.Name == "LED1_ON")
            {
                // state control
                NAME_SPEED1.IsEnabled = false;
                SPEED_SLIDER.IsEnabled = false;

                NAME_BRIGHT1.IsEnabled = true;
                BRIGHT_SLIDER.IsEnabled = true;

                LED1_PICKBAR.IsEnabled = true;
                LED1_DISPLAY.IsEnabled = true;

                LED1R_SLIDER.IsEnabled = true;
                LED1R.IsEnabled = true;
                LED1G_SLIDER.IsEnabled = true;
                LED1G.IsEnabled = true;
                LED1B_SLIDER.IsEnabled = true;
                LED1B.IsEnabled = true;

                LED1_BASIC.IsEnabled = true;
                LED1_SEQ.IsEnabled = true;

                //ColorPicker
                LED1_BASIC.Visibility = Visibility.Visible;
                LED1_SEQ.Visibility = Visibility.Hidden;
            }
            else if (b.Name == "LED2_ON")
            {
                // state control
                NAME_SPEED2.IsEnabled = false;
                SPEED2_SLIDER.IsEnabled = false;

                NAME_BRIGHT2.IsEnabled = true;
                BRIGHT2_SLIDER.IsEnabled = true;

                LED2_PICKBAR.IsEnabled = true;
                LED2_DISPLAY.IsEnabled = true;

                LED2R_SLIDER.IsEnabled = true;
                LED2R.IsEnabled = true;
                LED2G_SLIDER.IsEnabled = true;
                LED2G.IsEnabled = true;
                LED2B_SLIDER.IsEnabled = true;
                LED2B.IsEnabled = true;

                LED2_BASIC.IsEnabled = true;
                LED2_SEQ.IsEnabled = true;

                //ColorPicker
                LED2_BASIC.Visibility = Visibility.Visible;
                LED2_SEQ.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Breath enables every control and switches to the sequence picker. Passing true sets
        /// m_bLED1Breah, so the speed reader uses the centisecond byte and colour addresses use the
        /// breath block.
        /// </summary>
        public void ShowSubPage_LedBreath(RadioButton b)
        {
            if (b.Name == "LED1_BREATH")
            {
                NAME_SPEED1.IsEnabled = true;
                SPEED_SLIDER.IsEnabled = true;

                NAME_BRIGHT1.IsEnabled = true;
                BRIGHT_SLIDER.IsEnabled = true;

                LED1_PICKBAR.IsEnabled = true;
                LED1_DISPLAY.IsEnabled = true;

                LED1R_SLIDER.IsEnabled = true;
                LED1R.IsEnabled = true;
                LED1G_SLIDER.IsEnabled = true;
                LED1G.IsEnabled = true;
                LED1B_SLIDER.IsEnabled = true;
                LED1B.IsEnabled = true;

                LED1_BASIC.IsEnabled = true;
                LED1_SEQ.IsEnabled = true;

                //ColorPicker

                LED1_BASIC.Visibility = Visibility.Hidden;
                LED1_SEQ.Visibility = Visibility.Visible;

                // The flag is stored before the list reloads, and it keeps this value until
                // another breath, swift or flow sub-page is shown.
                UpdateDpiColorPickerList(true);
            }
            else if (b.Name == "LED2_BREATH")
            {
                NAME_SPEED2.IsEnabled = true;
                SPEED2_SLIDER.IsEnabled = true;

                NAME_BRIGHT2.IsEnabled = true;
                BRIGHT2_SLIDER.IsEnabled = true;

                LED2_PICKBAR.IsEnabled = true;
                LED2_DISPLAY.IsEnabled = true;

                LED2R_SLIDER.IsEnabled = true;
                LED2R.IsEnabled = true;
                LED2G_SLIDER.IsEnabled = true;
                LED2G.IsEnabled = true;
                LED2B_SLIDER.IsEnabled = true;
                LED2B.IsEnabled = true;

                LED2_BASIC.IsEnabled = true;
                LED2_SEQ.IsEnabled = true;

                //ColorPicker

                LED2_BASIC.Visibility = Visibility.Hidden;
                LED2_SEQ.Visibility = Visibility.Visible;

                // For the logo zone this sets m_bLED2Breah, which switches ShowCurrentLOGOSpeed
                // and getCurrentLOGOSequencesAddress to the breath layout.
                UpdateLogoColorPickerList(true);
            }
        }

        /// <summary>
        /// Swift enables the same controls as breath, but passing false selects the two-byte swift
        /// speed and the swift colour block.
        /// </summary>
        public void ShowSubPage_LedSwift(RadioButton b)
        {
            if (b.Name == "LED1_SWIFT")
            {
                NAME_SPEED1.IsEnabled = true;
                SPEED_SLIDER.IsEnabled = true;

                NAME_BRIGHT1.IsEnabled = true;
                BRIGHT_SLIDER.IsEnabled = true;

                LED1_PICKBAR.IsEnabled = true;
                LED1_DISPLAY.IsEnabled = true;

                LED1R_SLIDER.IsEnabled = true;
                LED1R.IsEnabled = true;
                LED1G_SLIDER.IsEnabled = true;
                LED1G.IsEnabled = true;
                LED1B_SLIDER.IsEnabled = true;
                LED1B.IsEnabled = true;

                LED1_BASIC.IsEnabled = true;
                LED1_SEQ.IsEnabled = true;

                //ColorPicker

                LED1_BASIC.Visibility = Visibility.Hidden;
                LED1_SEQ.Visibility = Visibility.Visible;

                // Swift and flow both pass false here, so these two modes read the same speed and
                // colour addresses.
                UpdateDpiColorPickerList(false);
            }
            else if (b.Name == "LED2_SWIFT")
            {
                NAME_SPEED2.IsEnabled = true;
                SPEED2_SLIDER.IsEnabled = true;

                NAME_BRIGHT2.IsEnabled = true;
                BRIGHT2_SLIDER.IsEnabled = true;

                LED2_PICKBAR.IsEnabled = true;
                LED2_DISPLAY.IsEnabled = true;

                LED2R_SLIDER.IsEnabled = true;
                LED2R.IsEnabled = true;
                LED2G_SLIDER.IsEnabled = true;
                LED2G.IsEnabled = true;
                LED2B_SLIDER.IsEnabled = true;
                LED2B.IsEnabled = true;

                LED2_BASIC.IsEnabled = true;
                LED2_SEQ.IsEnabled = true;

                //ColorPicker

                LED2_BASIC.Visibility = Visibility.Hidden;
                LED2_SEQ.Visibility = Visibility.Visible;

                UpdateLogoColorPickerList(false);
            }
        }

        /// <summary>
        /// Flow is laid out exactly like swift, with the flag false. Flow differs only in
        /// setCurrentDpiColorSetting, where flow writes to the same colour table as breath.
        /// </summary>
        public void ShowSubPage_LedFlow(RadioButton b)
        {
            if (b.Name == "LED1_Flow")
            {
                NAME_SPEED1.IsEnabled = true;
                SPEED_SLIDER.IsEnabled = true;

                NAME_BRIGHT1.IsEnabled = true;
                BRIGHT_SLIDER.IsEnabled = true;

                LED1_PICKBAR.IsEnabled = true;
                LED1_DISPLAY.IsEnabled = true;

                LED1R_SLIDER.IsEnabled = true;
                LED1R.IsEnabled = true;
                LED1G_SLIDER.IsEnabled = true;
                LED1G.IsEnabled = true;
                LED1B_SLIDER.IsEnabled = true;
                LED1B.IsEnabled = true;

                LED1_BASIC.IsEnabled = true;
                LED1_SEQ.IsEnabled = true;

                //ColorPicker

                LED1_BASIC.Visibility = Visibility.Hidden;
                LED1_SEQ.Visibility = Visibility.Visible;

                UpdateDpiColorPickerList(false);
            }
            else if (b.Name == "LED2_Flow")
            {
                NAME_SPEED2.IsEnabled = true;
                SPEED2_SLIDER.IsEnabled = true;

                NAME_BRIGHT2.IsEnabled = true;
                BRIGHT2_SLIDER.IsEnabled = true;

                LED2_PICKBAR.IsEnabled = true;
                LED2_DISPLAY.IsEnabled = true;

                LED2R_SLIDER.IsEnabled = true;
                LED2R.IsEnabled = true;
                LED2G_SLIDER.IsEnabled = true;
                LED2G.IsEnabled = true;
                LED2B_SLIDER.IsEnabled = true;
                LED2B.IsEnabled = true;

                LED2_BASIC.IsEnabled = true;
                LED2_SEQ.IsEnabled = true;

                //ColorPicker

                LED2_BASIC.Visibility = Visibility.Hidden;
                LED2_SEQ.Visibility = Visibility.Visible;

                UpdateLogoColorPickerList(false);
            }
        }

        public void ShowCurrentDpiSpeed()
        {
            // DPI speed
            int sliderV;
            // The front zone is one setting, written alike into the blocks of DPI 1 to 3, so the
            // first block is read whatever level is picked.
            int LED_Speed_Address;
            // The flag reflects the last breath, swift or flow sub-page shown. In on or off mode
            // it still holds that earlier value, so one of the two layouts is always read.
            if (m_bLED1Breah)
            {
                LED_Speed_Address = (int)Global.LedAddrDefine.LED1_Speed_Centisecond;

                // The breath byte is multiplied by 20 and capped at 255 before the slider is
                // inverted. For example, a stored 10 gives 200 and the slider shows 55, while a
                // stored 13 gives 260, is capped to 255, and the slider shows 0.
                sliderV = m_Memory[LED_Speed_Address] * 20;
                if (sliderV > 255)
                {
                    sliderV = 255;
                }
            }
            else
            {
                LED_Speed_Address = (int)Global.LedAddrDefine.LED_Swift_Speed;
                // The swift speed is a two-byte value, low byte first. After subtracting 100 it is
                // scaled down by 50 and clamped at 0, so a stored value of 100 or less maps to the
                // fastest end. For example, low 0x2C (44) and high 0x01 give (44 + 256 - 100) / 50
                // = 4, and the slider shows 251. Results above 255 are not clamped.
                sliderV = (int)(m_Memory[LED_Speed_Address] + m_Memory[(LED_Speed_Address + 1)] * 256 - 100) / 50;
                if (sliderV < 0)
                {
                    sliderV = 0;
                }
            }

            // 255 ~ 0
            SPEED_SLIDER.Value = (255 - sliderV);
        }

        public void ShowCurrentLOGOSpeed()
        {
            // GPLOGO speed
            int LED_Speed_Address;
            // The logo zone decodes speed exactly as the DPI zone does, using its own flag and
            // addresses.
            int sliderV;
            if (m_bLED2Breah)
            {
                LED_Speed_Address = (int)Global.LedAddrDefine.LED2_Speed_Centisecond;
                // For example, a stored 5 gives 100, and SPEED2_SLIDER shows 155.
                sliderV = m_Memory[LED_Speed_Address] * 20;
                if (sliderV > 255)
                {
                    sliderV = 255;
                }
            }
            else
            {
                LED_Speed_Address = (int)Global.LedAddrDefine.LED2_Swift_Speed;
                // This reads the same two-byte layout as the DPI swift speed, from the logo's own
                // block.
                sliderV = (int)(m_Memory[LED_Speed_Address] + m_Memory[(LED_Speed_Address + 1)] * 256 - 100) / 50; 	// 2 Bytes
                if (sliderV < 0)
                {
                    sliderV = 0;
                }
            }

            // 255 ~ 0
            SPEED2_SLIDER.Value = (255 - sliderV);
        }

        public void ShowCurrentDpiBrightness()
        {
            // The address is LED1_On_Brightness in on mode and the breath or swift colour block
            // otherwise. On mode reads the brightness at offset 0, and every other mode, off
            // included, reads the byte at offset 1 of the chosen block.
            int LED_Brightness_Address = getCurrentDPILEDSequencesAddress();
            if (LED1_ON.IsChecked.Value)
            {
                BRIGHT_SLIDER.Value = m_Memory[LED_Brightness_Address + 0];
            }
            else
            {
                BRIGHT_SLIDER.Value = m_Memory[LED_Brightness_Address + 1];
            }
        }

        public void ShowCurrentLOGOBrightness()
        {
            // Read where LED2Bright_Changed writes it, as for the front zone.
            int LED_Brightness_Address = getCurrentLOGOSequencesAddress();
            // On mode reads offset 0 of LED2_On_Brightness, and the other modes read offset 1 of
            // the breath or swift block picked by m_bLED2Breah.
            if (LED2_ON.IsChecked.Value)
            {
                BRIGHT2_SLIDER.Value = m_Memory[LED_Brightness_Address + 0];
            }
            else
            {
                BRIGHT2_SLIDER.Value = m_Memory[LED_Brightness_Address + 1];
            }
        }

        public void ShowCurrentDpiColorSettings()
        {
            // iconColor
            System.Windows.Media.Color iconColor = getCurrentDpiColorSetting();

            // Only the sliders are set here. The R, G and B text boxes follow through the bindings
            // made in bindingValidation.
            LED1R_SLIDER.Value = iconColor.R;
            LED1G_SLIDER.Value = iconColor.G;
            LED1B_SLIDER.Value = iconColor.B;
        }

        public void ShowCurrentLOGOColorSettings()
        {
            System.Windows.Media.Color iconColor = getCurrentLogoColorSetting();

            LED2R_SLIDER.Value = iconColor.R;
            LED2G_SLIDER.Value = iconColor.G;
            LED2B_SLIDER.Value = iconColor.B;
        }

        /// <summary>
        /// Off always reports black. On reads the stored on-colour, and breath, swift and flow all
        /// take the colour of the selected sequence entry.
        /// </summary>
        public System.Windows.Media.Color getCurrentDpiColorSetting()
        {
            if (LED1_OFF.IsChecked == true)
            {
                return System.Windows.Media.Color.FromRgb(0, 0, 0);
            }
            else if (LED1_ON.IsChecked == true)
            {
                // Only R, G and B are assigned below, so A stays 0. ShowCurrentDpiColorSettings
                // uses only the three colour channels.
                System.Windows.Media.Color color = new System.Windows.Media.Color();

                int LED_Dpi_On_Color_Address = (int)Global.LedAddrDefine.LED1_On_Color_Blue;

                // The DPI on-colour is stored in blue, red, green order, the same order
                // setCurrentDpiColorSetting writes.
                color.B = m_Memory[LED_Dpi_On_Color_Address]; // blue
                color.R = m_Memory[(LED_Dpi_On_Color_Address + 1)]; // red
                color.G = m_Memory[(LED_Dpi_On_Color_Address + 2)]; //	green

                return color;
            }
            else if (LED1_Flow.IsChecked == true || LED1_SWIFT.IsChecked == true)
            {
                System.Windows.Media.Color color1 = getSelectedDPIColorFromList(LED1COLOR_SEQ);
                return System.Windows.Media.Color.FromRgb(color1.R, color1.G, color1.B);
            }
            else
            {
                // Breath lands in this branch and reads the list the same way as flow and swift.
                // FromRgb rebuilds the colour with full alpha in both branches.
                System.Windows.Media.Color color2 = getSelectedDPIColorFromList(LED1COLOR_SEQ);
                return System.Windows.Media.Color.FromRgb(color2.R, color2.G, color2.B);
            }
        }

        /// <summary>
        /// Returns true only when a colour was stored. Off mode stores nothing, and sequence modes
        /// store nothing when no item is selected, when no sequence is found, or when the item
        /// index is 10 or more.
        /// </summary>
        public bool setCurrentDpiColorSetting(System.Windows.Media.Color color)
        {
            if (LED1_OFF.IsChecked == true)
            {
                return false;
            }
            else if (LED1_ON.IsChecked == true)
            {
                int LED_Dpi_On_Color_Address;
                for (int i = 0; i < 3; ++i)
                {
                    // The on-colour is copied into the first three 95-byte blocks so DPI levels 1
                    // to 3 stay alike. For example, i = 2 writes at 190 + LED1_On_Color_Blue, then
                    // +1 and +2, in the same blue, red, green order that the reader uses.
                    LED_Dpi_On_Color_Address = (i * 95) + (int)Global.LedAddrDefine.LED1_On_Color_Blue;
                    m_Memory[LED_Dpi_On_Color_Address + 1] = color.R;
                    m_Memory[LED_Dpi_On_Color_Address + 2] = color.G;
                    m_Memory[LED_Dpi_On_Color_Address + 0] = color.B;
                }

                return true;
            }
            else
            {
                int nItemIndex;
                int nSequenceIndex;
                bool bBreath;

                // get current item index
                nItemIndex = getCurrentSelectedItemFromList(LED1COLOR_SEQ, true, false);
                // Flow always uses the table at 858 and passes true to CopyTo, whatever bBreath
                // returned. Swift and breath choose their table from bBreath.
                if (LED1_Flow.IsChecked == true)
                {
                    if (nItemIndex >= 0)
                    {
                        LedColorSequnce VW = getCurrentSelectedSequence(LED1COLOR_SEQ, out nSequenceIndex, out bBreath);

                        if (VW != null)
                        {
                            if (nItemIndex < 10)
                            {
                                // Each entry is three bytes, stored as R, G, B, and up to ten
                                // entries are allowed, so this table spans 858 to 887. For
                                // example, index 4 writes bytes 870, 871 and 872.
                                int nColorOffset = 858 + (nItemIndex * 3);

                                // set color to memory buffer
                                m_Memory[nColorOffset] = color.R;
                                m_Memory[(nColorOffset + 1)] = color.G;
                                m_Memory[(nColorOffset + 2)] = color.B;

                                // After the raw bytes are updated, the selected sequence is given
                                // the buffer at offset 0, along with the zone panel's name, the
                                // flow state and the brightness slider value truncated to a byte.
                                VW.CopyTo(m_Memory, 0, true, LED1COLOR_SEQ.Name, LED1_Flow.IsChecked.Value, (byte)BRIGHT_SLIDER.Value);

                                return true;
                            }
                        }
                    }
                }
                else
                {
                    if (nItemIndex >= 0)
                    {
                        LedColorSequnce VW = getCurrentSelectedSequence(LED1COLOR_SEQ, out nSequenceIndex, out bBreath);

                        if (VW != null)
                        {
                            if (nItemIndex < 10)
                            {
                                // bBreath comes from the selected sequence, not from m_bLED1Breah,
                                // and it chooses both the table and the flag passed to CopyTo.
                                if (bBreath)
                                {
                                    int nColorOffset = 858 + (nItemIndex * 3);

                                    // set color to memory buffer
                                    m_Memory[nColorOffset] = color.R;
                                    m_Memory[(nColorOffset + 1)] = color.G;
                                    m_Memory[(nColorOffset + 2)] = color.B;

                                    VW.CopyTo(m_Memory, 0, true, LED1COLOR_SEQ.Name, LED1_Flow.IsChecked.Value, (byte)BRIGHT_SLIDER.Value);
                                }
                                else
                                {
                                    // The swift table sits directly before the breath table,
                                    // spanning 828 to 857 for indexes 0 to 9.
                                    int nColorOffset = 828 + (nItemIndex * 3);

                                    // set color to memory buffer
                                    m_Memory[nColorOffset] = color.R;
                                    m_Memory[(nColorOffset + 1)] = color.G;
                                    m_Memory[(nColorOffset + 2)] = color.B;

                                    VW.CopyTo(m_Memory, 0, false, LED1COLOR_SEQ.Name, LED1_Flow.IsChecked.Value, (byte)BRIGHT_SLIDER.Value);
                                }

                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        public System.Windows.Media.Color getCurrentLogoColorSetting()
        {
            if (LED2_OFF.IsChecked == true)
            {
                return System.Windows.Media.Color.FromRgb(0, 0, 0);
            }
            else if (LED2_ON.IsChecked == true)
            {
                System.Windows.Media.Color color = new System.Windows.Media.Color();

                // The logo on-colour is a single block, not copied per DPI level, and it is read
                // in blue, green, red order, unlike the DPI zone's blue, red, green.
                int address = (int)Global.LedAddrDefine.LED2_On_Color_Blue;

                color.B = m_Memory[address]; // blue
                color.G = m_Memory[(address + 1)]; // green
                color.R = m_Memory[(address + 2)]; //	red

                return color;
            }

            // Breath, swift and flow use getSelectedColorFromList here, and its result is returned
            // as is, without the FromRgb rebuild used for the DPI zone.
            return getSelectedColorFromList(LED2COLOR_SEQ);
        }

        public bool setCurrentLogoColorSetting(System.Windows.Media.Color color)
        {
            if (LED2_OFF.IsChecked == true)
            {
                return false;
            }
            else if (LED2_ON.IsChecked == true)
            {
                // These writes use the same blue, green, red layout that
                // getCurrentLogoColorSetting reads.
                int address = (int)Global.LedAddrDefine.LED2_On_Color_Blue;

                m_Memory[address + 2] = color.R;
                m_Memory[address + 1] = color.G;
                m_Memory[address + 0] = color.B;

                return true;
            }
            else
            {
                int nItemIndex;
                int nSequenceIndex;
                bool bBreath;

                // get current item index
                nItemIndex = getCurrentSelectedItemFromList(LED2COLOR_SEQ, true, false);
                // The logo zone has no flow special case: bBreath from the selected sequence alone
                // picks the table. The same limits apply as for the DPI zone, with a non-negative
                // index, a found sequence, and an index below 10.
                if (nItemIndex >= 0)
                {
                    LedColorSequnce VW = getCurrentSelectedSequence(LED2COLOR_SEQ, out nSequenceIndex, out bBreath);

                    if (VW != null)
                    {
                        if (nItemIndex < 10)
                        {
                            if (bBreath)
                            {
                                // Logo breath entries span 798 to 827, and logo swift entries span
                                // 768 to 797. Together with the DPI tables this fills 768 to 887
                                // as four 30-byte tables.
                                int nColorOffset = 798 + (nItemIndex * 3);

                                // set color to memory buffer
                                m_Memory[nColorOffset] = color.R;
                                m_Memory[(nColorOffset + 1)] = color.G;
                                m_Memory[(nColorOffset + 2)] = color.B;

                                VW.CopyTo(m_Memory, 4, true, LED2COLOR_SEQ.Name, LED2_Flow.IsChecked.Value, (byte)BRIGHT2_SLIDER.Value); // add 4 because 2 bytes for type , 2 bytes for speed, then we got color after 4 bytes.
                            }
                            else
                            {
                                int nColorOffset = 768 + (nItemIndex * 3);

                                // set color to memory buffer
                                m_Memory[nColorOffset] = color.R;
                                m_Memory[(nColorOffset + 1)] = color.G;
                                m_Memory[(nColorOffset + 2)] = color.B;

                                VW.CopyTo(m_Memory, 4, false, LED2COLOR_SEQ.Name, LED2_Flow.IsChecked.Value, (byte)BRIGHT2_SLIDER.Value); // add 4 because 2 bytes for type , 2 bytes for speed, then we got color after 4 bytes.
                            }

                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only the sequence modes have swatches, so in on or off mode this does nothing. With no
        /// selected swatch it also does nothing. Otherwise the swatch's displayed colour is
        /// replaced by a new brush.
        /// </summary>
        public void updateCurrentDpiColorPicker(byte R, byte G, byte B)
        {
            if (LED1_BREATH.IsChecked == true || LED1_SWIFT.IsChecked == true || LED1_Flow.IsChecked == true)
            {
                RadioButton b = getSelectedColorPickerFromList(LED1COLOR_SEQ);
                if (b != null)
                {
                    b.DataContext = new SolidColorBrush(System.Windows.Media.Color.FromRgb(R, G, B));
                }
            }
        }

        /// <summary>
        /// This mirrors the DPI version for the logo list, again acting only in breath, swift or
        /// flow mode.
        /// </summary>
        public void updateCurrentLOGOColorPicker(byte R, byte G, byte B)
        {
            if (LED2_BREATH.IsChecked == true ||
                LED2_SWIFT.IsChecked == true ||
                LED2_Flow.IsChecked == true)
            {
                RadioButton b = getSelectedColorPickerFromList(LED2COLOR_SEQ);
                if (b != null)
                {
                    b.DataContext = new SolidColorBrush(System.Windows.Media.Color.FromRgb(R, G, B));
                }
            }
        }

        /// <summary>
        /// This is the only place in this code that assigns m_bLED1Breah. It is reached from the
        /// breath, swift and flow sub-pages, so the flag keeps its last value while on or off is
        /// selected.
        /// </summary>
        private void UpdateDpiColorPickerList(bool bBreath)
        {
            m_bLED1Breah = bBreath;
            LoadColorColorPickerList(LED1COLOR_SEQ);
        }

        private int getCurrentDPILEDSequencesAddress()
        {
            // The first of the three blocks the writers keep alike, whatever level is picked.
            int LED_Address = 0;


            // On mode returns the on-brightness address. Otherwise the flag chooses the breath or
            // swift colour block, and ShowCurrentDpiBrightness reads one byte past it.
            if (LED1_ON.IsChecked.Value)
            {
                LED_Address += (int)Global.LedAddrDefine.LED1_On_Brightness;
            }
            else if (m_bLED1Breah)
            {
                LED_Address += (int)Global.LedAddrDefine.LED1_Breath_Colors;
            }
            else
            {
                LED_Address += (int)Global.LedAddrDefine.LED1_Swift_Colors;
            }

            return LED_Address;
        }

        /// <summary>
        /// This returns the same choice of block inside the second 95-byte block. It has no on-mode
        /// case, so it always gives a breath or swift address.
        /// </summary>
        private int getCurrentDPILED2SequencesAddress()
        {
            int LED_Address = (1) * 95;


            if (m_bLED1Breah)
            {
                LED_Address += (int)Global.LedAddrDefine.LED1_Breath_Colors;
            }
            else
            {
                LED_Address += (int)Global.LedAddrDefine.LED1_Swift_Colors;
            }

            return LED_Address;
        }

        /// <summary>
        /// This is the same, for the third block, starting at 190.
        /// </summary>
        private int getCurrentDPILED3SequencesAddress()
        {
            int LED_Address = (2) * 95;


            if (m_bLED1Breah)
            {
                LED_Address += (int)Global.LedAddrDefine.LED1_Breath_Colors;
            }
            else
            {
                LED_Address += (int)Global.LedAddrDefine.LED1_Swift_Colors;
            }

            return LED_Address;
        }

        /// <summary>
        /// There is a single logo block, so no per-level offset is added. On mode takes priority
        /// over the breath flag, as in the DPI version.
        /// </summary>
        private int getCurrentLOGOSequencesAddress()
        {
            if (LED2_ON.IsChecked.Value)
            {
                return (int)Global.LedAddrDefine.LED2_On_Brightness;
            }

            if (m_bLED2Breah)
            {
                return (int)Global.LedAddrDefine.LED2_Breath_Colors;
            }


            return (int)Global.LedAddrDefine.LED2_Swift_Colors;
        }

        /// <summary>
        /// This is the only place in this code that assigns m_bLED2Breah. Like the DPI version, it
        /// keeps its value until the next breath, swift or flow sub-page is shown.
        /// </summary>
        private void UpdateLogoColorPickerList(bool bBreath)
        {
            m_bLED2Breah = bBreath;

            LoadColorColorPickerList(LED2COLOR_SEQ);
        }
        #endregion
    }
}
