/*
 * A transparent, double-buffered control that draws a dark grey line along its bottom edge with a
 * filled triangle rising from the line's centre to the top. The triangle's corners are recomputed
 * on each resize and then read by OnPaint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;


namespace _telraNo
{
    public class UnderlineArrow : Control
    {
        #region Parameters
        private Point[] arrowPoly;
        private Pen linePen = new Pen(Color.FromArgb(77, 77, 77));
        private Brush triangleBrush = new SolidBrush(Color.FromArgb(77, 77, 77));
        #endregion

        private IContainer components = null;

        public UnderlineArrow()
        {
            // SupportsTransparentBackColor must be set before BackColor is made Transparent, since
            // WinForms rejects a transparent back colour otherwise.
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);

            this.BackColor = Color.Transparent;

            InitializeComponent();
        }


        #region OverridedMethods
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Base is 10 pixels wide, centred on the bottom row, apex at the top: for a client
            // width of 100, corners are x=45 and x=55 at the bottom, apex x=50 at y=0.
            arrowPoly = new Point[] {
                new Point( (this.ClientRectangle.Left + this.ClientRectangle.Right - 10) / 2, this.ClientRectangle.Bottom - 1),
                new Point( (this.ClientRectangle.Left + this.ClientRectangle.Right + 10) / 2, this.ClientRectangle.Bottom - 1),
                new Point( (this.ClientRectangle.Left + this.ClientRectangle.Right) / 2, 0)
            };
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.FillPolygon(triangleBrush, arrowPoly);
            // Bottom is exclusive, so Bottom - 1 is the last visible row, matching the triangle's
            // base.
            e.Graphics.DrawLine(linePen, this.ClientRectangle.Left, this.ClientRectangle.Bottom - 1, this.ClientRectangle.Right, this.ClientRectangle.Bottom - 1);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                if (linePen != null) linePen.Dispose();
                if (triangleBrush != null) triangleBrush.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

    }
}
