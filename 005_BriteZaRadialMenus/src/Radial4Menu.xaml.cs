namespace BriteZa.RadialMenus
{
	using System;
	using System.Windows.Media;
	using System.Windows.Controls;
	using System.Windows;
	using System.Diagnostics;

	using SVG;
	using Image = System.Windows.Controls.Image;
	using TextBlockExtensions;

	/// <summary>
	/// 4-element menu
	/// </summary>
	public partial class Radial4Menu : RadialMenuBase
	{
		struct Control
		{
			internal Button Button;
			internal TextBlock TextBlock;
			internal Image Image;
		};

		/// <summary>
		/// Order: North, East, South, West. Each entry ties one slice button to its icon and label.
		/// </summary>
		private readonly Control[] controls;

		/// <summary>
		/// Constructor
		/// </summary>
		public Radial4Menu() : base(new MenuDimensions() { CenterRadius = 21, InnerRadius = 22, OuterRadius = 90, ClickRadius = 105})
		{
			this.InitializeComponent();

			this.controls = new Control[]
            {
				new Control { Button = this.North, TextBlock = this.textblock_North, Image = this.image_North },
				new Control { Button = this.East, TextBlock = this.textblock_East, Image = this.image_East },
				new Control { Button = this.South, TextBlock = this.textblock_South, Image = this.image_South },
				new Control { Button = this.West, TextBlock = this.textblock_West, Image = this.image_West}
			};

			// since the menu exists a priori, empty the controls
			foreach (var c in this.controls)
			{
				// The XAML is built before any configuration is known, so the design-time content
				// is cleared.
				c.TextBlock.Text = string.Empty;
				c.Image.Source = null;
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
			// Points within this distance of a diagonal border fall in no slice and stay Invalid,
			// so the pointer does not flip between neighbours along a border.
			const double cutOff = 2; // ignore points close to the center which cause the mouse point to jump into a neighbor
			Point center = new Point(Width / 2, Height / 2);
			// Screen y grows downwards, so the tests below use -vectDir.Y to get an
			// upward-positive axis.
			Vector vectDir = pt - center;

			// The center radius is given unscaled. It is passed through LayoutTransform so that it
			// matches pt and the menu size. For example, a scale of 2 turns 21 into 42.
			Vector capRadius = new Vector(Dimensions.CenterRadius, 0);
			capRadius = LayoutTransform.Value.Transform(capRadius);

			// Invalid is returned for points inside a border strip, and for points that no branch
			// covers.
			VButton slice = VButton.Invalid;

			if (vectDir.Length < capRadius.Length)
			{
				slice = VButton.Center;
			}
			else if (-vectDir.Y > -vectDir.X + cutOff && -vectDir.Y > vectDir.X + cutOff)
			{
				slice = Slice.GetVirtualButton(this.North);
			}
			else if (-vectDir.Y > -vectDir.X + cutOff && -vectDir.Y < vectDir.X - cutOff)
			{
				slice = Slice.GetVirtualButton(this.East);
			}
			else if (-vectDir.Y < -vectDir.X - cutOff && -vectDir.Y < vectDir.X - cutOff)
			{
				slice = Slice.GetVirtualButton(this.South);
			}
			else if (-vectDir.Y < -vectDir.X - cutOff && -vectDir.Y > vectDir.X + cutOff)
			{
				slice = Slice.GetVirtualButton(this.West);
			}
            Trace.WriteLine("Active slice= " + slice.ToString());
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

		protected override void SetControlContent(MenuData data)
        {
			base.SetControlContent(data);
			foreach (var it in controls)
            {
				// Slices that have no entry in data.Buttons keep their previous content.
				if (data.Buttons.TryGetValue(Slice.GetVirtualButton(it.Button), out ButtonData _data))
                {
					// The pixel size depends on the display DPI. At 144 DPI the matrix scales by
					// 1.5, so the 24x24 DIP image is rendered as 36x36 pixels. This needs the
					// image to be attached to a presentation source.
					Matrix m = PresentationSource.FromVisual(it.Image).CompositionTarget.TransformToDevice;
					Size sz = (Size)m.Transform(new Vector(it.Image.Width, it.Image.Height));
					it.Image.Source = SVG.ImageSource.FromStream(_data.ImageStream, new System.Drawing.SizeF((float)Math.Round(sz.Width), (float)Math.Round(sz.Height)));
					it.TextBlock.Text = _data.Text;
					it.Image.Visibility = it.Image.Source is null ? Visibility.Collapsed : Visibility.Visible;
					// display tooltip only if the text is (partially) hidden
					bool partialText = it.TextBlock.Visibility != Visibility.Visible && it.TextBlock.Text.Length > 0;
					bool isTrimmed = it.TextBlock.IsTextTrimmed();
					(it.Button.ToolTip as ToolTip).Visibility = partialText || isTrimmed ? Visibility.Visible : Visibility.Collapsed;
				}
			}

		}
	}
}
