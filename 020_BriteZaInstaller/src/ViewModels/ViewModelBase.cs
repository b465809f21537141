/*
 * Base for view models: it keeps the Model given at construction and raises PropertyChanged by
 * name so bindings refresh; nothing is raised when no handler is attached.
 */
using System.ComponentModel;

namespace BriteZa.Installer.ViewModels
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        protected ViewModelBase(Model model)
        {
            this.Model = model;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Model Model { get; private set; }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
