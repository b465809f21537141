/*
 * Read-only view over one profile snapshot: the info-line text and image, plus buttons keyed by
 * virtual key. Lookups tolerate a null Buttons table. Images are decoded on each call from the
 * stored streams through the SVG helpers, which accept SVG or bitmap data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

using DrawImage = System.Drawing.Image;

namespace BriteZa
{
	public class ProfileData
	{
		private readonly InfoLineData infolineData;

		public ProfileData(InfoLineData infoLineData)
		{
			this.infolineData = infoLineData;
		}

		public IReadOnlyDictionary<string, ButtonData> Buttons { get; set; }
		public int HashCode { get; set; }
		public string Name { get; set; }
		public string ProductID { get; set; }

		public string InfoLine
		{
			get
			{
				return infolineData.Text;
			}
		}

		#region Images and Text
		public DrawImage GetAppImage(SizeF desiredSize)
		{
			return SVG.Image.FromStream(infolineData.ImageStream, desiredSize);
		}
		public System.Windows.Media.ImageSource GetAppImage(System.Windows.Size desiredSize)
		{
			// Sizes are rounded to whole units before decoding; for example, 23.6 by 23.6 becomes
			// 24 by 24.
			return SVG.ImageSource.FromStream(infolineData.ImageStream, new SizeF((float)Math.Round(desiredSize.Width), (float)Math.Round(desiredSize.Height)));
		}
		public async Task<DrawImage> GetAppImageAsync(SizeF desiredSize)
		{
			return await SVG.Image.FromStreamAsync(infolineData.ImageStream, desiredSize);
		}

		public ButtonData GetButton(string vKey)
		{
			ButtonData button = new ButtonData();
			// A fresh ButtonData is returned only when Buttons is null. On a missing key,
			// TryGetValue overwrites it with the default value.
			Buttons?.TryGetValue(vKey, out button);

			return button;
		}

		public string GetText(string vKey)
		{
			ButtonData button = default;
			// A missing table or key gives an empty string rather than null.
			if (Buttons?.TryGetValue(vKey, out button) ?? false)
			{
				return button.Text;
			}
			return string.Empty;
		}

		public DrawImage GetImage(string vKey, SizeF desiredSize)
		{
			ButtonData button = default;
			if (Buttons?.TryGetValue(vKey, out button) ?? false)
			{
				// Each call decodes the button's stream again from the start, so every call
				// returns a new image.
				return SVG.Image.FromStream(button.ImageStream, desiredSize);
			}
			return null;
		}
		public System.Windows.Media.ImageSource GetImageSource(string vKey, System.Windows.Size desiredSize)
		{
			ButtonData button = default;
			if (Buttons?.TryGetValue(vKey, out button) ?? false)
			{
				return SVG.ImageSource.FromStream(button.ImageStream, new SizeF((float)Math.Round(desiredSize.Width), (float)Math.Round(desiredSize.Height)));
			}
			return null;
		}
		#endregion
	}
}
