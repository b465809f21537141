namespace ZenviZo.Views
{
    /// <summary>
    /// The updater's main window; its DataContext is the MainWindowViewModel, whose current panel
    /// view model picks the Ready, Progress or Done template.
    /// </summary>
    public partial class MainWindow : MovableWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
