/*
 * ICommand implementation that forwards Execute to a delegate and gates it with a parameterless
 * canExecute function; the non-generic form wraps an Action and ignores the command parameter.
 */
using System;
using System.Windows.Input;

namespace ZenviZo
{
	internal class RelayCommand : RelayCommand<object>
	{
		internal RelayCommand(Action execute) 
			: base(x => execute(), () => true)
		{
		}

		internal RelayCommand(Action execute, Func<bool> canExecute)
			: base(x => execute(), canExecute)
		{
		}
	}

	internal class RelayCommand<T> : ICommand
	{
		private readonly Action<T> execute;
		private readonly Func<bool> canExecute;

		public
		RelayCommand(Action<T> execute)
			: this(execute, () => true)
		{
		}

		public
		RelayCommand(Action<T> execute, Func<bool> canExecute)
		{
			if (execute == null)
				throw new ArgumentNullException("execute", "Execute method cannot be null");
			if (canExecute == null)
				throw new ArgumentNullException("canExecute", "CanExecute method cannot be null");

			this.execute = execute;
			this.canExecute = canExecute;
		}

		/// <summary>
		/// Handlers go to CommandManager.RequerySuggested, so WPF re-checks CanExecute whenever the
		/// command manager suggests a requery; this class never raises the event itself.
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			add
			{
				if (canExecute != null)
					CommandManager.RequerySuggested += value;
			}
			remove
			{
				if (canExecute != null)
					CommandManager.RequerySuggested -= value;
			}
		}

		public
		bool CanExecute(object parameter = null)
		{
			return canExecute();
		}

		public
		void Execute(object parameter = null)
		{
			if (CanExecute(parameter)) {
				// The parameter is cast to T, so a parameter of another type throws
				// InvalidCastException.
				execute((T)parameter);
			}
		}
	}
}
