/*
 * Draws a PictureBox's image with high-quality bicubic interpolation, antialiasing, high-quality
 * compositing and half-pixel offset, set on the Graphics before the base paint runs.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
	public class PictureBoxEx : PictureBox
	{
		public PictureBoxEx() : base()
		{
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			pe.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
			pe.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			pe.Graphics.CompositingQuality = CompositingQuality.HighQuality;
			pe.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			base.OnPaint(pe);
		}
	}
}
