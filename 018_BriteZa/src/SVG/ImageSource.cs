using System;
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;

namespace BriteZa.SVG
{
	public static class ImageSource
	{
		/// <summary>
		/// Same fallback order as Image.FromStream, but without locking the stream.
		/// </summary>
		public static System.Windows.Media.ImageSource FromStream(System.IO.Stream stream, SizeF desired)
		{
			if (stream != null)
			{
				try
				{
					// check if the stream is svg (xml)
					byte[] data = new byte[2];

					stream.Seek(0, SeekOrigin.Begin);
					stream.Read(data, 0, 1);

					if (data[0] == '<')
					{
						stream.Seek(0, SeekOrigin.Begin);
						SvgImage image = SvgImage.FromStream(stream);
						if (image != null)
						{
							image.DesiredSize = desired;

							return image.ImageSource;
						}
					}
				}
				catch { }	// error reading stream as SVG (or converting it), try image next
				try
				{
					stream.Seek(0, SeekOrigin.Begin);
					BitmapImage bitmap = new BitmapImage();
					bitmap.BeginInit();
					// OnLoad decodes right away, so the shared stream is not read later.
					bitmap.CacheOption = BitmapCacheOption.OnLoad;
					bitmap.StreamSource = stream;
					bitmap.EndInit();

					return bitmap;
				}
				catch (ArgumentException)
				{ }       // error reading stream as image, try SVG next
				catch (NotSupportedException)
				{ }       // error creating image, try SVG next

				try
				{
					// otherwise try converting it as an SVG
					stream.Seek(0, SeekOrigin.Begin);
					SvgImage image = SvgImage.FromStream(stream);
					if (image != null)
					{
						image.DesiredSize = desired;

						return image.ImageSource;
					}
				}
				catch (ArgumentException ae)
				{
					Log.Message($"SvgImage Exception: {ae.Message}", true);
					throw;
				}
			}

			// Both formats failed
			return null;
		}
	}
}
