/*
 * Hosts the configuration window: a frame that swaps between seven pages, Save and Help commands
 * that depend on the current page, a prompt to save on close, and custom window handling. Page
 * buttons set App.CurrentPage, and that index then picks the help topic and decides whether Save
 * runs the extra checks of the parts-data page. The window's position, size and state are read
 * from TbReg when the native handle is created and written back when the window closes. A native
 * message hook limits how small and how large the window can be, using DPI values read when the
 * window loads. Maximize, minimize, double-click and drag are handled in code, and the _maximized
 * flag is kept in step with WindowState.
 */
#region Using Directives
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Runtime.InteropServices;
#endregion // Using Directives

namespace ToolboxConfiguration
{
    #region ToolboxApp class
    public partial class ToolboxConfigureNavigation:Window
    {
        #region constructor
        public ToolboxConfigureNavigation()
        {
            // Set before InitializeComponent so that bindings created while the XAML loads already
            // resolve against the application object.
            this.DataContext = App;          // data context for whole app

            // _maximized mirrors WindowState for the custom title-bar buttons.
            // RestoreWindowPosition and onMaximizeApp set it again later.
            _maximized = false;

            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, HelpExecuted));

            // WPF calls CanSave again whenever it requeries commands, so the Save button enables
            // and disables with App.NeedsSave.
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Save, SaveExecuted, CanSave));
            
            InitializeComponent();

        }
        #endregion

        #region Private Methods
        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = App.NeedsSave;                  // can currently item be saved?
        }

        private void SaveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Page index 2 is the parts-data page that Page2_Click navigates to. On that page the
            // frame content is cast to PageToolboxData_c, so the cast holds only while that page
            // is shown.
            if (App.CurrentPage == 2)
            {
                PageToolboxData_c partsPage = (PageToolboxData_c)ToolboxFrame.Content;

                bool bConfigErrorsShown = partsPage.checkConfigurationOnSave();

                // A true result means the page reported configuration errors, so the save is
                // abandoned before App.Save runs.
                if (bConfigErrorsShown == true)
                {
                    return;
                }
                
            }

            App.Save();

            // After a successful save the same page rebuilds its solve table so that it shows the
            // saved data.
            if (App.CurrentPage == 2)
            {
                PageToolboxData_c partsPage = (PageToolboxData_c)ToolboxFrame.Content;

                partsPage.RefreshSolveTable();
            }
        }

        private void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            string topic = "";

            // The page indices match the ones the Page*_Click handlers assign. For any other value
            // the topic stays as initialised and is passed to ShowHelp unchanged.
            switch (App.CurrentPage)
            {
                case 0:
                    topic = "HIDD_TOOLBOX_HOME_PAGE.htm";
                    break;
                case 1:
                    topic = "HIDD_TOOLBOX_SELECT_HARDWARE.htm";
                    break;
                case 2:
                    topic = "HIDD_TOOLBOX_CUSTOMIZE_HARDWARE.htm";
                    break;
                case 3:
                    topic = "HIDD_TOOLBOX_USER_SETTINGS.htm";
                    break;
                case 4:
                    topic = "HIDD_TOOLBOX_PERMISSIONS.htm";
                    break;
                case 5:
                    topic = "HIDD_TOOLBOX_SMART_FASTENERS.htm";
                    break;
                case 6:
                    topic = "HIDD_TOOLBOX_3DEXPERIENCE.htm";
                    break;
            }

            App.ShowHelp(topic);
        }
        #endregion

        #region Window move and resize
        [DllImport("user32", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool GetMonitorInfo(IntPtr hMonitor, MONITORINFO lpmi);

        [DllImport("User32", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.Winapi)]
        internal static extern IntPtr MonitorFromWindow(IntPtr handle, Int32 flags);

        [DllImport("user32.dll")]
        private static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref WINDOWPLACEMENT lpwndpl);

        [DllImport("user32.dll")]
        private static extern bool GetWindowPlacement(IntPtr hWnd, out WINDOWPLACEMENT lpwndpl);

        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc , int nIndex);

        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        /// <summary>
        /// The hook is attached before RestoreWindowPosition runs. Restoring a maximized state
        /// therefore already passes through WmGetMinMaxInfo for its size limits.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // Attach a WindowProc hook to the window.
            IntPtr windowHandle = new WindowInteropHelper(this).Handle;
            HwndSource src = HwndSource.FromHwnd(windowHandle);
            src.AddHook(new HwndSourceHook(WindowProc));
            RestoreWindowPosition();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // This runs after base.OnClosing has raised Closing, so OnCloseWindow's prompt comes
            // first. The position is written whether or not that handler set e.Cancel.
            SaveWindowPosition();
        }

        private void RestoreWindowPosition()
        {
            // The same key string and value names are used in SaveWindowPosition. Renaming either
            // side would stop the window from restoring its placement.
            TbReg reg = new TbReg("Solidworks Toolbox Browser");
            double top = 0, left = 0, width = 0, height = 0;
            int state = 0;

            // make sure there are values previously set
            if (reg.GetDoubleValue("ConfigureWindowPositionTop", ref top) &&
                reg.GetDoubleValue("ConfigureWindowPositionLeft", ref left) &&
                reg.GetDoubleValue("ConfigureWindowPositionWidth", ref width) &&
                reg.GetDoubleValue("ConfigureWindowPositionHeight", ref height) &&
                reg.GetIntValue("ConfigureWindowState", ref state))
            {
                // These values are reached only when all five reads succeed. Because && stops at
                // the first false read, one missing value leaves the XAML defaults in place.
                Top = top;
                Left = left;
                Width = width;
                Height = height;
                WindowState = (WindowState)state;
                // Restoring a maximized state must also set _maximized and check the resize
                // button. Otherwise the next double-click would try to maximize again instead of
                // restoring.
                if (WindowState == WindowState.Maximized)
                {
                    _maximized = true;
                    b_Resize.IsChecked = true;
                }
            }
        }

        private void SaveWindowPosition()
        {
            // A minimized placement is never saved, so the next launch reopens with the last
            // normal or maximized state instead of starting minimized.
            if (WindowState != WindowState.Minimized)
            {
                TbReg reg = new TbReg("Solidworks Toolbox Browser");
                reg.SetValue("ConfigureWindowPositionTop", Top);
                reg.SetValue("ConfigureWindowPositionLeft", Left);
                reg.SetValue("ConfigureWindowPositionWidth", Width);
                reg.SetValue("ConfigureWindowPositionHeight", Height);
                reg.SetValue("ConfigureWindowState", (int)WindowState);                
            }
        }

        /// <summary>
        /// This is static because it uses no instance state. It returns zero for every message and
        /// sets handled only for the two cases below, leaving every other message to WPF.
        /// </summary>
        private static IntPtr WindowProc(
            IntPtr hwnd,
            int msg,
            IntPtr wParam,
            IntPtr lParam,
            ref bool handled)
        {
            switch (msg)
            {
                // The min/max-info message: the limits are rewritten in place in the native
                // structure at lParam.
                case 0x0024:
                    WmGetMinMaxInfo(hwnd, lParam);
                    handled = true;
                    break;
                // For this message the help file name and topic are read from the application
                // object, and that CHM topic is opened.
                case 0x004A:
                    tbConfigureApp configureApp = (System.Windows.Application.Current as tbConfigureApp);
                    Help help = new Help(configureApp.HelpFilename);
                    help.ShowChmTopic(configureApp.HelpTopic);
                    handled = true;
                    break;
            }
            return (System.IntPtr)0;
        }

        /// <summary>
        /// GetDC with IntPtr.Zero returns the device context for the whole screen. The results go
        /// into static fields that scaleX and scaleY read.
        /// </summary>
        private void getDeviceCap()
        {
            // Read the horizontal and vertical screen resolution in DPI.
            IntPtr dc = GetDC(IntPtr.Zero);

            int LOGPIXELSX = 88;
            int LOGPIXELSY = 90;

            m_dpiX = GetDeviceCaps(dc, LOGPIXELSX);
            m_dpiY = GetDeviceCaps(dc, LOGPIXELSY);
        }

        /// <summary>
        /// Scales 1080 by the horizontal DPI against a 96 DPI baseline using integer division. For
        /// example, at 120 DPI the result is 1080*120/96 = 1350, and at 96 DPI it is 1080. Before
        /// Window_Loaded m_dpiX is 0, so the result is 0.
        /// </summary>
        private static int  scaleX()
        {
            // Get the monitor resolution.
            int panelsize = 1080;

            // Adjust the panel size
            panelsize = (1080 * m_dpiX) / 96;

            return panelsize;
        }
        /// <summary>
        /// Scales 720 by m_dpiX against 96 DPI. At 144 DPI this gives 720*144/96 = 1080. The first
        /// assignment is overwritten before the return.
        /// </summary>
        private static int scaleY()
        {
            // Get the monitor resolution.
            int panelsize = 1080;

            // Adjust the panel size
            panelsize = (720 * m_dpiX) / 96;

            return panelsize;
        }
        /// <summary>
        /// Resizes the window from the full monitor rectangle, not from the work area. On a
        /// 1920x1080 monitor a 900x600 window grows to 1075x720. On a 1280x720 monitor the height
        /// test fails, so the window takes the full 1280x720.
        /// </summary>
        public void update_size(object sender, RoutedEventArgs e)
        {
            // Get the window handle and the monitor it is on.
            IntPtr windowHandle = new WindowInteropHelper(this).EnsureHandle();

            // This is the same nearest-monitor flag named MONITOR_DEFAULTTONEAREST in
            // WmGetMinMaxInfo, so a monitor handle is returned even when the window is off-screen.
            int flag = 0x00000002;
            IntPtr h_monitor = MonitorFromWindow(windowHandle, flag);

            if (h_monitor != IntPtr.Zero)
            {
                MONITORINFO monitorInfo = new MONITORINFO();
                GetMonitorInfo(h_monitor, monitorInfo);
                RECT rcMonitorArea = monitorInfo.rcMonitor;

                int monitorwidth = System.Math.Abs(rcMonitorArea.right - rcMonitorArea.left);
                int monitorheight= System.Math.Abs(rcMonitorArea.bottom - rcMonitorArea.top);

                if ((monitorwidth > 1075) && (monitorheight > 720))
                {
                   // Each dimension is raised only when it is too small. A window already larger
                   // than 1075x720 keeps its size.
                   if (this.Height <= 720)
                   {
                        this.Height = 720;
                   }
                   if (this.Width <= 1075)
                   {
                        this.Width = 1075;
                   }
                }
                else
                {
                   this.Height = monitorheight;
                   this.Width = monitorwidth;
                }
              }
            }
        

        /// <summary>
        /// Reads the native MINMAXINFO, overwrites the minimum tracking size and the maximized
        /// position and size, and writes it back. The changes take effect only through the final
        /// StructureToPtr.
        /// </summary>
        private static void WmGetMinMaxInfo(IntPtr hwnd,
          IntPtr lParam)
        {
            // Marshal the lParam into a MINMAXINFO structure.
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam,
                typeof(MINMAXINFO));

            // Get the current monitor resource.
            int MONITOR_DEFAULTTONEAREST = 0x00000002;
            IntPtr monitor = MonitorFromWindow(hwnd,
                MONITOR_DEFAULTTONEAREST);
            if (monitor != IntPtr.Zero)
            {
                MONITORINFO monitorInfo = new MONITORINFO();
                GetMonitorInfo(monitor, monitorInfo);
                RECT rcWorkArea = monitorInfo.rcWork;
                RECT rcMonitorArea = monitorInfo.rcMonitor;

                // Adjust the panel size
                int minWidth = scaleX();
                // Both minimums depend on the DPI captured in Window_Loaded. A message that
                // arrives before that sets a minimum of 0x0.
                int minHeight = scaleY();
                mmi.ptMinTrackSize.x = minWidth;
                mmi.ptMinTrackSize.y = minHeight;

                // The maximized position is relative to the monitor origin. A work area starting
                // 60 pixels right of the monitor's left edge, for a left taskbar, gives x = 60.
                mmi.ptMaxPosition.x = System.Math.Abs(rcWorkArea.left - rcMonitorArea.left);
                mmi.ptMaxPosition.y = System.Math.Abs(rcWorkArea.top - rcMonitorArea.top);
                // The maximized size is the work area plus 5 on each axis. A 1920x1040 work area
                // gives 1925x1045.
                mmi.ptMaxSize.x = System.Math.Abs(rcWorkArea.right - rcWorkArea.left) + 5;
                mmi.ptMaxSize.y = System.Math.Abs(rcWorkArea.bottom - rcWorkArea.top) + 5;

            }

            // Marshal the MINMAXINFO structure back to the lParam.
            Marshal.StructureToPtr(mmi, lParam, true);
            
        }
        /// <summary>
        /// Two 32-bit integers in declaration order, matching the native point layout that
        /// MINMAXINFO and WINDOWPLACEMENT embed.
        /// </summary>
        public struct POINT
        {
            public Int32 x;
            public Int32 y;

            public POINT(Int32 x, Int32 y) { this.x = x; this.y = y; }
        }

        /// <summary>
        /// Defines the maximum size, the maximized position, and the minimum and maximum tracking
        /// size of a window. This information is available to the window through the
        /// WM_GETMINMAXINFO notification.
        /// </summary>
        public struct MINMAXINFO
        {
            /// <summary>
            /// The fields must keep this order, because Marshal.PtrToStructure and StructureToPtr
            /// map them onto the native block by position. ptReserved is read and written back but
            /// never changed.
            /// </summary>
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        };


        [Serializable, StructLayout(LayoutKind.Sequential)]
        public struct WINDOWPLACEMENT
        {
            public Int32 length;
            public Int32 flags;
            public int showCmd;
            public POINT minPosition;
            public POINT maxPosition;
            public RECT normalPosition;
        }


        /// <summary>
        /// Declared as a class, so GetMonitorInfo is passed this instance without ref. cbSize is
        /// set to the marshaled size, which the native call uses to recognise the structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class MONITORINFO
        {
            /// <summary>
            /// The size of the structure, in bytes.
            /// </summary>
            public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));
            /// <summary>
            /// A RECT structure that specifies the display monitor rectangle, expressed in
            /// virtual-screen coordinates. Note that if the monitor is not the primary display
            /// monitor, some of the rectangle's coordinates may be negative values.
            /// </summary>
            public RECT rcMonitor = new RECT();
            /// <summary>
            /// A RECT structure that specifies the work area rectangle of the display monitor that
            /// can be used by applications, expressed in virtual-screen coordinates. Windows uses this
            /// rectangle to maximize an application on the monitor. The rest of the area in rcMonitor
            /// contains system windows such as the task bar and side bars. Note that if the monitor is
            /// not the primary display monitor, some of the rectangle's coordinates may be negative
            /// values.
            /// </summary>
            public RECT rcWork = new RECT();
            /// <summary>
            /// The attributes of the display monitor.
            ///
            /// This member can be the following value:
            ///   1 : MONITORINFOF_PRIMARY
            /// </summary>
            public int dwFlags = 0;
        }

        /// <summary> Win32 </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 0)]
        public struct RECT
        {
            /// <summary> Win32 </summary>
            public int left;
            /// <summary> Win32 </summary>
            public int top;
            /// <summary> Win32 </summary>
            public int right;
            /// <summary> Win32 </summary>
            public int bottom;
            /// <summary> Win32 </summary>
            public static readonly RECT Empty = new RECT();
            /// <summary> Win32 </summary>
            public int Width
            {
                // Width takes the absolute difference, so a rectangle with left greater than right
                // still reports a positive width. Height does not, and is negative when top is
                // greater than bottom.
                get { return Math.Abs(right - left); }  // Abs needed for BIDI OS
            }
            /// <summary> Win32 </summary>
            public int Height
            {
                get { return bottom - top; }
            }
            /// <summary> Win32 </summary>
            public RECT(int left, int top, int right, int bottom)
            {
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
            }
            /// <summary> Win32 </summary>
            public RECT(RECT rcSrc)
            {
                this.left = rcSrc.left;
                this.top = rcSrc.top;
                this.right = rcSrc.right;
                this.bottom = rcSrc.bottom;
            }
            /// <summary> Win32 </summary>
            public bool IsEmpty
            {
                // A rectangle counts as empty when it has no positive extent on either axis. Both
                // (10,0,10,5) and (0,0,5,-1) are empty.
                get
                {
                    // On Bidi OS (hebrew arabic) left > right
                    return left >= right || top >= bottom;
                }
            }
            /// <summary> Return a user friendly representation of this struct </summary>
            public override string ToString()
            {
                // RECT.Empty is all zeros, so only (0,0,0,0) prints as empty. Other empty
                // rectangles, such as (5,5,5,5), print their four values.
                if (this == RECT.Empty) { return "RECT {Empty}"; }
                return "RECT { left : " + left + " / top : " + top + " / right : " + right + " / bottom : " + bottom + " }";
            }
            /// <summary> Determine if 2 RECT are equal (deep compare) </summary>
            public override bool Equals(object obj)
            {
                if (!(obj is RECT)) { return false; }
                return (this == (RECT)obj);
            }
            /// <summary>Return the HashCode for this struct (not garanteed to be unique)</summary>
            public override int GetHashCode()
            {
                // Equal rectangles always produce equal sums. Different ones can collide:
                // (0,0,10,10) and (10,10,0,0) give the same hash.
                return left.GetHashCode() + top.GetHashCode() + right.GetHashCode() + bottom.GetHashCode();
            }
            /// <summary> Determine if 2 RECT are equal (deep compare)</summary>
            public static bool operator ==(RECT rect1, RECT rect2)
            {
                // Compares all four edges. Equals and != both route through this operator, so the
                // three always agree.
                return (rect1.left == rect2.left && rect1.top == rect2.top && rect1.right == rect2.right && rect1.bottom == rect2.bottom);
            }
            /// <summary> Determine if 2 RECT are different(deep compare)</summary>
            public static bool operator !=(RECT rect1, RECT rect2)
            {
                return !(rect1 == rect2);
            }
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The DPI must be read here so that later min/max-info messages scale the minimum size
            // correctly.
            getDeviceCap();

            // RestoreBounds gives the window's normal-state bounds even if it has already been
            // maximized by RestoreWindowPosition.
            _window_position = RestoreBounds;
        }

