/*
 * Draws a horizontal separator: the control's height is fixed at 21 pixels (10 above, a 1-pixel
 * line, 10 below), and painting draws one grey line across the full width, 10 pixels from the top.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    public class DividerNode : Control
    {
        private const int topMargin = 10;
        private const int bottomMargin = 10;
        private const int lineWidth = 1;

        private static readonly Pen dividerPen = new Pen(Color.FromArgb(0xD9, 0xD9, 0xD9));

        public int ControlHeight
        {
            get 
            {
                return topMargin + lineWidth + bottomMargin;
            }
        }

        public DividerNode()
            : base()
        {
            // UserPaint with double buffering lets OnPaint draw the line itself without flicker.
            SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);

            Height = ControlHeight;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            e.Graphics.DrawLine(dividerPen, new Point(0, topMargin), new Point(Width, topMargin));
        }
    }
}
