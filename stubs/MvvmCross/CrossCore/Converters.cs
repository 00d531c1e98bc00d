// Stand-in for MvvmCross 3 (Cirrious.CrossCore.Converters): value converter bases. Own code written from the callers.
using System;
using System.Globalization;

namespace Cirrious.CrossCore.Converters
{
	public interface IMvxValueConverter
	{
		object Convert(object value, Type targetType, object parameter, CultureInfo culture);
		object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
	}

	/// <summary>Untyped base: both directions pass the value through unless overridden.</summary>
	public abstract class MvxValueConverter : IMvxValueConverter
	{
		public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value;
		}

		public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value;
		}
	}

	/// <summary>Typed base: the public members cast the value (null gives the default) and call the typed overrides.</summary>
	public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Convert(value == null ? default(TFrom) : (TFrom)value, targetType, parameter, culture);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return ConvertBack(value == null ? default(TTo) : (TTo)value, targetType, parameter, culture);
		}

		protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException(GetType().Name + " does not convert");
		}

		protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException(GetType().Name + " does not convert back");
		}
	}
}
