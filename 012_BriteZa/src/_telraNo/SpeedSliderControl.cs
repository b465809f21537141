/*
 * A horizontal slider control that draws its own track, a centre tick and a thumb image, and maps
 * integer positions from Minimum to Maximum (default -10 to 10) onto pixel columns. SetupTrackBar
 * computes the track and thumb rectangles and the pixel spacing per step (tickSpace) whenever the
 * size or range changes. CurrentTickXCoordinate turns the stored position into a thumb X. Clicking
 * the track jumps straight to the nearest step, while dragging the thumb moves it freely in pixels
 * and only snaps to a step on mouse up. Both mouse paths raise SliderValueChanged when the
 * position changes, but setting Value in code does not.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace _telraNo
{
    public class SpeedSliderControl : Control
    {
        /// <summary>
        /// tickOffset is the gap in pixels between the track's bottom edge and the centre tick, and
        /// centerTickHeight is that tick's length, both used in OnPaint.
        /// </summary>
        private const int tickOffset = 7;
        private const int centerTickHeight = 7;
        private const int edgeTickHeight = 11;
        /// <summary>
        /// This is the distance from the thumb's left edge to the point where it was grabbed, so
        /// the grab point stays under the cursor while dragging.
        /// </summary>
        private int xOffset;
        private ToolTip toolTip;
        private Rectangle trackRectangle = new Rectangle();
        private Rectangle ticksRectangle = new Rectangle();
        private Rectangle thumbRectangle = new Rectangle();
        /// <summary>
        /// This holds the pixels per position step and stays zero until SetupTrackBar first runs,
        /// which CurrentTickXCoordinate checks for.
        /// </summary>
        private float tickSpace = 0;
        /// <summary>
        /// This is true only between a mouse down on the thumb and the following mouse up, and it
        /// switches OnMouseMove from hover tracking to dragging.
        /// </summary>
        private bool thumbClicked = false;
        private TrackBarThumbState thumbState = TrackBarThumbState.Normal;
        private bool showTooltip = true;
        private int minimum = -10;
        private int maximum = 10;
        private int position = 0;
        private const int wheelStep = 1;
        private Pen enabledPen = new Pen(Color.FromArgb(214, 214, 214));
        private Pen disabledPen = new Pen(Color.FromArgb(232, 232, 232));
        private Pen ticksPen = new Pen(Color.FromArgb(214, 214, 214));
        private Brush enabledBrush = new SolidBrush(Color.FromArgb(235, 235, 235));
        private Brush disabledBrush = new SolidBrush(Color.FromArgb(250, 250, 250));
        /// <summary>
        /// This is cleared on each thumb press and set in OnMouseUp only if the snapped position
        /// differs, so a drag that returns to its start raises no event.
        /// </summary>
        private bool sliderValueChanged = false;
        private IContainer components = null;

        public event EventHandler SliderValueChanged;

        public bool LargeView
        {
            get; set;
        }

        public bool ShowTooltip
        {
            get { return showTooltip; }
            // The toolTip field is created in the constructor, so the setter relies on
            // construction having finished.
            set { showTooltip = value; toolTip.Active = value; }
        }

        public int Maximum
        {
            get { return this.maximum; }
            // Changing either bound recomputes tickSpace and moves the thumb to match the new
            // range.
            set { this.maximum = value; SetupTrackBar(); }
        }

        public int Minimum
        {
            get { return this.minimum; }
            set { this.minimum = value; SetupTrackBar(); }
        }

        public int Value
        {
            get { return  this.position; }
            set
            {
                // The value is stored as given and SliderValueChanged is not raised, so only mouse
                // input notifies listeners.
                this.position = value;
                thumbRectangle.X = CurrentTickXCoordinate();
                if (showTooltip) toolTip.SetToolTip(this, SliderData.PositionToValue(position).ToString("0.00"));
                this.Invalidate();
            }
        }

        public SpeedSliderControl()
        {
            LargeView = false;
            InitializeComponent();
            // Because the tooltip is created with the components container, Dispose releases it
            // along with that container.
            toolTip = new ToolTip(components);
            toolTip.Active = showTooltip;

            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // Layout is recomputed on every client resize, so tickSpace always matches the current
            // width.
            ClientSizeChanged += SpeedSliderControl_ClientSizeChanged;
        }

        private void SpeedSliderControl_ClientSizeChanged(object sender, EventArgs e)
        {
            SetupTrackBar();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Enabled)
            {
                e.Graphics.FillRectangle(enabledBrush, trackRectangle);
                e.Graphics.DrawRectangle(enabledPen, trackRectangle);
            }
            else
            {
                e.Graphics.FillRectangle(disabledBrush, trackRectangle);
                e.Graphics.DrawRectangle(disabledPen, trackRectangle);
            }

            // A single tick marks the middle of the track, below its bottom edge.
            int centerX = trackRectangle.Left + trackRectangle.Width / 2;
            e.Graphics.DrawLine(ticksPen, centerX, trackRectangle.Bottom + tickOffset, centerX, trackRectangle.Bottom + tickOffset + centerTickHeight);
            // A disabled control always shows the disabled image. Otherwise Normal and Pressed
            // have their own images, and any other state (Hot while hovering) uses ThumbPressed.
            if (!Enabled)
            {
                e.Graphics.DrawImage(Resource.ThumbDisabled, thumbRectangle.X, thumbRectangle.Y + 2, thumbRectangle.Width, thumbRectangle.Height);
            }
            else if (thumbState == TrackBarThumbState.Normal)
            {
                e.Graphics.DrawImage(Resource.ThumbEnabled, thumbRectangle.X, thumbRectangle.Y + 2, thumbRectangle.Width, thumbRectangle.Height);
            }
            else if (thumbState == TrackBarThumbState.Pressed)
            {
                e.Graphics.DrawImage(Resource.ThumbPressedBlue, thumbRectangle.X, thumbRectangle.Y + 2, thumbRectangle.Width, thumbRectangle.Height);
            }
            else
            {
                e.Graphics.DrawImage(Resource.ThumbPressed, thumbRectangle.X, thumbRectangle.Y + 2, thumbRectangle.Width, thumbRectangle.Height);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (thumbRectangle.Contains(e.Location))
            {
                sliderValueChanged = false;
                thumbClicked = true;
                xOffset = e.Location.X - thumbRectangle.X;
                thumbState = TrackBarThumbState.Pressed;
            }
            else
            {
                // The click point is shifted left by half the thumb width so that the thumb
                // centres on the cursor. With tickSpace 9.45, a 20-pixel thumb and a click at
                // X=120, this gives round(110/9.45)=12, and 12 + (-10) = 2.
                int position = (int)Math.Round((e.Location.X - thumbRectangle.Width / 2 - trackRectangle.X) / tickSpace) + minimum;
                // Clicks beyond either end are clamped to the range.
                position = Math.Min(maximum, Math.Max(minimum, position));
                if (position != this.position)
                {
                    this.position = position;
                    thumbRectangle.X = CurrentTickXCoordinate();
                    if (showTooltip) toolTip.SetToolTip(this, SliderData.PositionToValue(position).ToString("0.00"));
                    if (SliderValueChanged != null)
                    {
                        SliderValueChanged(this, new EventArgs());
                    }
                }
            }
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (thumbClicked)
            {
                thumbClicked = false;
                // The dragged pixel X is converted back to the nearest step, and the thumb is then
                // snapped onto that step's exact coordinate.
                int position = (int)Math.Round((thumbRectangle.X - trackRectangle.X) / tickSpace) + minimum;
                if (position != this.position)
                {
                    sliderValueChanged = true;
                    this.position = position;
                }
                thumbRectangle.X = CurrentTickXCoordinate();
                Invalidate();
                if (SliderValueChanged != null && sliderValueChanged)
                {
                    SliderValueChanged(this, new EventArgs());
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (thumbClicked)
            {
                // The thumb is kept within the track's left and right edges while dragging, so the
                // position computed at release stays close to the range.
                if (e.Location.X - xOffset < trackRectangle.X)
                {
                    thumbRectangle.X = trackRectangle.X;
                }
                else if ((e.Location.X - xOffset) + thumbRectangle.Width + 1 > trackRectangle.Right)
                {
                    thumbRectangle.X = trackRectangle.Right - thumbRectangle.Width + 1;
                }
                else
                {
                    thumbRectangle.X = e.Location.X - xOffset;
                }
            }
            else
            {
                thumbState = thumbRectangle.Contains(e.Location) ? TrackBarThumbState.Hot : TrackBarThumbState.Normal;
            }

            Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            // The control takes focus on hover only when its parent already holds focus, so the
            // mouse does not pull focus in from another window area.
            if (Parent.ContainsFocus)
            {
                Focus();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            thumbState = TrackBarThumbState.Normal;
            Invalidate();
        }

        private void SetupTrackBar()
        {
            using (CreateGraphics())
            {
                trackRectangle.X = ClientRectangle.X;
                // The track sits 20 pixels below the top, and the thumb is placed 8 pixels above
                // the track.
                trackRectangle.Y = ClientRectangle.Y + 20;
                trackRectangle.Width = ClientRectangle.Width - 1;
                trackRectangle.Height = LargeView ? 4 : 3;
                ticksRectangle.X = trackRectangle.X + 4;
                ticksRectangle.Y = trackRectangle.Y + 16;
                ticksRectangle.Width = trackRectangle.Width - 9;
                ticksRectangle.Height = 4;
                // For a 200-pixel-wide client, the track width is 199 and the tick width is 190,
                // so tickSpace is (190-1)/(10-(-10)) = 9.45.
                tickSpace = (ticksRectangle.Width - 1.0f) / (maximum - minimum);
                thumbRectangle.Size = Resource.ThumbEnabled.Size;
                thumbRectangle.X = CurrentTickXCoordinate();
                thumbRectangle.Y = trackRectangle.Y - 8;
            }
        }

        /// <summary>
        /// The X offset is measured from zero: tickSpace times the steps above minimum. For
        /// position 0 with minimum -10 and tickSpace 9.45, this is Math.Round(94.5), which banker's
        /// rounding gives as 94.
        /// </summary>
        private int CurrentTickXCoordinate()
        {
            if (tickSpace == 0)
            {
                return 0;
            }
            else
            {
                return (int)Math.Round(tickSpace * (position - minimum));
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Only the container is disposed here. It holds the tooltip.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
