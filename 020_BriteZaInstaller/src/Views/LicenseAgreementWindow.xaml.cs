namespace BriteZa.Installer.Views
{
    /// <summary>
    /// Interaction logic for LicenseAgreementWindow.xaml
    /// </summary>
    public partial class LicenseAgreementWindow : MovableWindow
    {
        public LicenseAgreementWindow()
        {
            InitializeComponent();
        }
    }
}
