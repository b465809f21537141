/*
 * A borderless popup form that shows a title and an optional description once the pointer has
 * rested on a registered control for a set delay. SetToolTip stores a control's description and
 * hooks its MouseEnter and MouseLeave events. Entering a control copies its Text as the title,
 * looks up its description, reshapes the popup and starts the timer. The timer's tick places the
 * popup under the cursor and shows it, and leaving hides it again. Clear unhooks every registered
 * control and empties the map.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace _telraNo
{
    public class FlatTooltip : Form_ExStyle
    {
        Dictionary<Control, string> descriptions;

        Color borderColor;

        Timer timer;

        string title, description;

        /// <summary>
        /// These extended styles are combined and handed to the base constructor; WS_EX_NOACTIVATE
        /// keeps the shown popup from taking activation.
        /// </summary>
        const int WS_EX_TOPMOST = 0x00000008;
        const int WS_EX_NOACTIVATE = 0x08000000;

        /// <summary>
        /// Milliseconds used as the timer interval, so the popup appears one second after the
        /// pointer enters.
        /// </summary>
        const int showDelay = 1000;

        public FlatTooltip() : base(WS_EX_NOACTIVATE | WS_EX_TOPMOST)
        {
            this.TopMost = false;
            this.FormBorderStyle = FormBorderStyle.None;
            
           // initialize colors
            this.ForeColor = Color.FromArgb(0x4A, 0x4A, 0x4A);
            this.BackColor = Color.White;
            this.borderColor = Color.FromArgb(0x75, 0x75, 0x75);

            this.MaximumSize = new Size(224, 77);

            // Showing and at once hiding the form creates its window handle up front.
            this.Visible = true;
            this.Visible = false;

            this.ShowInTaskbar = false;

            descriptions = new Dictionary<Control, string>();

            timer = new Timer();
            timer.Interval = showDelay;
            timer.Tick += new EventHandler(Timer_Tick);
        }

        private void Parent_MouseEnter(object sender, EventArgs e)
        {
            Control control = sender as Control;
            if (control != null)
            {
                this.title = control.Text;

                // The handler is attached only by SetToolTip, which adds the entry first, so the
                // lookup finds the sender.
                this.description = descriptions[control];
                SetSize(string.IsNullOrEmpty(description) == false);

                timer.Start();
            }
        }

        private void Parent_MouseLeave(object sender, EventArgs e)
        {
            // Stopping first keeps a pending tick from showing the popup after the pointer has
            // left.
            timer.Stop();
            this.Hide();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Stopped at once so each entry shows the popup no more than once.
            timer.Stop();

            // Screen coordinates, 10 pixels below the pointer.
            this.Location = new Point(Cursor.Position.X, Cursor.Position.Y + 10); ;
            this.Invalidate();
            this.Show();
        }

        private void SetSize(bool hasDescription)
        {
            // Width is kept; height is 77 with a description and 30 without, within the 224 by 77
            // maximum.
            this.Size = new Size(this.Size.Width, hasDescription ? 77 : 30);

            GraphicsPath graphicsPath = new GraphicsPath();
            // The region is the body from y 6 down plus a small pointer at the top, from x 13 to
            // 27, with its peak at x 19 to 21.
            graphicsPath.AddRectangle(new Rectangle(0, 6, this.Size.Width, this.Size.Height - 6));
            graphicsPath.AddPolygon(new Point[] {
                        new Point(13, 6),
                        new Point(19, 0),
                        new Point(21, 0),
                        new Point(27, 6)
            });

            this.Region = new Region(graphicsPath);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(this.BackColor);

            using (Pen borderPen = new Pen(this.borderColor))
            {
                // Inset by one pixel so the right and bottom edges fall inside the form; at height
                // 30 the bottom edge lands at y 29.
                g.DrawRectangle(borderPen, 0, 6, Size.Width - 1, Size.Height - 7);
            }

            using (Pen eraserPen = new Pen(this.BackColor))
            {
                // Erases the border's top segment under the pointer so the pointer opens into the
                // body.
                g.DrawLine(eraserPen, new Point(15, 6), new Point(25, 6));                
            }

            using (Pen eraserPen = new Pen(this.borderColor, 2))
            {
                g.DrawLine(eraserPen, new Point(13, 6), new Point(20, -1));
                g.DrawLine(eraserPen, new Point(20, 0), new Point(26, 6));
            }

            // Text starts 5 pixels in and 11 pixels down from the clip rectangle, in a
            // 45-pixel-tall band; the title is a single line cut with an ellipsis.
            Rectangle rect = new Rectangle(e.ClipRectangle.X + 5, e.ClipRectangle.Y + 11, e.ClipRectangle.Width - 10, 45);
            TextFormatFlags flags = TextFormatFlags.EndEllipsis;

            using (Font titleFont = new Font (this.Font.FontFamily, 11, FontStyle.Bold, GraphicsUnit.Pixel))
            {
                TextRenderer.DrawText(g, this.title, titleFont, rect, this.ForeColor, flags);               
            }

            if (string.IsNullOrEmpty(this.description) == false)
            {
                // The description sits 17 pixels below the title and wraps words; with the clip at
                // the form's top it starts at y 28.
                rect.Y += 17;
                flags = TextFormatFlags.EndEllipsis | TextFormatFlags.WordBreak;

                using (Font descriptionFont = new Font (this.Font.FontFamily, 11, FontStyle.Regular, GraphicsUnit.Pixel))
                {
                    TextRenderer.DrawText(g, this.description, descriptionFont, rect, this.ForeColor, flags);
                }
            }
        }

        public void Clear()
        {
            foreach (Control parent in descriptions.Keys)
            {
                // Every handler added by SetToolTip is removed before the map is emptied.
                parent.MouseEnter -= Parent_MouseEnter;
                parent.MouseLeave -= Parent_MouseLeave;
            }

            descriptions.Clear();
        }

        public void SetToolTip(Control parent)
        {
            // An empty description gives the short 30-pixel shape with only the title.
            SetToolTip(parent, string.Empty);
        }

        public void SetToolTip(Control parent, string text)
        {
            // Add throws on a control that is already registered, and in that case no handlers are
            // attached.
            descriptions.Add(parent, text);
            parent.MouseEnter += Parent_MouseEnter;
            parent.MouseLeave += Parent_MouseLeave;
        }
    }
}
