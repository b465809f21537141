/*
 * Shows a delayed, borderless hover tip for registered controls, drawn as a box with a small
 * pointer at its top. SetToolTip stores a description per control and hooks its mouse enter and
 * leave. Entering makes that control the associated one and restarts a one-second timer; leaving
 * it, or the control being hidden, stops the timer and hides the tip. When the timer fires over a
 * still-visible control, the tip moves under the cursor, sizes itself to a bold title from the
 * control's Text plus the stored description, and shows. OnPaint and SetSize share the 11-pixel
 * fonts and the 6-pixel pointer band, so they must change together.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BriteZa.Win32;
using Point = System.Drawing.Point;

namespace BriteZa.SmartUi
{
    public class FlatTooltip : Form_ExStyle
    {
        /// <summary>
        /// Keys are exactly the controls whose mouse events are hooked.
        /// </summary>
        private readonly Dictionary<Control, string> descriptions;
        private readonly System.Drawing.Color borderColor;
        private readonly Timer timer;
        private readonly int showDelay = 1000;
        private Control associatedControl;
        private string title;
        private string description;

        public FlatTooltip() : base(WindowExStyles.TopMost | WindowExStyles.NoActivate)
        {
            TopMost = false;
            FormBorderStyle = FormBorderStyle.None;
            ForeColor = System.Drawing.Color.FromArgb(74, 74, 74);
            BackColor = System.Drawing.Color.White;
            borderColor = System.Drawing.Color.FromArgb(117, 117, 117);
            // Caps the width at 224, and SetSize wraps the description within 214 pixels (this
            // width less 10 for padding).
            MaximumSize = new Size(224, int.MaxValue);
            // Showing and then hiding at once creates the native window without leaving it on
            // screen.
            Visible = true;
            Visible = false;
            ShowInTaskbar = false;
            descriptions = new Dictionary<Control, string>();
            timer = new Timer { Interval = showDelay };
            timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// A change of control unhooks the old one, stops the timer and hides the tip, then hooks
        /// the new one and starts the timer afresh. Assigning null only does the teardown.
        /// </summary>
        public Control AssociatedControl
        {
            get { return associatedControl; }
            private set
            {
                if (associatedControl != value)
                {
                    if (associatedControl != null)
                    {
                        associatedControl.VisibleChanged -= Control_VisibleChanged;
                        timer.Stop();
                        Hide();
                    }
                    associatedControl = value;
                    if (associatedControl != null)
                    {
                        timer.Start();
                        associatedControl.VisibleChanged += Control_VisibleChanged;
                    }
                }
            }
        }

        public void RemoveAll()
        {
            foreach (var item in descriptions.Keys)
            {
                item.MouseEnter -= Control_MouseEnter;
                item.MouseLeave -= Control_MouseLeave;
            }
            descriptions.Clear();
        }

        public void Remove(Control parent)
        {
            descriptions.Remove(parent);
            parent.MouseEnter -= Control_MouseEnter;
            parent.MouseLeave -= Control_MouseLeave;
        }

        public void SetToolTip(Control parent, string text)
        {
            // Dictionary.Add throws for a control that is already registered, before any handler
            // is attached, so call Remove before registering it again.
            descriptions.Add(parent, text);
            parent.MouseEnter += Control_MouseEnter;
            parent.MouseLeave += Control_MouseLeave;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            graphics.Clear(BackColor);
            using (Pen basePen = new Pen(borderColor))
            {
                // The box starts 6 pixels down, leaving the top band for the pointer. Width and
                // height are reduced by 1 and 7 so the 1-pixel outline ends on the last row and
                // column.
                graphics.DrawRectangle(basePen, 0, 6, Size.Width - 1, Size.Height - 7);
            }

            using (Pen basePen = new Pen(BackColor))
            {
                // Overdraws the box's top edge between x 15 and 25 in the background colour,
                // opening the gap under the pointer.
                graphics.DrawLine(basePen, new Point(15, 6), new Point(25, 6));
            }

            using (Pen pen = new Pen(borderColor, 2))
            {
                // Two 2-pixel strokes rise from the box edge to a peak at x 20, drawing the
                // pointer's sides inside the triangle that SetSize adds to the window region.
                graphics.DrawLine(pen, new Point(13, 6), new Point(20, -1));
                graphics.DrawLine(pen, new Point(20, 0), new Point(26, 6));
            }
            // Text is inset 5 pixels on each side and starts 11 pixels down, below the pointer
            // band. After a full Invalidate, the clip rectangle is the whole client area.
            Rectangle rectangle = new Rectangle(e.ClipRectangle.X + 5, e.ClipRectangle.Y + 11, e.ClipRectangle.Width - 10, e.ClipRectangle.Height - 11);
            TextFormatFlags flags = TextFormatFlags.EndEllipsis;
            using (Font font = new Font(Font.FontFamily, 11F, FontStyle.Bold, GraphicsUnit.Pixel))
            {
                TextRenderer.DrawText(graphics, title, font, rectangle, ForeColor, flags);
            }

            if (!string.IsNullOrEmpty(description))
            {
                rectangle.Y += 17;
                flags = TextFormatFlags.EndEllipsis | TextFormatFlags.WordBreak;
                using (Font font = new Font(Font.FontFamily, 11F, FontStyle.Regular, GraphicsUnit.Pixel))
                {
                    TextRenderer.DrawText(graphics, description, font, rectangle, ForeColor, flags);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unhooks every control. Through the AssociatedControl setter it also drops the
                // VisibleChanged handler, stops the timer and hides the tip, all before the timer
                // is disposed.
                RemoveAll();
                AssociatedControl = null;
                timer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void Control_MouseEnter(object sender, System.EventArgs e)
        {
            if (sender is Control item)
            {
                // Setting the association first restarts the delay. The description comes from the
                // entry SetToolTip stored when it attached this handler.
                AssociatedControl = item;
                title = item.Text;
                description = descriptions[item];
            }
        }

        private void Control_MouseLeave(object sender, System.EventArgs e)
        {
            // Only the associated control can clear the association, so a late leave from a
            // previous control cannot cancel the tip for the one now under the mouse.
            if (sender is Control item && AssociatedControl == item)
            {
                AssociatedControl = null;
            }
        }

        private void Control_VisibleChanged(object sender, System.EventArgs e)
        {
            // Only hiding is handled here. The association stays, so showing the control again
            // does not restart the timer.
            if (sender is Control item && !item.Visible)
            {
                timer.Stop();
                Hide();
            }
        }

        private void Timer_Tick(object sender, System.EventArgs e)
        {
            timer.Stop();
            if (AssociatedControl != null && AssociatedControl.Visible)
            {
                // Puts the tip's top-left 10 pixels below the cursor. Size and region are rebuilt
                // before the repaint and show, because title and description differ per control.
                Location = new Point(Cursor.Position.X, Cursor.Position.Y + 10);
                SetSize();
                Invalidate();
                Show();
            }
        }

        private void SetSize()
        {
            Size titleSize;
            using (Font font = new Font(Font.FontFamily, 11F, FontStyle.Bold, GraphicsUnit.Pixel))
            {
                titleSize = TextRenderer.MeasureText(title, font);
            }

            // Height starts at 30 for the pointer band and title line. Example: an 80-pixel title
            // with a description measuring 150 by 28 gives 150 + 10 = 160 wide and 30 + 28 + 2 =
            // 60 high.
            Size result = new Size(titleSize.Width, 30);
            if (!string.IsNullOrEmpty(description))
            {
                TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.WordBreak;
                using (Font font = new Font(Font.FontFamily, 11F, FontStyle.Regular, GraphicsUnit.Pixel))
                {
                    Size descriptionSize = TextRenderer.MeasureText(description, font, new Size(MaximumSize.Width - 10, int.MaxValue), flags);
                    result.Height += descriptionSize.Height + 2;
                    if (descriptionSize.Width > result.Width)
                    {
                        result.Width = descriptionSize.Width;
                    }
                }
            }

            result.Width += 10;
            Size = result;
            // The window region is the box from y 6 down, plus a triangle from x 13 to 27 that
            // peaks at x 19–21 on row 0, so the rest of the pointer band is cut out of the window.
            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(new Rectangle(0, 6, Size.Width, Size.Height - 6));
            path.AddPolygon(new Point[]
            {
                new Point(13, 6),
                new Point(19, 0),
                new Point(21, 0),
                new Point(27, 6)
            });
            Region = new Region(path);
        }
    }
}
