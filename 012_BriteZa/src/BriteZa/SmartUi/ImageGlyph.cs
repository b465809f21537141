/*
 * Renders a glyph string into a bitmap sized by the inherited DesiredSize. It converts the WPF
 * colour to a GDI+ colour for the brush, and returns the bitmap wrapped in ImageData.
 */
using System.Drawing;
using System.Drawing.Text;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// Image source that draws glyph text of an icon font, centred and filling DesiredSize.
    /// </summary>
    public class ImageGlyph : ImageSource
    {
        private readonly System.Windows.Media.Color color;

        public ImageGlyph(string font, string glyphs, System.Windows.Media.Color color)
        {
            Font = font;
            Glyphs = glyphs;
            this.color = color;
        }

        public string Font { get; }

        public string Glyphs { get; }

        protected override ImageData Load()
        {
            // The new bitmap starts fully transparent, so only the drawn glyph pixels show.
            var bitmap = new Bitmap(DesiredSize.Width, DesiredSize.Height);
            // The font's pixel size is three quarters of the bitmap height, so a 32-pixel-high
            // image gets a 24-pixel font.
            using (var graphics = Graphics.FromImage(bitmap))
            using (var font = new Font(Font, DesiredSize.Height * 0.75f, GraphicsUnit.Pixel))
            using (var brush = new SolidBrush(Color.FromArgb(color.A, color.R, color.G, color.B)))
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                // Smooths glyph edges while keeping them aligned to the pixel grid.
                graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                graphics.DrawString(Glyphs, font, brush, new RectangleF(0, 0, DesiredSize.Width, DesiredSize.Height), format);
            }
            return new ImageData { Image = bitmap };
        }
    }
}
