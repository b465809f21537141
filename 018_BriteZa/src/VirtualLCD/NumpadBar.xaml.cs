/*
 * Code-behind for a numpad appbar with four function keys. It gives the Appbar base its canvas and
 * a key-to-controls map, and keeps its place in the NumpadBar_Position setting.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BriteZa.VirtualLCD
{
	/// <summary>
	/// Interaction logic for NumpadBar.xaml
	/// </summary>
	public partial class NumpadBar : Appbar
	{
		public NumpadBar()
		{
			InitializeComponent();
			Border = Canvas;

			// Keys carry the V3DX_NP_ prefix, while the text and image controls use the F1Text to
			// F4Text names of this view.
			ButtonControls = new Dictionary<string, (Border, TextBlock, Image)>
			{
				{ "V3DX_NP_F1", (V3DX_NP_F1, F1Text, F1Image) },
				{ "V3DX_NP_F2", (V3DX_NP_F2, F2Text, F2Image) },
				{ "V3DX_NP_F3", (V3DX_NP_F3, F3Text, F3Image) },
				{ "V3DX_NP_F4", (V3DX_NP_F4, F4Text, F4Image) },
			};
		}

		public override Image AppBarIcon { get => AppIcon; set => AppIcon = value; }

		protected override Point GetInitialPosition()
		{
			return Properties.Settings.Default.NumpadBar_Position;
		}

		protected override void SavePosition()
		{
			Properties.Settings.Default.NumpadBar_Position = new Point(Left, Top);
		}

		protected override void UpdateLayout()
		{
			base.UpdateLayout();

			// The single group fades to 0.1 only when all four buttons are at or below 0.1
			// opacity.
			V3DX_GROUP1.Opacity = V3DX_NP_F1.Opacity > 0.1 || V3DX_NP_F2.Opacity > 0.1 || V3DX_NP_F3.Opacity > 0.1 || V3DX_NP_F4.Opacity > 0.1 ? 1 : 0.1;
		}
	}
}
