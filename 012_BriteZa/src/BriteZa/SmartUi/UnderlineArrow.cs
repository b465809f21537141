/*
 * Paints a dark grey line along the bottom pixel row with a filled triangle rising from its middle
 * to the top edge. The triangle is recomputed whenever the size changes and drawn on each paint,
 * and Dispose releases the pen, the brush and the components container.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    public class UnderlineArrow : Control
    {
        private Point[] arrowPoly;
        private System.ComponentModel.IContainer components;

        private readonly Pen linePen = new Pen(Color.FromArgb(77, 77, 77));
        private readonly Brush triangleBrush = new SolidBrush(Color.FromArgb(77, 77, 77));

        public UnderlineArrow()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;

            InitializeComponent();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // The base spans 10 pixels centred on the bottom row and the apex touches the top; for
            // a 100 by 20 client area the points are (45,19), (55,19) and (50,0).
            arrowPoly = new Point[3] { new Point((ClientRectangle.Left + ClientRectangle.Right - 10) / 2, ClientRectangle.Bottom - 1),
                                       new Point((ClientRectangle.Left + ClientRectangle.Right + 10) / 2, ClientRectangle.Bottom - 1),
                                       new Point((ClientRectangle.Left + ClientRectangle.Right) / 2, 0)};
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.FillPolygon(triangleBrush, arrowPoly);
            e.Graphics.DrawLine(linePen, ClientRectangle.Left, ClientRectangle.Bottom - 1, ClientRectangle.Right, ClientRectangle.Bottom - 1);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();

                // components is always set by the constructor, so any disposing call also frees
                // the pen and the brush.
                if (linePen != null)
                    linePen.Dispose();
                if (triangleBrush != null)
                    triangleBrush.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
