/*
 * Draws and drives a horizontal slider over the integer range minimum to maximum (default -10 to
 * 10). SetupTrackBar lays out the track, tick area and thumb from the client size and derives
 * tickSpace, the pixels per step; it runs whenever the size or the range changes. Clicking the
 * track jumps the thumb straight to the nearest step and raises SliderValueChanged at once.
 * Dragging moves the thumb pixel by pixel, then on release snaps it to the nearest step and raises
 * the event only if the step changed. The tooltip shows the position mapped through
 * SliderData.PositionToValue with two decimals.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace BriteZa.SmartUi
{
    public class SpeedSliderControl : Control
    {
        public bool LargeView { get; set; }

        public bool ShowTooltip
        {
            get { return showTooltip; }
            set { showTooltip = value; toolTip.Active = value; }
        }

        /// <summary>
        /// Changing either bound re-runs layout so tickSpace and the thumb match the new range; the
        /// current position is not clamped to it.
        /// </summary>
        public int Maximum
        {
            get { return maximum; }
            set
            {
                maximum = value;
                SetupTrackBar();
            }
        }

        public int Minimum
        {
            get { return minimum; }
            set
            {
                minimum = value;
                SetupTrackBar();
            }
        }

        /// <summary>
        /// Setting Value moves the thumb and repaints but neither clamps nor raises
        /// SliderValueChanged; only mouse input raises the event.
        /// </summary>
        public int Value
        {
            get { return position; }
            set
            {
                position = value;
                thumbRectangle.X = CurrentTickXCoordinate();
                if (showTooltip)
                    toolTip.SetToolTip(this, SliderData.PositionToValue(position).ToString("0.00"));
                Invalidate();
            }
        }

        public event EventHandler SliderValueChanged;

        private const int tickOffset = 7;
        private const int centerTickHeight = 7;
        private const int edgeTickHeight = 11;

        private bool Ticks { get; set; } = true;

        private TrackBarThumbState thumbState = TrackBarThumbState.Normal;
        private bool showTooltip = true;
        private Rectangle trackRectangle;
        private Rectangle ticksRectangle;
        private Rectangle thumbRectangle;

        private readonly Pen enabledPen = new Pen(Color.FromArgb(214, 214, 214));
        private readonly Pen disabledPen = new Pen(Color.FromArgb(232, 232, 232));
        private readonly Pen ticksPen = new Pen(Color.FromArgb(214, 214, 214));
        private readonly Brush enabledBrush = new SolidBrush(Color.FromArgb(235, 235, 235));
        private readonly Brush disabledBrush = new SolidBrush(Color.FromArgb(250, 250, 250));

        /// <summary>
        /// Pixels between adjacent steps; stays 0 until SetupTrackBar first runs.
        /// </summary>
        private float tickSpace;
        private bool thumbClicked;
        /// <summary>
        /// Distance from the thumb's left edge to the grab point, so dragging does not make the
        /// thumb jump under the cursor.
        /// </summary>
        private int xOffset;
        private int minimum = -10;
        private int maximum = 10;
        private readonly ToolTip toolTip;
        private int position;
        private const int wheelStep = 1;
        /// <summary>
        /// Reset on each press on the thumb and set only when the drag ends on a different step.
        /// </summary>
        private bool sliderValueChanged;
        private System.ComponentModel.IContainer components;


        public SpeedSliderControl()
        {
            LargeView = false;

            InitializeComponent();

            // Created inside the components container, so disposing components also disposes the
            // tooltip.
            toolTip = new System.Windows.Forms.ToolTip(components);
            toolTip.Active = showTooltip;

            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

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

            if (Ticks)
            {
                // Only one tick is drawn, at the track's midpoint, tickOffset pixels below the
                // track.
                int xEnd = trackRectangle.Left + trackRectangle.Width / 2;
                e.Graphics.DrawLine(ticksPen, xEnd, trackRectangle.Bottom + tickOffset, xEnd, trackRectangle.Bottom + tickOffset + centerTickHeight);
            }
            // The thumb image is drawn 2 pixels lower than thumbRectangle, while hit testing uses
            // the unshifted rectangle; the Hot state draws ThumbPressed and Pressed draws
            // ThumbPressedBlue.
            if (!Enabled)
                e.Graphics.DrawImage(Resource.ThumbDisabled, thumbRectangle.X, thumbRectangle.Y + 2, thumbRectangle.Width, thumbRectangle.Height);
            else
            {
                if (thumbState == TrackBarThumbState.Normal)
                    e.Graphics.DrawImage(Resource.ThumbEnabled, thumbRectangle.X, thumbRectangle.Y + 2, thumbRectangle.Width, thumbRectangle.Height);
                else
                {
                    if (thumbState == TrackBarThumbState.Pressed)
                        e.Graphics.DrawImage(Resource.ThumbPressedBlue, thumbRectangle.X, thumbRectangle.Y + 2, thumbRectangle.Width, thumbRectangle.Height);
                    else
                        e.Graphics.DrawImage(Resource.ThumbPressed, thumbRectangle.X, thumbRectangle.Y + 2, thumbRectangle.Width, thumbRectangle.Height);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (thumbRectangle.Contains(e.Location))
            {
                sliderValueChanged = false;

                thumbClicked = true;
                // Remembers where inside the thumb the press landed; OnMouseMove subtracts it from
                // the cursor X.
                xOffset = e.Location.X - thumbRectangle.X;

                thumbState = TrackBarThumbState.Pressed;
            }
            else
            {
                // The click is mapped to the step whose thumb would be centred under the cursor:
                // with a 20-pixel thumb, track at X=0 and tickSpace 9.45, a click at X=60 gives
                // round(50 / 9.45) = 5, so position -5, then clamped to the range.
                int newPosition = (int)Math.Round((e.Location.X - thumbRectangle.Width / 2 - trackRectangle.X) / tickSpace) + minimum;
                newPosition = Math.Min(maximum, Math.Max(minimum, newPosition));

                if (newPosition != position)
                {
                    position = newPosition;
                    thumbRectangle.X = CurrentTickXCoordinate();

                    if (showTooltip)
                        toolTip.SetToolTip(this, SliderData.PositionToValue(position).ToString("0.00"));

                    // Track clicks report the change immediately, unlike drags, which report on
                    // release.
                    SliderValueChanged?.Invoke(this, EventArgs.Empty);
                }
            }

            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (thumbClicked)
            {
                thumbClicked = false;

                // The dragged pixel position is rounded to the nearest step; OnMouseMove's
                // clamping keeps the result within the range.
                int newPosition = (int)Math.Round((thumbRectangle.X - trackRectangle.X) / tickSpace) + minimum;

                if (newPosition != position)
                {
                    sliderValueChanged = true;
                    position = newPosition;
                }

                // Snaps the thumb from its free pixel position back onto the exact step
                // coordinate.
                thumbRectangle.X = CurrentTickXCoordinate();

                Invalidate();

                if (sliderValueChanged)
                    SliderValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (thumbClicked)
            {
                // Keeps the thumb's left edge between the track's left and right ends while
                // dragging.
                if (e.Location.X - xOffset < trackRectangle.X)
                    thumbRectangle.X = trackRectangle.X;
                else if (e.Location.X - xOffset + thumbRectangle.Width + 1 > trackRectangle.Right)
                    thumbRectangle.X = trackRectangle.Right - thumbRectangle.Width + 1;
                else
                    thumbRectangle.X = e.Location.X - xOffset;
            }
            else
                thumbState = thumbRectangle.Contains(e.Location) ? TrackBarThumbState.Hot : TrackBarThumbState.Normal;
            Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            // Takes focus only when focus is already somewhere inside the parent.
            if (Parent.ContainsFocus)
                Focus();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            thumbState = TrackBarThumbState.Normal;
            Invalidate();
        }

        private void SetupTrackBar()
        {
            {
                trackRectangle.X = ClientRectangle.X;
                trackRectangle.Y = ClientRectangle.Y + 20;
                trackRectangle.Width = ClientRectangle.Width - 1;
                trackRectangle.Height = LargeView ? 4 : 3;

                ticksRectangle.X = trackRectangle.X + 4;
                ticksRectangle.Y = trackRectangle.Y + 16;
                ticksRectangle.Width = trackRectangle.Width - 9;
                ticksRectangle.Height = 4;

                // Example: a client width of 200 gives a track width of 199 and a tick width of
                // 190, so tickSpace = 189 / 20 = 9.45 for the range -10 to 10.
                tickSpace = (ticksRectangle.Width - 1) / (float)(maximum - minimum);

                thumbRectangle.Size = Resource.ThumbEnabled.Size;
                thumbRectangle.X = CurrentTickXCoordinate();
                thumbRectangle.Y = trackRectangle.Y - 8;
            }
        }

        private int CurrentTickXCoordinate()
        {
            // Guards the state before any layout, and the case of a one-pixel tick area, by
            // pinning the thumb to X = 0.
            if (tickSpace == 0)
                return 0;

            // Position 0 with tickSpace 9.45 gives Math.Round(94.5), which rounds to the even 94.
            return (int)Math.Round(tickSpace * (position - minimum));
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
            components = new System.ComponentModel.Container();
        }
    }
}
