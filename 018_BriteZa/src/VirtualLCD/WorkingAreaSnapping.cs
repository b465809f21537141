using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using WinForms = System.Windows.Forms;

using BriteZa.Win32;
using BriteZa.Win32.User32;

using Point = System.Windows.Point;
using Rect = System.Windows.Rect;


namespace BriteZa.VirtualLCD
{
    /// <summary>
    /// A window which can be located and will snap to the working area edges.
    /// </summary>
    public partial class WorkingAreaSnapping : System.Windows.Window
    {
        #region Fields

        /// <summary>
        /// The window whose drag this area follows; its LocationChanged and
        /// PreviewMouseLeftButtonUp events drive snapping.
        /// </summary>
        private WindowBase window;
        private Point position;
        private ABEdge edge = ABEdge.None;
        private bool snap;

        private Size distance;
        private Size area;

        private int count;

        #endregion

        #region Protected Properties
        #endregion

        #region Public Properties

        /// <summary>
        /// Number of Distance steps that count as "near" an edge; the snap area is Distance times
        /// Count, e.g. a 10x20 distance with Count 3 gives a 30x60 area.
        /// </summary>
        public int Count
        {
            get { return this.count; }
            set
            {
                this.count = value;
                this.area = new Size(this.Distance.Width * this.Count, this.Distance.Height * this.Count);
            }
        }

        /// <summary>
        /// Setting Distance also fixes this window's height to one step and recomputes the snap
        /// area, so set it before relying on Height.
        /// </summary>
        public Size Distance
        {
            get { return this.distance; }
            set
            {
                this.distance = value;
                this.Height = value.Height;
                this.area = new Size(this.Distance.Width * this.Count, this.Distance.Height * this.Count);
            }
        }

