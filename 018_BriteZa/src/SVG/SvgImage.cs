using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace BriteZa.SVG
{
	/// <summary>
	/// Loads an SVG from a stream, file or buffer and rasterizes its visible region at DesiredSize.
	/// </summary>
	public class SvgImage
	{
		private readonly SvgDocument document;

		public bool Upscale { get; set; } = true;
		public SizeF DesiredSize { get; set; } = new SizeF(24, 24);

		/// <summary>
		/// Skips anything before "&lt;svg", such as an XML header; with no "&lt;svg" the document
		/// stays null and Image returns null.
		/// </summary>
		protected SvgImage(System.IO.Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			// scour the file for an SVG element, ignoring other metadata like possible XML headers
			long offset = stream.Find("<svg");
			// valid or not, any meta data or XML header is skipped
			if (offset != -1)
			{
				stream.Seek(offset, SeekOrigin.Begin);
				this.document = SvgDocument.Open<SvgDocument>(stream);
			}
		}

		protected SvgImage(Uri uri)
		{
			this.document = new SvgDocument();
			this.document.BaseUri = uri;
		}

		public System.Drawing.Image Image
		{
			get
			{
				if (this.document == null)
				{
					return null;
				}
				// Renders using the tight drawn bounds rather than the reported size, so margins
				// are trimmed.
				RectangleF region = this.document.TightBounds;
				SizeF size = region.Size;
				// NaN sizes become 0, which leaves that dimension to RasterizeDimensions.
				int desiredWidth = float.IsNaN(this.DesiredSize.Width) ? 0 : (int)Math.Round(this.DesiredSize.Width);
				int desiredHeight = float.IsNaN(this.DesiredSize.Height) ? 0 : (int)Math.Round(this.DesiredSize.Height);

				// Set the desired size and get the modified scale factor back.
				// Enforces keeping the aspect ratio. Also sets the larger of the two dimensions.
				// If using default 0, no change to the scale factor.
				this.document.RasterizeDimensions(ref size, desiredWidth, desiredHeight);

				// Get the raster bounds for the main canvas
				Size rasterSize = Size.Round(size);

				// get the main canvas tp draw all the layers to
				Bitmap bitmap = new Bitmap(rasterSize.Width, rasterSize.Height);
				try
				{
					document.Draw(bitmap, region, Upscale);

					return bitmap;
				}
				catch
				{
					// The bitmap is disposed only on failure; on success the caller owns it.
					bitmap.Dispose();
					throw;
				}
			}
		}

		public System.Windows.Media.ImageSource ImageSource
		{
			get
			{
				// A null document or a non-Bitmap result gives null.
				if (this.Image is not Bitmap bitmap)
				{
					return null;
				}

				using (bitmap)
				{
					return ImageConverter.ToBitmapSource(bitmap);
				}
			}
		}

		/// <summary>
		/// These factories return null on any exception instead of throwing.
		/// </summary>
		public static SvgImage FromBuffer(byte[] bytes)
		{
			try
			{
				// Open reads the whole document during construction, so disposing the stream
				// afterwards leaves the document usable.
				using (var stream = new MemoryStream(bytes))
				{
					return new SvgImage(stream);
				}
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static SvgImage FromStream(System.IO.Stream stream)
		{
			try
			{
				return new SvgImage(stream);
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static SvgImage FromFile(string filename)
		{
			try
			{
				using (var stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					return new SvgImage(stream);
				}
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static SvgImage FromUri(Uri uri)
		{
			try
			{
				return new SvgImage(uri);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Rasterizes a representation of the image and detects it's visible region.
		/// </summary>
		/// <param name="rasterWidth">The width used to rasterize the image.</param>
		/// <param name="rasterHeight">The height used to rasterize the image.</param>
		private RectangleF GetActiveRegion(int rasterWidth, int rasterHeight)
		{
			RectangleF tightRect = RectangleF.Empty;

			if (this.document != null)
			{
				var bitmap = this.document.Draw(rasterWidth, rasterHeight);

				int xMin, xMax, yMin, yMax, stride;

				// Lock the bitmap's bits.  
				BitmapData bitmapData = bitmap.LockBits(
				new Rectangle(0, 0,
					bitmap.Width, bitmap.Height),
					ImageLockMode.ReadOnly,
					bitmap.PixelFormat);

				stride = bitmapData.Stride / 4;
				int bounds = stride * bitmapData.Height;

				// Declare an array to hold the bytes of the bitmap.
				int[] colorArray = new int[bounds];
				// Copy the RGB values into the array.
				Marshal.Copy(bitmapData.Scan0, colorArray, 0, bounds);

				// Unlock the bits.
				bitmap.UnlockBits(bitmapData);

				xMin = bitmap.Width;
				xMax = 0;
				yMin = bitmap.Height;
				yMax = 0;
				// iterate rows but always read columns.
				// the stride always pads the row to 4 bytes per column
				for (int y = 0; y < bitmap.Height; y++)
				{
					int o = y * stride;
					for (int x = 0; x < bitmap.Width; x++)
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

				// converting to a location and size before converting again to X, Y, Width, Height
				//  is a little overkill but a bit more elegant IMO
				if (xMin <= xMax) // a zero in this case would be an empty svg
				{
					tightRect.X = Convert.ToSingle(xMin);
					tightRect.Y = Convert.ToSingle(yMin);
					tightRect.Width = Convert.ToSingle(xMax - xMin + 1);
					tightRect.Height = Convert.ToSingle(yMax - yMin + 1);
				}

				// location is 0,0 based on the Draw method
			}

			return tightRect;
		}
	}
}
