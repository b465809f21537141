namespace BriteZa.Installer
{
    /// <summary>
    /// Interaction logic for WindowPassive.xaml: the window of a passive (progress only) run.
    /// </summary>
    public partial class WindowPassive : MovableWindow
    {
        public WindowPassive()
        {
            InitializeComponent();
        }
    }
}
