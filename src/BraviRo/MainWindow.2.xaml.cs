/*
 * Declares the main window's controls as fields built in code and attaches their events to
 * handlers of the same partial class. InitializeLayout hooks the window's lifecycle, mouse and
 * drop events first. It then wires the title-bar and profile buttons, the DPI, calibration and
 * key-assignment controls, the macro buttons, and the two LED groups. The DpiSliders and DpiEdits
 * properties gather the repeated DPI controls so that one loop gives each of them the same
 * handlers. Every control is created by its field initializer, so all of them exist before
 * InitializeLayout runs, and that method only adds handlers: it sets no content, layout or parent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;


namespace BraviRo
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Each field initializer runs when the window object is created, before any constructor
        /// body, so handlers can be attached straight away. Internal access lets other code in the
        /// same assembly reach these controls directly.
        /// </summary>
        internal Grid UIX_MAIN = new Grid();
        internal Button CLOSE = new Button();
        internal Button MIN = new Button();
        internal Label APP_TITLE = new Label();
        internal Button LOGO = new Button();
        internal Grid MainPages = new Grid();
        /// <summary>
        /// MBTN_PM is wired to Clicked_ShowPM. PROFILE1 to PROFILE3 each get their own switch
        /// handler rather than a shared one, so a fourth profile button would need a new handler as
        /// well as a new field.
        /// </summary>
        internal Button MBTN_PM = new Button();
        internal Grid ProfilesBar = new Grid();
        internal RadioButton PROFILE1 = new RadioButton();
        internal RadioButton PROFILE2 = new RadioButton();
        internal RadioButton PROFILE3 = new RadioButton();
        internal Image IMG_PROFILE = new Image();
        internal Label CUR_PROFILE = new Label();
        internal ComboBox PROFILELIST = new ComboBox();
        internal RadioButton MBTN_DPI = new RadioButton();
        internal RadioButton MBTN_KEY = new RadioButton();
        internal RadioButton MBTN_LED = new RadioButton();

        /// <summary>
        /// DPI1 to DPI4 all share SetTo_DPI, so that handler can only tell them apart through its
        /// sender argument.
        /// </summary>
        internal Grid PagePerformance = new Grid();
        internal Grid DPI = new Grid();
        internal Label NAME_PERFORMANCE = new Label();
        internal Grid DPISETTINGS = new Grid();
        internal RadioButton DPI1 = new RadioButton();
        internal CheckBox DPTL1 = new CheckBox();
        internal RadioButton DPI2 = new RadioButton();
        internal CheckBox DPTL2 = new CheckBox();
        internal RadioButton DPI3 = new RadioButton();
        internal CheckBox DPTL3 = new CheckBox();
        internal RadioButton DPI4 = new RadioButton();
        internal CheckBox DPTL4 = new CheckBox();

        /// <summary>
        /// Each of the four levels here pairs one slider with two text boxes, an X and a Y. All
        /// twelve controls are wired through DpiSliders and DpiEdits rather than one by one.
        /// </summary>
        internal Grid DPI_DEP = new Grid();
        internal Slider DPI1_SLIDER = new Slider();
        internal TextBox DPI1_XY_X = new TextBox();
        internal TextBox DPI1_XY_Y = new TextBox();
        internal Slider DPI2_SLIDER = new Slider();
        internal TextBox DPI2_XY_X = new TextBox();
        internal TextBox DPI2_XY_Y = new TextBox();
        internal Slider DPI3_SLIDER = new Slider();
        internal TextBox DPI3_XY_X = new TextBox();
        internal TextBox DPI3_XY_Y = new TextBox();
        internal Slider DPI4_SLIDER = new Slider();
        internal TextBox DPI4_XY_X = new TextBox();
        internal TextBox DPI4_XY_Y = new TextBox();

        /// <summary>
        /// Here each level has separate X and Y sliders, each with its own box, which makes eight
        /// sliders and eight boxes. They are wired through the same two arrays.
        /// </summary>
        internal Grid DPI_IDP = new Grid();
        internal Slider DPI1_SLIDERX = new Slider();
        internal TextBox DPI1_X = new TextBox();
        internal Slider DPI1_SLIDERY = new Slider();
        internal TextBox DPI1_Y = new TextBox();
        internal Slider DPI2_SLIDERX = new Slider();
        internal TextBox DPI2_X = new TextBox();
        internal Slider DPI2_SLIDERY = new Slider();
        internal TextBox DPI2_Y = new TextBox();
        internal Slider DPI3_SLIDERX = new Slider();
        internal TextBox DPI3_X = new TextBox();
        internal Slider DPI3_SLIDERY = new Slider();
        internal TextBox DPI3_Y = new TextBox();
        internal Slider DPI4_SLIDERX = new Slider();
        internal TextBox DPI4_X = new TextBox();
        internal Slider DPI4_SLIDERY = new Slider();
        internal TextBox DPI4_Y = new TextBox();

        /// <summary>
        /// SNIPER_DPI repeats the shape of one slider with two boxes, and SNIPER_XYDPI repeats the
        /// shape of separate X and Y sliders. Their three sliders and four boxes come last in
        /// DpiSliders and DpiEdits.
        /// </summary>
        internal CheckBox IDP = new CheckBox();
        internal Grid SNIPER = new Grid();
        internal Label NAME_SNIPER = new Label();
        internal Grid SNIPER_DPI = new Grid();
        internal Slider SNIPER_SLIDERXY = new Slider();
        internal TextBox SNIPER_XY_X = new TextBox();
        internal TextBox SNIPER_XY_Y = new TextBox();
        internal Grid SNIPER_XYDPI = new Grid();
        internal Slider SNIPER_SLIDERX = new Slider();
        internal TextBox SNIPER_X = new TextBox();
        internal Slider SNIPER_SLIDERY = new Slider();
        internal TextBox SNIPER_Y = new TextBox();
        internal CheckBox SNIPER_IDP = new CheckBox();

        internal Label NAME_POLLING = new Label();
        internal RadioButton RPS_125 = new RadioButton();
        internal RadioButton RPS_250 = new RadioButton();
        internal RadioButton RPS_500 = new RadioButton();
        internal RadioButton RPS_1000 = new RadioButton();
        internal RadioButton RPS_2000 = new RadioButton();

        internal Label NAME_ANGLE = new Label();
        internal RadioButton ANGLE_ON = new RadioButton();
        internal RadioButton ANGLE_OFF = new RadioButton();

        internal Label NAME_DOF = new Label();
        internal RadioButton LOW = new RadioButton();
        internal RadioButton MIDDLE = new RadioButton();
        internal RadioButton HIGH = new RadioButton();

        internal Label NAME_CLIBRATION = new Label();
        internal Button PBTN_DF = new Button();
        internal Button PBTN_CUSTOM = new Button();
        internal ComboBox PadLIST = new ComboBox();
        internal Button CLOSE_CALIBRATION = new Button();

        internal RadioButton CN = new RadioButton();
        internal RadioButton DE = new RadioButton();
        internal RadioButton EN = new RadioButton();
        internal RadioButton ES = new RadioButton();
        internal RadioButton JA = new RadioButton();
        internal RadioButton KO = new RadioButton();
        internal RadioButton PT = new RadioButton();
        internal RadioButton RU = new RadioButton();
        internal RadioButton TW = new RadioButton();
        internal Button Reset = new Button();
        internal Grid PageKeyAssignment = new Grid();

        /// <summary>
        /// Mouse-button slots, each RadioButton paired with a label. All ten slots, including BTNB7
        /// and BTNB8 declared further down, are both drag sources and drop targets in
        /// InitializeLayout.
        /// </summary>
        internal RadioButton BTNFR = new RadioButton();
        internal Label BTNFR_NAME = new Label();
        internal RadioButton BTNFU = new RadioButton();
        internal Label BTNFU_NAME = new Label();
        internal RadioButton BTNFW = new RadioButton();
        internal Label BTNFW_NAME = new Label();
        internal RadioButton BTNFD = new RadioButton();
        internal Label BTNFD_NAME = new Label();
        internal RadioButton BTNFDPI = new RadioButton();
        internal Label BTNFDPI_NAME = new Label();
        internal RadioButton BTNFL = new RadioButton();
        internal Label BTNFL_NAME = new Label();
        internal RadioButton BTNX2 = new RadioButton();
        internal Label BTNX2_NAME = new Label();
        internal RadioButton BTNX1 = new RadioButton();
        internal Label BTNX1_NAME = new Label();

        /// <summary>
        /// Function choices grouped by sub page. Every RadioButton here is in the functions array
        /// of InitializeLayout, which makes it a drag source without a Drop handler of its own.
        /// </summary>
        internal Grid SubPageBasic = new Grid();
        internal RadioButton BSBTNL = new RadioButton();
        internal Label LBTNFUNC = new Label();
        internal RadioButton BSBTNR = new RadioButton();
        internal Label RBTNFUNC = new Label();
        internal RadioButton BSDBCLK = new RadioButton();
        internal Label LFUNC_DCLK = new Label();
        internal RadioButton BSBTNM = new RadioButton();
        internal Label LFUNC_MBTN = new Label();
        internal RadioButton BSBTNU = new RadioButton();
        internal Label LFUNC_SCROLLUP = new Label();
        internal RadioButton BSBTND = new RadioButton();
        internal Label LFUNC_SCROLLDOWN = new Label();
        internal RadioButton BSBTN4 = new RadioButton();
        internal Label LFUNC_BTN4 = new Label();
        internal RadioButton BSBTN5 = new RadioButton();
        internal Label LFUNC_BTN5 = new Label();

        internal Grid SubPageAdvance = new Grid();
        internal ComboBox SUBPAGELIST = new ComboBox();
        internal Grid SubPageAssignDPI = new Grid();
        internal RadioButton BSBTNDPI1 = new RadioButton();
        internal RadioButton BSBTNDPI2 = new RadioButton();
        internal RadioButton BSBTNDPI3 = new RadioButton();
        internal RadioButton BSBTNDPI4 = new RadioButton();
        internal RadioButton BSBTNDPIU = new RadioButton();
        internal Label LDPIUP = new Label();
        internal RadioButton BSDBTNPID = new RadioButton();
        internal Label LDPIDOWN = new Label();
        internal RadioButton BSDBTNPICYCLE = new RadioButton();
        internal Label LFUNC_DPICYCLE = new Label();
        internal Grid SubPageAssignMode = new Grid();
        internal RadioButton BSBTNMODE1 = new RadioButton();
        internal Label IMODE1 = new Label();
        internal RadioButton BSBTNMODE2 = new RadioButton();
        internal Label IMODE2 = new Label();
        internal RadioButton BSBTNMODE3 = new RadioButton();
        internal Label IMODE3 = new Label();

        internal Grid SubPageAssignLaunch = new Grid();
        internal WrapPanel APPLIST = new WrapPanel();
        internal RadioButton BSBTnQLAUNCH = new RadioButton();
        internal Grid SubPageAssignMedia = new Grid();
        internal RadioButton BSBTNPLAY = new RadioButton();
        internal Label MULTIMEDIA_PLY = new Label();
        internal RadioButton BSBTNSTOP = new RadioButton();
        internal Label FUNC_STOP = new Label();
        internal RadioButton BSBTNPREV = new RadioButton();
        internal Label LFUNC_PREV = new Label();
        internal RadioButton BSBTNNEXT = new RadioButton();
        internal Label LFUNC_NEXT = new Label();
        internal RadioButton BSBTNVOLI = new RadioButton();
        internal Label LFUNC_VOLU = new Label();
        internal RadioButton BSDBTNVOLD = new RadioButton();
        internal Label LFUNC_VOLD = new Label();
        internal RadioButton BSDBTNMUTE = new RadioButton();
        internal Label LFUNC_MUTE = new Label();
        internal Grid SubPageAssignModeControl = new Grid();
        internal RadioButton BSBTNMM1 = new RadioButton();
        internal Label MODE1 = new Label();
        internal RadioButton BSBTNMM2 = new RadioButton();
        internal Label MODE2 = new Label();
        internal RadioButton BSBTNMM3 = new RadioButton();
        internal Label MODE3 = new Label();
        internal RadioButton BSBTNMMU = new RadioButton();
        internal Label LFUNC_MODEU = new Label();
        internal RadioButton BSBTNMMD = new RadioButton();
        internal Label LFUNC_MODED = new Label();
        internal RadioButton BSDBTNMMC = new RadioButton();
        internal Label LFUNC_MODEC = new Label();
        internal Grid SubPageAssignShortcut = new Grid();
        internal WrapPanel SHORTCUTLIST = new WrapPanel();
        internal RadioButton BSBTnShortcut = new RadioButton();
        internal Grid SubPageAssignSniper = new Grid();
        internal RadioButton BSBTnSniper = new RadioButton();
        internal Label SNIPERDPI = new Label();

        /// <summary>
        /// The seven macro buttons each have their own Click handler, and MACROGRPLIST raises
        /// MacroGroup_Selected. MACROLIST is a WrapPanel, so the entries put into it flow left to
        /// right and wrap onto new rows.
        /// </summary>
        internal Grid SubPageMacro = new Grid();
        internal Button MCBTN_NEWG = new Button();
        internal Button MCBTN_NEWM = new Button();
        internal Button MCBTN_EDIT = new Button();
        internal Button MCBTN_DELETE = new Button();
        internal Button MCBTN_IMPORT = new Button();
        internal Button MCBTN_EXPORT = new Button();
        internal Button MCBTN_COPY = new Button();
        internal Label CUR_MACROG = new Label();
        internal ComboBox MACROGRPLIST = new ComboBox();
        internal WrapPanel MACROLIST = new WrapPanel();

        internal Label TIP = new Label();
        internal Label TIP1 = new Label();
        internal Label TIP2 = new Label();

        internal RadioButton KBTN_BS = new RadioButton();
        internal RadioButton KBTN_AD = new RadioButton();
        internal RadioButton KBTN_MC = new RadioButton();

        internal RadioButton BTNB7 = new RadioButton();
        internal Label BTNB7_NAME = new Label();
        internal RadioButton BTNB8 = new RadioButton();
        internal Label BTNB8_NAME = new Label();

        /// <summary>
        /// Front LED group. Its speed, brightness and R, G and B sliders report through
        /// ValueChanged, which WPF raises on every change, including each step of a drag and values
        /// assigned from code.
        /// </summary>
        internal Grid PageLighting = new Grid();
        internal Grid FRONT_LED = new Grid();
        internal RadioButton LBTN_DPI1 = new RadioButton();
        internal RadioButton LBTN_DPI2 = new RadioButton();
        internal RadioButton LBTN_DPI3 = new RadioButton();
        internal RadioButton LBTN_DPI4 = new RadioButton();
        internal RadioButton LED1_ON = new RadioButton();
        internal RadioButton LED1_OFF = new RadioButton();
        internal RadioButton LED1_BREATH = new RadioButton();
        internal RadioButton LED1_SWIFT = new RadioButton();
        internal RadioButton LED1_Flow = new RadioButton();
        internal Label NAME_SPEED1 = new Label();
        internal Slider SPEED_SLIDER = new Slider();
        internal Label NAME_BRIGHT1 = new Label();
        internal Slider BRIGHT_SLIDER = new Slider();
        internal Label LED1_PICKBAR = new Label();
        internal Ellipse LED1_PICKER = new Ellipse();
        internal Rectangle LED1_DISPLAY = new Rectangle();
        internal Slider LED1R_SLIDER = new Slider();
        internal TextBox LED1R = new TextBox();
        internal Slider LED1G_SLIDER = new Slider();
        internal TextBox LED1G = new TextBox();
        internal Slider LED1B_SLIDER = new Slider();
        internal TextBox LED1B = new TextBox();
        internal Grid LED1_BASIC = new Grid();
        internal RadioButton LED1C1 = new RadioButton();
        internal RadioButton LED1C2 = new RadioButton();
        internal RadioButton LED1C3 = new RadioButton();
        internal RadioButton LED1C4 = new RadioButton();
        internal RadioButton LED1C5 = new RadioButton();
        internal RadioButton LED1C6 = new RadioButton();
        internal RadioButton LED1C7 = new RadioButton();
        internal RadioButton LED1C8 = new RadioButton();
        internal RadioButton LED1C9 = new RadioButton();
        internal RadioButton LED1C10 = new RadioButton();
        internal Grid LED1_SEQ = new Grid();
        internal WrapPanel LED1COLOR_SEQ = new WrapPanel();
        internal Button LED1_DEL = new Button();
        internal Button LED1_RST = new Button();

        /// <summary>
        /// The logo LED group mirrors the front group control for control but has its own LED2
        /// handlers, so any change to one group's wiring has to be repeated by hand for the other.
        /// </summary>
        internal Grid LOGO_LED = new Grid();
        internal RadioButton LED2_ON = new RadioButton();
        internal RadioButton LED2_OFF = new RadioButton();
        internal RadioButton LED2_BREATH = new RadioButton();
        internal RadioButton LED2_SWIFT = new RadioButton();
        internal RadioButton LED2_Flow = new RadioButton();
        internal Label NAME_SPEED2 = new Label();
        internal Slider SPEED2_SLIDER = new Slider();
        internal Label NAME_BRIGHT2 = new Label();
        internal Slider BRIGHT2_SLIDER = new Slider();
        internal Label LED2_PICKBAR = new Label();
        internal Ellipse LED2_PICKER = new Ellipse();
        internal Rectangle LED2_DISPLAY = new Rectangle();
        internal Slider LED2R_SLIDER = new Slider();
        internal TextBox LED2R = new TextBox();
        internal Slider LED2G_SLIDER = new Slider();
        internal TextBox LED2G = new TextBox();
        internal Slider LED2B_SLIDER = new Slider();
        internal TextBox LED2B = new TextBox();
        internal Grid LED2_BASIC = new Grid();
        internal RadioButton LED2C1 = new RadioButton();
        internal RadioButton LED2C2 = new RadioButton();
        internal RadioButton LED2C3 = new RadioButton();
        internal RadioButton LED2C4 = new RadioButton();
        internal RadioButton LED2C5 = new RadioButton();
        internal RadioButton LED2C6 = new RadioButton();
        internal RadioButton LED2C7 = new RadioButton();
        internal RadioButton LED2C8 = new RadioButton();
        internal RadioButton LED2C9 = new RadioButton();
        internal RadioButton LED2C10 = new RadioButton();
        internal Grid LED2_SEQ = new Grid();
        internal WrapPanel LED2COLOR_SEQ = new WrapPanel();
        internal Button LED2_DEL = new Button();
        internal Button LED2_RST = new Button();
        internal Image IMG_MASK = new Image();

        /// <summary>
        /// The fifteen DPI sliders and the twenty DPI boxes, laid out and wired alike.
        /// </summary>
        private Slider[] DpiSliders
        {
            get
            {
                // Builds a new array on every read, so it always holds the fields' current values.
                // The order is the four shared-axis sliders, then the X and Y sliders per level,
                // then the three sniper sliders.
                return new[]
                {
                    DPI1_SLIDER, DPI2_SLIDER, DPI3_SLIDER, DPI4_SLIDER,
                    DPI1_SLIDERX, DPI1_SLIDERY, DPI2_SLIDERX, DPI2_SLIDERY,
                    DPI3_SLIDERX, DPI3_SLIDERY, DPI4_SLIDERX, DPI4_SLIDERY,
                    SNIPER_SLIDERXY, SNIPER_SLIDERX, SNIPER_SLIDERY
                };
            }
        }
        private TextBox[] DpiEdits
        {
            get
            {
                // Twenty boxes, also rebuilt on each read: the shared-axis X and Y boxes per
                // level, then the separate-axis X and Y boxes per level, then the four sniper
                // boxes.
                return new[]
                {
                    DPI1_XY_X, DPI1_XY_Y, DPI2_XY_X, DPI2_XY_Y,
                    DPI3_XY_X, DPI3_XY_Y, DPI4_XY_X, DPI4_XY_Y,
                    DPI1_X, DPI1_Y, DPI2_X, DPI2_Y,
                    DPI3_X, DPI3_Y, DPI4_X, DPI4_Y,
                    SNIPER_XY_X, SNIPER_XY_Y, SNIPER_X, SNIPER_Y
                };
            }
        }

        /// <summary>
        /// Each += adds another subscription, so calling this twice would make every handler run
        /// twice per event. It has to run before the window loads, or the Loaded subscription
        /// misses the single Loaded event.
        /// </summary>
        private void InitializeLayout()
        {
            Loaded += StartWindow_Loaded;
            // Closing is raised before the window closes, and its handler receives
            // CancelEventArgs, so it can stop the close.
            Closing += StartWindow_Closing;
            MouseMove += Window_MouseMove;
            // Drop bubbles, so a drop on a mouse-button slot also reaches this window handler
            // unless the slot's handler marks it handled. WPF raises Drop only on elements whose
            // AllowDrop is set.
            Drop += Drag_Drop;
            // The window sees MouseLeftButtonDown only when no child has handled the press first;
            // a Button handles it, so a press on a Button never reaches this handler.
            MouseLeftButtonDown += Window_MouseLeftButtonDown;

            CLOSE.Click += Exit_Clicked;
            MIN.Click += Mini_Clicked;
            LOGO.Click += Web_Clicked;
            MBTN_PM.Click += Clicked_ShowPM;
            PROFILE1.Click += Mode1Switch_Clicked;
            PROFILE2.Click += Mode2Switch_Clicked;
            PROFILE3.Click += Mode3Switch_Clicked;

            // The handlers stay attached after this temporary array goes away, because each
            // subscription is stored on the control, not in the array.
            foreach (RadioButton level in new[] { DPI1, DPI2, DPI3, DPI4 })
                level.Click += SetTo_DPI;

            foreach (Slider slider in DpiSliders)
            {
                // Preview events tunnel down from the window, so they arrive before the slider's
                // thumb handles the press. A plain MouseDown would not reach a handler once the
                // thumb has marked it handled. The Hold and Release pair brackets a drag from
                // start to end.
                slider.PreviewMouseDown += SliderHold_Changed;
                slider.PreviewMouseUp += SliderRelease_Changed;
            }

            foreach (TextBox edit in DpiEdits)
                edit.TextChanged += DpiEdit_TextChanged;

            PBTN_DF.Click += Default_Clicked;
            PBTN_CUSTOM.Click += Cali_Clicked;
            // SelectionChanged also fires when code sets SelectedIndex or SelectedItem, so
            // MousePad_Selected runs on programmatic changes as well as user picks. The same holds
            // for SUBPAGELIST and MACROGRPLIST below.
            PadLIST.SelectionChanged += MousePad_Selected;
            CLOSE_CALIBRATION.Click += RemoveSurface_Clicked;
            Reset.Click += ResetAll_Clicked;

            // Ten slots; BTNB7 and BTNB8 come last even though their fields are declared apart
            // from the others.
            RadioButton[] mouseButtons =
            {
                BTNFR, BTNFU, BTNFW, BTNFD, BTNFDPI, BTNFL, BTNX2, BTNX1, BTNB7, BTNB8
            };
            foreach (RadioButton button in mouseButtons)
            {
                // The tunnelling preview press reaches the drag handler before the RadioButton
                // treats it as a click. During a drag, WPF raises GiveFeedback on the drag source
                // so that it can choose the cursor.
                button.PreviewMouseLeftButtonDown += Drag_MouseLeftButtonDown;
                button.GiveFeedback += Drag_GiveFeedback;
                button.Drop += Drag_Drop;
                // A double-click still passes through the RadioButton's normal click handling, so
                // the slot is checked as well as handled here.
                button.MouseDoubleClick += FuncSetting_DoubleClicked;
            }

            // Thirty-four function choices from every sub page. They receive only the drag-source
            // handlers, so a drop on one of them has no Drop handler of its own and can only
            // bubble up to the window's handler.
            RadioButton[] functions =
            {
                BSBTNL, BSBTNR, BSDBCLK, BSBTNM, BSBTNU, BSBTND, BSBTN4, BSBTN5,
                BSBTNDPI1, BSBTNDPI2, BSBTNDPI3, BSBTNDPI4, BSBTNDPIU, BSDBTNPID, BSDBTNPICYCLE,
                BSBTNMODE1, BSBTNMODE2, BSBTNMODE3,
                BSBTnQLAUNCH,
                BSBTNPLAY, BSBTNSTOP, BSBTNPREV, BSBTNNEXT, BSBTNVOLI, BSDBTNVOLD, BSDBTNMUTE,
                BSBTNMM1, BSBTNMM2, BSBTNMM3, BSBTNMMU, BSBTNMMD, BSDBTNMMC,
                BSBTnShortcut, BSBTnSniper
            };
            foreach (RadioButton function in functions)
            {
                function.PreviewMouseLeftButtonDown += Drag_MouseLeftButtonDown;
                function.GiveFeedback += Drag_GiveFeedback;
            }

            // Advanvced_Selected runs for programmatic selection changes as well as user picks, as
            // noted above for PadLIST.
            SUBPAGELIST.SelectionChanged += Advanvced_Selected;

            MCBTN_NEWG.Click += NewGroup_Clicked;
            MCBTN_NEWM.Click += NewMacro_Clicked;
            MCBTN_EDIT.Click += MacroEdit_Clicked;
            MCBTN_DELETE.Click += MacroDelete_Clicked;
            MCBTN_IMPORT.Click += MacroImport_Clicked;
            MCBTN_EXPORT.Click += MacroExport_Clicked;
            MCBTN_COPY.Click += MacroCopy_Clicked;
            MACROGRPLIST.SelectionChanged += MacroGroup_Selected;

            SPEED_SLIDER.ValueChanged += LED1Speed_Changed;
            BRIGHT_SLIDER.ValueChanged += LED1Bright_Changed;
            // Down, move and up on LED1_PICKBAR together form one pick gesture. MouseMove fires
            // whether or not a button is held, so the drag handler also sees moves outside a
            // press. The up event arrives only while the pointer is over the bar, unless the mouse
            // has been captured.
            LED1_PICKBAR.MouseMove += LED1PICK_MouseDrag;
            LED1_PICKBAR.MouseLeftButtonDown += LED1PICK_MouseLBDown;
            LED1_PICKBAR.MouseLeftButtonUp += LED1PICK_MouseLBUp;
            LED1R_SLIDER.ValueChanged += LED1R_ValueChanged;
            LED1G_SLIDER.ValueChanged += LED1G_ValueChanged;
            LED1B_SLIDER.ValueChanged += LED1B_ValueChanged;
            LED1_DEL.Click += RemoveColor1_Clicked;
            LED1_RST.Click += ResetColor1_Clicked;

            // The LED2 wiring matches the LED1 wiring line for line, with the LED2 handlers in
            // place of the LED1 ones.
            SPEED2_SLIDER.ValueChanged += LED2Speed_Changed;
            BRIGHT2_SLIDER.ValueChanged += LED2Bright_Changed;
            LED2_PICKBAR.MouseMove += LED2PICK_MouseDrag;
            LED2_PICKBAR.MouseLeftButtonDown += LED2PICK_MouseLBDown;
            LED2_PICKBAR.MouseLeftButtonUp += LED2PICK_MouseLBUp;
            LED2R_SLIDER.ValueChanged += LED2R_ValueChanged;
            LED2G_SLIDER.ValueChanged += LED2G_ValueChanged;
            LED2B_SLIDER.ValueChanged += LED2B_ValueChanged;
            LED2_DEL.Click += RemoveColor2_Clicked;
            LED2_RST.Click += ResetColor2_Clicked;
        }
    }
}
