/*
 * Base window for a device's virtual display. It looks up the device profile by id and registers
 * itself under a random name, so that opacity storyboards can target it for fading in and out.
 * Once loaded, it becomes non-activating, hides, restores its saved position and subscribes to
 * profile and configuration events. Those events are passed to the UI thread before reaching the
 * abstract handlers that subclasses implement. Show positions the window inside a screen and fades
 * it in; Hide fades it out. Closing saves the position, and Closed unsubscribes.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using System.Windows.Shapes;
using System;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using _cyvaTor.Properties;
using briteza;
using System.ComponentModel;


namespace _cyvaTor
{
    public abstract class VirtualLCD : Window
    {
        /// <summary>
        /// m_hiding and m_showing are kept mutually exclusive by the private setters below, so at
        /// most one fade direction is marked as current.
        /// </summary>
        private bool m_hiding;
        private bool m_showing;
        /// <summary>
        /// Device id given by the subclass; it indexes the profile table and prefixes the window
        /// name.
        /// </summary>
        int m_pid;
        Storyboard m_fadeIn;
        Storyboard m_fadeOut;
        /// <summary>
        /// True only while the mouse is captured by a left-button press on the window.
        /// </summary>
        private bool m_bIsDragging = false;
        /// <summary>
        /// Grab point in window coordinates, kept for the whole drag.
        /// </summary>
        private Point m_mousePosition;

        private DeviceProfile Profile;

        protected abstract void OnLcdCfgChanged(object sender, LcdCfgChangedEventArgs e);
        protected abstract void OnProfileChanged(object sender, ProfileChangedEventArgs e);

        public VirtualLCD()
        {
            RenderOptions.SetClearTypeHint(this, ClearTypeHint.Enabled);
            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.HighQuality);
            TextOptions.SetTextFormattingMode(this, TextFormattingMode.Display);
            TextOptions.SetTextRenderingMode(this, TextRenderingMode.ClearType);


            // Scales the design size by the layout transform, so a window with a scaling transform
            // gets a matching outer size.
            Point p = new Point(Width, Height);
            p = LayoutTransform.Value.Transform(p);
            Width  = p.X;
            Height = p.Y;
            // Passing true makes the handler run even if Loaded was already marked handled.
            this.AddHandler(Window.LoadedEvent, new RoutedEventHandler(VirtualLCD_Loaded), true);
            MouseLeftButtonDown += VirtualLCD_MouseLeftButtonDown;
            MouseMove += VirtualLCD_MouseMove;
            MouseLeftButtonUp += VirtualLCD_MouseLeftButtonUp;
        }
        public VirtualLCD(int pid) : this()
        {
            m_pid = pid;

            // For example, a pid of 0x1a gives "x1a_" followed by eight random characters, so
            // several windows never share a name.
            String naming = "x" + m_pid.ToString("x") + "_" + General.RandomString(8);
            // Create Name Scope
            NameScope.SetNameScope(this, new NameScope());
            // Register Name
            Name = naming;
            // The storyboards find their target by this name, so it must be registered in the
            // window's own name scope before they begin.
            RegisterName(Name, this);

            // create Fade In
            DoubleAnimation doubleAnimation = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromSeconds(.25) ));
            // Set Target Element Name
            Storyboard.SetTargetName(doubleAnimation, naming);
            // Set Target Property (Opacity)
            Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath(OpacityProperty));
            // Add DoubleAnimation to Storyboard
            m_fadeIn = new Storyboard();
            // The same name and Opacity target are used by both storyboards; only the From and To
            // values differ.
            m_fadeIn.Children.Add(doubleAnimation);
            m_fadeIn.Completed += m_fadeIn_Completed;
            // State changes of the fade-in clock are used to show the window the moment the
            // animation becomes active.
            m_fadeIn.CurrentStateInvalidated += m_fadeIn_CurrentStateInvalidated;

            // Create Fade Out
            doubleAnimation = new DoubleAnimation(1, 0, new Duration(TimeSpan.FromSeconds(.25)));
            Storyboard.SetTargetName(doubleAnimation, naming);
            Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath(OpacityProperty));
            m_fadeOut = new Storyboard();
            m_fadeOut.Children.Add(doubleAnimation);
            m_fadeOut.Completed += m_fadeOut_Completed;



            // The profile is only subscribed to later, in the Loaded handler.
            Profile = App.ProfileObserver.Profiles[pid];

        }


        public bool IsShowing
        {
            get
            {                
                return m_showing;
            }
        }
        private bool showing
        {
            get {return m_showing;}
            // Marking a show clears any pending hide, so a fade-out completing afterwards will not
            // hide the window.
            set { m_showing = value; if (value) m_hiding = false; }
        }

        public bool IsHiding
        {
            get
            {
                return m_hiding;
            }
        }
        private bool hiding
        {
            get { return m_hiding; }
            // Marking a hide clears showing, which is what lets FadeOut_Completed hide the window.
            set { m_hiding = value; if (value) m_showing = false; }
        }
        public int Pid
        {
            get
            {
                return m_pid;
            }
        }

        private void FadeIn_Begin()
        {
            showing = true;
            try
            {
                // Any exception from querying the current state is swallowed, so the Begin in
                // finally still runs.
                m_fadeIn?.GetCurrentState(this);
            }
            catch
            {
            }
            finally
            {
                // Compose hands the Opacity property over to this animation without removing one
                // that is already running.
                m_fadeIn.Begin(this, HandoffBehavior.Compose);
            }
        }
        private void FadeOut_Begin()
        {
            hiding = true;
            try
            {
                m_fadeOut?.GetCurrentState(this);
            }
            catch
            {
            }
            finally
            {
                m_fadeOut.Begin(this, HandoffBehavior.Compose);
            }
        }

        private void FadeIn_Started(object sender, EventArgs e)
        {
            // The window is shown at the start of the fade, when opacity is still at its starting
            // value, so it does not flash at full opacity.
            Clock clock = (Clock)sender;
            if (clock != null)
                if (clock.CurrentState == ClockState.Active)
                {
                    base.Show();
                }
        }
        private void FadeIn_Completed(object sender, EventArgs e)
        {
            // if the mouse cursor is above a layered window,
            // the cursor will disappear
            // by actually moving the cursor the cursor will be visible again
            NativeMethods.POINT position = new NativeMethods.POINT();
            NativeMethods.GetCursorPos(out position);
            NativeMethods.SetCursorPos(position.x + 1, position.y + 1);
            NativeMethods.SetCursorPos(position.x, position.y);
        }
        private void FadeOut_Completed(object sender, EventArgs e)
        {
            // If Show ran during the fade-out, hiding is false by now and the window stays
            // visible.
            if (hiding) 
                base.Hide();
        }

        private void m_fadeOut_Completed(object sender, EventArgs e)
        {
            FadeOut_Completed(sender, e);
        }
        private void m_fadeIn_CurrentStateInvalidated(object sender, EventArgs e)
        {
            FadeIn_Started(sender, e);
        }
        private void m_fadeIn_Completed(object sender, EventArgs e)
        {
            FadeIn_Completed(sender, e);
        }

        public new void Show()
        {
            // Before the first load, the window is really shown so that Loaded fires; the Loaded
            // handler then hides it again.
            if (!IsLoaded)
            {
                base.Show();
                return;
            }
            // calculate Initial Position
            SetInitialPosition();

            FadeIn_Begin();
        }

        #region Hide
        public new void Hide()
        {
            // The window only disappears when the fade-out completes, and only if no Show
            // intervened.
            FadeOut_Begin();
        }
        #endregion

        /// <summary>
        /// Left and Top both at 0 means no position is stored. The window is then centred on the
        /// mouse: at a scale of 1, a cursor at 800,600 with a 200x100 window gives Left 700 and Top
        /// 550.
        /// </summary>
        private void SetInitialPosition()
        {
            Point pointNoMargin;
            Point pointDevice;
            Point size;

            // no Position in Settings -> use Mouse Position
            if ((Left == 0) && (Top == 0))
            {
                NativeMethods.POINT pointMouse = new NativeMethods.POINT(0, 0);
                NativeMethods.GetCursorPos(out pointMouse);

                Matrix transform;
                // A temporary HwndSource supplies the device-to-DIP transform, so cursor pixels
                // are converted to the units that Left and Top use.
                using (HwndSource hwndSource = new HwndSource(new HwndSourceParameters()))
                {
                    transform = hwndSource.CompositionTarget.TransformFromDevice;
                }
                pointDevice = transform.Transform(new Point(pointMouse.x, pointMouse.y));

                Left = pointDevice.X - Width / 2;
		        Top = pointDevice.Y - Height / 2;
            }
            
            pointNoMargin = new Point(Left, Top);
	        Point pointScreen = this.PointToScreen(new Point(0,0));
	        System.Drawing.Point point = new System.Drawing.Point((int)pointScreen.X, (int)pointScreen.Y);
	        // find screen
	        Screen screen = Screen.FromPoint(point);
	        System.Drawing.Rectangle workingArea = screen.WorkingArea;
	        // An empty working area is replaced by the primary screen's working area.
	        if (workingArea.IsEmpty)
	        {
	            screen = Screen.PrimaryScreen;
		        workingArea = screen.WorkingArea;
	        }
            // Wraps the corner by whole working-area sizes. For example, with a working area from
            // x 0 to 1920, an x of -100 becomes 1820.
            if (!workingArea.Contains(point))
            {
                while (workingArea.Left > point.X)
                    point.X += workingArea.Width;
                while (workingArea.Right < point.X)
                    point.X -= workingArea.Width;
                while (workingArea.Top > point.Y)
                    point.Y += workingArea.Height;
                while (workingArea.Bottom < point.Y)
                    point.Y -= workingArea.Height;
            }

            pointScreen.X = point.X;
            pointScreen.Y = point.Y;
            // update pointNoMargin
            pointNoMargin += (Vector)this.PointFromScreen(pointScreen);
            
            // set the Margin
            Left = pointNoMargin.X;
            Top = pointNoMargin.Y;

            // get the screen size
            // update pointNoMargin again to make sure that the OSD stays inside the current screen
            size = this.PointFromScreen(new Point(screen.Bounds.Right, screen.Bounds.Bottom));
            if (ActualWidth > size.X)
                pointNoMargin.X -= (ActualWidth - size.X);
            if (ActualHeight > size.Y)
                pointNoMargin.Y -= (ActualHeight - size.Y);

            // update the Margin
            Left = pointNoMargin.X;
            Top = pointNoMargin.Y;
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            var source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                var value = source.Handle;
                // Keeps the window hidden once its native handle exists, before anything is
                // rendered.
                Visibility = System.Windows.Visibility.Hidden;
            }
        }
        protected override void OnClosed(EventArgs e)
        {
            // Unsubscribing here stops the profile and configuration sources from keeping the
            // closed window alive or calling into it.
            Profile.ProfileChanged -= onProfileChanged;
            Profile = null;
            App.LcdcfgObserver.LcdCfgChanged -= onLcdCfgChanged;
            m_fadeIn = null;
            m_fadeOut = null;


            base.OnClosed(e);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Runs after the base handling, so it saves the position whether or not a Closing
            // handler cancelled the close.
            VirtualLCD_Closing(this, e);
        }

        private void VirtualLCD_Loaded(object sender, RoutedEventArgs e)
        {
            WindowInteropHelper wndHelper = new WindowInteropHelper(this);

            // make non-activating
            NativeMethods.WindowExStyles exStyle = (NativeMethods.WindowExStyles)NativeMethods.GetWindowLong(wndHelper.Handle, (int)NativeMethods.WindowLongFlags.GWL_EXSTYLE);
            // WS_EX_NOACTIVATE lets the display appear without taking focus from the active
            // application.
            NativeMethods.SetWindowLong(wndHelper.Handle, (int)NativeMethods.WindowLongFlags.GWL_EXSTYLE, (int)(exStyle | NativeMethods.WindowExStyles.WS_EX_NOACTIVATE));

            // The base Hide is used here instead of the fade, so the window disappears at once
            // after the first Show.
            base.Hide();
            System.Drawing.Point point = new System.Drawing.Point((int)Settings.Default.Position.X, (int)Settings.Default.Position.Y);
            Left = point.X;
            Top  = point.Y;

            App.LcdcfgObserver.LcdCfgChanged += onLcdCfgChanged;
            // Raising is enabled before subscribing, so changes start flowing only once this
            // window listens.
            Profile.EnableRaisingEvents = true;
            Profile.ProfileChanged += onProfileChanged;

        }


        private void onLcdCfgChanged(object sender, LcdCfgChangedEventArgs e)
        {
            try
            {
                // Calls the handler directly on the UI thread; from other threads it queues the
                // call on the dispatcher, and any exception is swallowed.
                if (CheckAccess())
                    OnLcdCfgChanged(sender, e);
                else
                    Dispatcher.BeginInvoke(new LcdCfgChangedEventHandler(OnLcdCfgChanged), sender, e);
            }
            catch (Exception) { }
        }
        private void onProfileChanged(object sender, ProfileChangedEventArgs e)
        {
            // this will be raised in reader thread
            // raise the correct event in the main thread
            try
            {
                // Subclasses always receive profile changes on the UI thread, so they can touch
                // their controls directly.
                if (CheckAccess())
                    OnProfileChanged(sender, e);
                else
                    Dispatcher.BeginInvoke(new ProfileChangedEventHandler(OnProfileChanged), sender, e);
            }
            catch (Exception) { }
        }

        private void VirtualLCD_Closing(object sender, CancelEventArgs e)
        {
            // Saves the current Left and Top; the Loaded handler reads them back on the next run.
            Settings.Default.Position = new Point(Left, Top);
            Settings.Default.Save();
        }


        protected void btnClose_Click(object sender, RoutedEventArgs e)
        {
            FadeOut_Begin();
        }

        private void VirtualLCD_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // A drag starts only if the capture succeeds.
            m_bIsDragging = this.CaptureMouse();
            m_mousePosition = e.GetPosition(this);
        }
        private void VirtualLCD_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {

            if (m_bIsDragging
                && e.LeftButton == MouseButtonState.Pressed)
            {
                // The window moves with the mouse, so the cursor keeps the same offset from its
                // corner throughout the drag.
                Vector v = e.GetPosition(this) - this.m_mousePosition;
                Left += v.X;
                Top  += v.Y;
            }
        }

        private void VirtualLCD_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // if we have been dragging...
            if (m_bIsDragging)
            {
                // Releasing capture ends the drag, so later moves without the button no longer
                // move the window.
                this.ReleaseMouseCapture();
                m_bIsDragging = false;
            }
        }


        private void VirtualLCD_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the right button fades the window out in the same way as Hide.
            FadeOut_Begin();
        }
    }
}
