/*
 * Cancels system DPI scaling on WPF controls and WinForms menu items so they keep their size in
 * device pixels. Most helpers read the main window's device transform and act only when either
 * axis factor is not 1. They then apply the inverse factor as a render transform and divide the
 * margins by it. ScaleWindow and ScaleGrid instead shrink by 1.2 when the primary screen is no
 * wider than a given size. The DPI helpers need Application.Current.MainWindow already connected
 * to a presentation source, or FromVisual yields null and the call throws.
 */
using System.Windows;
using System.Windows.Media;
using MainPage;

namespace MainPage
{
    class SclaeForm
    {
        /// <summary>
        /// Returns the device-independent to device-pixel transform; at 144 DPI, M11 and M22 are
        /// both 1.5.
        /// </summary>
        internal static Matrix Scale()
        {
            Matrix m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
            return m;
        }

        /// <summary>
        /// Compares the primary screen's pixel width with size and, at or below it, divides width
        /// and height by 1.2. For example, 1200×900 becomes 1000×750, and every further call
        /// shrinks the window again.
        /// </summary>
        internal static void ScaleWindow(Window MainWindow, double size)
        {
            System.Windows.Forms.Screen MyScreen = System.Windows.Forms.Screen.PrimaryScreen;
            System.Drawing.Rectangle rect = MyScreen.Bounds;
            if (rect.Width <= size)
            {
                MainWindow.Width = MainWindow.Width / 1.2;
                MainWindow.Height = MainWindow.Height / 1.2;
            }
        }


        /// <summary>
        /// At 125% scaling M11 is 1.25, so the render scale is 0.8 and a left margin of 10 becomes
        /// 8. A render transform does not change layout size, so the control keeps its original
        /// layout slot.
        /// </summary>
        internal static void ScaleRadio(System.Windows.Controls.RadioButton Control)
        {
            Matrix m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
            if (m.M11 != 1 || m.M22 != 1)
            {
                ScaleTransform t = new ScaleTransform();
                t.ScaleX = 1 / m.M11;
                t.ScaleY = 1 / m.M22;
                Control.RenderTransform = t;
                Control.Margin = new System.Windows.Thickness(Control.Margin.Left / m.M11, Control.Margin.Top / m.M11, Control.Margin.Right / m.M11, Control.Margin.Bottom / m.M22);
            }
        }

        /// <summary>
        /// Same inverse scaling for any Control. Calling it again resets the transform but divides
        /// the margin once more.
        /// </summary>
        internal static void ScaleLabel(System.Windows.Controls.Control Control)
        {
            Matrix m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
            if (m.M11 != 1 || m.M22 != 1)
            {
                ScaleTransform t = new ScaleTransform();
                t.ScaleX = 1 / m.M11;
                t.ScaleY = 1 / m.M22;
                Control.RenderTransform = t;
                Control.Margin = new System.Windows.Thickness(Control.Margin.Left / m.M11, Control.Margin.Top / m.M11, Control.Margin.Right / m.M11, Control.Margin.Bottom / m.M22);
            }
        }

        /// <summary>
        /// Same inverse scaling, applied to a TextBox.
        /// </summary>
        internal static void ScaleTextBox(System.Windows.Controls.TextBox Control)
        {
            Matrix m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
            if (m.M11 != 1 || m.M22 != 1)
            {
                ScaleTransform t = new ScaleTransform();
                t.ScaleX = 1 / m.M11;
                t.ScaleY = 1 / m.M22;
                Control.RenderTransform = t;
                Control.Margin = new System.Windows.Thickness(Control.Margin.Left / m.M11, Control.Margin.Top / m.M11, Control.Margin.Right / m.M11, Control.Margin.Bottom / m.M22);
            }
        }

        /// <summary>
        /// Same inverse scaling, applied to a TextBlock.
        /// </summary>
        internal static void ScaleTextBlock(System.Windows.Controls.TextBlock Control)
        {
            Matrix m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
            if (m.M11 != 1 || m.M22 != 1)
            {
                ScaleTransform t = new ScaleTransform();
                t.ScaleX = 1 / m.M11;
                t.ScaleY = 1 / m.M22;
                Control.RenderTransform = t;
                Control.Margin = new System.Windows.Thickness(Control.Margin.Left / m.M11, Control.Margin.Top / m.M11, Control.Margin.Right / m.M11, Control.Margin.Bottom / m.M22);
            }
        }

        /// <summary>
        /// Same inverse scaling, applied to a CheckBox.
        /// </summary>
        internal static void ScaleCheckBox(System.Windows.Controls.CheckBox Control)
        {
            Matrix m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
            if (m.M11 != 1 || m.M22 != 1)
            {
                ScaleTransform t = new ScaleTransform();
                t.ScaleX = 1 / m.M11;
                t.ScaleY = 1 / m.M22;
                Control.RenderTransform = t;
                Control.Margin = new System.Windows.Thickness(Control.Margin.Left / m.M11, Control.Margin.Top / m.M11, Control.Margin.Right / m.M11, Control.Margin.Bottom / m.M22);
            }
        }

