/*
 * Formats a float with one decimal in the current culture, so 3.14159 becomes "3.1" and 2 becomes
 * "2.0".
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;

namespace ObvaTec.Common.ValueConverters
{
    public class RoundedFloatValueConverter : MvxValueConverter<float, string>
    {
        protected override string Convert(float value, Type targetType, object parameter, CultureInfo culture)
        {
            return $"{value:0.0}";
        }
    }
}
