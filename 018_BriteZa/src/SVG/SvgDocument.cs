using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Svg;

namespace BriteZa.SVG
{
	public class SvgDocument : Svg.SvgDocument
	{
		// Apparently there is sometimes offsets between the reported size and the drawn contents.
		// This gets the most accurate rectangle from the drawn bits.
		public RectangleF TightBounds
		{
			get
			{
				return GetTightBounds();
			}
		}

		/// <summary>
		/// Stretches the document's own dimensions to fill the whole bitmap, so the aspect ratio
		/// can change.
		/// </summary>
		public override void Draw(Bitmap bitmap)
		{
			try
			{
				using (ISvgRenderer renderer = SvgRenderer.FromImage(bitmap))
				{
					SizeF size = base.GetDimensions();

					renderer.SetBoundable(new GenericBoundable(0, 0, size.Width, size.Height));
					renderer.ScaleTransform(bitmap.Width / size.Width, bitmap.Height / size.Height, System.Drawing.Drawing2D.MatrixOrder.Append);

					Render(renderer);
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Fits region into the bitmap keeping aspect ratio, then centres it. Example: a 12x6
		/// region in a 24x24 bitmap gives scale 2 and an offset of 0,6 minus the scaled region
		/// origin.
		/// </summary>
		public void Draw(Bitmap bitmap, RectangleF region, bool upscale)
		{
			using (ISvgRenderer renderer = SvgRenderer.FromImage(bitmap))
			{
				SizeF size = region.Size;

				// The bounds reach from the origin to the far corner of the region so content to
				// the region's left and top stays in scope.
				renderer.SetBoundable(new GenericBoundable(0, 0, (region.Size.Width + region.X), (region.Size.Height + region.Y)));

				// get the main scaling aspect ratio
				float aspectRatio = bitmap.Width / size.Width;
				// fit height as well
				if (aspectRatio * size.Height > bitmap.Height)
				{
					aspectRatio = bitmap.Height / size.Height;
				}

				// Anything close to the original size at this point is probably a mistake from the devs (have to look for both sides closeness)
				if (aspectRatio > 1 && (Math.Round(bitmap.Height - size.Height) <= 2 || Math.Round(bitmap.Width - size.Width) <= 2))
				{
					aspectRatio = 1;
				}

				// scale the width & height
				if (upscale || aspectRatio < 1)
				{
					renderer.ScaleTransform(aspectRatio, aspectRatio, System.Drawing.Drawing2D.MatrixOrder.Append);
				}
				else
				{
					// Without upscaling the scale is reset so the centring below uses 1.
					aspectRatio = 1;
				}

				// calculate the region to move to the origin by scale, un-scaled
				PointF offset = default;
				offset = new PointF(
					(float)Math.Round(((bitmap.Width - (aspectRatio * size.Width)) / 2) - (region.X * aspectRatio)),
					(float)Math.Round(((bitmap.Height - (aspectRatio * size.Height)) / 2) - (region.Y * aspectRatio))
				);
				// move the content back to the origin
				renderer.TranslateTransform(offset.X, offset.Y, System.Drawing.Drawing2D.MatrixOrder.Append);

				Render(renderer);
			}
		}

		/// <summary>
		/// Gathers the visual paths recursively, applying group and element transforms, to build a
		/// geometric outline.
		/// </summary>
		protected System.Drawing.Drawing2D.GraphicsPath GetPaths(SvgElement elem, ISvgRenderer renderer)
		{
			System.Drawing.Drawing2D.GraphicsPath paths = new System.Drawing.Drawing2D.GraphicsPath();
			foreach (SvgElement element in elem.Children)
			{
				if (element is SvgVisualElement visual)
				{
					if (element is SvgGroup group)
					{
						var g = GetPaths(element, renderer);
						if (g.PointCount > 0)
						{
							if (group.Transforms != null)
							{
								using (var matrix = group.Transforms.GetMatrix())
									g.Transform(matrix);
							}
							paths.AddPath(g, false);
						}
					}
					else
					{
						var path = visual.Path(renderer);
						if (path != null)
						{
							// Have to clone because the path() returns a shared property
							path = (System.Drawing.Drawing2D.GraphicsPath)path.Clone();

							// Adds a circle at each bounds corner so the outline covers stroke
							// caps; strokes of 1 or less add nothing.
							float sw = Math.Max((float)visual.StrokeWidth - 1, 0);

							// We need bounds for endcaps
							// Ellipses can account for rounded linecaps for single-command lines
							// Lines will need to account for caps also
							if (sw > 0)
							{
								float hsw = sw / 2;
								RectangleF bounds = path.GetBounds();

								path.AddEllipse(bounds.Left - hsw, bounds.Top - hsw, sw, sw);
								path.AddEllipse(bounds.Right - hsw, bounds.Bottom - hsw, sw, sw);
							}
						}
						else
						{
							path = new System.Drawing.Drawing2D.GraphicsPath();
						}

						if (element.Children.Count > 0)
						{
							var g = GetPaths(element, renderer);
							if (g.PointCount > 0)
							{
								path.AddPath(g, false);
							}
						}

						if (path.PointCount > 0)
						{
							if (element.Transforms != null)
							{
								using (var matrix = element.Transforms.GetMatrix())
									path.Transform(matrix);
							}
							paths.AddPath(path, false);
						}
					}
				}
			}

			return paths;
		}

		/// <summary>
		/// Renders once and scans for non-zero pixels, assuming 32 bits per pixel so each int is a
		/// pixel; a fully transparent render gives an empty rect.
		/// </summary>
		private RectangleF GetTightBounds()
		{
			RectangleF tightRect = RectangleF.Empty;

			var bitmpap = this.Draw();

			int xMin, xMax, yMin, yMax, stride;

			// Lock the bitmap's bits.  
			System.Drawing.Imaging.BitmapData bitmapData = bitmpap.LockBits(
			new System.Drawing.Rectangle(0, 0,
				bitmpap.Width, bitmpap.Height),
				System.Drawing.Imaging.ImageLockMode.ReadOnly,
				bitmpap.PixelFormat);

			// Stride is in bytes, and dividing by 4 turns it into ints per row.
			stride = bitmapData.Stride / 4;
			int bounds = stride * bitmapData.Height;

			// Declare an array to hold the bytes of the bitmap.
			int[] colorArray = new int[bounds];
			// Copy the RGB values into the array.
			Marshal.Copy(bitmapData.Scan0, colorArray, 0, bounds);

			// Unlock the bits.
			bitmpap.UnlockBits(bitmapData);

			xMin = bitmpap.Width;
			xMax = 0;
			yMin = bitmpap.Height;
			yMax = 0;
			// iterate rows but always read columns.
			// the stride always pads the row to 4 bytes per column
			for (int y = 0; y < bitmpap.Height; y++)
			{
				int o = y * stride;
				for (int x = 0; x < bitmpap.Width; x++)
				{
					if (colorArray[o + x] != 0) 
					{
						if (xMin > x) { xMin = x; }
						if (xMax < x) { xMax = x; }
						if (yMin > y) { yMin = y; }
						if (yMax < y) { yMax = y; }
					}
				}
			}

			bitmpap.Dispose();

			// converting to a location and size before converting again to X, Y, Width, Height
			//  is a little overkill but a bit more elegant IMO
			if (xMin <= xMax) // a zero in this case would be an empty svg
			{
				tightRect.X = Convert.ToSingle(xMin);
				tightRect.Y = Convert.ToSingle(yMin);
				// Inclusive bounds add 1, so pixels at x 2 to 5 give width 4.
				tightRect.Width = Convert.ToSingle(xMax - xMin + 1);
				tightRect.Height = Convert.ToSingle(yMax - yMin + 1);
			}

			// location is 0,0 based on the Draw method
			return tightRect;
		}
	}
}
