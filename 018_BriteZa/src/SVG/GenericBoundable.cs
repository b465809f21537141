/*
 * Fixed rectangle exposed as an ISvgBoundable. SvgDocument.Draw uses it to give the renderer its
 * drawing bounds.
 */
using System.Drawing;
using Svg;

namespace BriteZa.SVG
{
	public class GenericBoundable : ISvgBoundable
	{
		RectangleF rect;

		public GenericBoundable(RectangleF rect)
		{
			this.rect = rect;
		}

		public GenericBoundable(float x, float y, float width, float height)
		{
			rect = new RectangleF(x, y, width, height);
		}

		public PointF Location
		{
			get
			{
				return rect.Location;
			}
		}

		public SizeF Size
		{
			get
			{
				return rect.Size;
			}
		}

		public RectangleF Bounds
		{
			get
			{
				return rect;
			}
		}
	}
}
