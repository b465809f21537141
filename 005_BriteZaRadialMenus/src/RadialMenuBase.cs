/*
 * Runs a radial menu as a borderless WPF window that fades in centred on the pointer, lights up
 * the slice under the pointer, and reports a chosen slice through the RadialMenuButtonDown and
 * RadialMenuButtonUp events. The constructor builds both fade storyboards and installs a global
 * low-level mouse hook, and the Loaded handler marks the window no-activate, hides it and attaches
 * a message hook that toggles the menu on a registered window message. Show applies colours,
 * positions the window and starts the fade-in, and the window only becomes visible and captures
 * the mouse once the fade-in clock goes active. Fade-out completion hides the window and resets
 * every button, and Dispose, reached through Close, detaches every handler and the mouse hook.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Markup;
using System.Windows.Threading;
using Microsoft.Win32;
using BriteZa.Win32;
using BriteZa.Win32.User32;
using Kernel32 = BriteZa.Win32.Kernel32.NativeMethods;
using Point = System.Windows.Point;

namespace BriteZa.RadialMenus
{
    /// <summary>
    /// Subclasses supply the slice geometry through GetSlice, and they may override
    /// SetControlContent, OnMenuCfgChanged, MenuButton_Click, OnLoaded and Dispose.
    /// </summary>
    public abstract class RadialMenuBase : Window, IRadialMenuButtonEvent, IDisposable
    {
        /// <summary>
        /// Style of the menu layout, defaulting to four buttons; the protected setter also copies
        /// the value into layout.Style, which OnMenuCfgChanged compares against incoming menus.
        /// </summary>
        private static readonly DependencyProperty MenuStyleProperty =
            DependencyProperty.Register("MenuStyle", typeof(MenuStyle), typeof(RadialMenuBase),
                                        new PropertyMetadata(MenuStyle.FourButton));

        private static readonly DependencyProperty ButtonBackgroundProperty =
            DependencyProperty.Register("ButtonBackground", typeof(Brush), typeof(RadialMenuBase),
                                        new PropertyMetadata(new SolidColorBrush(Color.FromArgb(245, 240, 240, 240))));

        private static readonly DependencyProperty ButtonForegroundProperty =
            DependencyProperty.Register("ButtonForeground", typeof(Brush), typeof(RadialMenuBase),
                                        new PropertyMetadata(new SolidColorBrush(Color.FromRgb(0x22, 0x22, 0x22))));

        /// <summary>
        /// Default is the default foreground colour at half alpha; the ButtonForeground setter
        /// recomputes this brush the same way for any solid colour.
        /// </summary>
        private static readonly DependencyProperty InactiveButtonForegroundProperty =
            DependencyProperty.Register("InactiveButtonForeground", typeof(Brush), typeof(RadialMenuBase),
                                        new PropertyMetadata(
                                            new SolidColorBrush(Color.FromArgb(0x80, 0x22, 0x22, 0x22))));

        /// <summary>
        /// Template for the slice highlight; SetButtonOpacity clones it and scales the clone's
        /// opacity by pointer distance.
        /// </summary>
        private static readonly DependencyProperty ButtonPressBackgroundProperty =
            DependencyProperty.Register("ButtonPressBackground", typeof(Brush), typeof(RadialMenuBase),
                                        new PropertyMetadata(
                                            new SolidColorBrush(Color.FromArgb(0xFD, 0xC9, 0xC9, 0xC9))));

        /// <summary>
        /// Held in a field so the delegate handed to SetWindowsHookEx stays reachable while the
        /// hook is installed; native code alone does not keep a managed delegate alive.
        /// </summary>
        private readonly NativeMethods.MouseHookProc mouseProc;

        /// <summary>
        /// Colours and style last applied to this window; SetControlContent compares incoming menu
        /// colours against it so brushes are rebuilt only when a colour differs.
        /// </summary>
        private readonly LayoutData layout = new LayoutData();

        /// <summary>
        /// Pointer offset from the window centre in window units, refreshed on every mouse move and
        /// read by SetButtonOpacity.
        /// </summary>
        private Vector mouseDelta;

        /// <summary>
        /// Handle of the low-level mouse hook, or zero when none; Dispose swaps it to zero before
        /// unhooking so the unhook happens once.
        /// </summary>
        private IntPtr hook = IntPtr.Zero;

        private MenuCfg menuCfg;

        private Storyboard fadeIn;

        private Storyboard fadeOut;

        /// <summary>
        /// True from a successful Show until Hide or the end of the fade-out; OnMenuCfgChanged
        /// ignores configuration changes while it is false.
        /// </summary>
        private bool active;

        private bool hiding;

        private bool showing;

        /// <summary>
        /// Kept as an object so Interlocked.Exchange can swap it, since that method has no bool
        /// overload; Dispose reads the boxed previous value to run its body once.
        /// </summary>
        object disposed = false;

        /// <summary>
        /// Radii in window units compared against the pointer's distance from the centre:
        /// CenterRadius bounds the faint zone in FnOpacity, OuterRadius toggles the pressed state,
        /// and ClickRadius minus one triggers a click.
        /// </summary>
        protected MenuDimensions Dimensions { get; private set; } = new MenuDimensions()
        {
            CenterRadius = 21,
            InnerRadius = 89,
            OuterRadius = 90,
            ClickRadius = 105
        };

        protected RadialMenuBase()
        {
            mouseProc = MouseLLHookProc;
            RenderOptions.SetClearTypeHint(this, ClearTypeHint.Enabled);
            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.HighQuality);
            TextOptions.SetTextFormattingMode(this, TextFormattingMode.Display);
            TextOptions.SetTextRenderingMode(this, TextRenderingMode.ClearType);
            // Passes the current size through the LayoutTransform matrix so Width and Height
            // reflect any scaling set on the window; an identity transform leaves them unchanged.
            var size = new Point(Width, Height);
            //Dpi correcion
            size = LayoutTransform.Value.Transform(size);
            Width = size.X;
            Height = size.Y;
          
            // handledEventsToo makes the setup in RadialMenuBase_Loaded run even if another
            // handler marks Loaded as handled.
            AddHandler(LoadedEvent, new RoutedEventHandler(RadialMenuBase_Loaded), handledEventsToo: true);
            PreviewMouseLeftButtonDown += RadialMenuBase_PreviewMouseLeftButtonDown;
            PreviewMouseMove += RadialMenuBase_PreviewMouseMove;
            MouseMove += RadialMenuBase_MouseMove;
            MouseLeftButtonUp += RadialMenuBase_MouseLeftButtonUp;
            MouseRightButtonUp += RadialMenuBase_MouseRightButtonUp;

            NameScope.SetNameScope(this, new NameScope());

            // Fade-in animates Opacity from 0 to 1 over a quarter second.
            var animation = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromSeconds(0.25)));
            Storyboard.SetTarget(animation, this);
            Storyboard.SetTargetProperty(animation, new PropertyPath(OpacityProperty));
            fadeIn = new Storyboard();
            // Begin is called with isControllable true before the child is added, registering the
            // storyboard as controllable on this window; SkipToFill and GetCurrentState in FadeIn
            // and FadeOut act on that registration.
            fadeIn.Begin(this, HandoffBehavior.Compose, true);
            fadeIn.Children.Add(animation);
            fadeIn.Completed += FadeIn_Completed;
            // The window is actually shown in this handler, once the fade-in clock becomes active,
            // rather than when Show is called.
            fadeIn.CurrentStateInvalidated += FadeIn_CurrentStateInvalidated;

            animation = new DoubleAnimation(1, 0, new Duration(TimeSpan.FromSeconds(0.25)));
            // The fade-out start is delayed by the FadeOutTimeBegin resource, which must resolve
            // to a TimeSpan because the unboxing cast rejects null.
            var beginTime = (TimeSpan)TryFindResource("FadeOutTimeBegin");
            animation.BeginTime = beginTime;
            Storyboard.SetTarget(animation, this);
            Storyboard.SetTargetProperty(animation, new PropertyPath(OpacityProperty));
            fadeOut = new Storyboard();
            fadeOut.Begin(this, HandoffBehavior.Compose, true);
            fadeOut.Children.Add(animation);
            fadeOut.Completed += FadeOut_Completed;


            // Installs a low-level mouse hook for all threads (thread id 0), passing the user32
            // module handle; MouseLLHookProc then sees every mouse message on the desktop.
            if (hook == IntPtr.Zero)
            {
                var currentModule = Kernel32.LoadLibraryEx("user32.dll", IntPtr.Zero, LOAD_LIBRARY.None);
                hook = NativeMethods.SetWindowsHookEx(WH.LowLevelMouse, mouseProc, currentModule, 0);
            }

            // Registered on the window so IsPressed changes from any descendant button route to
            // Slice_IsPressedChanged.
            Slice.AddIsPressedChangedHandler(this, Slice_IsPressedChanged);
            // A display change closes the window, and OnClosed then disposes it.
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
        }

        /// <summary>
        /// Runs the default constructor first, so only the radii differ from a default instance.
        /// </summary>
        protected RadialMenuBase(MenuDimensions dimensions) :this()
        {
              this.Dimensions = dimensions;
        }

        /// <summary>
        /// Finalization still runs the once-only Dispose body, which removes the native mouse hook.
        /// </summary>
        ~RadialMenuBase()
        {
            Dispose(false);
        }

        /// <summary>
        /// Raised immediately before RadialMenuButtonUp from MenuButton_Click, with the same event
        /// arguments object.
        /// </summary>
        public event EventHandler<RadialMenuButtonEventArgs> RadialMenuButtonDown;


        public event EventHandler<RadialMenuButtonEventArgs> RadialMenuButtonUp;


        /// <summary>
        /// The CLR setter only runs for assignments through this property; a binding or style that
        /// sets the dependency property directly leaves layout unchanged. A brush that is not a
        /// SolidColorBrush stores fully transparent black in layout.
        /// </summary>
        public Brush ButtonBackground
        {
            get { return (Brush)GetValue(ButtonBackgroundProperty); }
            set
            {
                SetValue(ButtonBackgroundProperty, value);
                var color = value as SolidColorBrush;
                if (color != null)
                {
                    layout.ButtonBackColor = color.Color;
                }
                else
                {
                    layout.ButtonBackColor = Color.FromArgb(0, 0, 0, 0);
                }
            }
        }


        /// <summary>
        /// A solid colour also regenerates InactiveButtonForeground at alpha 128, so opaque red
        /// becomes half-transparent red; a non-solid brush leaves the inactive brush as it was.
        /// </summary>
        public Brush ButtonForeground
        {
            get { return (Brush)GetValue(ButtonForegroundProperty); }
            set
            {
                SetValue(ButtonForegroundProperty, value);
                var color = value as SolidColorBrush;
                if (color != null)
                {
                    layout.ButtonForeColor = color.Color;
                    InactiveButtonForeground = new SolidColorBrush(Color.FromArgb(128, color.Color.R, color.Color.G,
                                                                             color.Color.B));
                }
                else
                {
                    layout.ButtonForeColor = Color.FromArgb(0, 0, 0, 0);
                }
            }
        }

        public Brush InactiveButtonForeground
        {
            get { return (Brush)GetValue(InactiveButtonForegroundProperty); }
            set { SetValue(InactiveButtonForegroundProperty, value); }
        }


        public Brush ButtonPressBackground
        {
            get { return (Brush)GetValue(ButtonPressBackgroundProperty); }
            set
            {
                SetValue(ButtonPressBackgroundProperty, value);
                var color = value as SolidColorBrush;
                if (color != null)
                {
                    layout.ButtonPressBackColor = color.Color;
                }
                else
                {
                    layout.ButtonPressBackColor = Color.FromArgb(0, 0, 0, 0);
                }
            }
        }


        /// <summary>
        /// Only subclasses can change the style, as a menu window is built for one layout style.
        /// </summary>
        public MenuStyle MenuStyle
        {
            get
            {
                return (MenuStyle)GetValue(MenuStyleProperty);
            }

            protected set
            {
                SetValue(MenuStyleProperty, value);
                layout.Style = value;
            }
        }


        /// <summary>
        /// The swap is atomic, the old configuration is unsubscribed before the new one is
        /// subscribed, and the new value is pushed through OnMenuCfgChanged at once, which only
        /// acts while the menu is open.
        /// </summary>
        public MenuCfg DataSource
        {
            get { return menuCfg; }

            set
            {
                var oldValue = Interlocked.Exchange(ref menuCfg, value);

                if (oldValue != null)
                {
                    oldValue.MenuCfgChanged -= MenuCfg_MenuCfgChanged;
                }

                if (value != null)
                {
                    menuCfg.MenuCfgChanged += MenuCfg_MenuCfgChanged;

                    OnMenuCfgChanged(new MenuCfgChangedEventArgs(value));
                }
            }
        }


        /// <summary>
        /// Always true, so MouseLLHookProc may hide the menu on any left-button release outside it.
        /// </summary>
        public bool IsAutoHide => true;


        public bool IsOpen => active;

        /// <summary>
        /// Setting Hiding true clears showing, and setting Showing true clears hiding, so the two
        /// flags are never true together.
        /// </summary>
        private bool Hiding
        {
            get => hiding;

            set
            {
                hiding = value;

                if (value)
                {
                    showing = false;
                }
            }
        }

        private bool Showing
        {
            get => showing;

            set
            {
                showing = value;

                if (value)
                {
                    hiding = false;
                }
            }
        }

        /// <summary>
        /// Before the window has loaded, this only shows the base window; RadialMenuBase_Loaded
        /// hides it again and attaches the message hook, so the menu first appears on a later call.
        /// </summary>
        public void Show()
        {
            if (!IsLoaded)
            {
                base.Show();
                return;
            }

            active = true;

            try
            {
                // With no DataSource or no active menu, SetControlContent throws
                // NullReferenceException, a SystemException caught below that leaves the menu
                // closed.
                var data = DataSource?.ActiveMenu;

                SetControlContent(data);
                SetInitialPosition();
                FadeIn();
            }
            catch (SystemException ex)
            {
                active = false;
                Log.Message("System.Exception :" + ex.Message);
            }
        }


        /// <summary>
        /// Marks the menu closed at once, while the window stays visible until FadeOut_Completed
        /// hides it.
        /// </summary>
        public void Hide()
        {
            active = false;
            FadeOut();
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            FadeOut();
        }

        /// <summary>
        /// The Interlocked swap makes the body run only once, whether reached from Dispose, the
        /// finalizer or OnClosed; both disposing values do the same work.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!(bool)Interlocked.Exchange(ref disposed, true))
            {
                SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;

                Slice.RemoveIsPressedChangedHandler(this, Slice_IsPressedChanged);

                fadeIn = null;
                fadeOut = null;

                var oldValue = Interlocked.Exchange(ref menuCfg, null);

                if (oldValue != null)
                {
                    oldValue.MenuCfgChanged -= MenuCfg_MenuCfgChanged;
                }

                // Unhooks the swapped-out handle, so a second call sees zero and skips
                // UnhookWindowsHookEx.
                var oldHook = Interlocked.Exchange(ref hook, IntPtr.Zero);

                if (oldHook != IntPtr.Zero)
                {
                    NativeMethods.UnhookWindowsHookEx(oldHook);
                }
            }
        }

        protected virtual void OnLoaded(RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Starts hidden as soon as a Win32 window exists, so the first Show does not flash a
        /// visible menu.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            var source = PresentationSource.FromVisual(this);
            if (source is HwndSource)
            {
                Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Detaches WndProc only when the close goes ahead, so a cancelled close keeps the toggle
        /// message working.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            if (!e.Cancel)
            {
                var interop = new WindowInteropHelper(this);

                if (interop.Handle != IntPtr.Zero)
                {
                    var source = HwndSource.FromHwnd(interop.Handle);
                    source.RemoveHook(WndProc);
                }
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            Dispose();
        }

        /// <summary>
        /// Clicks while invisible or already fading out are swallowed. Buttons of the chosen slice
        /// are marked pressed and every other real slice is disabled, so only the choice stays
        /// highlighted during the fade-out; FadeOut_Completed re-enables them. Down and Up are then
        /// raised back to back with the same arguments.
        /// </summary>
        protected virtual void MenuButton_Click(object sender, RoutedEventArgs e)
        {
            if (!IsVisible || Hiding)
            {
                e.Handled = true;
                return;
            }

            var button = (Button)sender;
            if (button != null)
            {
                var buttonVabute= Slice.GetVirtualButton(button);

                foreach (var other in this.FindVisualChildren<Button>())
                {
                    if (Slice.GetVirtualButton(other) == buttonVabute)
                    {
                        Slice.SetIsPressed(other, true);
                    }else if (Slice.GetVirtualButton(other) != VButton.Invalid)
                    {
                        other.IsEnabled = false;
                    }   
                }


                Hide();

                if (buttonVabute != VButton.Invalid)
                {
                    var data = new RadialMenuButtonEventArgs(buttonVabute);

                    OnRadialMenuButtonDown(data);
                    OnRadialMenuButtonUp(data);
                }
            }
        }

        /// <summary>
        /// Ignored unless the menu is open. A new active menu with a different layout style closes
        /// the menu instead of restyling it, while one with the same style only has its colours
        /// reapplied.
        /// </summary>
        protected virtual void OnMenuCfgChanged(MenuCfgChangedEventArgs e)
        {
            if (!active)
            {
                return;
            }

            var menu = e.MenuCfg?.ActiveMenu;
            if (menu == null)
            {
                return;
            }

            this.InvokeIfRequired(rm =>
            {
                if (menu.Layout.Style != MenuStyle)
                {
                    Hide();
                }
                else
                {
                    SetControlContent(menu);
                }
            });
        }

        /// <summary>
        /// Each brush is rebuilt only when its colour differs from layout, and the property setters
        /// update layout, so repeating the call with the same data changes nothing. A new
        /// foreground colour also regenerates the inactive foreground.
        /// </summary>
        protected virtual void SetControlContent(MenuData data)
        {
            if (layout.ButtonForeColor != data.Layout.ButtonForeColor)
            {
                ButtonForeground = new SolidColorBrush(data.Layout.ButtonForeColor);
            }

            if (layout.ButtonBackColor != data.Layout.ButtonBackColor)
            {
                ButtonBackground = new SolidColorBrush(data.Layout.ButtonBackColor);
            }

            if (layout.ButtonPressBackColor != data.Layout.ButtonPressBackColor)
            {
                ButtonPressBackground = new SolidColorBrush(data.Layout.ButtonPressBackColor);
            }
        }

        /// <summary>
        /// The NoActivate extended style lets the menu be shown and clicked without taking focus
        /// from the foreground window. base.Hide undoes the Show that triggered loading, and
        /// WndProc is attached only after the handle exists.
        /// </summary>
        private  void RadialMenuBase_Loaded(object sender, RoutedEventArgs e)
        {
            var helper = new WindowInteropHelper(this);

            var extStyle = (WindowExStyles)NativeMethods.GetWindowLong(helper.Handle, GWL.ExStyle);
            extStyle |= WindowExStyles.NoActivate;
            NativeMethods.SetWindowLong(helper.Handle, GWL.ExStyle, (int)extStyle);
            
            OnLoaded(e);
            base.Hide();

            var source = HwndSource.FromHwnd(helper.Handle);
            source.AddHook(WndProc);
        }

        /// <summary>
        /// Toggles visibility on the registered menu message only when the high word of wParam is
        /// zero; wParam 0x00010000 has high word 1 and is ignored. It returns zero without setting
        /// handled, so other hooks still see every message.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == App.WindowsMessage3DxMenuEvent && (short)((long)wParam >> 16) == 0)
            {
                if (IsVisible)
                {
                    Hide();
                }
                else
                {
                    Show();
                }
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Converts the physical cursor position into logical units for this window's monitor, then
        /// into window-relative coordinates.
        /// </summary>
        private Point GetMousePosition()
        {
            //using cursor position instead of Mouse.GetPosition because this is part of the SpaceWindow
            //whose mouse position is not reliable (always returns 0,0)
            NativeMethods.GetPhysicalCursorPos(out BriteZa.Win32.Point pt);
            var interop = new WindowInteropHelper(this);
            NativeMethods.PhysicalToLogicalPoint(interop.Handle, ref pt);
            return PointFromScreen(new Point(pt.X, pt.Y));
        }

        /// <summary>
        /// Moves the window so its centre lands on the pointer: with the pointer at (10, 20) in a
        /// 200 by 200 window, Left changes by -90 and Top by -80.
        /// </summary>
        private void SetInitialPosition()
        {
            var mousePosition = GetMousePosition();
            Left += mousePosition.X - Width / 2d;
            Top += mousePosition.Y - Height / 2d;
            Trace.WriteLine("this.Left=" + Left);
            Trace.WriteLine("this.Top=" + Top);
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Any of the left, middle or right mouse buttons held down (high bit 0x8000 of
        /// GetAsyncKeyState) cancels the fade-in. A running fade-out is jumped to its end before
        /// Showing is set, and the wait cursor stays until FadeIn_Completed.
        /// </summary>
        private void FadeIn()
        {
            if (((NativeMethods.GetAsyncKeyState(Windows.System.VirtualKey.LeftButton) |
                  NativeMethods.GetAsyncKeyState(Windows.System.VirtualKey.MiddleButton) |
                  NativeMethods.GetAsyncKeyState(Windows.System.VirtualKey.RightButton)) & 0x8000) != 0)
            {
                return;
            }

            try
            {
                if (Hiding)
                {
                    fadeOut.SkipToFill(this);
                }
            }
            catch
            {
            }

            Showing = true;

            try
            {
                fadeIn.GetCurrentState(this);
            }
            catch
            {
            }

            Cursor = Cursors.Wait;
            fadeIn.Begin(this, HandoffBehavior.Compose, true);
        }

        /// <summary>
        /// Showing happens only when the clock becomes active. SubTree capture then routes mouse
        /// input to this window and its children even when the pointer is outside it, which gesture
        /// mode needs to see the pointer pass ClickRadius.
        /// </summary>
        private void FadeIn_CurrentStateInvalidated(object sender, EventArgs e)
        {
            var clock = sender as Clock;

            if (clock != null && clock.CurrentState == ClockState.Active)
            {
                base.Show();

                var gotCapture = Mouse.Capture(this, CaptureMode.SubTree);
                Trace.WriteLine("FadeIn_CurrentStateInvalidated Mouse.Capture(this, CaptureMode.SubTree)=" + gotCapture);
            }
        }

        /// <summary>
        /// DoEvents lets queued rendering and input run before the fade-in is treated as finished.
        /// </summary>
        private void FadeIn_Completed(object sender, EventArgs e)
        {
            Showing = false;
            Cursor = Cursors.Arrow;
            DoEvents();
        }

        /// <summary>
        /// Skipped when already invisible or fading out. Releasing capture first lets outside
        /// clicks reach other windows and lets the hook's Mouse.Captured check pass again, and a
        /// running fade-in is jumped to its end so the fade-out starts from full opacity.
        /// </summary>
        private void FadeOut()
        {
            if (!IsVisible || Hiding)
            {
                return;
            }

            Mouse.Capture(this,CaptureMode.None);

            try
            {
                if (Showing)
                {
                    fadeIn.SkipToFill(this);
                }
            }
            catch
            {
            }

            Hiding = true;
            fadeOut.Begin(this, HandoffBehavior.Compose, true);
        }

        /// <summary>
        /// Acts only if Hiding is still set; a FadeIn started meanwhile sets Showing, which clears
        /// hiding, so a re-shown menu is not hidden here. Each button loses its pressed and active
        /// state, and real slices disabled by MenuButton_Click are re-enabled.
        /// </summary>
        private void FadeOut_Completed(object sender, EventArgs e)
        {
            if (Hiding)
            {
                active = false;
                base.Hide();

                foreach (var bt in this.FindVisualChildren<Button>())
                {
                    var bt_vbutton = Slice.GetVirtualButton(bt);
                    bt.ClearValue(Slice.IsPressedProperty);
                    bt.ClearValue(Slice.IsActiveProperty);
                    if (!bt.IsEnabled && bt_vbutton != VButton.Invalid)
                    {
                        bt.IsEnabled = true;
                    }
                    DoEvents();
                }

                Hiding = false;
            }
        }

        /// <summary>
        /// Left-button down arms a drag, a move of more than 2 units with the button held and
        /// capture granted starts dragging, and button release or a failed capture disarms it.
        /// </summary>
        private enum DraggingState
        {
            Disarmed = 0,
            Armed,
            Dragging
        }

        DraggingState dragging = DraggingState.Disarmed;
        Point dragStartPosition;

        private void RadialMenuBase_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Trace.WriteLine("RadialMenuBase_PreviewMouseLeftButtonDown "+ GetMousePosition().ToString());
            dragStartPosition = GetMousePosition();
            dragging = DraggingState.Armed;
        }

        /// <summary>
        /// Starting at (50, 50) and moving to (52, 51) gives a length of about 2.24, above 2, so
        /// capture is taken and the window starts to drag.
        /// </summary>
        private void RadialMenuBase_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            Trace.WriteLine("RadialMenuBase_PreviewMouseMove " + GetMousePosition().ToString());
            if (dragging == DraggingState.Dragging)
            {
                if (e.LeftButton == MouseButtonState.Released)
                {
                    ReleaseMouseCapture();
                    dragging = DraggingState.Disarmed;
                }
            }
            else if (dragging == DraggingState.Armed)
            { 
                if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                {
                    Vector deltaDrag = GetMousePosition() - dragStartPosition;
                    if (deltaDrag.Length > 2)
                    {
                        dragging = CaptureMouse() ? DraggingState.Dragging : DraggingState.Disarmed;
                    }
                }
                else
                {
                    dragging = DraggingState.Disarmed;
                }            
            }

        }

        /// <summary>
        /// Buttons flagged as opacity switches repaint their highlight whenever their pressed state
        /// changes.
        /// </summary>
        private void Slice_IsPressedChanged(object sender, RoutedEventArgs e)
        {
            var bt = e.Source as Button;
            if (bt != null)
            {
                Trace.WriteLine("Slice_IsPressedChanged " + Slice.GetIsPressed(bt).ToString());
                if (Slice.GetIsOpacitySwitch(bt))
                {
                    SetButtonOpacity(bt);
                }
            }
        }

        /// <summary>
        /// Maps distance to opacity linearly from 0.15 at CenterRadius to 1 at OuterRadius. With
        /// the defaults (21 and 90), m is about 0.01232 and c about -0.1087, so distance 55.5 gives
        /// about 0.575, distance 89 gives about 0.988, and 90 or more gives 1 through the 0.99 cap;
        /// below 21 it returns 0.01.
        /// </summary>
        private double FnOpacity(double x)
        {
            if (x < Dimensions.CenterRadius)
            {
                //symbols transparent in the center, so opacity=0 is assigned for circle Radious Center.
                return 0.01;
            }
            else
            {
                //e[minCutOpacity:1] f[centerRadius:outerRadius]
                //e=a*f+b=(1-minCutOpacity)*(f-centerRadius)/(outerRadius-centerRadius)+minCutOpacity
                //y=m*x+c where m=slope, y=e, x=f
                var centerRadius = Dimensions.CenterRadius;
                double e = 0, m, c;
                var minCutOpacity = 0.15;//opacity below minCutOpacity transform to 0
                m = (1 - minCutOpacity) / (Dimensions.OuterRadius - centerRadius);//as the slope between e and f is constante, e.g. table excel
                c = minCutOpacity - m * centerRadius;// e-m*f=b ; y=m*x+ c
                e = m * x + c;
                e = (e < 0.99) ? e : 1;
                return e;//back to the radious 100% opacity  
            }
        }

        /// <summary>
        /// Pressed buttons get full opacity and others a distance-based value. The shared press
        /// brush is cloned so the change stays on this button, and SetCurrentValue keeps any
        /// binding or style on Background in place. Without a ContentBorder element in the template
        /// nothing is painted.
        /// </summary>
        private void SetButtonOpacity(Button button)
        {
            double opacity = Slice.GetIsPressed(button) ? 1.0d : FnOpacity(mouseDelta.Length);
            Trace.WriteLine("delta.Length= " + mouseDelta.Length + " opacity= " + opacity);
            var border = (Border)button.Template.FindName("ContentBorder", button);
            if (border != null)
            {
                var b = ButtonPressBackground.Clone();
                b.Opacity = opacity;
                border.SetCurrentValue(BackgroundProperty, b);
            }
        }

        /// <summary>
        /// While dragging, the window moves by the pointer offset from the drag start. Because
        /// moving the window puts the pointer back at that same window-relative point,
        /// dragStartPosition never needs updating.
        /// </summary>
        private void RadialMenuBase_MouseMove(object sender, MouseEventArgs e)
        {
            Trace.WriteLine("RadialMenu_MouseMove " + GetMousePosition().ToString() + " " + e.GetPosition(e.Source as IInputElement).ToString());
            this.OnMouseMove(e);

            if (dragging == DraggingState.Dragging)
            {
                Vector deltaMove = GetMousePosition() - dragStartPosition;
                if (deltaMove.Length > 0)
                {
                    Left += deltaMove.X;
                    Top += deltaMove.Y;
                    Trace.WriteLine("RadialMenu_MouseMove after move"+ GetMousePosition().ToString());
                }
                return;
            }

            var menu = DataSource.ActiveMenu;
            if (menu == null)
            {
                return;
            }

            // mouseDelta is refreshed before the Hiding check, so opacity updates still see the
            // current distance during a fade-out.
            var position = new Point(ActualWidth / 2, ActualHeight / 2);
            mouseDelta = GetMousePosition() - position;

            if (Hiding)
            {
                return;
            }

            // In gesture mode the slice under the pointer drives the buttons with no click needed.
            // The XOR flips pressed whenever it disagrees with being beyond OuterRadius: with the
            // default 90, an unpressed button at distance 95 becomes pressed and a pressed one at
            // 80 is released.
            if (menu.Gestures)
            {
                var vButton = GetSlice(GetMousePosition());
                Trace.WriteLine("Slice=" + vButton.ToString());

                foreach (Button bt in this.FindVisualChildren<Button>())
                {
                    var bt_vbutton = Slice.GetVirtualButton(bt);
                    if (bt.IsEnabled)
                    { 
                        if (bt_vbutton == vButton)
                        {
                            Trace.WriteLine("Slice=" + vButton.ToString() + " is enabled");

                            if (!Slice.GetIsActive(bt))
                            {
                                Slice.SetIsActive(bt, true);
                            }
                            // toggle isPressed when leaving or entering the outer ring
                            if (Slice.GetIsPressed(bt) ^ mouseDelta.Length > Dimensions.OuterRadius)
                            {
                                Slice.SetIsPressed(bt, !Slice.GetIsPressed(bt));
                            }
                            else if (Slice.GetIsOpacitySwitch(bt))
                            {
                                SetButtonOpacity(bt);
                            }
                        }
                        else if (Slice.GetIsActive(bt))
                        {
                            Slice.SetIsActive(bt, false);
                        }
                    }
                }

                Trace.WriteLine("delta.Length= " + mouseDelta.Length + " ClickRadius= " + (Dimensions.ClickRadius - 1));
                // Beyond ClickRadius minus one (104 by default), Click is raised on the first
                // button of that slice and the scan stops, leading into MenuButton_Click where
                // that handler is attached.
                if (mouseDelta.Length > (Dimensions.ClickRadius - 1))
                {
                    foreach (Button bt in this.FindVisualChildren<Button>())
                    {
                        if (Slice.GetVirtualButton(bt) == vButton)
                        {
                            Trace.WriteLine("bt.RaiseEvent " + vButton);
                            bt.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                            return;
                        }
                    }
                }
            }
            else
            {
                // Without gestures, a button is active only while its slice matches and the
                // pointer is over the button itself.
                var vButton = GetSlice(GetMousePosition());

                foreach (Button bt in this.FindVisualChildren<Button>())
                { 
                    var bt_vbutton = Slice.GetVirtualButton(bt);
                    if ((bt_vbutton == vButton) && bt.IsMouseOver)
                    {
                        if (!Slice.GetIsActive(bt))
                        {
                            Slice.SetIsActive(bt, true);
                        }
                    }
                    else if (Slice.GetIsActive(bt))
                    {
                        Slice.SetIsActive(bt, false);
                    }                  
                }
            }
        }

        /// <summary>
        /// Maps a window-relative point to the virtual button of the slice under it; this class
        /// compares the result against each button's Slice.GetVirtualButton value.
        /// </summary>
        protected abstract VButton GetSlice(Point pt);

        /// <summary>
        /// The drag state is reset before branching. A finished drag applies the last offset and
        /// releases capture, and any other left-button release on the window starts the fade-out.
        /// </summary>
        private void RadialMenuBase_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.OnMouseLeftButtonUp(e);
            Trace.WriteLine("RadialMenuBase_MouseLeftButtonUp "+ GetMousePosition().ToString());

            DraggingState oldDragging = dragging;
            dragging = DraggingState.Disarmed;

            if (oldDragging == DraggingState.Dragging)
            {
                Vector deltaMove = GetMousePosition() - dragStartPosition;
                if (deltaMove.Length > 0)
                {
                    Left += deltaMove.X;
                    Top += deltaMove.Y;
                    Trace.WriteLine("RadialMenuBase_MouseLeftButtonUp after move" + GetMousePosition().ToString());
                }
                ReleaseMouseCapture();
            }
            else
            { 
                FadeOut();
            }
         }

        private void RadialMenuBase_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.OnMouseRightButtonUp(e);
            FadeOut();
        }

        private void OnRadialMenuButtonDown(RadialMenuButtonEventArgs e)
        {
            RadialMenuButtonDown?.Invoke(this, e);
        }

        private void OnRadialMenuButtonUp(RadialMenuButtonEventArgs e)
        {
            RadialMenuButtonUp?.Invoke(this, e);
        }


        private void MenuCfg_MenuCfgChanged(object sender, MenuCfgChangedEventArgs e)
        {
            OnMenuCfgChanged(e);
        }


        /// <summary>
        /// Negative codes are passed on untouched. Otherwise a left-button release outside the
        /// window hides the menu while nothing holds capture and it is visible with non-zero
        /// opacity, and every message is passed to the next hook through a copy of the handle read
        /// before Hide runs.
        /// </summary>
        private IntPtr MouseLLHookProc(int code, WM msg, [In] MouseLLHookStruct hookStruct)
        {
            if (code < 0)
            {
                return NativeMethods.CallNextHookEx(hook, code, msg, hookStruct);
            }
            else
            {
                var tempHook = hook;

                if (msg == WM.LeftButtonUp && !IsMouseOver && Mouse.Captured == null && Opacity > 0 &&
                    IsVisible && IsAutoHide)
                {
                    Hide();
                }
                return NativeMethods.CallNextHookEx(tempHook, code, msg, hookStruct);
            }
        }

        /// <summary>
        /// Runs a nested dispatcher loop until a Background-priority item ends it, so queued work
        /// of higher priority, such as input and rendering, runs first.
        /// </summary>
        private void DoEvents()
        {
            var frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                                                     new Action<object>(
                                                         arg => { (arg as DispatcherFrame).Continue = false; }), frame);
            Dispatcher.PushFrame(frame);
        }
    }
}
