/*
 * Bindable model of one bundle package and its features, keeping their selection consistent in
 * both directions. Unselecting the package unselects each of its displayed features. Any property
 * change of a feature raises the package's IsSelected notification, and selects the package when
 * that feature is selected. The Features collection is created on first access and hooks each
 * added feature's PropertyChanged; removed features are unhooked.
 */
using System.ComponentModel;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Windows;

namespace BriteZa.Installer
{
    public class MsiPackage: INotifyPropertyChanged
    {
        public MsiPackage(string id, string type, string dn, string pc, string uc, string ver, bool show = false, bool selected = false)
        {
            this.PackageId = id;
            this.PackageType = type;
            this.DisplayName = dn;
            this.ProductCode = pc;
            this.UpgradeCode = uc;
            this.Version = ver;
            this.DisplayToUser = show;
            // Sets the field directly, so the constructor raises no notification and clears no
            // features.
            this.isSelected = selected;
        }
        public string PackageId { get; private set; }
        public string PackageType { get; private set; }
        public string DisplayName { get; private set; }
        public string ProductCode { get; private set; }
        public string UpgradeCode { get; private set; }
        public string Version { get; private set; }
        public System.Version BundleVersion { get; set; }
        public bool DisplayToUser { get; private set; }
        public PackageState InstalledState { get; set; }
        /// <summary>
        /// Состояние пакета. Инвертирование состояния пакета на экране автоматически 
        /// выделяет/отменяет выделение всех его компонентов
        /// </summary>
        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (this.isSelected != value)
                {
                    this.isSelected = value;
                    // Only deselection spreads to the features; selecting the package leaves their
                    // states unchanged.
                    if(!isSelected)
                    {
                        foreach(MsiFeature feature in Features)
                        { 
                            // Hidden features keep their own state.
                            if (feature.DisplayToUser)
                            {
                                // Each change raises the feature's PropertyChanged, which comes
                                // back through OnFeaturePropertyChanged. The package is already
                                // false by then, so it stays unselected and only notifies again.
                                feature.IsSelected = false;
                            }
                        }
                    }
                    OnPropertyChanged("IsSelected");
                }
            }
        }
        private ObservableCollection<MsiFeature> features;
        public ObservableCollection<MsiFeature> Features
        {
            get
            {
                if(features == null)
                {
                    features = new ObservableCollection<MsiFeature>();
                    // The handler is attached once, when the collection is created, so every
                    // feature added later is hooked.
                    features.CollectionChanged += OnCollectionChanged;
                }
                return features;
            }
        }
        public void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (MsiFeature feature in e.NewItems)
                {
                    //Subscribe to the feature's PropertyChanged event.
                    feature.PropertyChanged += OnFeaturePropertyChanged;
                }
            }
            if (e.OldItems != null)
            {
                foreach (MsiFeature feature in e.OldItems)
                {
                    //UnSubscribe from the feature's PropertyChanged event.
                    feature.PropertyChanged -= OnFeaturePropertyChanged;
                }
            }

        }

        /// <summary>
        /// Если хотябыть один feature выделен - выделяем пакет
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnFeaturePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Deselecting a feature never unselects the package; only a selected feature can turn
            // the package on.
            if (!isSelected)
            {
                if ((sender as MsiFeature)?.IsSelected ?? false)
                {
                    // Assigns the field directly, so the setter's clearing of features does not
                    // run.
                    isSelected = true;
                }
            }
            // Raised for every feature property change, even when the package's state has not
            // changed.
            OnPropertyChanged("IsSelected");
        }

        /// <summary>
        /// Уведомляет об изменении свойства
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copied to a local so the null check and the call see the same delegate.
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
