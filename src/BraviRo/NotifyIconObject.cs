using System;
using System.Windows;
using System.Windows.Interop;
using Forms = System.Windows.Forms;

namespace BraviRo
{
    /// <summary>
    /// The tray icon. Its menu posts WM_COMMAND (wParam 0x12CF) to the owner window, whose WndProc
    /// handles lParam 1 (about), 2 (open) and 3 (exit); the web item opens the home page.
    /// </summary>
    public static class NotifyIconObject
    {
        private const int CMD_MENU = 0x12CF;
        private const int CMD_ABOUT = 1;
        private const int CMD_OPEN = 2;
        private const int CMD_EXIT = 3;

        private static Forms.NotifyIcon m_NotifyIcon = null;
        private static Window m_Owner = null;
        private static Forms.ToolStripMenuItem m_ItemAbout;
        private static Forms.ToolStripMenuItem m_ItemOpen;
        private static Forms.ToolStripMenuItem m_ItemWeb;
        private static Forms.ToolStripMenuItem m_ItemExit;

        /// <summary>
        /// Creates the icon and its menu; bVisible shows it at once.
        /// </summary>
        public static void Create(Window owner, bool bVisible)
        {
            m_Owner = owner;

            m_ItemAbout = new Forms.ToolStripMenuItem();
            m_ItemAbout.Click += (s, e) => PostCommand(CMD_ABOUT);
            m_ItemOpen = new Forms.ToolStripMenuItem();
            m_ItemOpen.Click += (s, e) => PostCommand(CMD_OPEN);
            m_ItemWeb = new Forms.ToolStripMenuItem();
            m_ItemWeb.Click += (s, e) => OpenWeb();
            m_ItemExit = new Forms.ToolStripMenuItem();
            m_ItemExit.Click += (s, e) => PostCommand(CMD_EXIT);

            Forms.ContextMenuStrip menu = new Forms.ContextMenuStrip();
            menu.Items.Add(m_ItemAbout);
            menu.Items.Add(m_ItemOpen);
            menu.Items.Add(m_ItemWeb);
            menu.Items.Add(new Forms.ToolStripSeparator());
            menu.Items.Add(m_ItemExit);

            m_NotifyIcon = new Forms.NotifyIcon();
            m_NotifyIcon.ContextMenuStrip = menu;
            m_NotifyIcon.Text = owner.Title;
            m_NotifyIcon.Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Reflection.Assembly.GetEntryAssembly().Location);
            m_NotifyIcon.DoubleClick += (s, e) => PostCommand(CMD_OPEN);
            // The tray exit ends the process with Environment.Exit; take the icon away with it.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => m_NotifyIcon.Dispose();
            setMenuText();
            m_NotifyIcon.Visible = bVisible;
        }

        public static void Show(bool bVisible)
        {
            if (m_NotifyIcon != null)
                m_NotifyIcon.Visible = bVisible;
        }

        /// <summary>
        /// The menu texts are the Project.strCmd* strings, which the caller sets from the language
        /// just before.
        /// </summary>
        public static void setSelectedLanguage(Languages language)
        {
            if (m_NotifyIcon != null)
                setMenuText();
        }

        private static void setMenuText()
        {
            m_ItemAbout.Text = Project.strCmdAbout;
            m_ItemOpen.Text = Project.strCmdLauchUIX;
            m_ItemWeb.Text = Project.strCmdWeb;
            m_ItemExit.Text = Project.strCmdExit;
        }

        private static void PostCommand(int nCmd)
        {
            if (m_Owner == null)
                return;
            IntPtr hWnd = new WindowInteropHelper(m_Owner).Handle;
            MainPage.NativeMethods.PostMessage(hWnd, MainPage.Win32Sets.WM_COMMAND, new IntPtr(CMD_MENU), new IntPtr(nCmd));
        }

        private static void OpenWeb()
        {
            try
            {
                System.Diagnostics.Process.Start(MainPage.Define.webHome);
            }
            catch (Exception)
            {
            }
        }
    }
}
