using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;

namespace BriteZa.RadialMenus
{
	/// <summary>
	/// The Style of a radial menu; the names are those the settings program writes.
	/// </summary>
	public enum MenuStyle
	{
		FourButton,
		EightButton
	}

	/// <summary>
	/// A slice of a menu: the names of the slices are the Input ActionIDs of the menu buttons.
	/// </summary>
	public enum VButton
	{
		Invalid,
		Center,
		MenuButton_1,
		MenuButton_2,
		MenuButton_3,
		MenuButton_4,
		MenuButton_5,
		MenuButton_6,
		MenuButton_7,
		MenuButton_8
	}

	/// <summary>
	/// Radii of a menu, from its centre.
	/// </summary>
	public class MenuDimensions
	{
		public double CenterRadius { get; set; }
		public double InnerRadius { get; set; }
		public double OuterRadius { get; set; }
		public double ClickRadius { get; set; }
	}

	/// <summary>
	/// How a menu is drawn; the colours default to those of the menu windows.
	/// </summary>
	public class LayoutData
	{
		// The colours sit in their own object, made when first used, so that a menu is read
		// without loading the WPF assemblies (the tests run where these are missing).
		private ButtonColors colors;

		public MenuStyle Style { get; set; }
		public Color ButtonBackColor { get => Colors.Back; set => Colors.Back = value; }
		public Color ButtonForeColor { get => Colors.Fore; set => Colors.Fore = value; }
		public Color ButtonPressBackColor { get => Colors.PressBack; set => Colors.PressBack = value; }

		private ButtonColors Colors => colors ?? (colors = new ButtonColors());

		private class ButtonColors
		{
			internal Color Back = Color.FromArgb(245, 240, 240, 240);
			internal Color Fore = Color.FromRgb(0x22, 0x22, 0x22);
			internal Color PressBack = Color.FromArgb(0xFD, 0xC9, 0xC9, 0xC9);
		}
	}

	/// <summary>
	/// One menu: its layout, whether gestures choose a slice, and the button of each slice.
	/// </summary>
	public class MenuData
	{
		public LayoutData Layout { get; } = new LayoutData();
		public bool Gestures { get; set; } = true;
		public Dictionary<VButton, ButtonData> Buttons { get; } = new Dictionary<VButton, ButtonData>();
	}

	/// <summary>
	/// The menus by ID, the one to show and the device context its actions go to.
	/// </summary>
	public class MenuCfgData : Dictionary<string, MenuData>
	{
		public int DeviceContext { get; set; }
		public string CurrentMenu { get; set; }

		/// <summary>
		/// Gets the menu with this ID, or null if there is none.
		/// </summary>
		public new MenuData this[string id]
		{
			get
			{
				TryGetValue(id ?? string.Empty, out MenuData menu);
				return menu;
			}
			set
			{
				base[id] = value;
			}
		}
	}

	public class MenuCfgChangedEventArgs : EventArgs
	{
		public MenuCfgChangedEventArgs(MenuCfg menuCfg)
		{
			MenuCfg = menuCfg;
		}

		public MenuCfg MenuCfg { get; private set; }
	}

	public class RadialMenuButtonEventArgs : EventArgs
	{
		public RadialMenuButtonEventArgs(VButton button)
		{
			Button = button;
		}

		public VButton Button { get; private set; }
	}

	/// <summary>
	/// A menu whose slices are pressed and released.
	/// </summary>
	public interface IRadialMenuButtonEvent
	{
		event EventHandler<RadialMenuButtonEventArgs> RadialMenuButtonDown;
		event EventHandler<RadialMenuButtonEventArgs> RadialMenuButtonUp;
	}
}
