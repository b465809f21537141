/*
 * Code-behind for a mouse appbar with backward, forward and middle buttons. It maps each name to
 * its border, text and image for the Appbar base and keeps its place in the MouseBar_Position
 * setting.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BriteZa.VirtualLCD
{
	/// <summary>
	/// Interaction logic for MouseBar.xaml
	/// </summary>
	public partial class MouseBar : Appbar
	{
		public MouseBar()
		{
			InitializeComponent();
			Border = Canvas;
			ButtonControls = new Dictionary<string, (Border, TextBlock, Image)>
			{
				{ "V2DK_BACKWARD", (V2DK_BACKWARD, V2DK_BACKWARD_Text, V2DK_BACKWARD_Image) },
				{ "V2DK_FORWARD", (V2DK_FORWARD, V2DK_FORWARD_Text, V2DK_FORWARD_Image) },
				{ "V2DK_MIDDLE", (V2DK_MIDDLE, V2DK_MIDDLE_Text, V2DK_MIDDLE_Image) },
			};
		}

		public override Image AppBarIcon { get => AppIcon; set => AppIcon = value; }

		protected override Point GetInitialPosition()
		{
			return Properties.Settings.Default.MouseBar_Position;
		}

		protected override void SavePosition()
		{
			// Stores the current Left and Top as the point GetInitialPosition returns on the next
			// read of the setting.
			Properties.Settings.Default.MouseBar_Position = new Point(Left, Top);
		}
	}
}
