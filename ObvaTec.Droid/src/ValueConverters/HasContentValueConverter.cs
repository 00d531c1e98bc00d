/*
 * Returns true for any non-empty string and false for null or empty; a string of only spaces
 * counts as content.
 */
using Cirrious.CrossCore.Converters;
using System;
using System.Globalization;

namespace ObvaTec.Droid.ValueConverters
{
	public class HasContentValueConverter : MvxValueConverter<string, bool>
	{
		protected override bool Convert(string value, Type targetType, object parameter, CultureInfo culture)
		{
			return !String.IsNullOrEmpty(value) ? true : false;
		}
	}
}
