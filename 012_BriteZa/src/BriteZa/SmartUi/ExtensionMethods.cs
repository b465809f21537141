using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Xml;

namespace BriteZa.SmartUi
{
	public static partial class ExtensionMethods
	{
		#region Colours
		extension(Color)
		{
			public static Color Gray_xD6 => Color.FromArgb(0xD6, 0xD6, 0xD6);
			public static Color Gray_xD9 => Color.FromArgb(0xD9, 0xD9, 0xD9);
			public static Color Gray_xE8 => Color.FromArgb(0xE8, 0xE8, 0xE8);
			public static Color Gray_xEB => Color.FromArgb(0xEB, 0xEB, 0xEB);
			public static Color Gray_xFA => Color.FromArgb(0xFA, 0xFA, 0xFA);
		}
		#endregion

		#region Controls and forms
		/// <summary>
		/// Size of the control's text drawn in its font.
		/// </summary>
		public static Size MeasureText(this Control control) => TextRenderer.MeasureText(control.Text, control.Font);

		/// <summary>
		/// True while the mouse pointer is inside the control.
		/// </summary>
		public static bool IsMouseHover(this Control control) => control.ClientRectangle.Contains(control.PointToClient(Control.MousePosition));

		/// <summary>
		/// Keeps a form of the given size at location inside the working area; formToMove is
		/// shifted by the same amount (MainPanel.CheckScreenEdges).
		/// </summary>
		public static Point CheckScreenEdges(this Form formToMove, Point location, Size size) => MainPanel.CheckScreenEdges(location, size, formToMove);

		public static IAsyncResult BeginInvoke(this Control control, Action action) => control.BeginInvoke(action);

		/// <summary>
		/// Runs the action on the control's thread, at once when already on it.
		/// </summary>
		public static void InvokeIfRequired(this Control control, Action action) => control.InvokeIfRequired<Control>(c => action());

		public static void InvokeIfRequired<T>(this T control, Action<T> action) where T : Control
		{
			if (control.InvokeRequired)
			{
				control.Invoke(new Action(() => action(control)));
			}
			else
			{
				action(control);
			}
		}

		public static void InvokeIfRequired(this Dispatcher dispatcher, Action action)
		{
			if (dispatcher.CheckAccess())
			{
				action();
			}
			else
			{
				dispatcher.Invoke(DispatcherPriority.Normal, action);
			}
		}

		/// <summary>
		/// The rectangle less the padding on each side.
		/// </summary>
		public static void Deflate(ref this Rectangle rectangle, Padding padding)
		{
			rectangle = new Rectangle(rectangle.Left + padding.Left, rectangle.Top + padding.Top,
				rectangle.Width - padding.Horizontal, rectangle.Height - padding.Vertical);
		}

		/// <summary>
		/// Grows a Win32 rectangle by dx on the left and right and by dy on the top and bottom, as
		/// Rectangle.Inflate does.
		/// </summary>
		public static void Inflate(ref this Win32.Rect rect, int dx, int dy)
		{
			rect.Left -= dx;
			rect.Right += dx;
			rect.Top -= dy;
			rect.Bottom += dy;
		}

		/// <summary>
		/// True when the Windows key was held (the key bit FormKeyFilter adds).
		/// </summary>
		public static bool WinKeyModifier(this KeyEventArgs e) => (e.KeyData & (Keys)0x00080000) != 0;
		#endregion

		#region Images and cursors
		public static Bitmap Resize(this Image image, SizeF size) => image.Resize((int)size.Width, (int)size.Height);

		/// <summary>
		/// A copy of the image scaled to width x height in high quality.
		/// </summary>
		public static Bitmap Resize(this Image image, int width, int height)
		{
			var result = new Bitmap(width, height);
			using (var graphics = Graphics.FromImage(result))
			{
				graphics.CompositingQuality = CompositingQuality.HighQuality;
				graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				graphics.SmoothingMode = SmoothingMode.AntiAlias;
				graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
				graphics.DrawImage(image, 0, 0, width, height);
			}
			return result;
		}

		public static Rectangle GetBounds(this Cursor cursor) => new Rectangle(Point.Empty, cursor.Size);

		/// <summary>
		/// A cursor showing the bitmap in colour, with its hot spot at (xHotSpot, yHotSpot).
		/// </summary>
		public static Cursor CreateCursor(this Bitmap bitmap, int xHotSpot, int yHotSpot)
		{
			var info = new NativeMethods.IconInfo();
			NativeMethods.GetIconInfo(bitmap.GetHicon(), ref info);
			info.fIcon = false;
			info.xHotspot = xHotSpot;
			info.yHotspot = yHotSpot;
			return new Cursor(NativeMethods.CreateIconIndirect(ref info));
		}
		#endregion

		#region Strings and values
		public static string ToXmlString(this bool value) => XmlConvert.ToString(value);

		public static T ToEnum<T>(this string value) where T : struct => (T)Enum.Parse(typeof(T), value, true);

		public static string ToDigitsOnly(this string value) => new string(value.Where(char.IsDigit).ToArray());

		public static string RemoveStart(this string value, string start) => value.StartsWith(start) ? value.Substring(start.Length) : value;

