/*
 * Creates an SVG renderer over a GDI+ Graphics for an image. It sets anti-aliased text, a
 * half-pixel offset, high-quality smoothing and compositing, and bicubic interpolation.
 * SvgDocument.Draw renders through it.
 */
using System.Drawing;
using Svg;

namespace BriteZa.SVG
{
	public static class SvgRenderer
	{
		public static ISvgRenderer FromImage(System.Drawing.Image image)
		{
			Graphics renderer = Graphics.FromImage(image);

			renderer.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			renderer.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
			renderer.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			renderer.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
			renderer.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			renderer.TextContrast = 1;

			return Svg.SvgRenderer.FromGraphics(renderer);
		}
	}
}
