/*
 * Provides a WPF window base for a topmost, non-activating on-screen panel that fades its opacity
 * in and out and restyles its buttons from LCD configuration data. The constructor builds two
 * 0.25-second opacity storyboards, and Show and Hide start them through FadeIn_Begin and
 * FadeOut_Begin. The Showing and Hiding flags clear each other and keep a running fade from being
 * restarted. On load, the Loaded handler sets native window styles, hides the window, subscribes
 * to the app-wide configuration observer, applies its current data once and sets Enable, which
 * starts the profile updates that fill button text and icons. Closing unsubscribes, stops both
 * storyboards and turns Enable off.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using BriteZa.Lcd;
using BriteZa.Win32;
using BriteZa.Win32.User32;

using Point = System.Windows.Point;


namespace BriteZa.VirtualLCD
{
    /// <summary>Basis for OSDs.</summary>
    public abstract class OnScreenDisplay : ProfileClient
    {
        #region Fields
        /// <summary>
        /// Opacity 0 to 1. Its CurrentStateInvalidated handler makes the window visible, and its
        /// Completed handler raises OnFadeInCompleted.
        /// </summary>
        readonly Storyboard fadeIn;
        readonly Storyboard fadeOut;

        /// <summary>
        /// Backing value for AlwaysShow. Only a change of value triggers a show or a hide.
        /// </summary>
        bool alwaysShow;

        /// <summary>
        /// Written through the Hiding and Showing setters, each of which clears the other flag, so
        /// after either setter runs at most one flag is true.
        /// </summary>
        bool hiding;
        bool showing;

        /// <summary>
        /// Starts as an instance rather than null, so the Equals call in the Layout setter always
        /// has a receiver.
        /// </summary>
        LayoutData layout = new LayoutData();
        #endregion

        #region Protected Properties

        #endregion
        #region Public Properties

        /// <summary>
        /// Assigning the current value again does nothing. True runs Show, and false starts a
        /// fade-out through Hide.
        /// </summary>
        public bool AlwaysShow
        {
            get { return this.alwaysShow; }
            set
            {
                if (this.alwaysShow != value)
                {
                    this.alwaysShow = value;
                    if (value) this.Show();
                    else this.Hide();
                }
            }
        }

        public Border Border { get; protected set; }

        /// <summary>
        /// Maps a button key to its border, text and icon. OnLcdCfgChanged and SetControlContent
        /// iterate it without a null check, so a derived class has to fill it before configuration
        /// or profile data arrives.
        /// </summary>
        public Dictionary<string, (Border Border, TextBlock Content, Image Icon)> ButtonControls { get; protected set; }

        /// <summary>
        /// Starts from the window resources and is replaced in OnLcdCfgChanged when a press color
        /// is configured.
        /// </summary>
        public Brush ButtonPressBackground { get; private set; }

        public Brush ButtonBackground { get; private set; }

        public Brush ButtonForeground { get; private set; }

        /// <summary>
        /// Setting true clears Hiding. A show that interrupts a fade-out therefore makes
        /// FadeOut_Completed leave the window visible.
        /// </summary>
        public bool Showing
        {
            get { return this.showing; }
            private set
            {
                this.showing = value;
                if (value) this.hiding = false;
            }
        }

        /// <summary>
        /// Setting true clears Showing, so the guard in FadeIn_Begin no longer blocks the next
        /// fade-in.
        /// </summary>
        public bool Hiding
        {
            get { return this.hiding; }
            private set
            {
                this.hiding = value;
                if (value) this.showing = false;
            }
        }

        /// <summary>
        /// Assigning an equal value raises nothing. A different value is stored first and then
        /// passed to the abstract OnLayoutChanged.
        /// </summary>
        public LayoutData Layout
        {
            get { return this.layout; }
            set
            {
                if (!this.layout.Equals(value))
                {
                    this.layout = value;
                    this.OnLayoutChanged(new LayoutChangedEventArgs(value));
                }
            }
        }

        #endregion

        #region Constructors
        protected OnScreenDisplay()
        {
            // Better preview quality for Direct3D-LCD.
            RenderOptions.SetClearTypeHint(this, ClearTypeHint.Enabled);
            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.HighQuality);

            // Considering DPI and Text Scaling.
            TextOptions.SetTextFormattingMode(this, TextFormattingMode.Display);
            TextOptions.SetTextRenderingMode(this, TextRenderingMode.ClearType);

            // FindResource throws if a key is missing, so these three resources must be reachable
            // from this window.
            ButtonPressBackground = (Brush)FindResource("OSD.ButtonPressBackground");
            ButtonBackground = (Brush)FindResource("OSD.ButtonBackground");
            ButtonForeground = (Brush)FindResource("OSD.ButtonForeground");

            // Apply the layout transform to the window size.
            var size = new Point(Width, Height);
            // Maps the designed size through LayoutTransform before it is stored. For example, a
            // scale of 2 turns 200×100 into 400×200.
            size = LayoutTransform.Value.Transform(size);
            Width = size.X;
            Height = size.Y;

            // These events are to be raised only if the OSD is loaded. The OSD may not be loaded when
            // eg. the settings are shown.
            AddHandler(LoadedEvent, new RoutedEventHandler(OnScreenDisplay_Loaded), true);

            // Fading animation for showing and hiding
            NameScope.SetNameScope(this, new NameScope());
            var animation = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromSeconds(0.25)))
            {
            };
            Storyboard.SetTarget(animation, this);
            Storyboard.SetTargetProperty(animation, new PropertyPath(OpacityProperty));
            this.fadeIn = new Storyboard
            {
            };
            this.fadeIn.Begin(this, HandoffBehavior.Compose, true);
            this.fadeIn.Children.Add(animation);
            // Completed fires once the 0.25-second fade has reached full opacity.
            this.fadeIn.Completed += this.FadeIn_Completed;
            // Fires on every clock state change. FadeIn_Started filters these so that it acts only
            // when a fade-in begins on a window that is not yet visible.
            this.fadeIn.CurrentStateInvalidated += this.FadeIn_Started;

            animation = new DoubleAnimation(1, 0, new Duration(TimeSpan.FromSeconds(0.25)))
            {
            };
            Storyboard.SetTarget(animation, this);
            Storyboard.SetTargetProperty(animation, new PropertyPath(OpacityProperty));
            this.fadeOut = new Storyboard
            {
            };
            this.fadeOut.Begin(this, HandoffBehavior.Compose, true);
            this.fadeOut.Children.Add(animation);
            // The fade-out has no start handler. FadeOut_Begin raises OnFadeOutStarted itself.
            this.fadeOut.Completed += this.FadeOut_Completed;
        }
        #endregion
        #region Overrides

        /// <summary>Hide the window before it is rendered.</summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            if (PresentationSource.FromVisual(this) is HwndSource source)
            {
                // Runs as soon as a Win32 handle source exists, so the window stays hidden until a
                // fade-in makes it visible.
                this.Visibility = Visibility.Hidden;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // Detaches from the app-wide observer so that configuration changes stop calling into
            // this closed window.
            App.LcdcfgObserver.LcdCfgChanged -= this.LcdcfgObserver_LcdCfgChanged;

            this.fadeIn?.Stop(this);
            this.fadeOut?.Stop(this);
            // Disposes the profile. The base OnClosed sets Enable to false again, but its setter
            // ignores a repeated value.
            this.Enable = false;
            
            base.OnClosed(e);
        }
        #endregion
        #region Methods

        /// <summary>Preview changes.</summary>
        public void Load()
        {
            // Occurs when settings are shown.
            if (!this.IsLoaded)
            {
                // Showing an unloaded window fires Loaded, and the Loaded handler hides it again.
                // Load therefore leaves the window loaded but invisible.
                base.Show();
            }
        }

        /// <summary>Show the OSD.</summary>
        public virtual new void Show()
        {
            // Occurs when settings are shown.
            if (!this.IsLoaded)
            {
                base.Show();
            }

            // Fades in when not already fully visible or while a fade-out is running; FadeIn_Begin
            // also ignores a fade already running.
            if (this.Visibility != Visibility.Visible || this.Hiding)
            {
                // For example, a Show arriving mid-fade-out finds Hiding true, so it starts the
                // fade-in, whose setter clears Hiding.
                this.FadeIn_Begin();
            }
        }

        /// <summary>Hide or close the OSD.</summary>
        public virtual new void Hide()
        {
            // Does not check Visibility. A second call during a fade-out is ignored by the Hiding
            // guard in FadeOut_Begin.
            this.FadeOut_Begin();
        }

        #endregion
        #region Events
        /// <summary>
        /// Closing through the button only fades the window out; the window itself stays open.
        /// </summary>
        protected void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.FadeOut_Begin();
        }

        protected virtual void OnLcdCfgChanged(LcdCfgChangedEventArgs e)
        {
            // Handlers can still arrive after closing, and this guard stops them from touching the
            // disposed window.
            if (this.IsClosed) return;

            // Don't dispatch, because this raises from App.
            var dd = e?.LcdCfgData[this.Pid];
            // If there is no configuration for this Pid, both the restyling and the button update
            // are skipped.
            if (dd != null)
            {
                var ld = dd.Layout;
                if (ld != null)
                {
                    if (this.Border != null &&
                        ld.BackColor != default)
                    {
                        var newBack = new SolidColorBrush(ld.BackColor);
                        if (!this.Border.Background.Equals(newBack))
                        {
                            this.Border.Background = newBack;
                        }
                    }

                    if (ld.ForeColor != default)
                    {
                        var newFore = new SolidColorBrush(ld.ForeColor);
                        if (!this.Foreground.Equals(newFore))
                        {
                            this.Foreground = newFore;
                        }
                    }

                    // The three button brushes are replaced before the loop below, so that loop
                    // already uses the new colors.
                    if (ld.ButtonBackColor != default)
                    {
                        this.ButtonBackground = new SolidColorBrush(ld.ButtonBackColor);
                    }

                    if (ld.ButtonForeColor != default)
                    {
                        this.ButtonForeground = new SolidColorBrush(ld.ButtonForeColor);
                    }

                    if (ld.ButtonPressBackColor != default)
                    {
                        this.ButtonPressBackground = new SolidColorBrush(ld.ButtonPressBackColor);
                    }
                }

                foreach (var element in this.ButtonControls)
                {
                    // A button whose key is reported as pressed gets the press background, and
                    // every other button gets the normal one.
                    var br = dd.IsKeyPress(element.Key) ? this.ButtonPressBackground : this.ButtonBackground;
                    if (!element.Value.Border.Background.Equals(br))
                    {
                        element.Value.Border.Background = br;
                    }

                    if (!element.Value.Content.Foreground.Equals(this.ButtonForeground))
                    {
                        element.Value.Content.Foreground = this.ButtonForeground;
                    }
                }

                // Assigned last, so OnLayoutChanged runs after all brushes and button colors have
                // been updated.
                if (ld != null) this.Layout = ld;
            }
        }

        protected override void OnProfileChanged(ProfileChangedEventArgs e)
        {
            if (this.IsClosed) return;

            var data = e?.Data;
            // Null event data is ignored. Otherwise, every button's text and icon are refreshed
            // from the profile.
            if (data != null) this.SetControlContent(data);
        }

        protected virtual void OnLoaded(RoutedEventArgs e)
        {
        }

        protected virtual void OnFadeInStarted(EventArgs e)
        {
        }

        protected virtual void OnFadeInCompleted(EventArgs e)
        {
        }

        protected virtual void OnFadeOutStarted(EventArgs e)
        {
        }

        protected virtual void OnFadeOutCompleted(EventArgs e)
        {
        }

        /// <summary>
        /// Called only when Layout receives a value not equal to the current one.
        /// </summary>
        protected abstract void OnLayoutChanged(LayoutChangedEventArgs e);

        /// <summary>
        /// Set the TOPMOST and correct window style register.
        /// </summary>
        /// <param name="sender">OSD Window.</param>
        /// <param name="e">The <see cref="RoutedEventArgs">RoutedEventArgs</see>.</param>
        private void OnScreenDisplay_Loaded(object sender, RoutedEventArgs e)
        {
            var wih = new WindowInteropHelper(this);
            // The existing extended style is read first, so the flags below are added without
            // clearing other style bits.
            var exStyle = (WindowExStyles)NativeMethods.GetWindowLong(wih.Handle, GWL.ExStyle);

            NativeMethods.SetWindowLong(
              wih.Handle,
              GWL.ExStyle,
              (int)exStyle | (int)WindowExStyles.WS_EX_NOACTIVATE | (int)WindowExStyles.WS_EX_TOPMOST);

            NativeMethods.SetWindowPos(
              wih.Handle,
              new IntPtr((int)SpecialWindowHandles.HWND_TOPMOST),
              0,
              0,
              0,
              0,
              SWP.NoSize | SWP.NoMove | SWP.FrameChanged);

            this.OnLoaded(e);
            // The window starts hidden after loading, and a later Show fades it in.
            base.Hide();
            
            App.LcdcfgObserver.LcdCfgChanged += this.LcdcfgObserver_LcdCfgChanged; // Raise event only once.
            // Applies the observer's current data immediately instead of waiting for its next
            // change.
            this.LcdcfgObserver_LcdCfgChanged(App.LcdcfgObserver, new LcdCfgChangedEventArgs(App.LcdcfgObserver.LcdCfgData));

            // Profile updates start last, after ButtonControls and the configuration have been
            // applied.
            this.Enable = true;
        }

        private void FadeIn_Begin()
        {
            // A second Show during a running fade-in returns here without restarting the
            // storyboard.
            if (this.Showing) return;
            this.Showing = true;

            this.fadeIn?.Begin(this, HandoffBehavior.Compose, true);
        }

        private void FadeOut_Begin()
        {
            if (this.Hiding) return;

            this.Hiding = true;
            this.fadeOut?.Begin(this, HandoffBehavior.Compose, true);
            // Raised right after the storyboard starts, because fadeOut has no state-change
            // handler.
            this.OnFadeOutStarted(EventArgs.Empty);
        }

        /// <summary>
        /// Occurs when the window content has been rendered for the first time after the window became visible.
        /// Using Compose, animations do not get triggered in some cases, so we just use the CurrentStateInvalidated.
        /// </summary>
        /// <param name="sender">OSD Window.</param>
        /// <param name="e">The <see cref="System.EventArgs">EventArgs</see>.</param>
        private void FadeIn_Started(object sender, EventArgs e)
        {
            if (this.IsClosed) return;

            // Sets Visibility at the start of the fade so that the rising opacity is seen. Later
            // state changes find the window visible and do nothing.
            if (this.Showing && !this.IsVisible)
            {
                this.Visibility = Visibility.Visible;
                this.OnFadeInStarted(e);
            }
        }

        /// <summary>Occurs when the showing animation has completed.</summary>
        /// <param name="sender">OSD Window.</param>
        /// <param name="e">The <see cref="System.EventArgs">EventArgs</see>.</param>
        private void FadeIn_Completed(object sender, EventArgs e)
        {
            if (this.IsClosed) return;

            // Dirty, but no way to render smoothly.
            var pnt = new BriteZa.Win32.Point();
            NativeMethods.GetCursorPos(ref pnt);
            // Moves the cursor one pixel diagonally and straight back, leaving it where it was.
            NativeMethods.SetCursorPos(pnt.X + 1, pnt.Y + 1);
            NativeMethods.SetCursorPos(pnt.X, pnt.Y);

            this.OnFadeInCompleted(e);
        }

        /// <summary>Occurs when the hiding animation has completed.</summary>
        /// <param name="sender">OSD Window.</param>
        /// <param name="e">The <see cref="System.EventArgs">EventArgs</see>.</param>
        private void FadeOut_Completed(object sender, EventArgs e)
        {
            if (this.IsClosed) return;

            // If a Show cleared Hiding during the fade, the window is neither hidden nor notified.
            if (this.Hiding)
            {
                this.OnFadeOutCompleted(e);
                this.Visibility = Visibility.Hidden;
            }
        }

        private void LcdcfgObserver_LcdCfgChanged(object sender, LcdCfgChangedEventArgs e)
        {
            if (this.IsClosed) return;

            try
            {
                // Exceptions from OnLcdCfgChanged are swallowed here, so they never reach the
                // observer that raised the event.
                this.InvokeIfRequired(w => w.OnLcdCfgChanged(e));
            }
            catch (Exception)
            {
            }
        }

        private void SetControlContent(ProfileData data)
        {
            foreach (var element in this.ButtonControls)
            {
                element.Value.Content.Text = data.GetText(element.Key);

                // Requires the icon to belong to a presented window, because otherwise FromVisual
                // yields no source.
                var trToDevice = PresentationSource.FromVisual(element.Value.Icon).CompositionTarget.TransformToDevice;
                // Converts the icon box from WPF units to device pixels. For example, at a 1.5
                // scale a 24×24 box requests a 36×36 image.
                var wdip = (Size)trToDevice.Transform(new Vector(element.Value.Icon.Width, element.Value.Icon.Height));
                var icon = data.GetImageSource(element.Key, wdip);

                if (icon != null)
                {
                    // Sizes are truncated before comparing, so a width of 24.9 against a maximum
                    // of 24 still keeps Stretch.None. Only a larger image is scaled down
                    // uniformly.
                    if ((int)icon.Width > element.Value.Icon.MaxWidth || (int)icon.Height > element.Value.Icon.MaxHeight)
                    {
                        element.Value.Icon.Stretch = Stretch.Uniform;
                    }
                    else
                    {
                        element.Value.Icon.Stretch = Stretch.None;
                    }
                }
                else
                {
                    // A missing image clears Source below and resets Stretch so that a later image
                    // is not scaled by a stale setting.
                    element.Value.Icon.Stretch = Stretch.None;
                }

                element.Value.Icon.Source = icon;
            }
        }

        #endregion
    }
}
