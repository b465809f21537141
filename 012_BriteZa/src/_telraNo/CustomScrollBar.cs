/*
 * Draws and drives a thin vertical scroll bar whose thumb size and position mirror a scrolled
 * view. The host reports its offset, visible height and content height through SetScrollValues,
 * which recomputes the thumb. Thumb drags and MouseWheelRotated work the other way: they turn the
 * thumb into a fraction of the scrollable range, then into a content offset that ScrollModified
 * raises. That fraction, scrollPosition, is the state both directions share.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace _telraNo {
	public partial class CustomScrollBar : UserControl {
		public event ScrollEventHandler ScrollModified;

		const int minThumbHeight = 5;
		Brush thumbBrush = new SolidBrush(Color.FromArgb(103, 103, 103));
		Pen underLinePen = new Pen(Color.FromArgb(217, 217, 217));
		/// <summary>
		/// Fraction of the scrollable range (totalHeight - viewHeight) already scrolled past, kept
		/// between 0 and 1.
		/// </summary>
		double scrollPosition = 0;
		Rectangle thumbRectangle = new Rectangle();
		bool thumbClicked = false;
		bool mouseOverThumb = false;
		int thumbHeight = 40;
		/// <summary>
		/// Distance from the thumb's top to where the drag began, so the thumb keeps its grip
		/// offset while moving.
		/// </summary>
		int thumbPosition = 0;

		private int viewPosition = 0;
		private int viewHeight = 100;
		private int totalHeight = 100;

		public CustomScrollBar() {
			InitializeComponent();
			this.thumbRectangle.Width = this.ClientRectangle.Width;
			this.thumbRectangle.Height = this.ClientRectangle.Height;
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
		}

		private void SetUpScrollBar() {
			// Example: totalHeight 1000, viewHeight 200 and viewPosition 400 give 400/800 = 0.5.
			// In a 100-pixel control the thumb is 100*200/1000 = 20 high and sits at 0.5*(100-20)
			// = 40. Content no taller than the view gives 0.
			this.scrollPosition = this.totalHeight - this.viewHeight > 0 ? (double)this.viewPosition / (this.totalHeight - this.viewHeight) : 0;
			this.thumbHeight = this.ClientRectangle.Height * this.viewHeight / this.totalHeight;
			if (this.thumbHeight < minThumbHeight) {
				this.thumbHeight = minThumbHeight;
			}
			this.thumbRectangle.Y = (int)(this.scrollPosition * (this.ClientRectangle.Height - this.thumbHeight));
			this.thumbRectangle.Height = this.thumbHeight;
			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e) {
			e.Graphics.FillRectangle(new SolidBrush(this.BackColor), this.ClientRectangle);
			e.Graphics.DrawLine(this.underLinePen,
				new Point(this.ClientRectangle.Left + this.ClientRectangle.Width / 2, this.ClientRectangle.Top),
				new Point(this.ClientRectangle.Left + this.ClientRectangle.Width / 2, this.ClientRectangle.Bottom));
			// The thumb is drawn full width only while hovered or dragged; otherwise it is a
			// 3-pixel strip set 3 pixels in.
			if (this.mouseOverThumb) {
				e.Graphics.FillRectangle(this.thumbBrush, this.thumbRectangle);
			} else {
				Rectangle smallThumbRectangle = this.thumbRectangle;
				smallThumbRectangle.Width = 3;
				smallThumbRectangle.Location = new Point(this.thumbRectangle.Left + 3, this.thumbRectangle.Top);
				e.Graphics.FillRectangle(this.thumbBrush, smallThumbRectangle);
			}
		}

		private void CustomScrollBar_MouseDown(object sender, MouseEventArgs e) {
			if(this.thumbRectangle.Contains(e.Location)) {
				this.thumbClicked = true;
				this.thumbPosition = e.Location.Y - this.thumbRectangle.Y;
			}
		}

		private void CustomScrollBar_MouseUp(object sender, MouseEventArgs e) {
			if (this.thumbClicked) {
				this.thumbClicked = false;
			}
		}

		private void CustomScrollBar_MouseMove(object sender, MouseEventArgs e) {
			// Stays true through a drag even when the pointer leaves the thumb.
			this.mouseOverThumb = this.thumbClicked || this.thumbRectangle.Contains(e.Location);
			if(this.thumbClicked) {
				// Clamps the thumb to the top and bottom; between them the thumb top is the
				// pointer Y minus the grab offset.
				if (e.Location.Y <= this.ClientRectangle.Y + this.thumbPosition) {
					this.thumbRectangle.Y = this.ClientRectangle.Y;
				} else if(e.Location.Y >= this.ClientRectangle.Bottom - this.thumbHeight + this.thumbPosition) {
					this.thumbRectangle.Y = this.ClientRectangle.Bottom - this.thumbHeight;
				} else {
					this.thumbRectangle.Y = e.Location.Y - this.thumbPosition;
				}

				this.scrollPosition = (double)this.thumbRectangle.Y / (this.ClientRectangle.Height - this.thumbHeight);
				this.viewPosition = (int)(this.scrollPosition * (this.totalHeight - this.viewHeight));
				if(this.ScrollModified != null) {
					this.ScrollModified(this, new ScrollEventArgs(ScrollEventType.ThumbPosition, this.viewPosition));
				}
			}
			this.Invalidate();
		}

		public void MouseWheelRotated(int delta) {
			// delta is in content pixels: with 800 pixels of scrollable range, a delta of 40 moves
			// the fraction by 0.05, clamped to 0..1.
			double newScrollPosition = this.totalHeight - this.viewHeight > 0 ? (double)delta / (this.totalHeight - this.viewHeight) : 0;
			if(this.scrollPosition + newScrollPosition <= 0) {
				this.scrollPosition = 0;
			} else if(this.scrollPosition + newScrollPosition >= 1) {
				this.scrollPosition = 1;
			} else {
				this.scrollPosition += newScrollPosition;
			}
			this.thumbRectangle.Y = (int)(this.scrollPosition * (this.ClientRectangle.Height - this.thumbHeight));
			this.viewPosition = (int)(this.scrollPosition * (this.totalHeight - this.viewHeight));
			if (this.ScrollModified != null) {
				this.ScrollModified(this, new ScrollEventArgs(ScrollEventType.ThumbPosition, this.viewPosition));
			}
			this.Invalidate();
		}

		public void SetScrollValues(int viewPosition, int viewHeight, int totalHeight) {
			this.viewPosition = viewPosition;
			this.viewHeight = viewHeight;
			this.totalHeight = totalHeight;
			this.SetUpScrollBar();
		}

		private void CustomScrollBar_MouseLeave(object sender, EventArgs e) {
			// While a drag is in progress the thumb keeps its wide hover look after the pointer
			// leaves the control.
			if (!this.thumbClicked) {
				this.mouseOverThumb = false;
				this.Invalidate();
			}
		}
	}
}
