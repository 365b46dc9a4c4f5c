using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BraviRo
{
    /// <summary>
    /// What MainWindow.xaml would give: the handlers, the names and the place in the window of the
    /// controls that MainWindow.2.xaml.cs creates.
    /// </summary>
    public partial class MainWindow : Window, IComponentConnector
    {
        public void InitializeComponent()
        {
            InitializeLayout();

            // The code tells controls apart by Name, which is the name of the field holding each.
            foreach (FieldInfo field in typeof(MainWindow).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                FrameworkElement element = field.GetValue(this) as FrameworkElement;
                if (element != null)
                    element.Name = field.Name;
            }

            // Window_MouseLeftButtonDown drags the window by its top 100 pixels and needs Width.
            Width = 1000;
            Height = 640;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.CanMinimize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            BorderBrush = Brushes.Gray;
            BorderThickness = new Thickness(1);
            // A drop anywhere in the window reaches Drag_Drop, which clears a mouse button dragged
            // off its place. AllowDrop is inherited, so the mouse buttons take drops too.
            AllowDrop = true;

            CLOSE.Content = "X";
            MIN.Content = "_";
            LOGO.Content = "Web";
            DockPanel.SetDock(CLOSE, Dock.Right);
            DockPanel.SetDock(MIN, Dock.Right);
            DockPanel.SetDock(LOGO, Dock.Left);
            DockPanel titleBar = Put(new DockPanel(), CLOSE, MIN, LOGO, APP_TITLE);

            PROFILE1.Content = "1";
            PROFILE2.Content = "2";
            PROFILE3.Content = "3";
            IMG_PROFILE.Width = 32;
            IMG_PROFILE.Height = 32;
            PROFILELIST.Width = 200;
            Put(ProfilesBar, Row(MBTN_PM, PROFILE1, PROFILE2, PROFILE3, IMG_PROFILE, CUR_PROFILE, Skinned(PROFILELIST, "Profile")));

            // StartWindow_Loaded shows the page whose button is checked.
            MBTN_DPI.IsChecked = true;
            LayoutPagePerformance();
            LayoutPageKeyAssignment();
            LayoutPageLighting();
            Put(MainPages, PagePerformance, PageKeyAssignment, PageLighting);

            // Shown over the whole window while it is locked or a dialog is open.
            IMG_MASK.Source = new DrawingImage(new GeometryDrawing(Brushes.Black, null, new RectangleGeometry(new Rect(0, 0, 1, 1))));
            IMG_MASK.Stretch = Stretch.Fill;
            IMG_MASK.Opacity = MainPage.Define.Opacity;
            IMG_MASK.Visibility = Visibility.Hidden;

            StackPanel pageButtons = Row(MBTN_DPI, MBTN_KEY, MBTN_LED);
            Content = Put(UIX_MAIN, Put(new StackPanel(), titleBar, ProfilesBar, pageButtons, MainPages), IMG_MASK);
        }

        /// <summary>
        /// MainWindow loads no XAML, so no connection ids exist.
        /// </summary>
        void IComponentConnector.Connect(int connectionId, object target)
        {
        }

        private void LayoutPagePerformance()
        {
            DPI1.Content = "DPI 1";
            DPI2.Content = "DPI 2";
            DPI3.Content = "DPI 3";
            DPI4.Content = "DPI 4";
            // Levels are kept in steps of 50 CPI, from 100 to 16000 (DpiEdit_TextChanged).
            foreach (Slider slider in DpiSliders)
            {
                slider.Minimum = 2;
                slider.Maximum = 320;
                slider.IsSnapToTickEnabled = true;
                slider.Width = 120;
            }
            foreach (TextBox edit in DpiEdits)
                edit.Width = 50;

            Put(DPISETTINGS, Row(DPTL1, DPI1, DPTL2, DPI2, DPTL3, DPI3, DPTL4, DPI4));
            Put(DPI_DEP, Table(3,
                DPI1_SLIDER, DPI1_XY_X, DPI1_XY_Y,
                DPI2_SLIDER, DPI2_XY_X, DPI2_XY_Y,
                DPI3_SLIDER, DPI3_XY_X, DPI3_XY_Y,
                DPI4_SLIDER, DPI4_XY_X, DPI4_XY_Y));
            Put(DPI_IDP, Table(4,
                DPI1_SLIDERX, DPI1_X, DPI1_SLIDERY, DPI1_Y,
                DPI2_SLIDERX, DPI2_X, DPI2_SLIDERY, DPI2_Y,
                DPI3_SLIDERX, DPI3_X, DPI3_SLIDERY, DPI3_Y,
                DPI4_SLIDERX, DPI4_X, DPI4_SLIDERY, DPI4_Y));
            // Of each pair laid over each other, ShowPage_DPI and the IDP handlers show one.
            Put(DPI, Column(NAME_PERFORMANCE, DPISETTINGS, Put(new Grid(), DPI_DEP, DPI_IDP), IDP));

            Put(SNIPER_DPI, Row(SNIPER_SLIDERXY, SNIPER_XY_X, SNIPER_XY_Y));
            Put(SNIPER_XYDPI, Row(SNIPER_SLIDERX, SNIPER_X, SNIPER_SLIDERY, SNIPER_Y));
            Put(SNIPER, Column(NAME_SNIPER, Put(new Grid(), SNIPER_DPI, SNIPER_XYDPI), SNIPER_IDP));

            RPS_125.Content = "125";
            RPS_250.Content = "250";
            RPS_500.Content = "500";
            RPS_1000.Content = "1000";
            RPS_2000.Content = "2000";

            // UITranslatedByLanguage moves ANGLE_OFF and HIGH by Margin, so these two groups place
            // their options by Margin under the heading.
            Grid angle = Put(new Grid(), At(NAME_ANGLE, 0, 0), At(ANGLE_ON, 5, 35), At(ANGLE_OFF, 123, 35));
            Grid dof = Put(new Grid(), At(NAME_DOF, 0, 0), At(LOW, 5, 35), At(MIDDLE, 50, 35), At(HIGH, 110, 35));

            PBTN_DF.Content = "Default";
            CLOSE_CALIBRATION.Content = "Remove";
            PadLIST.Width = 175;
            PadLIST.Height = 25;

            CN.Content = "CN";
            DE.Content = "DE";
            EN.Content = "EN";
            ES.Content = "ES";
            JA.Content = "JA";
            KO.Content = "KO";
            PT.Content = "PT";
            RU.Content = "RU";
            TW.Content = "TW";

            Put(PagePerformance, Table(2,
                Column(DPI, SNIPER),
                Column(
                    NAME_POLLING, Row(RPS_125, RPS_250, RPS_500, RPS_1000, RPS_2000),
                    angle,
                    dof,
                    NAME_CLIBRATION, Row(Skinned(PadLIST, "MousePad"), PBTN_DF, PBTN_CUSTOM, CLOSE_CALIBRATION),
                    Row(CN, DE, EN, ES, JA, KO, PT, RU, TW),
                    Reset)));
        }

        private void LayoutPageKeyAssignment()
        {
            foreach (RadioButton button in new[] { BTNFL, BTNFR, BTNFW, BTNFU, BTNFD, BTNFDPI, BTNX1, BTNX2, BTNB7, BTNB8 })
            {
                button.Width = 34;
                button.Height = 33;
            }
            // The label beside each mouse button shows its function (getDeviceButtonLabel).
            Grid mouseButtons = Table(2,
                BTNFL, BTNFL_NAME,
                BTNFR, BTNFR_NAME,
                BTNFW, BTNFW_NAME,
                BTNFU, BTNFU_NAME,
                BTNFD, BTNFD_NAME,
                BTNFDPI, BTNFDPI_NAME,
                BTNX1, BTNX1_NAME,
                BTNX2, BTNX2_NAME,
                BTNB7, BTNB7_NAME,
                BTNB8, BTNB8_NAME);

            Put(SubPageBasic, Table(2,
                BSBTNL, LBTNFUNC,
                BSBTNR, RBTNFUNC,
                BSDBCLK, LFUNC_DCLK,
                BSBTNM, LFUNC_MBTN,
                BSBTNU, LFUNC_SCROLLUP,
                BSBTND, LFUNC_SCROLLDOWN,
                BSBTN4, LFUNC_BTN4,
                BSBTN5, LFUNC_BTN5));

            BSBTNDPI1.Content = "DPI 1";
            BSBTNDPI2.Content = "DPI 2";
            BSBTNDPI3.Content = "DPI 3";
            BSBTNDPI4.Content = "DPI 4";
            Put(SubPageAssignDPI, Table(2,
                BSBTNDPI1, null,
                BSBTNDPI2, null,
                BSBTNDPI3, null,
                BSBTNDPI4, null,
                BSBTNDPIU, LDPIUP,
                BSDBTNPID, LDPIDOWN,
                BSDBTNPICYCLE, LFUNC_DPICYCLE));
            Put(SubPageAssignMode, Table(2,
                BSBTNMODE1, IMODE1,
                BSBTNMODE2, IMODE2,
                BSBTNMODE3, IMODE3));
            // ListingAppLauchers and ListingShortcuts keep the first entry of their list and add
            // the stored ones after it.
            APPLIST.Width = 480;
            Put(SubPageAssignLaunch, Put(APPLIST, BSBTnQLAUNCH));
            Put(SubPageAssignMedia, Table(2,
                BSBTNPLAY, MULTIMEDIA_PLY,
                BSBTNSTOP, FUNC_STOP,
                BSBTNPREV, LFUNC_PREV,
                BSBTNNEXT, LFUNC_NEXT,
                BSBTNVOLI, LFUNC_VOLU,
                BSDBTNVOLD, LFUNC_VOLD,
                BSDBTNMUTE, LFUNC_MUTE));
            Put(SubPageAssignModeControl, Table(2,
                BSBTNMM1, MODE1,
                BSBTNMM2, MODE2,
                BSBTNMM3, MODE3,
                BSBTNMMU, LFUNC_MODEU,
                BSBTNMMD, LFUNC_MODED,
                BSDBTNMMC, LFUNC_MODEC));
            SHORTCUTLIST.Width = 480;
            Put(SubPageAssignShortcut, Put(SHORTCUTLIST, BSBTnShortcut));
            Put(SubPageAssignSniper, Table(2, BSBTnSniper, SNIPERDPI));
            SUBPAGELIST.Width = 200;
            // ShowSubPage_Advance shows the group picked in SUBPAGELIST.
            Put(SubPageAdvance, Column(
                Skinned(SUBPAGELIST, "SubPage"),
                Put(new Grid(),
                    SubPageAssignShortcut, SubPageAssignDPI, SubPageAssignSniper, SubPageAssignModeControl,
                    SubPageAssignMode, SubPageAssignLaunch, SubPageAssignMedia)));

            MACROGRPLIST.Width = 200;
            MACROLIST.Width = 480;
            Put(SubPageMacro, Column(
                Row(MCBTN_NEWG, MCBTN_NEWM, MCBTN_EDIT, MCBTN_DELETE, MCBTN_IMPORT, MCBTN_EXPORT, MCBTN_COPY),
                Row(CUR_MACROG, Skinned(MACROGRPLIST, "Macro")),
                MACROLIST));

            // ShowPage_KEY shows the sub-page whose button is checked.
            KBTN_BS.IsChecked = true;
            Put(PageKeyAssignment, Table(2,
                mouseButtons,
                Column(
                    Row(KBTN_BS, KBTN_AD, KBTN_MC),
                    Put(new Grid(), SubPageBasic, SubPageAdvance, SubPageMacro),
                    TIP, TIP1, TIP2)));
        }

        private void LayoutPageLighting()
        {
            LBTN_DPI1.Content = "DPI 1";
            LBTN_DPI2.Content = "DPI 2";
            LBTN_DPI3.Content = "DPI 3";
            LBTN_DPI4.Content = "DPI 4";
            LED1_DEL.Content = "Delete";
            LED1_RST.Content = "Reset";
            LED2_DEL.Content = "Delete";
            LED2_RST.Content = "Reset";

            Slider[] ledSliders =
            {
                SPEED_SLIDER, BRIGHT_SLIDER, LED1R_SLIDER, LED1G_SLIDER, LED1B_SLIDER,
                SPEED2_SLIDER, BRIGHT2_SLIDER, LED2R_SLIDER, LED2G_SLIDER, LED2B_SLIDER
            };
            foreach (Slider slider in ledSliders)
            {
                slider.Minimum = 0;
                slider.Maximum = 255;
                slider.Width = 150;
            }
            foreach (TextBox edit in new[] { LED1R, LED1G, LED1B, LED2R, LED2G, LED2B })
                edit.Width = 40;
            foreach (System.Windows.Shapes.Rectangle display in new[] { LED1_DISPLAY, LED2_DISPLAY })
            {
                display.Width = 40;
                display.Height = 40;
                display.Stroke = Brushes.Gray;
            }

            // A pick reads the panel picture at the mouse position in the bar, so the bar has the
            // picture's size. The picker marks the spot; it takes no mouse input of its own.
            ImageBrush panel = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Resources/PageLed/ColorPickPanel.png")));
            foreach (Label bar in new[] { LED1_PICKBAR, LED2_PICKBAR })
            {
                bar.Background = panel;
                bar.Width = 294;
                bar.Height = 20;
            }
            foreach (System.Windows.Shapes.Ellipse picker in new[] { LED1_PICKER, LED2_PICKER })
            {
                picker.Width = 10;
                picker.Height = 10;
                picker.Stroke = Brushes.Black;
                picker.StrokeThickness = 2;
                picker.IsHitTestVisible = false;
                picker.Visibility = Visibility.Hidden;
            }

            RadioButton[] presets =
            {
                LED1C1, LED1C2, LED1C3, LED1C4, LED1C5, LED1C6, LED1C7, LED1C8, LED1C9, LED1C10,
                LED2C1, LED2C2, LED2C3, LED2C4, LED2C5, LED2C6, LED2C7, LED2C8, LED2C9, LED2C10
            };
            foreach (RadioButton preset in presets)
                preset.SetResourceReference(StyleProperty, "GBTN_COLOR");

            LED1COLOR_SEQ.Width = 300;
            LED2COLOR_SEQ.Width = 300;
            Put(LED1_BASIC, Row(LED1C1, LED1C2, LED1C3, LED1C4, LED1C5, LED1C6, LED1C7, LED1C8, LED1C9, LED1C10));
            Put(LED1_SEQ, Column(LED1COLOR_SEQ, Row(LED1_DEL, LED1_RST)));
            Put(LED2_BASIC, Row(LED2C1, LED2C2, LED2C3, LED2C4, LED2C5, LED2C6, LED2C7, LED2C8, LED2C9, LED2C10));
            Put(LED2_SEQ, Column(LED2COLOR_SEQ, Row(LED2_DEL, LED2_RST)));

            // The ShowSubPage_Led* methods show either the preset colours or the colour sequence.
            Put(FRONT_LED, Column(
                Row(LBTN_DPI1, LBTN_DPI2, LBTN_DPI3, LBTN_DPI4),
                Row(LED1_ON, LED1_OFF, LED1_BREATH, LED1_SWIFT, LED1_Flow),
                Table(2, NAME_SPEED1, SPEED_SLIDER, NAME_BRIGHT1, BRIGHT_SLIDER),
                Put(new Grid(), At(LED1_PICKBAR, 0, 0), At(LED1_PICKER, 0, 0)),
                Row(LED1_DISPLAY, Table(2, LED1R_SLIDER, LED1R, LED1G_SLIDER, LED1G, LED1B_SLIDER, LED1B)),
                Put(new Grid(), LED1_BASIC, LED1_SEQ)));
            Put(LOGO_LED, Column(
                Row(LED2_ON, LED2_OFF, LED2_BREATH, LED2_SWIFT, LED2_Flow),
                Table(2, NAME_SPEED2, SPEED2_SLIDER, NAME_BRIGHT2, BRIGHT2_SLIDER),
                Put(new Grid(), At(LED2_PICKBAR, 0, 0), At(LED2_PICKER, 0, 0)),
                Row(LED2_DISPLAY, Table(2, LED2R_SLIDER, LED2R, LED2G_SLIDER, LED2G, LED2B_SLIDER, LED2B)),
                Put(new Grid(), LED2_BASIC, LED2_SEQ)));
            Put(PageLighting, Table(2, FRONT_LED, LOGO_LED));
        }

        /// <summary>
        /// Adds the items to panel. In a Grid with no rows or columns they lie over each other.
        /// </summary>
        private static T Put<T>(T panel, params UIElement[] items) where T : Panel
        {
            foreach (UIElement item in items)
                panel.Children.Add(item);
            return panel;
        }

        /// <summary>
        /// The items side by side. Radio buttons among them form one group.
        /// </summary>
        private static StackPanel Row(params UIElement[] items)
        {
            foreach (FrameworkElement item in items)
            {
                item.Margin = new Thickness(2);
                item.VerticalAlignment = VerticalAlignment.Center;
            }
            return Put(new StackPanel { Orientation = Orientation.Horizontal }, items);
        }

        /// <summary>
        /// The items one under the other.
        /// </summary>
        private static StackPanel Column(params UIElement[] items)
        {
            foreach (FrameworkElement item in items)
                item.HorizontalAlignment = HorizontalAlignment.Left;
            return Put(new StackPanel(), items);
        }

        /// <summary>
        /// The items row by row, columns to a row; a null item leaves its cell empty.
        /// </summary>
        private static Grid Table(int columns, params UIElement[] items)
        {
            Grid table = new Grid();
            for (int column = 0; column < columns; column++)
                table.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            for (int i = 0; i < items.Length; i++)
            {
                if (i % columns == 0)
                    table.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                FrameworkElement item = items[i] as FrameworkElement;
                if (item == null)
                    continue;
                item.Margin = new Thickness(2);
                Grid.SetRow(item, i / columns);
                Grid.SetColumn(item, i % columns);
                table.Children.Add(item);
            }
            return table;
        }

        /// <summary>
        /// Places element at left, top of its Grid cell, for code that moves it by Margin.
        /// </summary>
        private static T At<T>(T element, double left, double top) where T : FrameworkElement
        {
            element.HorizontalAlignment = HorizontalAlignment.Left;
            element.VerticalAlignment = VerticalAlignment.Top;
            element.Margin = new Thickness(left, top, 0, 0);
            return element;
        }

        /// <summary>
        /// Frames list in the skin that IsMoreThanOneItem and IsMoreThanOnePad put under
        /// name + "Sel_N", and under name + "Sel_O" while the mouse is over it.
        /// </summary>
        private static Border Skinned(ComboBox list, string name)
        {
            Style skin = new Style(typeof(Border));
            skin.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension(name + "Sel_N")));
            Trigger over = new Trigger { Property = UIElement.IsMouseOverProperty, Value = true };
            over.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension(name + "Sel_O")));
            skin.Triggers.Add(over);
            return new Border { Style = skin, Padding = new Thickness(3), Child = list };
        }
    }
}