#endregion

#region Page navigation and button event handling

        private void Home_Click(object sender, RoutedEventArgs e)
        {
            // Each page handler first resets CurrentPage to PreviousPage, then sets its own index
            // only if Navigate returns true. After a refused navigation CurrentPage keeps the
            // PreviousPage value.
            int oldpage = App.PreviousPage;

            App.CurrentPage = oldpage;

            if (ToolboxFrame.Navigate(new System.Uri("PageMainNavigation.xaml", System.UriKind.Relative)) == true)
            {
                // Index 0 is the home topic in HelpExecuted. Each handler's index must stay in
                // step with that switch and with the page-2 checks in SaveExecuted.
                App.CurrentPage = 0;
            }
        }

        private void Page1_Click(object sender, RoutedEventArgs e)
        {
            int oldpage = App.PreviousPage;

            App.CurrentPage = oldpage;

            if (ToolboxFrame.Navigate(new System.Uri("PageHoleWizard.xaml", System.UriKind.Relative)) == true)
            {
                App.CurrentPage = 1;
            }
        }

        private void Page2_Click(object sender, RoutedEventArgs e)
        {
            int oldpage = App.PreviousPage;

            App.CurrentPage = oldpage;

            if (ToolboxFrame.Navigate(new System.Uri("PageToolboxData.xaml", System.UriKind.Relative)) == true)
            {
                // Setting 2 here is what enables the configuration check and the solve-table
                // refresh in SaveExecuted.
                App.CurrentPage = 2;
            }
        }

        private void Page3_Click(object sender, RoutedEventArgs e)
        {
            int oldpage = App.PreviousPage;

            App.CurrentPage = oldpage;

            if (ToolboxFrame.Navigate(new System.Uri("PageToolboxSettings.xaml", System.UriKind.Relative)) == true)
            {
                App.CurrentPage = 3;
            }


        }

        private void Page4_Click(object sender, RoutedEventArgs e)
        {
            int oldpage = App.PreviousPage;

            App.CurrentPage = oldpage;

            if (ToolboxFrame.Navigate(new System.Uri("PageToolboxPermissions.xaml", System.UriKind.Relative)) == true)
            {
                App.CurrentPage = 4;
            }
        }

        private void Page5_Click(object sender, RoutedEventArgs e)
        {
            int oldpage = App.PreviousPage;

            App.CurrentPage = oldpage;

            if (ToolboxFrame.Navigate(new System.Uri("PageToolboxSmartFasteners.xaml", System.UriKind.Relative)) == true)
            {
                App.CurrentPage = 5;
            }
        }
        private void Page6_Click(object sender, RoutedEventArgs e)
        {
            int oldpage = App.PreviousPage;

            App.CurrentPage = oldpage;

            if (ToolboxFrame.Navigate(new System.Uri("PageToolboxCreateZip.xaml", System.UriKind.Relative)) == true)
            {
                // Index 6 selects the last help topic in HelpExecuted's switch.
                App.CurrentPage = 6;
            }
        }

        private void OnTestContent(object sender, RoutedEventArgs e)
        {
            // TEMPORARY testing hook
            App.Test();
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // maximze or resore on double click
            if (e.ClickCount == 2)
            {
                // A double-click toggles maximize or restore through the same path as the
                // title-bar button, and returns so that DragMove is not also called.
                onMaximizeApp(null, null);
                return;
            }
            // A maximized window is not dragged. The check runs after the double-click test, so
            // restoring by double-click still works.
            if (_maximized) return;

            // allow dragging if left button down
            if (e.ChangedButton == MouseButton.Left)
                DragMove();

        }

        /// <summary>
        /// Cancel, or a failed save after Yes, sets e.Cancel and returns early, leaving the window
        /// open. No reverts through OnCloseWithoutSave before closing.
        /// </summary>
        private void OnCloseWindow(object sender, CancelEventArgs e)
        {
            bool success = false;
            if (App.NeedsSave == true)
            {
                MessageBoxResult r = TbMessageBox.ShowByKey(ResourceStrings.msgSaveChanges, MessageBoxButton.YesNoCancel);
                if (r == MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else if (r == MessageBoxResult.Yes)
                {
                    // Attempt to save, if can't cancel close
                    if (App.Save() == false)
                    {
                        e.Cancel = true;
                        return;
                    }
                    else
                    {
                        // success is true only when a save happened and succeeded. It stays false
                        // when nothing needed saving or the user chose No.
                        success = true;
                    }
                }
                else if (r == MessageBoxResult.No)
                {
                    // revert to original state
                    App.OnCloseWithoutSave();
                }
            }

            // SetConfigured indicating whether the dialog has been configured this user
            App.SetConfigured(true, !success);
            // Reached on every close that is not cancelled, after SetConfigured. The second
            // SetConfigured argument is the inverse of success.
            App.SetDatabaseWritable(false);

        }
#endregion

#region Maximize, Minimize, Close window controls 
        private void onMaximizeApp(object sender, RoutedEventArgs e)
        {
            // Each branch changes WindowState, the button's check mark, ResizeMode and _maximized
            // together. Only the normal state shows a resize grip.
            if (_maximized)
            {
                WindowState = WindowState.Normal;
                b_Resize.IsChecked = false;
                ResizeMode = ResizeMode.CanResizeWithGrip;

                _maximized = false;
            }
            else
            {
                WindowState = WindowState.Maximized;
                b_Resize.IsChecked = true;
                ResizeMode = ResizeMode.CanResize;
                _maximized = true;
            }

        }

        // get application object
        tbConfigureApp App
        {
            // The "as" cast yields null if the running application is not a tbConfigureApp. Every
            // member access through App would then throw.
            get { return (System.Windows.Application.Current as tbConfigureApp); }
        }

        // minimize app window
        private void onMinimizeApp(object sender, RoutedEventArgs e)
        {
            // _maximized is left unchanged here, so a window minimized from the maximized state
            // still counts as maximized.
            WindowState = WindowState.Minimized;
        }

        // close app window
        private void onCloseApp(object sender, RoutedEventArgs e)
        {
            Close();
        }

        // login the user
        private void OnLogin(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the login window closes. The application's access-control
            // object is passed to it.
            WindowLogin winLogin = new WindowLogin(App.ToolboxAccessControl);
            winLogin.ShowDialog();
        }
        #endregion //Maximize, Minimize, Close window controls

        // private data members
        private const int SW_SHOWNORMAL = 1;
        private const int SW_SHOWMINIMIZED = 2;
        /// <summary>
        /// Read by OnMouseDown to block dragging and by onMaximizeApp to choose a direction. It
        /// must change whenever WindowState is set from code.
        /// </summary>
        private bool _maximized;
        private Rect _window_position;
        /// <summary>
        /// Static and shared by every instance of this window, because the static WindowProc path
        /// reads them through scaleX and scaleY. Both stay 0 until Window_Loaded first runs.
        /// </summary>
        private static int m_dpiX;
        private static int m_dpiY;

    }
    #endregion //ToolboxConfigureNavigation class
}
