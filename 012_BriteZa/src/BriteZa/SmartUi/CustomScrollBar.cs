/*
 * Draws a user-painted vertical scroll bar and turns mouse wheel turns and thumb drags into a
 * content offset. SetScrollValues stores the content metrics and derives a 0-to-1 scroll fraction,
 * the thumb height and the thumb's Y position. MouseWheelRotated and dragging in OnMouseMove
 * update that same fraction, the thumb rectangle and the view offset together. Both then raise
 * ScrollModified with the new offset and repaint. The mouse handlers share the pressed and hover
 * flags, so a thumb being dragged stays drawn at full width even when the cursor leaves it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
	public class CustomScrollBar : UserControl
	{
		public CustomScrollBar()
		{
			this.InitializeComponent();
			// The thumb starts out filling the whole client area; SetUpScrollBar later gives it
			// its real height and position.
			this.thumbRectangle.Width = this.ClientRectangle.Width;
			this.thumbRectangle.Height = this.ClientRectangle.Height;

			// All drawing happens in OnPaint into a double buffer, so the frequent Invalidate
			// calls from mouse moves do not flicker.
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
		}

		/// <summary>
		/// Lower bound for the thumb height when the view is a very small share of the content.
		/// </summary>
		private const int MinThumbHeight = 5;
		private readonly Brush thumbBrush = new SolidBrush(System.Drawing.Color.FromArgb(103, 103, 103));
		private readonly Pen underLinePen = new Pen(Color.Gray_xD9);

		private int thumbHeight = 40;
		private int viewHeight = 100;
		private int totalHeight = 100;
		/// <summary>
		/// Scroll fraction, 0 at the top and 1 at the bottom; the wheel and drag paths keep it
		/// inside that range.
		/// </summary>
		private double scrollPosition;

		private Rectangle thumbRectangle;
		private bool thumbClicked;
		private bool mouseOverThumb;
		/// <summary>
		/// Distance from the thumb's top to the point where it was pressed, so a drag keeps that
		/// grip point under the cursor.
		/// </summary>
		private int thumbPosition;

		/// <summary>
		/// Content offset in pixels that is reported to ScrollModified handlers.
		/// </summary>
		private int viewPosition;

		private IContainer components;

		public event ScrollEventHandler ScrollModified;

		/// <summary>
		/// Stores the content metrics and recomputes the scroll fraction and thumb geometry from
		/// them.
		/// </summary>
		public void SetScrollValues(int viewPosition, int viewHeight, int totalHeight)
		{
			this.viewPosition = viewPosition;
			this.viewHeight = viewHeight;
			this.totalHeight = totalHeight;

			SetUpScrollBar();
		}


		public void MouseWheelRotated(int delta)
		{
			// Delta is in content pixels. With totalHeight 300 and viewHeight 100, a delta of 20
			// moves the position by 0.1. If the content fits the view, nothing moves.
			var change = totalHeight > viewHeight ? delta / (double) (totalHeight - viewHeight) : 0;
			if (scrollPosition + change <= 0)
			{
				scrollPosition = 0;
			}
			else if (scrollPosition + change >= 1)
			{
				scrollPosition = 1;
			}
			else
			{
				scrollPosition += change;
			}

			// The thumb travels over the client height minus its own height, so a fraction of 1
			// puts its bottom edge at the control's bottom.
			thumbRectangle.Y = (int)(scrollPosition * (this.ClientRectangle.Height - thumbHeight));

			viewPosition = (int) (scrollPosition * (totalHeight - viewHeight));

			this.ScrollModified?.Invoke(this, new ScrollEventArgs(ScrollEventType.ThumbPosition, viewPosition));

			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.FillRectangle(new SolidBrush(this.BackColor), this.ClientRectangle);

			//Draws a vertical line through the middle of the control. 
			e.Graphics.DrawLine(underLinePen, new Point(this.ClientRectangle.Left + this.ClientRectangle.Width / 2, this.ClientRectangle.Top),
								new Point(this.ClientRectangle.Left + this.ClientRectangle.Width / 2, this.ClientRectangle.Bottom));

			// A hovered or dragged thumb is drawn full width; otherwise only a 3-pixel strip, set
			// 3 pixels in from its left edge, is drawn.
			if (mouseOverThumb)
			{
				e.Graphics.FillRectangle(thumbBrush, thumbRectangle);
			}
			else
			{
				var rect = thumbRectangle;
				rect.Width = 3;
				rect.Location = new Point(thumbRectangle.Left + 3, thumbRectangle.Top);
				e.Graphics.FillRectangle(thumbBrush, rect);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (thumbRectangle.Contains(e.Location))
			{
				thumbClicked = true;
				thumbPosition = e.Location.Y - thumbRectangle.Y;
			}

			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (thumbClicked)
			{
				thumbClicked = false;
			}

			base.OnMouseUp(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);

			// During a drag the full-width look is kept when the cursor leaves the control, until
			// the button comes up.
			if (!thumbClicked)
			{
				this.mouseOverThumb = false;
				this.Invalidate();
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			mouseOverThumb = thumbClicked || thumbRectangle.Contains(e.Location);

			if (thumbClicked)
			{
				// Clamp the thumb to the track: with client height 200, thumb height 50 and grip
				// offset 10, a cursor at Y 100 puts the thumb at 90. That gives a fraction of
				// 90/150 = 0.6, and with totalHeight 400 and viewHeight 100 an offset of 180.
				if (e.Location.Y <= this.ClientRectangle.Y + thumbPosition)
				{
					thumbRectangle.Y = this.ClientRectangle.Y;
				}
				else if (e.Location.Y >= this.ClientRectangle.Bottom - thumbHeight + thumbPosition)
				{
					thumbRectangle.Y = this.ClientRectangle.Bottom - thumbHeight;
				}
				else
				{
					thumbRectangle.Y = e.Location.Y - thumbPosition;
				}
				scrollPosition = thumbRectangle.Y / (double) (this.ClientRectangle.Height - thumbHeight);

				viewPosition = (int)(scrollPosition * (totalHeight - viewHeight));

				this.ScrollModified?.Invoke(this, new ScrollEventArgs(ScrollEventType.ThumbPosition, viewPosition));
			}

			// Repaints even when nothing is dragged, so hover changes show at once.
			this.Invalidate();
		}

		private void SetUpScrollBar()
		{
			// When the content fits the view there is nothing to scroll, so the position is 0.
			scrollPosition = totalHeight > viewHeight ? viewPosition / (double) (totalHeight - viewHeight) : 0;

			// The thumb gets the view's share of the client height: client 200, view 100 and total
			// 400 give 50. A view position of 150 then gives fraction 150/300 = 0.5 and thumb Y
			// 0.5 × 150 = 75.
			thumbHeight = this.ClientRectangle.Height * viewHeight / totalHeight;
			if (thumbHeight < MinThumbHeight)
			{
				thumbHeight = MinThumbHeight;
			}

			thumbRectangle.Y = (int)(scrollPosition * (this.ClientRectangle.Height - thumbHeight));
			thumbRectangle.Height = thumbHeight;

			this.Invalidate();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// CustomScrollBar
			// 
			this.Name = "CustomScrollBar";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
