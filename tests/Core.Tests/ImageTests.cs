/*
 * Checks that BriteZa.SVG turns image bytes into bitmaps. SVG input is rasterised to the requested
 * size with its aspect ratio kept, and PNG input keeps its own size and pixels. A comment before
 * the svg element is accepted, while a document with no svg element gives a null Image.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using Xunit;

namespace Core.Tests
{
	public class ImageTests
	{
		/// <summary>
		/// A red 20×10 rectangle with a 2:1 aspect ratio; ProfileTests also embeds it as base64
		/// icon data.
		/// </summary>
		internal const string Svg = "<?xml version=\"1.0\"?><svg xmlns=\"http://www.w3.org/2000/svg\" width=\"20\" height=\"10\"><rect x=\"0\" y=\"0\" width=\"20\" height=\"10\" fill=\"#FF0000\"/></svg>";

		[Fact]
		public void SvgStreamIsRenderedAtTheWantedSizeKeepingItsAspect()
		{
			using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(Svg)))
			using (var image = (Bitmap)BriteZa.SVG.Image.FromStream(stream, new SizeF(24, 24)))
			{
				// The 2:1 drawing fills the width and is centred in the height.
				Assert.Equal(new Size(24, 24), image.Size);
				// Scaled to 24 wide, the 2:1 drawing is 12 high and centred at rows 6 to 18, so
				// (12,12) is red while rows 2 and 21 lie outside it and stay transparent.
				Color center = image.GetPixel(12, 12);
				Assert.True(center.R > 200 && center.G < 50 && center.A > 200, center.ToString());
				Assert.Equal(0, image.GetPixel(12, 2).A);
				Assert.Equal(0, image.GetPixel(12, 21).A);
			}
		}

		[Fact]
		public void BitmapStreamIsCopiedAsIs()
		{
			var stream = new MemoryStream();
			using (var bitmap = new Bitmap(5, 3))
			{
				bitmap.SetPixel(2, 1, Color.Blue);
				// Save leaves the stream positioned at its end, and it is passed on below without
				// being rewound.
				bitmap.Save(stream, ImageFormat.Png);
			}
			using (var image = (Bitmap)BriteZa.SVG.Image.FromStream(stream, new SizeF(24, 24)))
			{
				// For a raster image the requested 24×24 size is ignored and the stored 5×3 size
				// comes back.
				Assert.Equal(new Size(5, 3), image.Size);
				Assert.Equal(Color.Blue.ToArgb(), image.GetPixel(2, 1).ToArgb());
			}
		}

		[Fact]
		public void XmlBeforeTheSvgElementIsSkipped()
		{
			// The XML declaration is cut off and a comment is put in its place before the svg
			// element.
			var image = BriteZa.SVG.SvgImage.FromBuffer(Encoding.UTF8.GetBytes("<!-- icon -->" + Svg.Substring(Svg.IndexOf("<svg"))));
			image.DesiredSize = new SizeF(10, 10);
			using (var bitmap = image.Image)
			{
				Assert.Equal(new Size(10, 10), bitmap.Size);
			}
			// A document with no svg element gives a null Image rather than an exception.
			Assert.Null(BriteZa.SVG.SvgImage.FromBuffer(Encoding.UTF8.GetBytes("<html/>")).Image);
		}
	}
}
