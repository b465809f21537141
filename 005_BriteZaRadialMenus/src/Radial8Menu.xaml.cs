namespace BriteZa.RadialMenus
{
	using System;
	using System.Windows.Media;
	using System.Windows.Controls;
	using System.Windows;
	using System.Windows.Media.Effects;
	using SVG;
	using Image = System.Windows.Controls.Image;
	using System.Security.Policy;
	using System.Windows.Automation.Peers;
	using TextBlockExtensions;

	/// <summary>
	/// 8-element menu
	/// </summary>
	public partial class Radial8Menu : RadialMenuBase
	{
		struct Control
		{
			internal Button Button;
			internal TextBlock TextBlock;
			internal Image Image;
			internal System.Windows.Controls.ToolTip Tooltip;
		};
		
		private readonly Control[] controls;

		/// <summary>
		/// Constructor
		/// </summary>
		public Radial8Menu() : base(new MenuDimensions() { CenterRadius = 41, InnerRadius = 42, OuterRadius = 100, ClickRadius = 105 })
		{
			this.InitializeComponent();

			// Order: the four main directions, then the four diagonals. Each entry ties one slice
			// button to its icon, label and tooltip.
			this.controls = new Control[]
			{
				new Control()
                {
                    Button = this.North,
                    TextBlock = this.North_Text,
                    Image = this.North_Image,
                    Tooltip = this.North_ToolTip
                },
                new Control()
                {
                    Button = this.East,
                    TextBlock = this.East_Text,
                    Image = this.East_Image,
                    Tooltip = this.East_ToolTip
                },
                new Control()
                {
                    Button = this.South,
                    TextBlock = this.South_Text,
                    Image = this.South_Image,
                    Tooltip = this.South_ToolTip
                },
                new Control()
                {
                    Button = this.West,
                    TextBlock = this.West_Text,
                    Image = this.West_Image,
                    Tooltip = this.West_ToolTip
                },
                new Control()
                {
                    Button = this.NorthEast,
                    TextBlock = this.NorthEast_Text,
                    Image = this.NorthEast_Image,
                    Tooltip = this.NorthEast_ToolTip
                },
                new Control()
                {
                    Button = this.NorthWest,
                    TextBlock = this.NorthWest_Text,
                    Image = this.NorthWest_Image,
                    Tooltip = this.NorthWest_ToolTip
                },
                new Control()
                {
                    Button = this.SouthEast,
                    TextBlock = this.SouthEast_Text,
                    Image = this.SouthEast_Image,
                    Tooltip = this.SouthEast_ToolTip
                },
                new Control()
                {
                    Button = this.SouthWest,
                    TextBlock = this.SouthWest_Text,
                    Image = this.SouthWest_Image,
                    Tooltip = this.SouthWest_ToolTip
                }
			};

			// since the menu exists a priori, empty the controls
			foreach (var c in this.controls)
			{
				// The XAML is built before any configuration is known, so the design-time content
				// is cleared.
				c.TextBlock.Text = string.Empty;
				// Image doesn't handle empty content: must set to null
				c.Image.Source = null;
			}
		}

		protected override void SetControlContent(MenuData data)
		{
			base.SetControlContent(data);
			foreach (var it in controls)
			{
				// Slices absent from data.Buttons keep whatever content they had before.
				if (data.Buttons.TryGetValue(Slice.GetVirtualButton(it.Button), out ButtonData da))
				{
					// The image is rasterised at device pixels so the SVG stays sharp. For
					// example, at 120 DPI, 24 DIP becomes 30 pixels. The image must be attached to
					// a presentation source.
					Matrix m = PresentationSource.FromVisual(it.Image).CompositionTarget.TransformToDevice;
					Size sz = (Size)m.Transform(new Vector(it.Image.Width, it.Image.Height));
					it.Image.Source = SVG.ImageSource.FromStream(da.ImageStream, new System.Drawing.SizeF((float)Math.Round(sz.Width), (float)Math.Round(sz.Height)));
					it.TextBlock.Text = da.Text;
					// When an icon exists it replaces the label, so the tooltip is the only place
					// the text appears. It is shown whenever the text is non-empty.
					if (it.Image.Source != null)
                    {
						it.Image.Visibility = Visibility.Visible;
						it.TextBlock.Visibility = Visibility.Collapsed;
						it.Tooltip.Visibility = it.TextBlock.Text.Length > 0 ? Visibility.Visible : Visibility.Collapsed;
                    }
					else
                    {
						// Without an icon, the label is shown. The tooltip appears only if the
						// label is cut off by the ellipsis.
						if (it.TextBlock.Text.Length > 0)
						{
							it.Image.Visibility = Visibility.Collapsed;
							it.TextBlock.Visibility = Visibility.Visible;
							// display tooltip only if the text is (partially) hidden
							bool isTrimmed = it.TextBlock.IsTextTrimmed();
							it.Tooltip.Visibility = isTrimmed ? Visibility.Visible : Visibility.Collapsed;
						}
						else
						{
							// A slice with neither icon nor text shows nothing and has no tooltip.
							it.Image.Visibility = Visibility.Collapsed;
							it.TextBlock.Visibility = Visibility.Collapsed;
							it.Tooltip.Visibility = Visibility.Collapsed;
						}
					}							
				}
			}
		}

		/// <summary>
		/// Gets the slice corresponding to a point in the specified menu.
		/// The points (0,0) to (menu.Width, menu.Height) are transformed into
		/// the area occupied by the menu, therefore the point will match the
		/// correct slice even after changing the writing
		/// </summary>
		/// <param name="pt">Point in the menu area</param>
		/// <returns>The correspondent slice, menu center if inside the circle limited by the center area</returns>
		protected override VButton GetSlice(Point pt)
		{
			// Points within this distance of a slice border fall in no slice and stay Invalid.
			const double cutOff = 2; // ignore points close to the center which cause the mouse point to jump into a neighbor
			Point center = new Point(Width / 2, Height / 2);
			Vector vectDir = pt - center;

			Vector capRadiusWorld = new Vector(Dimensions.CenterRadius, 0);
			// The center radius is given unscaled and is brought into the scaled space of pt. For
			// example, a scale of 1.5 turns 41 into 61.5.
			Vector capRadiusModel = LayoutTransform.Value.Transform(capRadiusWorld); // the cap radius as scaled to the model

			// slice borders lie 22.5 degrees on either side of each main direction
			double tanPi8 = Math.Tan(Math.PI / 8);

			// Invalid is returned when the point lies within cutOff of a border, or when no branch
			// matches.
			VButton slice = VButton.Invalid;

			// the y axis points downwards so invert the y on the vector
			vectDir.Y = -vectDir.Y;
			if (vectDir.Length < capRadiusModel.Length)
			{
				slice = VButton.Center;
			}
			else if (vectDir.Y > vectDir.X * tanPi8 + cutOff && vectDir.Y < vectDir.X / tanPi8 - cutOff)
			{
				slice = Slice.GetVirtualButton(this.NorthEast);
			}
			else if(vectDir.Y > vectDir.X * tanPi8 + cutOff && vectDir.Y < vectDir.X * -tanPi8 - cutOff)
			{
				slice = Slice.GetVirtualButton(this.West);
			}
			else if(vectDir.Y < vectDir.X * tanPi8 - cutOff && vectDir.Y > vectDir.X / tanPi8 + cutOff)
			{
				slice = Slice.GetVirtualButton(this.SouthWest);
			}
			else if(vectDir.Y < vectDir.X * tanPi8 - cutOff && vectDir.Y > vectDir.X * -tanPi8 + cutOff)
			{
				slice = Slice.GetVirtualButton(this.East);
			}
			else if (vectDir.Y > vectDir.X / -tanPi8 + cutOff && vectDir.Y > vectDir.X / tanPi8 + cutOff)
			{
				slice = Slice.GetVirtualButton(this.North);
			}
			else if (vectDir.Y > vectDir.X / -tanPi8 + cutOff && vectDir.Y < vectDir.X * -tanPi8 - cutOff)
			{
				slice = Slice.GetVirtualButton(this.SouthEast);
			}
			else if(vectDir.Y < vectDir.X / - tanPi8 - cutOff && vectDir.Y > vectDir.X * -tanPi8 + cutOff)
			{
				slice = Slice.GetVirtualButton(this.NorthWest);
			}
			else if (vectDir.Y < vectDir.X / -tanPi8 - cutOff && vectDir.Y < vectDir.X / tanPi8 - cutOff)
			{
				slice = Slice.GetVirtualButton(this.South);
			}

			return slice;
		}

		/// <summary>
		/// Occurs when a slice of the menu is clicked
		/// </summary>
		/// <param name="sender">Ignored</param>
		/// <param name="e">Ignored</param>
		protected override void MenuButton_Click(object sender, RoutedEventArgs e)
		{
			base.MenuButton_Click(sender, e);
		}
	}
}
