/*
 * Converts a float to text and back; ToString and TryParse both use the current culture, so the
 * decimal separator follows the device locale.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;

namespace ObvaTec.Droid.ValueConverters
{
    public class StringToFloatValueConverter : MvxValueConverter<float, string>
    {
        protected override string Convert(float value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();   
        }

        protected override float ConvertBack(string value, Type targetType, object parameter, CultureInfo culture)
        {
            float intVal = 0;
            // Text that does not parse gives 0, because TryParse sets its output to 0 when it
            // fails.
            float.TryParse(value, out intVal);
            return intVal;
        }
    }
}
