/*
 * Decodes a stream holding SVG or raster data into a System.Drawing image. FromStream first tries
 * SVG when the first byte is '<', then a GDI+ decode, then SVG again without that check. Each
 * attempt rewinds the stream and locks on it, so callers sharing one stream do not interleave
 * seeks. FromBitmapSource goes the other way, copying WPF pixels into a 32-bit ARGB bitmap.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace BriteZa.SVG
{
	public static class Image
	{
		public static Task<System.Drawing.Image> FromStreamAsync(System.IO.Stream stream, SizeF desired)
		{
			// Runs the synchronous decode on a thread-pool thread.
			return Task.Run(() => FromStream(stream, desired));
		}

		public static System.Drawing.Image FromStream(System.IO.Stream stream, SizeF desired)
		{
			// A null stream returns null instead of throwing.
			if (stream == null) { return null; }

			try
			{
				// check if the stream is svg (xml)
				SvgImage image = null;
				lock (stream)
				{
					byte[] data = new byte[2];

					stream.Seek(0, SeekOrigin.Begin);
					stream.Read(data, 0, 1);

					if (data[0] == '<')
					{
						stream.Seek(0, SeekOrigin.Begin);
						image = SvgImage.FromStream(stream);
					}
				}
				if (image != null)
				{
					image.DesiredSize = desired;

					return image.Image;
				}
			}
			catch { }	// error reading stream as SVG (or converting it), try image next

			try
			{
				// try to convert the stream to a built-in Bitmap
				lock (stream)
				{
					stream.Seek(0, SeekOrigin.Begin);
					using (System.Drawing.Image bitmap = System.Drawing.Image.FromStream(stream))
					{
						// Copying into a new Bitmap detaches the result from the stream and from
						// the decoded image, which the using block disposes.
						return new Bitmap(bitmap);
					}
				}
			}
			catch (ArgumentException)
			{ }       // error reading stream as image, try SVG next

			try
			{
				// otherwise try converting it as an SVG
				SvgImage image = null;
				lock (stream)
				{
					stream.Seek(0, SeekOrigin.Begin);
					image = SvgImage.FromStream(stream);
				}
				if (image != null)
				{
					image.DesiredSize = desired;

					return image.Image;
				}
			}
			catch (ArgumentException ae)
			{
				// Only ArgumentException is logged and rethrown. A null SvgImage falls through to
				// the final null return.
				Log.Message($"SvgImage Exception: {ae.Message}", true);
				throw;
			}

			// Both formats failed
			return null;
		}

		public static System.Drawing.Image FromBitmapSource(BitmapSource source)
		{
			FormatConvertedBitmap bitmap = new FormatConvertedBitmap();
			bitmap.BeginInit();
			bitmap.Source = source;
			// Bgra32 has the same byte layout as Format32bppArgb, so the pixels copy across
			// unchanged.
			bitmap.DestinationFormat = System.Windows.Media.PixelFormats.Bgra32;
			bitmap.EndInit();

			Bitmap result = new Bitmap(bitmap.PixelWidth, bitmap.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			var bitmapData = result.LockBits(new Rectangle(Point.Empty, result.Size), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			// Int32Rect.Empty copies the whole image. The buffer size is the locked height times
			// its stride.
			bitmap.CopyPixels(System.Windows.Int32Rect.Empty, bitmapData.Scan0, bitmapData.Height * bitmapData.Stride, bitmapData.Stride);

			result.UnlockBits(bitmapData);

			return result;
		}
	}
}
