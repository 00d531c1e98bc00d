// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.ViewModels): commands. Own code written from the callers.
using System;
using System.Windows.Input;

namespace Cirrious.MvvmCross.ViewModels
{
	public interface IMvxCommand : ICommand
	{
		void Execute();
		bool CanExecute();
		void RaiseCanExecuteChanged();
	}

	/// <summary>Runs its action when executed and allowed; the parameter of ICommand.Execute is ignored.</summary>
	public class MvxCommand : IMvxCommand
	{
		private readonly Action _execute;
		private readonly Func<bool> _canExecute;

		public MvxCommand(Action execute, Func<bool> canExecute = null)
		{
			if (execute == null)
				throw new ArgumentNullException("execute");
			_execute = execute;
			_canExecute = canExecute;
		}

		public event EventHandler CanExecuteChanged;

		public bool CanExecute(object parameter)
		{
			return _canExecute == null || _canExecute();
		}

		public bool CanExecute()
		{
			return CanExecute(null);
		}

		public void Execute(object parameter)
		{
			if (CanExecute(parameter))
				_execute();
		}

		public void Execute()
		{
			Execute(null);
		}

		public void RaiseCanExecuteChanged()
		{
			var handler = CanExecuteChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
	}

	/// <summary>Runs its action with the parameter cast to T (null gives the default of T).</summary>
	public class MvxCommand<T> : IMvxCommand
	{
		private readonly Action<T> _execute;
		private readonly Func<T, bool> _canExecute;

		public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
		{
			if (execute == null)
				throw new ArgumentNullException("execute");
			_execute = execute;
			_canExecute = canExecute;
		}

		public event EventHandler CanExecuteChanged;

		public bool CanExecute(object parameter)
		{
			return _canExecute == null || _canExecute(Cast(parameter));
		}

		public bool CanExecute()
		{
			return CanExecute(null);
		}

		public void Execute(object parameter)
		{
			if (CanExecute(parameter))
				_execute(Cast(parameter));
		}

		public void Execute()
		{
			Execute(null);
		}

		public void RaiseCanExecuteChanged()
		{
			var handler = CanExecuteChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		private static T Cast(object parameter)
		{
			// As MvvmCross does: a value-type parameter given in another form (a binding's text "true") is converted.
			return parameter == null ? default(T) : parameter is T ? (T)parameter
				: typeof(T).IsValueType ? (T)System.Convert.ChangeType(parameter, typeof(T), System.Globalization.CultureInfo.InvariantCulture) : (T)parameter;
		}
	}
}
