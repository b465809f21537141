/*
 * Code-behind for a movable dialog. The button handler sets DialogResult to true before closing,
 * so ShowDialog returns true, while the plain close handler leaves it unset.
 */
#region Logic

using System.Windows;

namespace BriteZa.Installer.Views
{
	/// <summary>
	/// Interaction logic for HelpUsImproveProductsView.xaml
	/// </summary>
	public partial class HelpUsImproveProductsView : MovableWindow
	{
		#region Constructor

		public HelpUsImproveProductsView()
		{
			InitializeComponent();
		}

		#endregion

		#region Methods

		void CloseWindow(object sender, RoutedEventArgs e)
		{
			Close();
		}

		void CloseWindowOnButtonClick(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
			CloseWindow(sender, e);
		}

		#endregion
	}

	#endregion
}
