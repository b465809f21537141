/*
 * Extension methods that turn System.Drawing images into a WPF BitmapSource or Image control by
 * passing them through an in-memory PNG.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Size = System.Windows.Size;

namespace BriteZa
{
	internal static class ImageConverter
	{
		/// <summary>
		/// Converts a <see cref="System.Drawing.Image"/> to a <see cref="BitmapSource"/>.
		/// </summary>
		/// <param name="source">The image to convert.</param>
		public static BitmapSource ToBitmapSource(this System.Drawing.Image source)
		{
			if (source == null)
			{
				return null;
			}

			BitmapSource bitmapSource = null;

			// Copying into a Bitmap accepts any Image subtype. The copy is disposed once its PNG
			// has been written.
			using (Bitmap cloneBitmap = new Bitmap(source))
			{
				bitmapSource = cloneBitmap.ToBitmapSource();
			}

			return bitmapSource;
		}

		public static BitmapSource ToBitmapSource(this Bitmap source)
		{
			MemoryStream memoryStream = new MemoryStream();
			source.Save(memoryStream, ImageFormat.Png);

			// Rewinds so BitmapImage decodes from the start. The stream stays attached as its
			// StreamSource and is not disposed here.
			memoryStream.Seek(0, SeekOrigin.Begin);

			BitmapImage image = new BitmapImage();
			image.BeginInit();
			image.StreamSource = memoryStream;
			image.EndInit();

			return image;
		}

		public static System.Windows.Controls.Image ToImage(this Bitmap source)
		{
			BitmapSource bitmapSource = ToBitmapSource(source);
			return new System.Windows.Controls.Image { Source = bitmapSource };
		}
	}
}
