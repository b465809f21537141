/*
 * Draws a panel with a one-pixel border and an alert icon at (21, 24), both faded by Opacity. The
 * base border is switched off and replaced by a rectangle drawn in OnPaint. Setting Opacity
 * repaints the panel, and the icon is faded by redrawing it into a new bitmap through a colour
 * matrix.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    internal class AlertPanel : Panel
    {
        private double opacity = 1;

        private System.Drawing.Color borderColor = Color.Gray_xD9;

        public AlertPanel()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
            // The base border is set to None so only the rectangle from OnPaint shows. The
            // BorderStyle property below only reports FixedSingle and cannot be set.
            base.BorderStyle = BorderStyle.None;
        }

        public System.Drawing.Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; }
        }

        [DefaultValue(BorderStyle.FixedSingle)]
        public new BorderStyle BorderStyle
        {
            get { return BorderStyle.FixedSingle; }
        }

        [DefaultValue(1)]
        public double Opacity
        {
            get { return opacity; }
            set
            {
                opacity = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            System.Drawing.Color color;
            if (Opacity < 1)
            {
                // Opacity is scaled to an alpha byte and truncated by the cast, so 0.5 gives 127.5
                // and an alpha of 127.
                double opacity = Opacity * 255;
                color = System.Drawing.Color.FromArgb((int) opacity, BorderColor.R, BorderColor.G, BorderColor.B);
            }
            else
            {
                color = BorderColor;
            }
            // Subtracting one from the width and height keeps the right and bottom edges of the
            // rectangle inside the client area.
            e.Graphics.DrawRectangle(new Pen(color), new Rectangle(0, 0, ClientRectangle.Width - 1, ClientRectangle.Height - 1));
            using (Image icon = Resource.SmartUI_Alert_Icon)
            using (Image faded = SetImageOpacity(icon, (float) Opacity))
            {
                e.Graphics.DrawImage(faded, 21, 24);
            }
        }

        private Image SetImageOpacity(Image image, float opacity)
        {
            try
            {
                var bmp = new Bitmap(image.Width, image.Height);
                using (Graphics graphics = Graphics.FromImage(image: bmp))
                {
                    // Matrix33 scales the alpha channel while the rest of the matrix stays
                    // identity, so an opacity of 0.5 halves every pixel's alpha.
                    var colormatrix = new ColorMatrix
                    {
                        Matrix33 = opacity
                    };
                    var imgAttribute = new ImageAttributes();
                    imgAttribute.SetColorMatrix(newColorMatrix: colormatrix, mode: ColorMatrixFlag.Default, type: ColorAdjustType.Bitmap);
                    graphics.DrawImage(image, new Rectangle(0, 0, bmp.Width, bmp.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imgAttribute);
                }
                return bmp;
            }
            catch (Exception ex)
            {
                // On failure the exception message is logged and null is returned in place of the
                // bitmap.
                Log.Message(string.Format("Exception: {0}", ex.Message), true);
                return null;
            }
        }
    }
}
