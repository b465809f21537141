/*
 * Wraps one image source, picked by a static factory (URI, glyph, resource, base64 chars, XML
 * node, file or Image object), and exposes it as a System.Drawing.Image. The Image getter records
 * failures in a small state so a missing file is reported once and then quietly yields null.
 * ToXPath serializes the image into XML, and Dispose releases the source once.
 */
using System;
using System.Drawing;
using System.Windows.Media;
using System.Xml;
using System.Linq;
using BriteZa.SpwUtil;
using System.IO;
using System.Drawing.Imaging;

namespace BriteZa.SmartUi
{
	public class SiImage : IDisposable
	{
		/// <summary>
		/// Goodbit is zero, so comparing against it means no error is recorded; Badbit and Failbit
		/// occupy separate bits.
		/// </summary>
		[Flags]
		private enum State
		{
			Goodbit,
			Badbit = 1, // fatal error
			Failbit = 2 // nonfatal error
		}
		private bool disposed = false;
		private ImageSource source = null;
		private State state = State.Goodbit;

		private SiImage() { }

		public Size DesiredSize
		{
			get { return source.DesiredSize; }
			set { source.DesiredSize = value; }
		}

		public Image Image 
		{
			get
			{
				try
				{
					// After a non-file error the getter stops touching the source and returns null
					// until the setter resets the state.
					if (state == State.Badbit)
						return null;
					Image rval = null;
					if (source != null)
						rval = (Image)source.Image;
					// A successful read clears an earlier Failbit.
					state = State.Goodbit;
					return rval;
				}
				catch(System.IO.FileNotFoundException)
				{ 
					// The first FileNotFoundException is rethrown and recorded as Failbit; a
					// repeat while Failbit is set returns null instead.
					if (state == State.Goodbit)
					{
						state = State.Failbit;
						throw; // to client
					}
					return null; // client has decided to no longer care
				}
				catch(Exception)
				{
					// Any other exception, including a failed cast of source.Image, marks the
					// image permanently bad until reassigned.
					state = State.Badbit;
					throw; // to client
				}
			}
			set
			{
				// Assigning clears any recorded error and replaces the source with an ImageObject
				// around the new value.
				state = State.Goodbit;
				source = new ImageObject(value);
			}
		}

		public static SiImage FromUri(Uri uri)
		{
			return new SiImage { source = new ImageUri(uri) };
		}

		public static SiImage FromGlyph(string font, string glyph, uint color = 0xFF000000)
		{
			// The packed color is ARGB with alpha in the top byte; for example 0x80FF0000 unpacks
			// to A=128, R=255, G=0, B=0, and the default gives opaque black.
			return new SiImage { source = new ImageGlyph(font, glyph, System.Windows.Media.Color.FromArgb((byte)(color >> 24 & 0xff), (byte)(color >> 16 & 0xff), (byte)(color >> 8 & 0xff), (byte)(color & 0xff))) };
		}

		public static SiImage FromResource(string file, string resourceId, string rtype, int index = 0)
		{
			return new SiImage { source = new ImageResource(file, resourceId, rtype, index) };
		}

		public static SiImage FromBase64(char[] base64, int index = 0)
		{
			return new SiImage { source = new ImageBase64(base64, index) };
		}

		public static SiImage FromXPath(XmlNode xmlNode, string xpath = ".")
		{
			return new SiImage { source = new ImageXPath(xmlNode, xpath) };
		}

		public static SiImage FromFile(string filename, int index = 0)
		{
			return new SiImage { source = new ImageFile(filename, index) };
		}

		public static SiImage FromImage(Image image)
		{
			return new SiImage { source = new ImageObject(image) };
		}

		public void Save(string filename)
		{
			if (disposed)
				throw new ObjectDisposedException("SiImage is already disposed");

			// The image is copied into a new Bitmap, which is disposed after writing.
			using (var b = new Bitmap((Image)source.Image))
				b.Save(filename);
		}

		public XmlNode ToXPath(XmlNode xmlParent, string xpath)
		{
			if (disposed)
				throw new ObjectDisposedException("SiImage is already disposed");

			// Any node already matching xpath is removed first, so repeated calls do not leave an
			// old copy beside the new one.
			XmlNode xmlImage = xmlParent.SelectSingleNode(xpath);
			if (xmlImage != null)
				xmlImage.ParentNode.RemoveChild(xmlImage);

			xmlImage = xmlParent.AppendChild(xpath);
			var type = xmlImage.OwnerDocument.CreateAttribute("Type");
			xmlImage.Attributes.Append(type);

			// Glyph sources keep their font and glyph text; every other source is stored as base64
			// under a Data child.
			if (source is ImageGlyph glyph)
			{
				type.Value = "Glyph";
				xmlImage.AppendChild("FontFamily").InnerText = glyph.Font;
				xmlImage.AppendChild("Glyphs").InnerText = glyph.Glyphs;
			}
			else
			{
				type.Value = "Data";
				var xmlData = xmlImage.AppendChild("Data");
				var encoding = xmlImage.OwnerDocument.CreateAttribute("encoding");
				xmlData.Attributes.Append(encoding);
				encoding.Value = "base64";
				// A loaded image is re-encoded as PNG; otherwise the raw bytes in
				// source.Image.Stream are written unchanged.
				if (source.Image.Image != null)
				{
					using (var ms = new MemoryStream())
					{
						using (var b = new Bitmap(source.Image.Image))
						{
							b.Save(ms, ImageFormat.Png);
							xmlData.InnerText = Convert.ToBase64String(ms.ToArray());
						}
					}
				}
				else
				{
					xmlData.InnerText = Convert.ToBase64String(source.Image.Stream.ToArray());
				}
			}

			return xmlImage;
		}

		public void Dispose()
		{
			Dispose(true);
			// Suppress finalization.
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Repeated calls do nothing; the flag is set and source released only on the disposing
			// path.
			if (disposed)
				return;

			if (disposing)
			{
				// Dispose managed resources.
				disposed = true;

				if (source != null)
					source.Dispose();
				source = null;
			}
		}
	}
}