        /// <summary>
        /// Same inverse scaling, except that here the top margin is divided by M22.
        /// </summary>
        internal static void ScaleCombobox(System.Windows.Controls.ComboBox Control)
        {
            Matrix m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
            if (m.M11 != 1 || m.M22 != 1)
            {
                ScaleTransform t = new ScaleTransform();
                t.ScaleX = 1 / m.M11;
                t.ScaleY = 1 / m.M22;
                Control.RenderTransform = t;
                Control.Margin = new System.Windows.Thickness(Control.Margin.Left / m.M11, Control.Margin.Top / m.M22, Control.Margin.Right / m.M11, Control.Margin.Bottom / m.M22);
            }
        }
        /// <summary>
        /// Same as ScaleCombobox, applied to a Menu.
        /// </summary>
        internal static void ScaleMenu(System.Windows.Controls.Menu Control)
        {
            Matrix m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
            if (m.M11 != 1 || m.M22 != 1)
            {
                ScaleTransform t = new ScaleTransform();
                t.ScaleX = 1 / m.M11;
                t.ScaleY = 1 / m.M22;
                Control.RenderTransform = t;
                Control.Margin = new System.Windows.Thickness(Control.Margin.Left / m.M11, Control.Margin.Top / m.M22, Control.Margin.Right / m.M11, Control.Margin.Bottom / m.M22);
            }

        }
        /// <summary>
        /// 0.8333… is 1/1.2, the same shrink ScaleWindow applies, here set as a render transform on
        /// the grid.
        /// </summary>
        internal static void ScaleGrid(System.Windows.Controls.Grid Control, double size)
        {
            System.Windows.Forms.Screen MyScreen = System.Windows.Forms.Screen.PrimaryScreen;
            System.Drawing.Rectangle rect = MyScreen.Bounds;
            if (rect.Width <= size)
            {
                ScaleTransform t = new ScaleTransform();
                t.ScaleX = 0.8333333333333334;
                t.ScaleY = 0.8333333333333334;
                Control.RenderTransform = t;
            }
        }
        /// <summary>
        /// Same inverse scaling as ScaleCombobox, applied to an Image.
        /// </summary>
        internal static void ScaleImage(System.Windows.Controls.Image Image)
        {
            Matrix m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
            if (m.M11 != 1 || m.M22 != 1)
            {
                ScaleTransform t = new ScaleTransform();
                t.ScaleX = 1 / m.M11;
                t.ScaleY = 1 / m.M22;
                Image.RenderTransform = t;
                Image.Margin = new System.Windows.Thickness(Image.Margin.Left / m.M11, Image.Margin.Top / m.M22, Image.Margin.Right / m.M11, Image.Margin.Bottom / m.M22);
            }
        }

        /// <summary>
        /// A WinForms item has no render transform, so its font and size are divided by the
        /// horizontal factor and truncated. For example, a 9-point font at 1.25 becomes 7. The new
        /// Font keeps only the name, so the style becomes regular.
        /// </summary>
        internal static void ScaleFormContextMenuStrip(System.Windows.Forms.ToolStripItem Control)
        {
            Matrix m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
            if (m.M11 != 1 || m.M22 != 1)
            {
                int size = (int)(Control.Font.Size / m.M11);
                Control.Font = new System.Drawing.Font(Control.Font.Name, size);
                int wid = (int)(Control.Width / m.M11);
                int hig = (int)(Control.Height / m.M11);
                Control.Size = new System.Drawing.Size(wid, hig);
            }
        }
        /// <summary>
        /// At scaling other than 1, attaches a tooltip showing the TextBlock's text, with its font
        /// size divided by M11; at 100% no tooltip is set.
        /// </summary>
        internal static void ToolTipScale(System.Windows.Controls.TextBlock Control, string Data)
        {
            Matrix m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
            if (m.M11 != 1 || m.M22 != 1)
            {
                System.Windows.Controls.ToolTip tip = new System.Windows.Controls.ToolTip();
                tip.FontSize = Control.FontSize / m.M11;
                tip.Content = Control.Text;
                Control.ToolTip = tip;
            }
        }
        /// <summary>
        /// The tooltip text is Header.ToString(), so a header that is not a string shows its type's
        /// string form.
        /// </summary>
        internal static void ToolTipScale(System.Windows.Controls.MenuItem Control, string Data)
        {
            Matrix m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
            if (m.M11 != 1 || m.M22 != 1)
            {
                System.Windows.Controls.ToolTip tip = new System.Windows.Controls.ToolTip();
                tip.FontSize = Control.FontSize / m.M11;
                tip.Content = Control.Header.ToString();
                Control.ToolTip = tip;
            }
        }
        /// <summary>
        /// Reuses the item's Content object itself as the tooltip content.
        /// </summary>
        internal static void ToolTipScale(System.Windows.Controls.ListBoxItem Control, string Data)
        {
            Matrix m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
            if (m.M11 != 1 || m.M22 != 1)
            {
                System.Windows.Controls.ToolTip tip = new System.Windows.Controls.ToolTip();
                tip.FontSize = Control.FontSize / m.M11;
                tip.Content = Control.Content;
                Control.ToolTip = tip;
            }
        }
    }

}
