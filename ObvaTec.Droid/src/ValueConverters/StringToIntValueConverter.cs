/*
 * Converts an int to text and parses text back.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;

namespace ObvaTec.Droid.ValueConverters
{
    public class StringToIntValueConverter : MvxValueConverter<int, string>
    {
        protected override string Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();   
        }

        protected override int ConvertBack(string value, Type targetType, object parameter, CultureInfo culture)
        {
            // Input that is non-numeric, empty, null or out of range ends up as 0, because
            // TryParse sets its output to 0 when it fails.
            int intVal = 0;
            int.TryParse(value, out intVal);
            return intVal;
        }
    }
}