        public ABEdge Edge
        {
            // Reads as None while not snapping, even though the last edge stays stored in the
            // field.
            get { return this.snap ? this.edge : ABEdge.None; }
            protected set
            {
                // Setting None hides the highlight; any other edge only records it and leaves
                // visibility to the caller.
                if (value == ABEdge.None)
                {
                    this.snap = false;
                    this.Hide();
                }
                else
                {
                    this.snap = true;
                    this.edge = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the top left which is used to snap to the window working area.
        /// </summary>
        public Point Position
        {
            get { return this.position; }
            set
            {
                this.position = value;
                this.UpdateSnapRectangle();
            }
        }

        public virtual WindowBase Window
        {
            get { return this.window; }
            set
            {
                // Handlers move from the old window to the new one, so one window is never
                // subscribed twice.
                if (this.window != value)
                {
                    if (this.window != null)
                    {
                        this.window.PreviewMouseLeftButtonUp -= this.Window_PreviewMouseLeftButtonUp;
                        this.window.LocationChanged -= this.Window_LocationChanged;
                    }
                    this.window = value;
                    if (this.window != null)
                    {
                        this.window.LocationChanged += this.Window_LocationChanged;
                        this.window.PreviewMouseLeftButtonUp += this.Window_PreviewMouseLeftButtonUp;
                    }
                }
            }
        }

        public virtual System.Drawing.Rectangle WorkingArea { get; protected set; } // screen working area

        #endregion

        #region Constructors
        public WorkingAreaSnapping()
        {
            this.InitializeComponent();
            this.AddHandler(LoadedEvent, new RoutedEventHandler(this.SnappingArea_Loaded), true);
        }

        #endregion
        #region Events

        #endregion

        #region Overrides
        /// <summary>
        /// Hides the WPF Window members so callers through this type get the virtual versions.
        /// </summary>
        public virtual new void Hide()
        {
            base.Hide();
        }

        /// <summary>
        /// Showing once forces the window to load, which runs SnappingArea_Loaded; that handler
        /// hides it again.
        /// </summary>
        public void Load()
        {
            if (!this.IsLoaded)
            {
                base.Show();
            }
        }

        public virtual new void Show()
        {
            if (!this.IsLoaded)
            {
                this.Load();
            }

            base.Show();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Updates the snapping position and snaps <see cref="Window"/> to the nearest screen edge.
        /// </summary>
        public void SnapToEdge(Point topleft)
        {
            // Position specifies the corner of this window which will be used to determine
            // the nearest screen edge.
            Position = topleft;
            SnapToEdge();
        }

        /// <summary>
        /// Snaps <see cref="Window"/> to the nearest screen edge.
        /// </summary>
        protected virtual void SnapToEdge()
        {
            // Without a target window, or while this area is disabled, nothing moves.
            if (this.window == null || !this.IsEnabled) return;

            switch (this.Edge)
            {
                // Left and Right only copy this window's Left; UpdateSnapRectangle hides the
                // highlight for those edges without repositioning it.
                case ABEdge.Left: this.window.Left = this.Left; break;
                case ABEdge.Right: this.window.Left = this.Left; break;
                case ABEdge.Top: this.window.Top = this.Top; break;
                // Aligns the target's bottom with the bottom of this one-step-high strip.
                case ABEdge.Bottom: this.window.Top = this.Top + this.Height - this.window.Height; break;
                case ABEdge.None: break;
            }
        }

        /// <summary>
        /// Retrieve the working area where the SnappingArea window is located and the
        /// position of the SnappingArea window to the nearest screen edge.
        /// </summary>
        protected virtual void UpdateSnapRectangle()
        {
            // Needs a presentation source, so this must only run once the window has loaded.
            var source = PresentationSource.FromVisual(this);
            var trToDevice = source.CompositionTarget.TransformToDevice;

            // Screen lookup works in device pixels, so the WPF position is converted first; the
            // fractional part is truncated.
            var pnt = trToDevice.Transform(this.Position);
            var wpnt = new System.Drawing.Point((int)pnt.X, (int)pnt.Y);

            this.WorkingArea = WinForms.Screen.FromPoint(wpnt).WorkingArea;
            // A point outside the working area, such as on a taskbar, clears the snap.
            if (!this.WorkingArea.Contains(wpnt))
            {
                this.Edge = ABEdge.None;
                return;
            }

            // Get the transform from device coordinates to WPF units.
            var trFromDevice = source.CompositionTarget.TransformFromDevice;
            var wpfOrigin = trFromDevice.Transform(new Point(this.WorkingArea.X, this.WorkingArea.Y));
            var wpfSize = (Size)trFromDevice.Transform(new Vector(this.WorkingArea.Width, this.WorkingArea.Height));
            var wpfWorkingArea = new Rect(wpfOrigin, wpfSize);

            // Determine which edge should be highlighted.
            this.Edge = wpfWorkingArea.GetEdge(this.Position, this.area);

            switch (this.Edge)
            {
                case ABEdge.None: return;
                case ABEdge.Left: this.Hide(); return;
                case ABEdge.Right: this.Hide(); return;
                // Rounds down to a whole step from the working area top; e.g. Y 47 with a 20 step
                // gives the row at offset 40.
                case ABEdge.Top: this.Top = wpfWorkingArea.Y + ((int)((position.Y - wpfWorkingArea.Y) / this.Distance.Height)) * this.Distance.Height; break;
                // Counts whole steps up from the bottom, rounding up; e.g. bottom 1000, Y 955,
                // step 20 gives offset 60 and a top of 940.
                case ABEdge.Bottom: this.Top = wpfWorkingArea.Bottom - ((int)((wpfWorkingArea.Bottom - position.Y - 1) / this.Distance.Height) + 1) * this.Distance.Height; break;
            }
            this.Left = wpfWorkingArea.Left;
            this.Width = wpfWorkingArea.Width;
            this.Height = this.Distance.Height;

            // Only shown while the target is being dragged, so programmatic snaps leave it hidden.
            if (this.Window.IsDragging) this.Show();
        }

        /// <summary>Occurs after the snapping area has loaded.</summary>
        protected virtual void OnLoaded(RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Set the correct window style register.
        /// </summary>
        /// <param name="sender">SnappingArea Window.</param>
        /// <param name="e">The <see cref="RoutedEventArgs">RoutedEventArgs</see>.</param>
        private void SnappingArea_Loaded(object sender, RoutedEventArgs e)
        {
            var wih = new WindowInteropHelper(this);
            var exStyle = (WindowExStyles)NativeMethods.GetWindowLong(wih.Handle, GWL.ExStyle);

            // No-activate, click-through and layered, so the highlight never takes focus or mouse
            // input from the dragged window.
            NativeMethods.SetWindowLong(
              wih.Handle,
              GWL.ExStyle,
              (int)exStyle | (int)WindowExStyles.WS_EX_NOACTIVATE | (int)WindowExStyles.WS_EX_TRANSPARENT | (int)WindowExStyles.WS_EX_LAYERED);

            this.OnLoaded(e);
            // Hidden straight after loading; Load only exists to create the window handle.
            base.Hide();
        }

        /// <summary>
        /// Snap to screen edge if dragging stopped.
        /// </summary>
        /// <param name="sender">The dragged <see cref="Window"/></param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs">MouseButtonEventArgs</see>.</param>
        private void Window_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.window.IsDragging)
            {
                // Snap first with the last edge, then hide, since Hide does not clear the edge.
                this.SnapToEdge();
                this.Hide();
            }
        }

        /// <summary>
        /// If <see cref="Window"/> is dragged, set the location of this snapping area.
        /// </summary>
        /// <param name="sender">The dragged <see cref="Window"/></param>
        /// <param name="e">The <see cref="System.EventArgs">EventArgs</see>.</param>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            if (this.window.IsDragging)
            {
                // Uses the cursor position, not the window corner, to choose the edge.
                var trFromDevice = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice;
                var lpPoint = new BriteZa.Win32.Point();
                NativeMethods.GetCursorPos(ref lpPoint);
                this.Position = trFromDevice.Transform((Point)lpPoint);
            }
        }
        #endregion
    }
}
