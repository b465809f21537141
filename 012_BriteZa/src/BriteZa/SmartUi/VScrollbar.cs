/*
 * Draws a thin owner-painted vertical scrollbar and turns mouse clicks, thumb drags and wheel
 * notches into scroll steps. Every input path goes through DoScroll, which computes the new value,
 * raises Scroll, stores Value and then sends WM_VSCROLL to the linked scrollable control or the
 * parent. Value, Minimum, Maximum, LargeChange and SmallChange each call UpdateScrollInfo, which
 * sizes and places thumbRectangle from them. Thumb drags work the other way, turning the thumb's
 * pixel position back into a value. Once a control is linked through SetScrollableControl, its
 * wheel events are handled here as well.
 */
namespace BriteZa.SmartUi
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Win32;
    using Point = System.Drawing.Point;


    public class VScrollBar : UserControl
    {
        /// <summary>
        /// Floor for the thumb's height in pixels, so a very large range still leaves something to
        /// grab.
        /// </summary>
        const int MinThumbHeight = 5;
        const int OcmVScroll = 0x2115;

        private readonly Brush thumbBrush = new SolidBrush(Color.FromArgb(0x67, 0x67, 0x67));
        private readonly Pen underLinePen = new Pen(Color.Gray_xD9);

        private IContainer components;

        Control scrollableControl;

        int minimum;
        int maximum = 100;
        int smallChange = 1;
        int largeChange = 10;

        /// <summary>
        /// Thumb bounds in client coordinates; UpdateScrollInfo derives them from the value, while
        /// a drag writes Y directly and DoScroll reads it back.
        /// </summary>
        Rectangle thumbRectangle;

        /// <summary>
        /// Offset of the cursor from the thumb's top-left corner, captured on mouse down so a drag
        /// keeps the same grab point; OnMouseClick also overwrites it.
        /// </summary>
        Point mouseLocation = new Point(0, 0);
        bool thumbClicked;
        bool mouseOverThumb;

        int value;
        /// <summary>
        /// Wheel delta not yet consumed, carried between events so partial notches add up.
        /// </summary>
        int wheelDelta;

        public VScrollBar()
        {
            InitializeComponent();

            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            thumbRectangle = new Rectangle(0, 0, DefaultSize.Width, (DefaultSize.Height * LargeChange) / (Maximum - Minimum));
        }



        [Category("Action")]
        [Description("Occurs when the BriteZa.SmartUI.VScrollBar.Value property is changed")]
        public event EventHandler ValueChanged;



        [Category("Behavior")]
        [DefaultValue(10)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public int LargeChange
        {
            // Clamped to the range, so with Minimum 0 and Maximum 4 a stored 10 reads back as 4.
            get { return Math.Min(largeChange, maximum - minimum); }

            set
            {
                if (largeChange != value)
                {
                    if (value < 0) throw new ArgumentOutOfRangeException("LargeChange", value, "InvalidLowBoundArgumentEx");

                    largeChange = value;
                    UpdateScrollInfo();
                }
            }
        }



        [Category("Behavior")]
        [DefaultValue(100)]
        [Description("The upper limit of the value of the scrollable range.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public int Maximum
        {
            get { return maximum; }

            set
            {
                if (maximum != value)
                {
                    // Lowering Maximum below Minimum drags Minimum down with it. Value is then
                    // clamped into the new bounds through its setter, so ValueChanged fires if it
                    // moves; Maximum 100 to 50 with Value 80 gives Value 50.
                    if (minimum > value) minimum = value;
                    maximum = value;
                    int val = Math.Min(Value, value);
                    val = Math.Max(val, minimum);
                    Value = val;
                    UpdateScrollInfo();
                }
            }
        }



        [Category("Behavior")]
        [DefaultValue(0)]
        [Description("The lower limit of values of the scrollable range.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public int Minimum
        {
            get { return minimum; }

            set
            {
                if (minimum != value)
                {
                    if (maximum < value) maximum = value;
                    // Raising Minimum above the current value writes the field directly, which
                    // skips the bounds check and raises no ValueChanged.
                    if (value > this.value) this.value = value;
                    minimum = value;
                    UpdateScrollInfo();
                }
            }
        }


        [Category("Behavior")]
        [DefaultValue(1)]
        [Description("The value to be added to or subtracted from the VScrollBar.Value property when the scroll box is moved a small distance.")]
        public int SmallChange
        {
            get { return Math.Min(smallChange, LargeChange); }

            set
            {
                if (smallChange != value)
                {
                    if (value < 0) throw new ArgumentOutOfRangeException("SmallChange", value, "InvalidLowBoundArgumentEx");

                    smallChange = value;
                    UpdateScrollInfo();
                }
            }
        }

        /// <summary>
        /// Redeclared to carry DefaultValue(false) for the designer; reading and writing go
        /// straight to the base property.
        /// </summary>
        [DefaultValue(false)]
        public new bool TabStop
        {
            get { return base.TabStop; }
            set { base.TabStop = value; }
        }

        [Category("Behavior")]
        [DefaultValue(0)]
        [Bindable(true)]
        public int Value
        {
            get { return value; }

            set
            {
                if (this.value != value)
                {
                    // Values outside Minimum..Maximum throw, so every path that sets Value,
                    // DoScroll included, must stay in range; the thumb is repositioned before
                    // listeners hear of the change.
                    if (value < minimum || value > maximum) throw new ArgumentOutOfRangeException("Value", value, "InvalidBoundArgument");

                    this.value = value;
                    UpdateScrollInfo();
                    OnValueChanged(EventArgs.Empty);
                }
            }
        }

        protected override Size DefaultSize
        {
            get { return new Size(9, 100); }
        }


        /// <summary>
        /// Links the control whose wheel events this bar also handles and which receives its
        /// WM_VSCROLL messages; the handler moves from the old control to the new one, and null
        /// unhooks it.
        /// </summary>
        internal void SetScrollableControl(Control container)
        {
            if (container != scrollableControl)
            {
                if (scrollableControl != null)
                {
                    scrollableControl.MouseWheel -= ScrollableControl_MouseWheel;
                }

                scrollableControl = container;

                if (scrollableControl != null)
                {
                    scrollableControl.MouseWheel += ScrollableControl_MouseWheel;
                }
            }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // The thumb spans the full width; its height and position are then recomputed for the
            // new client size.
            thumbRectangle.Width = ClientRectangle.Width;
            UpdateScrollInfo();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            // Clicks on the thumb are left to the drag handlers; clicks elsewhere page by
            // LargeChange, down when below the thumb's top and up otherwise.
            if (thumbRectangle.Contains(e.Location)) return;

            mouseLocation = new Point(e.Location.X - thumbRectangle.Location.X, e.Location.Y - thumbRectangle.Location.Y);

            if (mouseLocation.Y > 0)
            {
                DoScroll(ScrollEventType.LargeIncrement);
            }
            else
            {
                DoScroll(ScrollEventType.LargeDecrement);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (thumbRectangle.Contains(e.Location))
            {
                thumbClicked = true;
                mouseLocation = new Point(e.Location.X - thumbRectangle.Location.X, e.Location.Y - thumbRectangle.Location.Y);
            }
            base.OnMouseDown(e);
        }

                        

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            if (!thumbClicked)
            {
                mouseOverThumb = false;
                Invalidate();
            }                        
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            bool oldOverThumb = mouseOverThumb;

            // During a drag the thumb stays drawn as hovered even if the cursor leaves it.
            mouseOverThumb = thumbClicked || thumbRectangle.Contains(e.Location);

            // Are we dragging the thumb?
            if (thumbClicked)
            {
                // Straddling at the top?
                if (e.Location.Y <= ClientRectangle.Y + mouseLocation.Y)
                {
                    thumbRectangle.Y = ClientRectangle.Y;
                }
                // Straddling at bottom?
                else if (e.Location.Y >= ClientRectangle.Bottom - thumbRectangle.Height + mouseLocation.Y)
                {
                    thumbRectangle.Y = ClientRectangle.Bottom - thumbRectangle.Height;
                }
                else
                {
                    thumbRectangle.Y = e.Location.Y - mouseLocation.Y;
                }
                // Each move reports ThumbTrack; DoScroll turns the new thumb Y into a value, and
                // if that changes Value, UpdateScrollInfo snaps the thumb onto that value's
                // position.
                DoScroll(ScrollEventType.ThumbTrack);
            }

            if (oldOverThumb != mouseOverThumb) Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (thumbClicked)
            {
                thumbClicked = false;
                // Releasing a drag reports the final position and then EndScroll, in that order.
                DoScroll(ScrollEventType.ThumbPosition);
                DoScroll(ScrollEventType.EndScroll);
            }
            
            base.OnMouseUp(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            wheelDelta += e.Delta;
            bool scrolled = false;

            // Each full notch of SystemInformation.MouseWheelScrollDelta gives one SmallChange
            // step, positive deltas decrementing and negative ones incrementing. With a notch of
            // 120, two events of 60 yield one step on the second; any remainder stays in
            // wheelDelta.
            while (Math.Abs(wheelDelta) >= SystemInformation.MouseWheelScrollDelta)
            {
                if (wheelDelta > 0)
                {
                    wheelDelta -= SystemInformation.MouseWheelScrollDelta;
                    DoScroll(ScrollEventType.SmallDecrement);
                    scrolled = true;
                }
                else
                {
                    wheelDelta += SystemInformation.MouseWheelScrollDelta;
                    DoScroll(ScrollEventType.SmallIncrement);
                    scrolled = true;
                }
            }

            if (scrolled)
            {
                DoScroll(ScrollEventType.EndScroll);
            }

            // Marks the wheel event handled so it is not passed on to the parent as well.
            if (e is HandledMouseEventArgs handledMouseEventArgs)
            {
                handledMouseEventArgs.Handled = true;
            }

            base.OnMouseWheel(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.FillRectangle(new SolidBrush(BackColor), ClientRectangle);
            e.Graphics.DrawLine(underLinePen, new Point(ClientRectangle.Left + ClientRectangle.Width / 2, ClientRectangle.Top), new Point(ClientRectangle.Left + ClientRectangle.Width / 2, ClientRectangle.Bottom));

            // A hovered or dragged thumb fills the full width; otherwise only a 3-pixel strip, 3
            // pixels in from the left edge, is drawn.
            if (mouseOverThumb)
            {
                e.Graphics.FillRectangle(thumbBrush, thumbRectangle);
            }
            else
            {
                Rectangle thumbRectangle2 = thumbRectangle;
                thumbRectangle2.Width = 3;
                thumbRectangle2.Location = new Point(thumbRectangle.Left + 3, thumbRectangle.Top);
                e.Graphics.FillRectangle(thumbBrush, thumbRectangle2);
            }
        }

        protected virtual void OnValueChanged(EventArgs e )
        {
            ValueChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Maps Value onto the thumb. If the range fits in one page the thumb fills the track;
        /// otherwise height is ClientHeight * LargeChange / range, at least MinThumbHeight, and Y
        /// places Value between Minimum and Maximum - LargeChange along the free track. Height 100,
        /// range 100 and LargeChange 10 give a 10-pixel thumb; Value 45 gives ratio 45 / 90 = 0.5
        /// and Y 45.
        /// </summary>
        protected void UpdateScrollInfo()
        {
            int range = Maximum - Minimum;

            // we can show all the content without a scrollbar
            if (range <= LargeChange)
            {
                thumbRectangle.Height = ClientRectangle.Height;
                thumbRectangle.Y = 0;
            }
            else
            {
                thumbRectangle.Height = (ClientRectangle.Height * LargeChange) / range;

                if (thumbRectangle.Height < MinThumbHeight) thumbRectangle.Height = MinThumbHeight;

                double ratio = ((double)Value - (double)Minimum) / ((double)range - (double)LargeChange);
                thumbRectangle.Y = (int)(ratio * (ClientRectangle.Height - thumbRectangle.Height));
            }                

            Invalidate();
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // Filter the reflected vertical scroll messages
                case OcmVScroll:
                    break;
                // Handle everything else the usual way.
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// Works out the new value for the request type, lets Scroll handlers change it through
        /// NewValue, stores it in Value and then notifies the target window. Increments stop at
        /// Maximum - LargeChange, the last value where a whole page fits; unlisted types such as
        /// EndScroll keep the current value.
        /// </summary>
        private void DoScroll(ScrollEventType type)
        {
            int newVal = value;
            int oldVal = value;

            SB info = new SB { Type = type };

            switch (type)
            {
                case ScrollEventType.First:
                    newVal = minimum;
                    break;
                case ScrollEventType.Last:
                    newVal = maximum - LargeChange;
                    break;
                case ScrollEventType.SmallDecrement:
                    newVal = Math.Max(value - SmallChange, minimum);
                    break;
                case ScrollEventType.SmallIncrement:
                    newVal = Math.Min(value + SmallChange, maximum - LargeChange);
                    break;
                case ScrollEventType.LargeDecrement:
                    newVal = Math.Max(value - LargeChange, minimum);
                    break;
                case ScrollEventType.LargeIncrement:                    
                    newVal = Math.Min(value + LargeChange, maximum - LargeChange);
                    break;
                case ScrollEventType.ThumbPosition:
                case ScrollEventType.ThumbTrack:                    

                    {
                        // Inverse of UpdateScrollInfo: thumb Y over the free track height gives
                        // the fraction of Maximum - Minimum - LargeChange, so Y 45 on a 90-pixel
                        // track gives 0 + 0.5 * 90 = 45. A thumb filling the track gives ratio 0.
                        int thHeight = ClientRectangle.Height - thumbRectangle.Height;
                        int pos = thumbRectangle.Y;

                        float ratio;
                        ratio = thHeight > 0 ? (float)pos / (float)thHeight : 0f;
                        newVal = Minimum + (int)(ratio * (Maximum - Minimum - LargeChange));

                        info.Pos = newVal;
                    }
                    
                    break;
            }
            ScrollEventArgs se = new ScrollEventArgs(type, oldVal, newVal);
            OnScroll(se);
            Value = se.NewValue;

            // Sends WM_VSCROLL with the packed request to the linked control, or to the parent's
            // handle when none is set.
            IntPtr targetHandle = scrollableControl is null ? this.Parent.Handle : scrollableControl.Handle;
            Win32.User32.NativeMethods.SendMessage(targetHandle, NativeMethods.WM_VSCROLL, (IntPtr)info, IntPtr.Zero);
        }

        private void ScrollableControl_MouseWheel(object sender, MouseEventArgs e)
        {
            // Wheel turns over the linked control scroll this bar as if they happened over it.
            OnMouseWheel(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();

            // VScrollBar
            // 
            this.Name = "VScrollBar";
            this.Size = DefaultSize;
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Packs a scroll request into one integer: type in the low 16 bits, position in the high
        /// bits, the layout WM_VSCROLL uses for its wParam. Pos 45 with ThumbTrack (5) becomes 45
        /// &lt;&lt; 16 | 5; the reverse conversion splits it the same way.
        /// </summary>
        public class SB
        {
            public int Pos { get; set; }
            public ScrollEventType Type { get; set; }

            public static explicit operator IntPtr(SB sb)
            {
                return new IntPtr(sb.Pos << 16 | (int)sb.Type);
            }

            public static explicit operator SB(IntPtr v)
            {
                return new SB
                {
                    Pos = v.ToInt32() >> 16,
                    Type = (ScrollEventType)(v.ToInt32() & 0xFFFF)
                };
            }
        }
    }
}
