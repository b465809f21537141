/*
 * Draws a flat, horizontal integer slider with one tick per value from Minimum to Maximum.
 * SetupTrackBar derives the track, tick and thumb rectangles and the pixel step per value from the
 * client size. CurrentTickXCoordinate turns the working position into the thumb's left edge.
 * Clicking off the thumb jumps Value to the nearest tick, while dragging the thumb moves only the
 * working position, one tick per mouse move, and commits it to Value on release.
 * FlatTrackBarRenderer does all the drawing.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using VisualStyles = System.Windows.Forms.VisualStyles;

namespace BriteZa.SmartUi
{
    public class FlatTrackBar : Control
    {
        private readonly ToolTip toolTip;
        private int minimum;
        private int maximum = 10;
        private int numberTicks = 11;
        private Rectangle trackRectangle;
        private Rectangle ticksRectangle;
        private Rectangle thumbRectangle;
        private float thumbOffset;
        /// <summary>
        /// Working tick, which differs from currentValue only while the thumb is held.
        /// </summary>
        private int position;
        private int currentValue;
        private float tickSpace;
        private bool thumbClicked;
        private VisualStyles.TrackBarThumbState thumbState = VisualStyles.TrackBarThumbState.Normal;

        public FlatTrackBar()
        {
            InitializeComponent();
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            toolTip = new ToolTip(components)
            {
                Active = false
            };
        }

        public event EventHandler ValueChanged;

        public bool ShowTooltip { get; set; }

        /// <summary>
        /// Clamps to Minimum and Maximum, so setting 15 when Maximum is 10 stores 10. Only a real
        /// change moves the thumb, repaints and raises ValueChanged.
        /// </summary>
        public int Value
        {
            get { return currentValue; }
            set
            {
                if (Maximum < value)
                {
                    value = Maximum;
                }
                else if (Minimum > value)
                {
                    value = Minimum;
                }
                if (currentValue != value)
                {
                    currentValue = value;
                    position = value;
                    thumbRectangle.X = CurrentTickXCoordinate();
                    Invalidate();
                    ValueChanged?.Invoke(this, EventArgs.Empty);
                    if (ShowTooltip)
                    {
                        toolTip.Active = true;
                        // The integer is shown with two decimals, for example 5 as "5.00".
                        toolTip.SetToolTip(this, value.ToString("0.00"));
                    }
                }
            }
        }

        public virtual bool RightToLeftLayout { get; set; }

        public int Minimum
        {
            get
            {
                return minimum;
            }
            set
            {
                if (minimum != value)
                {
                    minimum = value;
                    // The tick count stays one per integer value. Reassigning Value afterwards
                    // re-clamps it, but raises ValueChanged only if the clamp changes it.
                    numberTicks = Maximum - Minimum + 1;
                    SetupTrackBar();
                    Value = currentValue;
                }
            }
        }

        public int Maximum
        {
            get
            {
                return maximum;
            }
            set
            {
                if (maximum != value)
                {
                    maximum = value;
                    numberTicks = Maximum - Minimum + 1;
                    SetupTrackBar();
                    // Example: with Value 8, lowering Maximum to 5 sets Value to 5 and raises
                    // ValueChanged.
                    Value = currentValue;
                }
            }
        }

        protected override Size DefaultSize
        {
            get { return new Size(104, 56); }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            if (Parent.ContainsFocus)
            {
                Focus();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            thumbState = VisualStyles.TrackBarThumbState.Normal;
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (thumbRectangle.Contains(e.Location))
            {
                thumbClicked = true;
                thumbState = VisualStyles.TrackBarThumbState.Pressed;
                Invalidate();
            }
            else
            {
                // Removes the track offset and half the thumb width, then rounds to a step. On the
                // default 104-pixel width (step 8.1) with a 10-pixel thumb, x 40 gives (40 − 5 −
                // 7) / 8.1 ≈ 3.46, so tick 3 above Minimum.
                int tick = (int)Math.Round((double)((e.Location.X - thumbRectangle.Width / 2 - trackRectangle.X) / tickSpace)) + minimum;
                Value = Math.Min(maximum, Math.Max(minimum, tick));
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (thumbClicked)
            {
                // Hot is kept only when the release is inside the track and short of its right end
                // by one thumb width. Otherwise the state stays Pressed until the next move or
                // leave.
                if (e.Location.X > trackRectangle.X && e.Location.X < trackRectangle.X + trackRectangle.Width - thumbRectangle.Width)
                {
                    thumbClicked = false;
                    thumbState = VisualStyles.TrackBarThumbState.Hot;
                    Invalidate();
                }
                thumbClicked = false;
                // Committing position here is the only point where a drag changes Value, so
                // ValueChanged fires once per drag.
                Value = position;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (thumbClicked)
            {
                // The working tick moves at most one step per move event, once the cursor passes
                // half a step beyond the current tick's x, and it never leaves the range.
                if (position < maximum && e.Location.X > CurrentTickXCoordinate() + (int)(tickSpace / 2f))
                {
                    position++;
                }
                else if (position > minimum && e.Location.X < CurrentTickXCoordinate() - (int)(tickSpace / 2f))
                {
                    position--;
                }
                int tickX = CurrentTickXCoordinate();
                if (thumbRectangle.X != tickX)
                {
                    thumbRectangle.X = tickX;
                    Invalidate();
                    return;
                }
            }
            else
            {
                // Without a drag, moving only toggles the Hot or Normal hover state, and repaints
                // only when that state changes.
                var thumbTrackBarThumbState = thumbRectangle.Contains(e.Location) ? VisualStyles.TrackBarThumbState.Hot : VisualStyles.TrackBarThumbState.Normal;
                if (thumbState != thumbTrackBarThumbState)
                {
                    thumbState = thumbTrackBarThumbState;
                    Invalidate();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            FlatTrackBarRenderer.DrawHorizontalTrack(e.Graphics, trackRectangle);
            // A disabled control draws the disabled thumb whatever the hover state.
            FlatTrackBarRenderer.DrawBottomPointingThumb(e.Graphics, thumbRectangle, Enabled ? thumbState : VisualStyles.TrackBarThumbState.Disabled);
            FlatTrackBarRenderer.DrawHorizontalTicks(e.Graphics, ticksRectangle, numberTicks);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            SetupTrackBar();
        }

        private void SetupTrackBar()
        {
            // At the default width of 104, the track is (7, 7, 90, 4), the ticks are (11, 21, 82,
            // 4), and for the range 0–10 the step is (82 − 1) / 10 = 8.1.
            trackRectangle.X = ClientRectangle.X + 7;
            trackRectangle.Y = ClientRectangle.Y + 7;
            trackRectangle.Width = ClientRectangle.Width - 14;
            trackRectangle.Height = 4;
            ticksRectangle.X = trackRectangle.X + 4;
            ticksRectangle.Y = trackRectangle.Y + 14;
            ticksRectangle.Width = trackRectangle.Width - 8;
            ticksRectangle.Height = 4;
            tickSpace = (ticksRectangle.Width - 1f) / (maximum - minimum);
            thumbRectangle.Size = FlatTrackBarRenderer.GetBottomPointingThumbSize(VisualStyles.TrackBarThumbState.Normal);
            // Shifting by half the thumb width centres the thumb on a tick instead of putting its
            // left edge there.
            thumbOffset = ticksRectangle.X - thumbRectangle.Width / 2f;
            thumbRectangle.X = CurrentTickXCoordinate();
            thumbRectangle.Y = trackRectangle.Y - 6;
        }

        private int CurrentTickXCoordinate()
        {
            // A zero step, which comes from a ticks area one pixel wide, puts the thumb at x 0.
            if (tickSpace == 0f)
            {
                return 0;
            }
            // Example: with step 8.1, offset 6 and position 3 over Minimum 0, round(24.3 + 6)
            // gives a left edge at 30.
            return (int)Math.Round((double)(tickSpace * (position - minimum) + thumbOffset));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        private System.ComponentModel.IContainer components;
    }
}
