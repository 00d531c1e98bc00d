/*
 * Same float-to-text mapping as StringToFloatValueConverter, formatting and parsing with the
 * current culture.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;

namespace ObvaTec.Droid.ValueConverters
{
    public class StringToSingleValueConverter : MvxValueConverter<float, string>
    {
        protected override string Convert(float value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();   
        }

        protected override float ConvertBack(string value, Type targetType, object parameter, CultureInfo culture)
        {
            float floatVal = 0;
            // A failed parse, such as null or abc, returns 0.
            float.TryParse(value, out floatVal);
            return floatVal;
        }
    }
}
