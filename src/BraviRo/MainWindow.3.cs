/*
 * Drives the LED color page of the window by keeping three things in step: the byte image
 * `m_Memory`, the `LedColorSequnce` objects, and the on-screen controls. Picker lists are rebuilt
 * from 3-byte RGB triples in `m_Memory`, and each picker's enabled or disabled style mirrors a
 * per-slot flag in its sequence. Removing or restoring a color flips that flag and writes the
 * sequence back with `CopyTo`. Colors also come from a gradient image under the mouse and from the
 * RGB sliders, and both feed the same setting and picker update calls. Mode, reset and speed
 * handlers write fixed `m_Memory` addresses and call `IcGM.ledEffectReload` only when a real event
 * argument is passed, so calls with a null argument change memory without a reload.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Drawing;
using System.Windows.Forms;
using Color = System.Windows.Media.Color;
using Panel = System.Windows.Controls.Panel;
using Point = System.Windows.Point;
using Label = System.Windows.Controls.Label;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using RadioButton = System.Windows.Controls.RadioButton;

namespace BraviRo
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Rebuilds a picker list from seven RGB triples stored in `m_Memory`. `LED1COLOR_SEQ`
        /// reads from 858 when `bRainbow` is set and from 828 otherwise; any other list reads from
        /// 798 or 768. Slot i takes bytes base+3i to base+3i+2. Each slot after the first gets a
        /// flow button in front of it, so the children alternate picker, button, picker. The
        /// display swatch shows slot 0. When the sequence is null the list is left empty and the
        /// swatch is not touched.
        /// </summary>
        private void LoadColorColorPickerList( Panel LIST )
        {
            int nLed;
            bool bRainbow;
            LedColorSequnce sequnce;

            /// REMOVE ALL ADD COLORS 
            for(int i = LIST.Children.Count - 1; i >= 0; i-- )
            {
                LIST.Children.RemoveAt( i );
            }

            /// load key sequence
            sequnce = getCurrentSelectedSequence( LIST, out nLed, out bRainbow );
            if (LIST.Name == "LED1COLOR_SEQ")
            {
                if (sequnce != null)
                {
                    if (bRainbow)
                    {
                        // Worked case: with base 858 and i = 2, the triple is bytes 864, 865 and
                        // 866. Seven slots cover 858 to 878.
                        for (int i = 0; 7 > i; ++i)
                        {
                            Color c = Color.FromRgb(m_Memory[858 + i * 3], m_Memory[859 + i * 3], m_Memory[860 + i * 3]);
                            // The picker is drawn enabled or disabled from the sequence's flag for
                            // slot i. A flow button is added only when i > 0, so slot 0 has none
                            // in front of it.
                            AddColorPickerToList(LIST, c.R, c.G, c.B, i > 0, sequnce.IsEnabled(i));
                        }

                        // The swatch repeats slot 0's bytes, the same ones the first picker shows.
                        LED1_DISPLAY.Fill = new SolidColorBrush(Color.FromRgb
                            (m_Memory[858], m_Memory[859], m_Memory[860]));
                    }
                    else
                    {
                        for (int i = 0; 7 > i; ++i)
                        {
                            Color c = Color.FromRgb(m_Memory[828 + i * 3], m_Memory[829 + i * 3], m_Memory[830 + i * 3]);
                            AddColorPickerToList(LIST, c.R, c.G, c.B, i > 0, sequnce.IsEnabled(i));
                        }

                        LED1_DISPLAY.Fill = new SolidColorBrush(Color.FromRgb
                            (m_Memory[828], m_Memory[829], m_Memory[830]));
                    }
                }
            }
            else
            {
                if (sequnce != null)
                {
                    if (bRainbow)
                    {


                        for (int i = 0; 7 > i; ++i)
                        {
                            Color c = Color.FromRgb(m_Memory[798 + i * 3], m_Memory[799 + i * 3], m_Memory[800 + i * 3]);
                            AddColorPickerToList(LIST, c.R, c.G, c.B, i > 0, sequnce.IsEnabled(i));
                        }

                        LED2_DISPLAY.Fill = new SolidColorBrush(Color.FromRgb
                            (m_Memory[798], m_Memory[799], m_Memory[800]));
                    }
                    else
                    {

                        for (int i = 0; 7 > i; ++i)
                        {
                            Color c = Color.FromRgb(m_Memory[768 + i * 3], m_Memory[769 + i * 3], m_Memory[770 + i * 3]);
                            AddColorPickerToList(LIST, c.R, c.G, c.B, i > 0, sequnce.IsEnabled(i));
                        }

                        LED2_DISPLAY.Fill = new SolidColorBrush(Color.FromRgb
                            (m_Memory[768], m_Memory[769], m_Memory[770]));
                    }
                }
            }
        }



        /// <summary>
        /// Always reports LED 1. The R sequence is chosen when `m_bLED1Breah` is false and the B
        /// one when it is true, so this shares the breathing flag of the first zone.
        /// </summary>
        private LedColorSequnce getCurrentDPI2SelectedSequence(Panel LIST, out int nLed, out bool bRainbow)
        {
            nLed = 1;
            bRainbow = !m_bLED1Breah;
            if (bRainbow)
                return LedDpi2SequnceR;
            else
                return LedDpi2SequnceB;
        }

        /// <summary>
        /// Same choice as the DPI2 variant, but it reports LED 2 and returns the DPI3 pair.
        /// </summary>
        private LedColorSequnce getCurrentDPI3SelectedSequence(Panel LIST, out int nLed, out bool bRainbow)
        {
            nLed = 2;
            bRainbow = !m_bLED1Breah;
            if (bRainbow)
                return LedDpi3SequnceR;
            else
                return LedDpi3SequnceB;
        }

        

        /// <summary>
        /// Disables the checked color slot. It first restyles the checked picker as disabled, and
        /// only if a picker was checked does it look up that picker's slot and clear the slot's
        /// flag in the sequence. `CopyTo` then writes the sequence into `m_Memory` along with the
        /// list name, the flow radio state and the brightness slider value.
        /// </summary>
        private void RemoveColorFromDevice(Panel LIST)
        {
            if (excludeColorPickerFromList(LIST))
            {


                int nLed;
                bool bRainbow;

                LedColorSequnce sequence = getCurrentSelectedSequence(LIST, out nLed, out bRainbow);
                
                // Passing true for the last argument unchecks the found picker as a side effect.
                // The index counts every picker radio button before it, flow buttons excluded.
                int ncurrentIndex = getCurrentSelectedItemFromList(LIST, true, true);

                // The index is -1 when no checked picker has `IsEnabled` true, and in that case
                // nothing is written.
                if (sequence != null && ncurrentIndex >= 0 && ncurrentIndex < 10)
                {
                    sequence.SetEnabled(ncurrentIndex, false);
                    sequence.CopyTo(m_Memory, nLed, bRainbow, LIST.Name, LED1_Flow.IsChecked.Value, (byte)BRIGHT_SLIDER.Value);
                }

            }
            
        }

        /// <summary>
        /// Counterpart of `RemoveColorFromDevice`. It needs the picker to be checked, because the
        /// slot is found from the checked radio button. That is why `LED1_ColorPicked` sets
        /// `IsChecked` before calling here. The picker stays checked, its slot is flagged enabled,
        /// and the sequence is written back to memory.
        /// </summary>
        private void RestoreColorBackToDevice(Panel LIST)
        {

            
            
            int nLed;
            bool bRainbow;

            LedColorSequnce sequence = getCurrentSelectedSequence(LIST, out nLed, out bRainbow);
            
            
            int ncurrentIndex = getCurrentSelectedItemFromList(LIST, true, false);

            if (sequence != null && ncurrentIndex >= 0 && ncurrentIndex < 10)
            {
                sequence.SetEnabled(ncurrentIndex, true);
                sequence.CopyTo(m_Memory, nLed, bRainbow, LIST.Name, LED1_Flow.IsChecked.Value, (byte)BRIGHT_SLIDER.Value);
            }
            
           
        }
        /// <summary>
        /// Maps a list to its LED context by name only. `LED1COLOR_SEQ` gives LED 0, the DPI1
        /// sequences and `m_bLED1Breah`; every other panel name gives LED 4, the logo sequences and
        /// `m_bLED2Breah`. The R sequence is chosen when the breathing flag is false.
        /// </summary>
        private LedColorSequnce getCurrentSelectedSequence(Panel LIST, out int nLed, out bool bRainbow)
        {
            if (LIST.Name == "LED1COLOR_SEQ")
            {
                nLed = 0;
                bRainbow = !m_bLED1Breah;
                if (bRainbow)
                    return LedDpi1SequnceR;
                else
                    return LedDpi1SequnceB;
            }
            else
            {
                nLed = 4;
                bRainbow = !m_bLED2Breah;
                if (bRainbow)
                    return LedLogoSequnceR;
                else
                    return LedLogoSequnceB;
            }
            
        }

        /// <summary>
        /// GET SELECTED COOR FROM SELECTED COLORPICKER FROM CAPTION PANEL
        /// NOT INCLUDE THE COLOR COLORPICKER OF COLORFUL PANEL AND BLACK PANEL
        /// </summary>
        /// <param name="LIST"></param>
        /// <returns></returns>
        public System.Windows.Media.Color getSelectedColorFromList(Panel LIST)
        {
            
            // Returns the sequence's color at the slot of the checked enabled picker. It returns
            // black when there is no sequence, no such picker, or an index of 10 or more.
            int nLed;
            bool bRainbow;
            LedColorSequnce sequnce = getCurrentSelectedSequence(LIST, out nLed, out bRainbow);

            if (sequnce != null)
            {
                int selectedIndex = getCurrentSelectedItemFromList(LIST, true, false);
                if (selectedIndex >= 0 && selectedIndex < 10)
                    return sequnce[selectedIndex];

            }
            return System.Windows.Media.Color.FromRgb(0, 0, 0);
            
        }

        /// <summary>
        /// Same lookup as `getSelectedColorFromList`. It also resolves the sequence from the list
        /// name, so a DPI list outside `LED1COLOR_SEQ` falls back to the logo sequences.
        /// </summary>
        public System.Windows.Media.Color getSelectedDPIColorFromList(Panel LIST)
        {
            
            int nLed;
            bool bRainbow;
            LedColorSequnce sequnce = getCurrentSelectedSequence(LIST, out nLed, out bRainbow);

            if (sequnce != null)
            {
                int selectedIndex = getCurrentSelectedItemFromList(LIST, true, false);
                if (selectedIndex >= 0 && selectedIndex < 10)
                    return sequnce[selectedIndex];

            }
            return System.Windows.Media.Color.FromRgb(0, 0, 0);
            
        }
        /// <summary>
        /// GET SELECTED COLORPICKER INDEX FROM CAPTION PANEL
        /// NOT INCLUDE THE COLOR COLORPICKER OF COLORFUL PANEL AND BLACK PANEL
        /// </summary>
        /// <param name="LIST"></param>
        /// <param name="bEnabledItem"></param>
        /// <returns></returns>
        public int getCurrentSelectedItemFromList(Panel LIST, bool bEnabledItem = true, bool bNeedUnchecked = false)
        {
            // `iCount` goes up for every child that is exactly a `RadioButton`, whether or not it
            // matches `bEnabledItem`. The returned value is therefore the picker's slot position.
            // Example: children [picker, flow, picker, flow, picker] with the third picker checked
            // and enabled returns 2. Subclasses of `RadioButton` are skipped because the type test
            // is exact. The method returns -1 when nothing matches.
            int iCount = 0;
            for (int i = 0; i < LIST.Children.Count; i++)
            {
                object obj = LIST.Children[i];
                if (obj.GetType() == typeof(System.Windows.Controls.RadioButton))
                {
                    if ((obj as System.Windows.Controls.RadioButton).IsEnabled == bEnabledItem)
                    {
                        if ((obj as System.Windows.Controls.RadioButton).IsChecked == true)
                        {
                            if (bNeedUnchecked)
                                (obj as System.Windows.Controls.RadioButton).IsChecked = false;

                            return iCount;
                        }
                    }
                    iCount++;
                }
            }
            return -1;
        }

        /// <summary>
        /// RETURN SELECTED COLORPICKER FROM LPPER LEVEL LED LIST
        /// NOT INCLUDE THE COLOR COLORPICKER OF COLORFUL PANEL AND BLACK PANEL
        /// </summary>
        /// <param name="LIST"></param>
        /// <returns></returns>
        public System.Windows.Controls.RadioButton getSelectedColorPickerFromList(Panel LIST)
        {
            // Returns the first checked picker whatever its `IsEnabled` value, or null if none is
            // checked. As above, only the exact `RadioButton` type is counted.
            for (int i = 0; i < LIST.Children.Count; i++)
            {
                object obj = LIST.Children[i];
                if (obj.GetType() == typeof(System.Windows.Controls.RadioButton))
                {
                    if ((obj as System.Windows.Controls.RadioButton).IsChecked == true)
                    {
                        return obj as System.Windows.Controls.RadioButton;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Only swaps the style to the disabled one. The button keeps its checked state and its
        /// `IsEnabled` value, which `RemoveColorFromDevice` depends on for the lookup that follows.
        /// </summary>
        public bool excludeColorPickerFromList(Panel LIST)
        {
            
            System.Windows.Controls.RadioButton currentRadioButton = getSelectedColorPickerFromList(LIST);
            
            if (currentRadioButton != null)
            {
                currentRadioButton.Style = m_DisableStyle;
                return true;
            }
            return false;
        }



        /// <summary>
        /// Adds one slot to the list: an optional flow button styled from the `GBTN_FLOW` resource,
        /// then the picker. This order produces the alternating layout that
        /// `getCurrentSelectedItemFromList` counts through.
        /// </summary>
        private void AddColorPickerToList(Panel LIST, byte R, byte G, byte B, bool bNeedFlow = true, bool bEnabled = true)
        {
            
            if (bNeedFlow)
            {
                System.Windows.Controls.Button flow = new System.Windows.Controls.Button();
                flow.Style = (Style)this.TryFindResource("GBTN_FLOW");
                LIST.Children.Add(flow);
            }

            System.Windows.Controls.RadioButton colorPicker = createColorPickerButton(LIST, R, G, B, bEnabled);
            LIST.Children.Add(colorPicker);

        }

        /// <summary>
        /// Stores the color as a `SolidColorBrush` in `DataContext`, which the checked handlers
        /// read back as the picked color. The handler is chosen by list name, the same test
        /// `getCurrentSelectedSequence` uses.
        /// </summary>
        private System.Windows.Controls.RadioButton createColorPickerButton(Panel LIST, byte R, byte G, byte B, bool bEnabled = true)
        {
            System.Windows.Controls.RadioButton radioButton = new System.Windows.Controls.RadioButton();

            // The disabled style object is what `LED1_ColorPicked` compares against by reference,
            // so a disabled slot is recognized by this assignment alone.
            radioButton.Style = bEnabled ? m_EnableStyle : m_DisableStyle;
            radioButton.DataContext = new SolidColorBrush(Color.FromRgb(R, G, B));
            if (LIST.Name == "LED1COLOR_SEQ")
            {
                radioButton.Checked += LED1_ColorPicked;
            }
            else
            {
                radioButton.Checked += LED2_ColorPicked;
            }
            return radioButton;
        }
        #region Custom Bitmap 

        public System.Windows.Media.Color GetPixelColor(System.Windows.Point point)
        {
            // We need to get hold of device context handle
            // Desktop is the toplevel win in windows with its hWnd point at handle.
            IntPtr Desk = GetDCEx(IntPtr.Zero, IntPtr.Zero, DeviceContextValues.LockWindowUpdate);
            // `DPtoLP` works on an array of points, so the single point is wrapped in a
            // one-element array.
            Point[] mPoint = new Point[1];
            mPoint[0] = point;
                    
            DPtoLP(Desk, mPoint, 1);
            

            // now that we have hold of point, we perform pixel color retrieval operation.
            // NOTE: We pixel color retrival through GDI function available from gdi32.dll as GetPixel
            uint pixel = GetPixel(Desk, (int)point.X, (int)point.Y);

            // Once the pixel color is retrived, we release handle back to device context
            ReleaseDC(IntPtr.Zero, Desk);

            // WE NEED ADJUST PIXEL'S COLORCODE FROM BGR TO RGB      
            byte first = (byte)(pixel >> 16 & 255);
            // `GetPixel` packs red in the low byte, green next and blue in bits 16 to 23. Example:
            // 0x00112233 gives R 0x33, G 0x22 and B 0x11.
            byte second = (byte)(pixel >> 8 & 255);
            byte third = (byte)(pixel >> 0 & 255);
            
            // `third` is the low byte, so it becomes red and `first` becomes blue.
            return System.Windows.Media.Color.FromRgb(third, second, first);
        }

        /// <summary>
        /// An empty rectangle means the whole primary screen, copied from the screen's own origin.
        /// Otherwise the rectangle's size and top-left corner are used. The `Graphics` object is
        /// disposed here, but the returned bitmap belongs to the caller, who must dispose it as
        /// `GetColorFromScreen` does.
        /// </summary>
        public Bitmap CaptureFromScreen(System.Drawing.Rectangle rect)
        {
            Bitmap memoryImage = null;
            if (rect == System.Drawing.Rectangle.Empty)
            {
                memoryImage = new Bitmap(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
            }
            else
            {
                memoryImage = new Bitmap(rect.Width, rect.Height);
            }
            
            Graphics memoryGraphics = Graphics.FromImage(memoryImage);
            if (rect == System.Drawing.Rectangle.Empty)
            {   //full screen
                memoryGraphics.CopyFromScreen(Screen.PrimaryScreen.Bounds.X, Screen.PrimaryScreen.Bounds.Y, 0, 0, memoryImage.Size, CopyPixelOperation.SourceCopy);
            }
            else
            {
                memoryGraphics.CopyFromScreen(rect.X , rect.Y, 0, 0, rect.Size, CopyPixelOperation.SourceCopy);
            }
            memoryGraphics.Dispose();

            return memoryImage;
        }

        public System.Drawing.Color GetColorFromScreen(System.Drawing.Point p)
        {
            // Captures a 2 by 2 area whose top-left corner is p and reads only pixel (0,0), so the
            // result is the color at p itself.
            System.Drawing.Rectangle src = new System.Drawing.Rectangle(p, new System.Drawing.Size(2, 2));
            Bitmap image = CaptureFromScreen(src);
            System.Drawing.Color color = (System.Drawing.Color)image.GetPixel(0, 0);
            image.Dispose();
            return color;
        }

        /// <summary>
        /// Loads the gradient image from the application's resources and copies its pixels into a
        /// flat array at 4 bytes per pixel. Example: a 300-pixel-wide image gives a stride of 1200,
        /// and row y starts at byte y*1200. The stride is returned through the out parameter for
        /// callers that index the array.
        /// </summary>
        public byte[] createColorPickerPixels(out int stride)
        {
            BitmapImage img = new BitmapImage();
            img.BeginInit();
            img.UriSource = new Uri("pack://application:,,,/Resources/PageLed/ColorPickPanel.png");
            img.EndInit();
            stride = img.PixelWidth * 4;
            byte[] pixels = new byte[img.PixelHeight * stride];
            img.CopyPixels(pixels, stride, 0);
            return pixels;
        }

        /// <summary>
        /// Reads the gradient color under the mouse, relative to the `Label` that raised the event.
        /// It indexes `ColorPickerPixels` with `g_PixelsStride`, which must be the row stride of
        /// that array, as `createColorPickerPixels` reports it.
        /// </summary>
        public Color pickCurrentPositionPixelColor(MouseEventArgs e)
        {
            Label mouselbl = e.Source as Label;
            System.Windows.Point p = e.GetPosition(mouselbl);
            int x = (int)p.X;
            int y = (int)p.Y;
            // x is clamped to the range 5 to 288, but y is not clamped, so the event's y value
            // decides the row read from the buffer.
            if (x < 5) x = 5;
            if (x > 288) x = 288;

            // Example: with a stride of 1200, y = 10 and x = 300 clamped to 288, start = 12000 +
            // 1152 = 13152. Red is read at 13154, green at 13153 and blue at 13152, which is
            // blue-first byte order within each pixel.
            int start = y * g_PixelsStride + 4 * x;
            
            return System.Windows.Media.Color.FromRgb
                (ColorPickerPixels[start + 2], ColorPickerPixels[start + 1], ColorPickerPixels[start + 0]);
        }

        /// <summary>
        /// Centers the marker ellipse on pos. pos is relative to the pick bar, so the bar's margin
        /// is added to place the marker in the parent's coordinates. Example: bar left 20, pos.X 50
        /// and marker width 10 give a left margin of 65. A sender with any other name is ignored.
        /// </summary>
        public void showPickerPosition(System.Object sender, System.Windows.Point pos)
        {
            Ellipse el = sender as Ellipse;
            if (el.Name == "LED1_PICKER")
            {
                LED1_PICKER.Margin = new Thickness(LED1_PICKBAR.Margin.Left + pos.X - LED1_PICKER.Width / 2d, LED1_PICKBAR.Margin.Top + pos.Y - LED1_PICKER.Height / 2d, 0d, 0d);
            }
            else if (el.Name == "LED2_PICKER")
            {
                LED2_PICKER.Margin = new Thickness(LED2_PICKBAR.Margin.Left + pos.X - LED2_PICKER.Width / 2d, LED2_PICKBAR.Margin.Top + pos.Y - LED2_PICKER.Height / 2d, 0d, 0d);
            }
        }

        private void LED1PICK_MouseLBDown(System.Object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The marker becomes visible on the first press and then follows the drag handler.
            LED1_PICKER.Visibility = System.Windows.Visibility.Visible;
            showPickerPosition(LED1_PICKER, e.GetPosition(LED1_PICKBAR));
            
        }

        private void LED1PICK_MouseLBUp(System.Object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The color is taken on release, so dragging only moves the marker until the button
            // goes up.
            Color clr = pickCurrentPositionPixelColor(e);
            LED1_DISPLAY.Fill = new SolidColorBrush(clr);

            LED1R_SLIDER.Value = (double)clr.R;
            LED1G_SLIDER.Value = (double)clr.G;
            LED1B_SLIDER.Value = (double)clr.B;
            
            // Stores the color for the current DPI slot and then refreshes its picker, the same
            // pair of calls the RGB sliders make.
            setCurrentDpiColorSetting(clr);
            updateCurrentDpiColorPicker(clr.R, clr.G, clr.B);
            
        }

        private void LED1PICK_MouseDrag(System.Object sender, MouseEventArgs e)
        {
            // Mouse moves without the left button held are ignored, so hovering does not move the
            // marker.
            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            showPickerPosition(LED1_PICKER, e.GetPosition(LED1_PICKBAR));
            
        }

        private void LED2PICK_MouseLBDown(System.Object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            LED2_PICKER.Visibility = System.Windows.Visibility.Visible;
            showPickerPosition(LED2_PICKER, e.GetPosition(LED2_PICKBAR));

            
        }

        private void LED2PICK_MouseLBUp(System.Object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Same flow as the first zone, but through the logo setting and picker calls.
            Color clr = pickCurrentPositionPixelColor(e);
            LED2_DISPLAY.Fill = new SolidColorBrush(clr);

            LED2R_SLIDER.Value = (double)clr.R;
            LED2G_SLIDER.Value = (double)clr.G;
            LED2B_SLIDER.Value = (double)clr.B;
            
            setCurrentLogoColorSetting(clr);
            updateCurrentLOGOColorPicker(clr.R, clr.G, clr.B);
            
        }

        private void LED2PICK_MouseDrag(System.Object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            showPickerPosition(LED2_PICKER, e.GetPosition(LED2_PICKBAR));
            
        }

        private void LED1R_ValueChanged(System.Object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Casting from double truncates, so 127.9 becomes 127. All three channels are re-read
            // from the sliders, which keeps the swatch, the setting and the picker consistent.
            byte red = (byte)LED1R_SLIDER.Value;
            LED1_DISPLAY.Fill = new SolidColorBrush(Color.FromRgb
                (red, (byte)LED1G_SLIDER.Value, (byte)LED1B_SLIDER.Value));

            setCurrentDpiColorSetting(Color.FromRgb((byte)LED1R_SLIDER.Value, (byte)LED1G_SLIDER.Value, (byte)LED1B_SLIDER.Value));
            updateCurrentDpiColorPicker(red, (byte)LED1G_SLIDER.Value, (byte)LED1B_SLIDER.Value);
            
        }

        private void LED1G_ValueChanged(System.Object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Same as the red handler, with green taken from this slider.
            byte green = (byte)LED1G_SLIDER.Value;
            LED1_DISPLAY.Fill = new SolidColorBrush(Color.FromRgb
                ((byte)LED1R_SLIDER.Value, green, (byte)LED1B_SLIDER.Value));

            setCurrentDpiColorSetting(Color.FromRgb((byte)LED1R_SLIDER.Value, (byte)LED1G_SLIDER.Value, (byte)LED1B_SLIDER.Value));
            updateCurrentDpiColorPicker((byte)LED1R_SLIDER.Value, green, (byte)LED1B_SLIDER.Value);
            
        }

        private void LED1B_ValueChanged(System.Object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Same as the red handler, with blue taken from this slider.
            byte blue = (byte)LED1B_SLIDER.Value;
            LED1_DISPLAY.Fill = new SolidColorBrush(Color.FromRgb
                ((byte)LED1R_SLIDER.Value, (byte)LED1G_SLIDER.Value, blue));

            setCurrentDpiColorSetting(Color.FromRgb((byte)LED1R_SLIDER.Value, (byte)LED1G_SLIDER.Value, (byte)LED1B_SLIDER.Value));
            updateCurrentDpiColorPicker((byte)LED1R_SLIDER.Value, (byte)LED1G_SLIDER.Value, blue);
            
        }

        private void LED2R_ValueChanged(System.Object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Logo counterpart of the first zone's red handler.
            byte red = (byte)LED2R_SLIDER.Value;
            LED2_DISPLAY.Fill = new SolidColorBrush(Color.FromRgb
                (red, (byte)LED2G_SLIDER.Value, (byte)LED2B_SLIDER.Value));

            setCurrentLogoColorSetting(Color.FromRgb((byte)LED2R_SLIDER.Value, (byte)LED2G_SLIDER.Value, (byte)LED2B_SLIDER.Value));
            updateCurrentLOGOColorPicker(red, (byte)LED2G_SLIDER.Value, (byte)LED2B_SLIDER.Value);
            
        }

        private void LED2G_ValueChanged(System.Object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Logo counterpart of the first zone's green handler.
            byte green = (byte)LED2G_SLIDER.Value;
            LED2_DISPLAY.Fill = new SolidColorBrush(Color.FromRgb
                ((byte)LED2R_SLIDER.Value, green, (byte)LED2B_SLIDER.Value));

            setCurrentLogoColorSetting(Color.FromRgb((byte)LED2R_SLIDER.Value, (byte)LED2G_SLIDER.Value, (byte)LED2B_SLIDER.Value));
            updateCurrentLOGOColorPicker((byte)LED2R_SLIDER.Value, green, (byte)LED2B_SLIDER.Value);
            
        }

        private void LED2B_ValueChanged(System.Object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Logo counterpart of the first zone's blue handler.
            byte blue = (byte)LED2B_SLIDER.Value;
            LED2_DISPLAY.Fill = new SolidColorBrush(Color.FromRgb
                ((byte)LED2R_SLIDER.Value, (byte)LED2G_SLIDER.Value, blue));

            setCurrentLogoColorSetting(Color.FromRgb((byte)LED2R_SLIDER.Value, (byte)LED2G_SLIDER.Value, (byte)LED2B_SLIDER.Value));
            updateCurrentLOGOColorPicker((byte)LED2R_SLIDER.Value, (byte)LED2G_SLIDER.Value, blue);
            
        }


        #endregion

        /// <summary>
        /// Choosing a disabled slot re-enables it. The button is checked first because
        /// `RestoreColorBackToDevice` finds the slot through the checked picker. After that the
        /// style is switched back, and a reload is sent when e is present. In every case the
        /// picker's stored brush then drives the swatch, the sliders and the DPI color setting.
        /// </summary>
        private void LED1_ColorPicked(System.Object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.RadioButton radioButton = sender as System.Windows.Controls.RadioButton;

            if (radioButton.Style == m_DisableStyle)
            {
                radioButton.IsChecked = true;
                RestoreColorBackToDevice(LED1COLOR_SEQ);
                radioButton.Style = m_EnableStyle;

                if (e != null)
                {
                    IcGM.ledEffectReload();
                }
            }
            
            Color clr = ((sender as RadioButton).DataContext as SolidColorBrush).Color;
            LED1_DISPLAY.Fill = new SolidColorBrush(clr);

            LED1R_SLIDER.Value = (double)clr.R;
            LED1G_SLIDER.Value = (double)clr.G;
            LED1B_SLIDER.Value = (double)clr.B;

            setCurrentDpiColorSetting(clr);
        }

        /// <summary>
        /// Logo counterpart of `LED1_ColorPicked`, restoring slots in `LED2COLOR_SEQ` and updating
        /// the logo color setting.
        /// </summary>
        private void LED2_ColorPicked(System.Object sender, RoutedEventArgs e)
        {
            
            System.Windows.Controls.RadioButton radioButton = sender as System.Windows.Controls.RadioButton;

            if (radioButton.Style == m_DisableStyle)
            {
                radioButton.IsChecked = true;
                RestoreColorBackToDevice(LED2COLOR_SEQ);
                radioButton.Style = m_EnableStyle;

                if (e != null)
                {
                    IcGM.ledEffectReload();
                }
            }

            Color clr = ((sender as RadioButton).DataContext as SolidColorBrush).Color;
            LED2_DISPLAY.Fill = new SolidColorBrush(clr);

            LED2R_SLIDER.Value = (double)clr.R;
            LED2G_SLIDER.Value = (double)clr.G;
            LED2B_SLIDER.Value = (double)clr.B;

            setCurrentLogoColorSetting(clr);
        }

        

        /// <summary>
        /// Maps the four DPI radio names to `m_nLEDDpi` values 0 to 3. An unknown sender returns
        /// before the UI refresh.
        /// </summary>
        private void OptionDPI_Selected(System.Object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.RadioButton lbtn = sender as System.Windows.Controls.RadioButton;
            if (lbtn.Name == "LBTN_DPI1")
            {
                m_nLEDDpi = 0;
            }
            else if (lbtn.Name == "LBTN_DPI2")
            {
                m_nLEDDpi = 1;
            }
            else if (lbtn.Name == "LBTN_DPI3")
            {
                m_nLEDDpi = 2;
            }
            else if (lbtn.Name == "LBTN_DPI4")
            {
                m_nLEDDpi = 3;
            }
            else
            {
                return;
            }
            // Every level shows the front zone's one setting, kept alike in the first three blocks.
            updateLEDUI_DPILevel(0);
            
        }

        


        /// <summary>
        /// Maps the first zone's radios to a mode byte. Swift and Flow both use mode 3 and are told
        /// apart by `m_Memory[159]`, which is 0 for Swift and 1 for Flow. An unknown name returns
        /// before anything is written.
        /// </summary>
        private void OptionLED1_Selected(System.Object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.RadioButton rdLed = sender as System.Windows.Controls.RadioButton;

            byte mode = 0;


            if (rdLed.Name == "LED1_ON")
            {
                mode = 1;
                ShowSubPage_LedOn(LED1_ON);
            }
            else if (rdLed.Name == "LED1_OFF")
            {
                mode = 0;
                ShowSubPage_LedOff(LED1_OFF);
            }
            else if (rdLed.Name == "LED1_BREATH")
            {
                mode = 2;
                ShowSubPage_LedBreath(LED1_BREATH);
            }
            else if (rdLed.Name == "LED1_SWIFT")
            {
                mode = 3;
                m_Memory[159] = 0;
                ShowSubPage_LedSwift(LED1_SWIFT);
            }
            else if (rdLed.Name == "LED1_Flow")
            {
                mode = 3;
                m_Memory[159] = 1;
                ShowSubPage_LedFlow(LED1_Flow);
            }
            else
            {
                return;
            }

            // Writes the mode into each of the three blocks, which lie 95 bytes apart: addresses
            // 255, 350 and 445.
            for (int i = 0; i < 3; i++)
            {
                int addr = 255 + i * 95;
                m_Memory[addr] = mode;
            }
            ShowCurrentDpiBrightness();

            // For the animated modes, the first picker with the enabled style is checked. That
            // raises `Checked` and runs `LED1_ColorPicked` only if the picker was not already
            // checked.
            if (rdLed.Name == "LED1_Flow" || rdLed.Name == "LED1_SWIFT" || rdLed.Name == "LED1_BREATH")
            {
                ShowCurrentDpiSpeed();
                ShowCurrentDpiColorSettings();

                for (int i = 0; i < LED1COLOR_SEQ.Children.Count; i++)
                {
                    if (LED1COLOR_SEQ.Children[i] is System.Windows.Controls.RadioButton)
                    {
                        System.Windows.Controls.RadioButton rdPicker = (System.Windows.Controls.RadioButton)LED1COLOR_SEQ.Children[i];
                        if (rdPicker.Style == m_EnableStyle)
                        {
                            rdPicker.IsChecked = true;
                            break;
                        }
                    }
                }
            }

            if (e != null)
            {
                IcGM.ledEffectReload();
            }
        }

        /// <summary>
        /// The logo zone keeps one mode byte at 160 holding 0 to 4, so Flow has its own value here,
        /// unlike the first zone. An unknown name returns before any write.
        /// </summary>
        private void OptionLED2_Selected(System.Object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.RadioButton rdLed = sender as System.Windows.Controls.RadioButton;

            if (rdLed.Name == "LED2_ON")
            {
                m_Memory[160] = 1;
                ShowSubPage_LedOn(LED2_ON);
            }
            else if (rdLed.Name == "LED2_OFF")
            {
                m_Memory[160] = 0;
                ShowSubPage_LedOff(LED2_OFF);
            }
            else if (rdLed.Name == "LED2_BREATH")
            {
                m_Memory[160] = 2;
                ShowSubPage_LedBreath(LED2_BREATH);
            }
            else if (rdLed.Name == "LED2_SWIFT")
            {
                m_Memory[160] = 3;
                ShowSubPage_LedSwift(LED2_SWIFT);
            }
            else if (rdLed.Name == "LED2_Flow")
            {
                m_Memory[160] = 4;
                ShowSubPage_LedFlow(LED2_Flow);
            }
            else
            {
                return;
            }

            ShowCurrentLOGOSpeed();
            ShowCurrentLOGOBrightness();
            ShowCurrentLOGOColorSettings();

            // Here the reload is sent before the first enabled picker is checked, the reverse of
            // the order in `OptionLED1_Selected`.
            if (e != null)
            {
                IcGM.ledEffectReload();
            }

            for (int i = 0; i < LED2COLOR_SEQ.Children.Count; i++)
            {
                if (LED2COLOR_SEQ.Children[i] is System.Windows.Controls.RadioButton)
                {
                    System.Windows.Controls.RadioButton rdPicker = (System.Windows.Controls.RadioButton)LED2COLOR_SEQ.Children[i];
                    if (rdPicker.Style == m_EnableStyle)
                    {
                        rdPicker.IsChecked = true;
                        break;
                    }
                }
            }
        }



        /// <summary>
        /// Disables the checked slot of the first zone, then reloads when the call came from a real
        /// event.
        /// </summary>
        private void RemoveColor1_Clicked(System.Object sender, RoutedEventArgs e)
        {
            RemoveColorFromDevice(LED1COLOR_SEQ);
            if (e != null)
            {
                IcGM.ledEffectReload();
            }
        }

        /// <summary>
        /// Restores 41 bytes from the defaults at the current sequence address in each of the three
        /// blocks, at addr, addr+95 and addr+190. All six DPI sequences are then reloaded from
        /// memory. Example: a base of 300 covers 300 to 340, 395 to 435 and 490 to 530.
        /// </summary>
        private void ResetColor1_Clicked(System.Object sender, RoutedEventArgs e)
        {
            int addr = getCurrentDPILEDSequencesAddress();
            for (int i = 0; i < 41; i++)
            {
                m_Memory[addr] = BraviRo.Properties.Resources.Default[addr];
                m_Memory[addr + 95] = BraviRo.Properties.Resources.Default[addr + 95];
                m_Memory[addr + 190] = BraviRo.Properties.Resources.Default[addr + 190];
                addr++;
            }

            //reload all buffers
            LedDpi1SequnceB.Copy(m_Memory, 0, false);
            LedDpi2SequnceB.Copy(m_Memory, 1, false);
            LedDpi3SequnceB.Copy(m_Memory, 2, false);
            LedDpi1SequnceR.Copy(m_Memory, 0, true);
            LedDpi2SequnceR.Copy(m_Memory, 1, true);
            LedDpi3SequnceR.Copy(m_Memory, 2, true);

            // Restores 30 bytes of the color table. The table at 858 is used when the Flow or
            // Swift radio is checked and the one at 828 otherwise, and the lists are then rebuilt.
            for (int i = 0; i < 30; i++)
            {
                if (LED1_Flow.IsChecked == true || LED1_SWIFT.IsChecked == true)
                {
                    m_Memory[858 + i] = BraviRo.Properties.Resources.Default[858 + i];
                }
                else
                {
                    m_Memory[828 + i] = BraviRo.Properties.Resources.Default[828 + i];
                }
            }
            UpdateDpiColorPickerList(m_bLED1Breah);
            if (e != null)
            {
                IcGM.ledEffectReload();
            }
        }

        private void RemoveColor2_Clicked(System.Object sender, RoutedEventArgs e)
        {
            RemoveColorFromDevice(LED2COLOR_SEQ);
            if (e != null)
            {
                IcGM.ledEffectReload();
            }
        }

        /// <summary>
        /// Restores 41 default bytes at the logo sequence address and refreshes only the currently
        /// selected logo sequence, as LED 4. Then 30 color-table bytes are restored at 798 or 768,
        /// following the same rainbow flag that the list loader uses.
        /// </summary>
        private void ResetColor2_Clicked(System.Object sender, RoutedEventArgs e)
        {
            int addr = getCurrentLOGOSequencesAddress();
            for (int i = 0; i < 41; i++)
            {
                m_Memory[addr] = BraviRo.Properties.Resources.Default[addr];
                addr++;
            }

            int nLed;
            bool bRainbow;
            LedColorSequnce sequence = getCurrentSelectedSequence(LED2COLOR_SEQ, out nLed, out bRainbow);
            if (sequence != null)
                sequence.Copy(m_Memory, 4, !m_bLED2Breah);

            for (int i = 0; i < 30; i++)
            {
                if (bRainbow)
                {
                    m_Memory[798 + i] = BraviRo.Properties.Resources.Default[798 + i];
                }
                else
                {
                    m_Memory[768 + i] = BraviRo.Properties.Resources.Default[768 + i];
                }
            }
            UpdateLogoColorPickerList(m_bLED2Breah);
            if (e != null)
            {
                IcGM.ledEffectReload();
            }
        }

        /// <summary>
        /// Writes the speed into all three blocks. With breathing on, one byte at 260 + 95i holds
        /// (255 - v) / 20 in integer division; for example v = 55 gives 10. Otherwise a
        /// little-endian 16-bit value at 307 + 95i holds (255 - v) * 50 + 100; for example v = 55
        /// gives 10100 = 0x2774, stored as 0x74 then 0x27.
        /// </summary>
        private void LED1Speed_Changed(System.Object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            for (int i = 0; i < 3; i++)
            {
                int addr = (95 * i);
                if (m_bLED1Breah)
                {
                    addr += 260;
                    int nSpeedVal = (0xff - (int)SPEED_SLIDER.Value) / 20;
                    m_Memory[addr] = (byte)(nSpeedVal & 0xff);
                }
                else
                {
                    addr += 259+48;
                    int nSpeedVal = (0xff - (int)SPEED_SLIDER.Value) * 50 + 100;
                    m_Memory[addr] = (byte)(nSpeedVal & 0xffff);
                    m_Memory[addr + 1] = (byte)((nSpeedVal >> 8) & 0xff);
                }
            }

            if (e != null)
            {
                IcGM.ledEffectReload();
            }
        }

        /// <summary>
        /// Logo speed uses the same formulas as the first zone, but at one place: byte 165 when
        /// breathing, otherwise the little-endian pair at 212 and 213.
        /// </summary>
        private void LED2Speed_Changed(System.Object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int addr;
            if (m_bLED2Breah)
            {
                addr = 165;
                int nSpeedVal = (255 - (int)SPEED2_SLIDER.Value) / 20;
                m_Memory[addr] = (byte)(nSpeedVal & 0xff);
            }
            else
            {
                addr = 212;
                int nSpeedVal = (255 - (int)SPEED2_SLIDER.Value) * 50 + 100;
                m_Memory[addr] = (byte)(nSpeedVal & 0xff);
                m_Memory[addr + 1] = (byte)((nSpeedVal >> 8) & 0xff);
            }

            if (e != null)
            {
                IcGM.ledEffectReload();
            }
        }
    }
}