		/// <summary>
		/// UTC time as written in the Cfg XML, e.g. 2024-05-01T12:30:00Z.
		/// </summary>
		public static string ToSystemTimeString(this DateTime time) => time.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
		#endregion

		#region XML
		/// <summary>
		/// Removes the node, and then each ancestor below the document element that it leaves
		/// empty; returns the node.
		/// </summary>
		public static XmlNode Prune(this XmlNode node)
		{
			XmlNode parent = node.ParentNode;
			parent?.RemoveChild(node);
			while (parent != null && parent.NodeType == XmlNodeType.Element && parent != parent.OwnerDocument.DocumentElement && !parent.HasChildNodes)
			{
				XmlNode next = parent.ParentNode;
				next?.RemoveChild(parent);
				parent = next;
			}
			return node;
		}

		/// <summary>
		/// Follows the element path (absolute from the document when it starts with '/') and
		/// creates each element that is missing; returns the last one.
		/// </summary>
		public static XmlNode AppendChild(this XmlNode node, string path)
		{
			XmlDocument document = node as XmlDocument ?? node.OwnerDocument;
			XmlNode current = path.StartsWith("/") ? document : node;
			foreach (string name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				XmlNode child = current.SelectSingleNode(name);
				if (child == null)
				{
					child = current.AppendChild(document.CreateElement(name));
				}
				current = child;
			}
			return current;
		}

		/// <summary>
		/// Reads the profile again from its file, the counterpart of XmlProfile.Save().
		/// </summary>
		public static void Load(this XmlProfile profile) => profile.Load(profile.Path);

		/// <summary>
		/// A new Device element with the given ID, not yet in the document.
		/// </summary>
		public static XmlElement CreateDeviceNode(this XmlDocument document, string deviceID)
		{
			XmlElement device = document.CreateElement("Device");
			device.AppendChild(document.CreateElement("ID")).InnerText = deviceID;
			return device;
		}

		/// <summary>
		/// Adds a Device element with the given ID under the root's Devices element.
		/// </summary>
		public static XmlElement AppendDeviceNode(this XmlDocument document, string deviceID)
		{
			XmlNode devices = document.DocumentElement.AppendChild("Devices");
			return (XmlElement)devices.AppendChild(document.CreateDeviceNode(deviceID));
		}

		/// <summary>
		/// The Settings element of the device under the root's Devices; created with the device
		/// when missing and create is set, else null.
		/// </summary>
		public static XmlNode SelectDeviceSettingsNode(this XmlElement root, string deviceID, bool create)
		{
			XmlNode device = root.SelectSingleNode(string.Format(XMLDocs.XPathCustomFormatter, "Devices/Device[ID={0:V}]", deviceID));
			if (device == null)
			{
				if (!create)
				{
					return null;
				}
				device = root.AppendChild("Devices").AppendChild(root.OwnerDocument.CreateDeviceNode(deviceID));
			}
			return create ? device.AppendChild("Settings") : device.SelectSingleNode("Settings");
		}

		/// <summary>
		/// The URI of a Source element: a safe CURIE "[prefix:reference]" is resolved against the
		/// namespace declared for prefix (relative to the document's folder), else the text is the
		/// URI.
		/// </summary>
		public static Uri ResolveCurie(this XmlNode scope)
		{
			string safe_curie = scope.InnerText;
			Uri curie;

			try
			{
				if (safe_curie != null && safe_curie.StartsWith("[") && safe_curie.EndsWith("]"))
				{
					// Removes the surrounding brackets. "[a:b]" becomes "a:b".
					string curieNS = safe_curie.Substring(1, safe_curie.Length - 2);
					string[] tokens = curieNS.Split(new char[] { ':' });
					if (tokens.Length == 1)
					{
						curie = new Uri(tokens[0], UriKind.RelativeOrAbsolute);
					}
					else if (tokens.Length == 2)
					{
						string ns = scope.GetNamespaceOfPrefix(tokens[0]);
						if (ns != null)
						{
							Uri uri = new Uri(ns, UriKind.RelativeOrAbsolute);
							if (!uri.IsAbsoluteUri)
							{
								// The "." URI turns the document's base URI into its containing
								// directory.
								Uri parentDoc = new Uri(new Uri(scope.OwnerDocument.BaseURI), ".");
								uri = new Uri(parentDoc, uri);
							}
							curie = new Uri(uri, tokens[1]);
						}
						else
						{
							curie = new Uri(curieNS, UriKind.RelativeOrAbsolute);
						}
					}
					else
					{
						curie = new Uri(curieNS, UriKind.RelativeOrAbsolute);
					}
				}
				else
				{
					curie = new Uri(safe_curie, UriKind.RelativeOrAbsolute);
				}
			}
			catch (NullReferenceException)
			{
				Log.Message("Syntax error in " + scope.BaseURI + ":" + safe_curie, false);
				return new Uri("", UriKind.RelativeOrAbsolute);
			}
			catch (UriFormatException)
			{
				Log.Message("Syntax error in " + scope.BaseURI + ":" + safe_curie, false);
				return new Uri("", UriKind.RelativeOrAbsolute);
			}

			return curie;
		}
		#endregion
	}
}
