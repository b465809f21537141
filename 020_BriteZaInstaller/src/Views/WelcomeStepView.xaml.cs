using System.Windows.Controls;
using System.Windows.Input;

namespace BriteZa.Installer.Views
{
    /// <summary>
    /// Interaction logic for WelcomeStepView.xaml
    /// </summary>
    public partial class WelcomeStepView : UserControl
    {
        #region Constructor

        public WelcomeStepView()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        // Not using commands to keep using a standard checkbox default style (with visible square and check mark).
        void AdvancedSettings_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicking the label toggles the checkbox by hand, since it is wired as a mouse
            // handler rather than a command.
            myCB.IsChecked = !myCB.IsChecked;
        }
        #endregion
    }
}
