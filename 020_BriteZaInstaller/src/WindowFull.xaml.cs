using System.Windows;
using System.Windows.Controls;

namespace BriteZa.Installer
{
    /// <summary>
    /// Interaction logic for WindowFull.xaml
    /// </summary>
    public partial class WindowFull : MovableWindow
    {
        /// <summary>
        /// The window content is the interview view declared in the XAML.
        /// </summary>
        public WindowFull()
        {
            InitializeComponent();
        }
    }
}
