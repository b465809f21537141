/*
 * A panel that paints a one-pixel grey border and a fixed alert icon, both faded by Transparency.
 * Setting Transparency repaints the panel. OnPaint derives the border shade from the value and
 * draws the icon through SetImageOpacity, which copies it onto a new bitmap with its alpha scaled.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    internal class BorderPanel : Panel
    {
        /// <summary>
        /// 1 means fully opaque; the same value scales the icon's alpha and sets the border shade.
        /// </summary>
        private double _transparency = 1;
        
        #region Getters / Setters
        public double Transparency
        {
            get
            {
                return _transparency;
            }
            set
            {
                _transparency = value;
                // Forces OnPaint to run again so the border and icon pick up the new value.
                Invalidate();
            }
        }
        #endregion

        public BorderPanel()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Lower transparency gives a lighter grey: 1 gives 217, 0.5 gives 233 (233.5
            // truncated), 0 gives 250.
            var colorValue = (int)(217 + (1 - _transparency) * 33);
            // Width and height minus one keep the right and bottom edges inside the client area.
            e.Graphics.DrawRectangle(new Pen(Color.FromArgb(colorValue, colorValue, colorValue)), new Rectangle(0, 0, ClientRectangle.Width - 1, ClientRectangle.Height - 1));

            // Both the resource image and its faded copy are disposed once drawn.
            using (var icon = Resource.SmartUI_Alert_Icon)
            using (var faded = SetImageOpacity(icon, (float)_transparency))
            {
                e.Graphics.DrawImage(faded, 21, 24);
            }
        }

        private Image SetImageOpacity(Image image, float opacity)
        {
            try
            {
                var bmp = new Bitmap(image.Width, image.Height);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    var colormatrix = new ColorMatrix();
                    // The default matrix is identity, so only the alpha channel is scaled: 0.5
                    // halves each pixel's alpha and leaves the colours as they are.
                    colormatrix.Matrix33 = opacity;

                    var imgAttribute = new ImageAttributes();
                    imgAttribute.SetColorMatrix(colormatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

                    g.DrawImage(image, new Rectangle(0, 0, bmp.Width, bmp.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imgAttribute);
                }

                return bmp;
            }
            catch (Exception ex)
            {
                // On failure the error is logged and null is returned instead of a bitmap.
                Log.Message($"Exception: {ex.Message}", true);
                return null;
            }
        }
    }
}
