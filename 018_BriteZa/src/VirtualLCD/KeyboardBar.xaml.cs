/*
 * Code-behind for a keyboard appbar with twelve function-key buttons. It hands the Appbar base its
 * canvas as Border plus a key-to-controls map. Its position is read from and written to the
 * KeyboardBar_Position setting, and layout dims each bank of four keys together.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;

namespace BriteZa.VirtualLCD
{
	/// <summary>
	/// Interaction logic for KeyboardBar.xaml
	/// </summary>
	public sealed partial class KeyboardBar : Appbar
	{
		public KeyboardBar()
		{
			InitializeComponent();
			Border = Canvas;

			// Each key equals its Border element's name and pairs it with that key's text and
			// image.
			ButtonControls = new Dictionary<string, (Border, TextBlock, Image)>
			{
				{ "V3DX_F1", (V3DX_F1, F1Text, F1Image) },
				{ "V3DX_F2", (V3DX_F2, F2Text, F2Image) },
				{ "V3DX_F3", (V3DX_F3, F3Text, F3Image) },
				{ "V3DX_F4", (V3DX_F4, F4Text, F4Image) },
				{ "V3DX_F5", (V3DX_F5, F5Text, F5Image) },
				{ "V3DX_F6", (V3DX_F6, F6Text, F6Image) },
				{ "V3DX_F7", (V3DX_F7, F7Text, F7Image) },
				{ "V3DX_F8", (V3DX_F8, F8Text, F8Image) },
				{ "V3DX_F9", (V3DX_F9, F9Text, F9Image) },
				{ "V3DX_F10", (V3DX_F10, F10Text, F10Image) },
				{ "V3DX_F11", (V3DX_F11, F11Text, F11Image) },
				{ "V3DX_F12", (V3DX_F12, F12Text, F12Image) },
			};

		}

		public override Image AppBarIcon { get => AppIcon; set => AppIcon = value; }

		protected override Point GetInitialPosition()
		{
			return Properties.Settings.Default.KeyboardBar_Position;
		}

		protected override void SavePosition()
		{
			Properties.Settings.Default.KeyboardBar_Position = new Point(Left, Top);
		}

		protected override void UpdateLayout()
		{
			base.UpdateLayout();

			// A group stays fully opaque while any of its four buttons is above 0.1 opacity, and
			// fades to 0.1 only when all four are at or below it. This runs after
			// base.UpdateLayout, so it reads the opacities that call leaves.
			V3DX_GROUP1.Opacity = V3DX_F1.Opacity > 0.1 || V3DX_F2.Opacity > 0.1 || V3DX_F3.Opacity > 0.1 || V3DX_F4.Opacity > 0.1 ? 1 : 0.1;
			V3DX_GROUP2.Opacity = V3DX_F5.Opacity > 0.1 || V3DX_F6.Opacity > 0.1 || V3DX_F7.Opacity > 0.1 || V3DX_F8.Opacity > 0.1 ? 1 : 0.1;
			V3DX_GROUP3.Opacity = V3DX_F9.Opacity > 0.1 || V3DX_F10.Opacity > 0.1 || V3DX_F11.Opacity > 0.1 || V3DX_F12.Opacity > 0.1 ? 1 : 0.1;
		}
	}
}
