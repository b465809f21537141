using System.Windows.Controls;

namespace BriteZa.Installer.Views
{
    /// <summary>
    /// Interaction logic for InterviewView.xaml
    /// </summary>
    public partial class InterviewView : UserControl
    {
        /// <summary>
        /// Hosts the interview steps; the UI is defined in XAML.
        /// </summary>
        public InterviewView()
        {
            InitializeComponent();
        }
    }
}
