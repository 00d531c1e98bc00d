// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Binding.ValueConverters): the "CommandParameter" converter, which hands a bound command
// the ConverterParameter when it runs ("Click ResetCommand, Converter=CommandParameter, ConverterParameter=true"). Own code written from the callers.
using System;
using System.Globalization;
using System.Windows.Input;
using Cirrious.CrossCore.Converters;

namespace Cirrious.MvvmCross.Binding.ValueConverters
{
	public class MvxCommandParameterValueConverter : MvxValueConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var command = value as ICommand;
			return command == null ? value : new MvxWrappingCommand(command, parameter);
		}
	}

	public class MvxWrappingCommand : ICommand
	{
		private readonly ICommand _wrapped;
		private readonly object _commandParameterOverride;

		public MvxWrappingCommand(ICommand wrapped, object commandParameterOverride)
		{
			_wrapped = wrapped;
			_commandParameterOverride = commandParameterOverride;
		}

		public event EventHandler CanExecuteChanged
		{
			add { _wrapped.CanExecuteChanged += value; }
			remove { _wrapped.CanExecuteChanged -= value; }
		}

		public bool CanExecute(object parameter) => _wrapped.CanExecute(_commandParameterOverride);

		public void Execute(object parameter) => _wrapped.Execute(_commandParameterOverride);
	}
}
