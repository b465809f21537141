namespace BriteZa.Installer.Views
{
    /// <summary>
    /// Interaction logic for HelpWindow.xaml
    /// </summary>
    public partial class HelpWindow : MovableWindow
    {
        public HelpWindow()
        {
            InitializeComponent();
        }
    }
}
