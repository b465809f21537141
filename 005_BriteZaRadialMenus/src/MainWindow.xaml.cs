/*
 * Hosts a hidden, non-activating window that receives the registered menu event message and shows
 * or hides one of two radial menu windows. The constructor points the shared menu configuration at
 * an XML file and creates a four-button menu and an eight-button menu, hooking their button and
 * close events. After loading, the window hides itself and installs WndProc. WndProc tracks the
 * last button, device and press state and toggles a menu when a press is followed by a release.
 * Menu button presses and releases invoke the configured action, and closed menus are dropped so
 * CreateMenus rebuilds them.
 */
namespace BriteZa.RadialMenus {
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Interop;
    using BriteZa.Win32;
    using BriteZa.Win32.User32;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window {

        readonly string menuCfgFilename = "MenuCfg.xml";
        readonly string menuCfgPath;
        /// <summary>
        /// Slot 0 holds the four-button menu and slot 1 the eight-button menu. A slot is null after
        /// its window closes, until CreateMenus refills it.
        /// </summary>
        readonly RadialMenuBase[] radialMenus = new RadialMenuBase[2];
        /// <summary>
        /// The menu most recently chosen by WndProc, or null.
        /// </summary>
        RadialMenuBase menu;
        /// <summary>
        /// The same object App creates before this window, so App.MenuCfgObserver must already be
        /// set when the window is constructed.
        /// </summary>
        readonly MenuCfg menuCfg = App.MenuCfgObserver;
        int srcButtonID;
        int srcDeviceID;
        /// <summary>
        /// Press state from the previous message; a 1 followed by a 0 triggers the toggle in
        /// WndProc.
        /// </summary>
        int srcPressRelease;

        public MainWindow() {
            InitializeComponent();

            // GetDir fills menuCfgPath through ref, which is allowed for a readonly field only
            // inside the constructor.
            MenuCfg.GetDir(ref menuCfgPath, true);
            menuCfg.Reader = new XmlMenuCfgReader(Path.Combine(menuCfgPath, menuCfgFilename));

            CreateMenus();
            // Registered with handledEventsToo set, so Window_Loaded still runs when another
            // handler marks Loaded as handled.
            this.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(Window_Loaded), true);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
            base.OnClosing(e);

            // If window is not being closed then process custom event
            if (!e.Cancel) {
                // Create window source
                WindowInteropHelper hwndsource = new WindowInteropHelper(this);
                // Remove hook if it exist
                if (hwndsource.Handle != IntPtr.Zero) {
                    // The hook is removed only when closing was not cancelled and a window handle
                    // exists.
                    HwndSource.FromHwnd(hwndsource.Handle).RemoveHook(new HwndSourceHook(WndProc));
                }
            }
        }

        protected override void OnClosed(EventArgs e) {
            this.menu = null;
            base.OnClosed(e);
            // Each Close raises Menu_Closed, which also nulls that slot; Array.Clear then empties
            // any slot that is left.
            foreach (var menu in radialMenus) {
                menu?.Close();
            }
            Array.Clear(radialMenus, 0, radialMenus.Length);
        }

        /// <summary>
        /// Fills only empty slots, so later calls from WndProc recreate just the menus whose
        /// windows were closed.
        /// </summary>
        void CreateMenus() {
            for (int i = 0; i < radialMenus.Length; ++i) {
                if (radialMenus[i] == null) {
                    RadialMenuBase p_menu = null;
                    if (i == 0) {
                        p_menu = new Radial4Menu();
                    }
                    else {
                        p_menu = new Radial8Menu();
                    }

                    radialMenus[i] = p_menu;
                    p_menu.RadialMenuButtonDown += RadialMenu_ButtonDown;
                    p_menu.RadialMenuButtonUp += RadialMenu_ButtonUp;
                    p_menu.Closed += Menu_Closed;
                    p_menu.DataSource = menuCfg;
                    p_menu.Show();
                }
            }
        }

        void Window_Loaded(object sender, RoutedEventArgs e) {
            Hide();
            var wndHelper = new WindowInteropHelper(this);
            WindowExStyles exStyle = (WindowExStyles)Win32.User32.NativeMethods.GetWindowLong(wndHelper.Handle, GWL.ExStyle);
            // Adds the no-activate extended style so the window does not become the active window,
            // then installs the message hook.
            Win32.User32.NativeMethods.SetWindowLong(wndHelper.Handle, GWL.ExStyle, (int)exStyle | (int)WindowExStyles.NoActivate);

            HwndSource.FromHwnd(wndHelper.Handle).AddHook(WndProc);
        }


        IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) {
            // Acts only on the registered menu event. Every message returns zero with handled left
            // as it was.
            if (msg == App.WindowsMessage3DxMenuEvent) {
                var newButtonId = (int)(wParam.ToInt64() & 0xffff);
                var newPressRelease = (int)((wParam.ToInt64() >> 16) & 0xffff);
                var newDeviceId = (int)(lParam.ToInt64() & 0xffff);

                // Read before srcPressRelease is overwritten, so it reflects the previous message.
                var lastPressRelease = srcPressRelease == 0x0001;
                var currPressRelease = newPressRelease;

                srcPressRelease = currPressRelease;

                //check what part of event data is different
                if ((srcButtonID != newButtonId) || (srcDeviceID != newDeviceId)) {
                    // Zero ids in the message keep the stored ones. For example, with stored
                    // button 5 and a message carrying button 0 and the same device, the test above
                    // is true, the button stays 5, and any visible menu is hidden.
                    if (newButtonId != 0)
                        srcButtonID = newButtonId;

                    if (newDeviceId != 0)
                        srcDeviceID = newDeviceId;

                    try {
                        // Hide the current menu if any
                        if (menu != null) {
                            if (menu.IsVisible)
                                menu.Hide();
                        }
                    }
                    catch (SystemException) {
                    }
                }

                // A toggle happens only on a press (1) followed by a release (0); two releases in
                // a row, or any press, go no further.
                if (lastPressRelease && currPressRelease == 0x0000) {

                    //find an appropriate menu or adjust the event
                    CreateMenus();

                    try {
                        if (menu != null && menu.IsOpen) {
                            // hide radial menu
                            //opened by stroke
                            srcDeviceID = srcButtonID = 0;
                            // Ids were cleared above so the next message with non-zero ids counts
                            // as a change.
                            menu.Hide();
                            menu = null;
                        } else {
                            // show the menu accosrdingly to the currently active profile.
                            menuCfg.Read();

                            // The configuration is re-read before choosing. An eight-button layout
                            // uses slot 1 and any other style uses slot 0; with no active menu
                            // nothing is shown.
                            if (menuCfg.ActiveMenu != null) {
                                if (menuCfg.ActiveMenu.Layout.Style == MenuStyle.EightButton) {
                                    menu = radialMenus[1];
                                } else {
                                    menu = radialMenus[0];
                                }
                                menu?.Show();
                            }
                        }
                    }
                    catch (SystemException ex) {
                        Log.Message("System.Exception :" + ex.Message, false);
                    }
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Looks up the pressed button in the sender's active menu and invokes its action with true
        /// for a press; RadialMenu_ButtonUp does the same with false. Buttons without an entry are
        /// ignored.
        /// </summary>
        private async void RadialMenu_ButtonDown(object sender, RadialMenuButtonEventArgs e) {
            if (e.Button != VButton.Invalid) {
                var menu = (sender as RadialMenuBase);
                ButtonData button;
                if (menu != null && menu.DataSource.ActiveMenu.Buttons.TryGetValue(e.Button, out button)) {
                    await MWMPlug.InvokeActionAsync(menu.DataSource.DeviceContext, button.ActionID, true);
                }
            }
        }

        private async void RadialMenu_ButtonUp(object sender, RadialMenuButtonEventArgs e) {
            if (e.Button != VButton.Invalid) {
                var menu = (sender as RadialMenuBase);
                ButtonData button;
                if (menu != null && menu.DataSource.ActiveMenu.Buttons.TryGetValue(e.Button, out button)) {
                    await MWMPlug.InvokeActionAsync(menu.DataSource.DeviceContext, button.ActionID, false);
                }
            }
        }

        private void Menu_Closed(object sender, EventArgs e) {
            //и никогда больше не использовать отцепленные объекты
            RadialMenuBase son = (RadialMenuBase)sender;
            // Drops the closed menu both as the current menu and from its slot, so the next
            // CreateMenus builds a new window in its place.
            if (son != null) {
                if (this.menu == son)
                    this.menu = null;
                for (int i = 0; i < radialMenus.Length; ++i) {
                    if (radialMenus[i] == son)
                        radialMenus[i] = null;
                }
            }
        }
    }
}
