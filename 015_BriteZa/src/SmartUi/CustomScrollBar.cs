/*
 * Draws a thin vertical scroll bar and turns thumb drags and wheel input into a content offset in
 * pixels. The shared state is a fraction from 0 to 1 in scrollPosition. SetScrollValues derives
 * that fraction from a pixel offset. Dragging and MouseWheelRotated change the fraction and
 * convert it back into both a thumb top and a content offset. Each of those user changes raises
 * ScrollModified with the offset as NewValue, while SetScrollValues raises nothing. The track
 * shows a narrow strip that widens to the full thumb while the pointer is over it or dragging.
 */
namespace BriteZa.SmartUi
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Represents a scroll bar control.
    /// </summary>
    public class CustomScrollBar : UserControl
    {
        /// <summary>
        /// Lower bound that SetUpScrollBar applies when the proportional thumb would be shorter.
        /// </summary>
        private const int MinThumbHeight = 5;
        private readonly Brush thumbBrush = new SolidBrush(System.Drawing.Color.FromArgb(103, 103, 103));
        private readonly Pen underLinePen = new Pen(Color.Gray_xD9);

        private int thumbHeight = 40;
        /// <summary>
        /// Content-space sizes: viewHeight is the visible part and totalHeight the whole, so their
        /// difference is the scrollable range.
        /// </summary>
        private int viewHeight = 100;
        private int totalHeight = 100;
        /// <summary>
        /// Fraction of the scrollable range, kept between 0 and 1 by the clamps in
        /// MouseWheelRotated and OnMouseMove.
        /// </summary>
        private double scrollPosition = 0;

        private Rectangle thumbRectangle = new Rectangle();
        /// <summary>
        /// True from a mouse-down inside the thumb until mouse-up; while it is set, mouse moves
        /// drag the thumb.
        /// </summary>
        private bool thumbClicked;
        private bool mouseOverThumb = false;
        /// <summary>
        /// Offset of the grab point from the thumb top, so the thumb keeps the same point under the
        /// cursor instead of jumping its top to it.
        /// </summary>
        private int thumbPosition;
        /// <summary>
        /// Content offset in pixels, equal to scrollPosition × (totalHeight − viewHeight),
        /// truncated to an int.
        /// </summary>
        private int viewPosition;

        private IContainer components;

        public CustomScrollBar()
        {
            InitializeComponent();
            // Width is taken once from the client area here and nothing later updates it;
            // SetUpScrollBar replaces the height.
            this.thumbRectangle.Width = this.ClientRectangle.Width;
            this.thumbRectangle.Height = this.ClientRectangle.Height;
            // Double-buffered, with all painting done in OnPaint, which fills the background
            // itself.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
        }

        /// <summary>
        /// Event thrown after modification on the scroll bar.
        /// </summary>
        public event ScrollEventHandler ScrollModified;

        /// <summary>
        /// Sets the three scroll values.
        /// </summary>
        /// <param name="viewPosition">The position of the view port.</param>
        /// <param name="viewHeight">The height of the view.</param>
        /// <param name="totalHeight">The total height.</param>
        public void SetScrollValues(int viewPosition, int viewHeight, int totalHeight)
        {
            // Only stores the raw values; SetUpScrollBar derives the fraction and the thumb
            // geometry, and no ScrollModified is raised.
            this.viewPosition = viewPosition;
            this.viewHeight = viewHeight;
            this.totalHeight = totalHeight;
            SetUpScrollBar();
        }

        /// <summary>
        /// Delta is in content pixels, and a positive value scrolls toward the end. Example:
        /// totalHeight 300, viewHeight 150 and delta 60 add 60 / 150 = 0.4 to the fraction.
        /// </summary>
        public void MouseWheelRotated(int delta)
        {
            // With no scrollable range the step is zero, which also avoids dividing by zero.
            double deltaPosition = this.totalHeight > this.viewHeight ? (double)delta / (this.totalHeight - this.viewHeight) : 0.0;

            // Clamp the result to [0, 1] so that neither the thumb nor the offset can pass either
            // end.
            if (this.scrollPosition + deltaPosition <= 0.0)
            {
                this.scrollPosition = 0.0;
            }
            else if (this.scrollPosition + deltaPosition >= 1.0)
            {
                this.scrollPosition = 1.0;
            }
            else
            {
                this.scrollPosition += deltaPosition;
            }

            // Thumb top moves along the track length left after the thumb, for example 0.4 × (150
            // − 75) = 30.
            this.thumbRectangle.Y = (int)(this.scrollPosition * (this.ClientRectangle.Height - this.thumbHeight));
            this.viewPosition = (int)(this.scrollPosition * (this.totalHeight - this.viewHeight));

            this.ScrollModified?.Invoke(this, new ScrollEventArgs(ScrollEventType.ThumbPosition, this.viewPosition));
            this.Invalidate();
        }

        /// <inheritdoc/>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The background uses a new brush on each paint, and the track is a vertical line at
            // mid-width.
            e.Graphics.FillRectangle(new SolidBrush(this.BackColor), this.ClientRectangle);
            e.Graphics.DrawLine(this.underLinePen, new Point(this.ClientRectangle.Left + (this.ClientRectangle.Width / 2), this.ClientRectangle.Top), new Point(this.ClientRectangle.Left + (this.ClientRectangle.Width / 2), this.ClientRectangle.Bottom));

            // Hover or drag shows the full-width thumb; otherwise a 3-pixel strip is drawn,
            // starting 3 pixels in from the thumb's left edge.
            if (this.mouseOverThumb == true)
            {
                e.Graphics.FillRectangle(this.thumbBrush, this.thumbRectangle);
            }
            else
            {
                Rectangle smallThumb = this.thumbRectangle;
                smallThumb.Width = 3;
                smallThumb.Location = new Point(this.thumbRectangle.Left + 3, this.thumbRectangle.Top);
                e.Graphics.FillRectangle(this.thumbBrush, smallThumb);
            }
        }

        /// <inheritdoc/>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only a press inside the thumb starts a drag; a press elsewhere on the track does
            // nothing.
            if (this.thumbRectangle.Contains(e.Location))
            {
                this.thumbClicked = true;
                this.thumbPosition = e.Location.Y - this.thumbRectangle.Y;
            }

            base.OnMouseDown(e);
        }

        /// <inheritdoc/>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (this.thumbClicked == true)
            {
                this.thumbClicked = false;
            }

            base.OnMouseUp(e);
        }

        /// <inheritdoc/>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            // While dragging, the wide thumb is kept even after the pointer leaves the control.
            if (!this.thumbClicked)
            {
                this.mouseOverThumb = false;
                this.Invalidate();
            }
        }

        /// <inheritdoc/>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Dragging keeps the hover look even if the pointer slips off the thumb.
            this.mouseOverThumb = this.thumbClicked || this.thumbRectangle.Contains(e.Location);

            if (this.thumbClicked == true)
            {
                // Clamp so the thumb stays inside the client area. Example: height 150, thumb 75
                // and grab offset 10: Y ≤ 10 pins the top at 0, Y ≥ 85 pins it at 75, and
                // otherwise the top is Y − 10.
                if (e.Location.Y <= this.ClientRectangle.Y + this.thumbPosition)
                {
                    this.thumbRectangle.Y = this.ClientRectangle.Y;
                }
                else if (e.Location.Y >= this.ClientRectangle.Bottom - this.thumbHeight + this.thumbPosition)
                {
                    this.thumbRectangle.Y = this.ClientRectangle.Bottom - this.thumbHeight;
                }
                else
                {
                    this.thumbRectangle.Y = e.Location.Y - this.thumbPosition;
                }

                // Back to a fraction and a content offset; a top of 30 over a range of 75 gives
                // 0.4.
                this.scrollPosition = (double)this.thumbRectangle.Y / (this.ClientRectangle.Height - this.thumbHeight);
                this.viewPosition = (int)(this.scrollPosition * (this.totalHeight - this.viewHeight));

                this.ScrollModified?.Invoke(this, new ScrollEventArgs(ScrollEventType.ThumbPosition, this.viewPosition));
            }

            // Repaints on every move so that hover changes show even without a drag.
            this.Invalidate();
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Rebuilds the fraction and the thumb geometry from the stored values; totalHeight must be
        /// nonzero for the thumb-height division.
        /// </summary>
        private void SetUpScrollBar()
        {
            // When the content fits the view there is nothing to scroll, so the fraction is 0.
            this.scrollPosition = this.totalHeight > this.viewHeight ? (double)this.viewPosition / (this.totalHeight - this.viewHeight) : 0.0;
            // Thumb height is proportional to the visible share; a client height of 150 with view
            // 150 and total 300 gives 75.
            this.thumbHeight = (this.ClientRectangle.Height * this.viewHeight) / this.totalHeight;

            if (this.thumbHeight < MinThumbHeight)
            {
                this.thumbHeight = MinThumbHeight;
            }

            this.thumbRectangle.Y = (int)(this.scrollPosition * (this.ClientRectangle.Height - this.thumbHeight));
            this.thumbRectangle.Height = this.thumbHeight;

            this.Invalidate();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "CustomScrollBar";
            this.ResumeLayout(false);
        }
    }
}
