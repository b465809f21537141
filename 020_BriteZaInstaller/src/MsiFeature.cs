using System.ComponentModel;

namespace BriteZa.Installer
{
    /// <summary>
    /// A feature of an MSI package as listed in BootstrapperApplicationData.xml; a change of its
    /// selection is announced so that its package can follow it.
    /// </summary>
    public class MsiFeature : INotifyPropertyChanged
    {
        public MsiFeature(string id, string title, bool show = false, bool selected = false)
        {
            this.FeatureId = id;
            this.Title = title;
            this.DisplayToUser = show;
            this.isSelected = selected;
        }
        public string FeatureId { get; private set; }
        public string Title { get; private set; }
        public bool DisplayToUser { get; private set; }
        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (this.isSelected != value)
                {
                    this.isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
