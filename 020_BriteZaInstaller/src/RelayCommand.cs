using System;
using System.Windows.Input;

namespace BriteZa.Installer
{
    /// <summary>
    /// A command whose sole purpose is to 
    /// relay its functionality to other
    /// objects by invoking delegates. The
    /// default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
    internal class RelayCommand : RelayCommand<object>
    {
        /// <summary>
        /// The non-generic form ignores the command parameter.
        /// </summary>
        public RelayCommand(Action execute) : base(x => execute(),
            () => true)
        {            

        }
        
        public RelayCommand(Action execute,
            Func<bool> canExecute) : base(x => execute(), canExecute)
        {
        }
    }

    /// <summary>
    /// A command whose sole purpose is to 
    /// relay its functionality to other
    /// objects by invoking delegates. The
    /// default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
    internal class RelayCommand<T> : ICommand
    {
        #region Fields
        private readonly Action<T> execute;
        private readonly Func<bool> canExecute;
        #endregion

        #region Constructors

        public RelayCommand(Action<T> execute)
            : this(execute, () => true)
        {
        }

        public RelayCommand(Action<T> execute,
            Func<bool> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute", "Execute method cannot be null");
            }

            if (canExecute == null)
            {
                throw new ArgumentNullException("canExecute", "CanExecute method cannot be null");
            }

            this.execute = execute;
            this.canExecute = canExecute;
        }
        #endregion

        #region ICommand Members
        /// <summary>
        /// The handlers are attached to CommandManager.RequerySuggested, so CanExecute is
        /// re-queried on WPF's global requery triggers.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                if (canExecute != null)
                {
                    CommandManager.RequerySuggested += value;
                }
            }
            remove
            {
                if (canExecute != null)
                {
                    CommandManager.RequerySuggested -= value;
                }
            }
        }

        /// <summary>
        /// The parameter is ignored; only the supplied delegate decides.
        /// </summary>
        public bool CanExecute(object parameter = null)
        {
            return canExecute();
        }

        public void Execute(object parameter = null)
        {
            if (CanExecute(parameter))
            {
                // The parameter is cast to T, so a mismatched parameter type throws
                // InvalidCastException.
                execute((T)parameter);
            }
        }
        #endregion
    }
}
