/*
 * Maps an int from 30 to 220 onto slider steps from 0 to 190, one step per unit.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;

namespace ObvaTec.Droid.ValueConverters
{
    public class PulseSliderConvertValueConverter : MvxValueConverter<int, int>
    {
        const float slider_min = 30.0f;
        const float slider_max = 220.0f;
        const float slider_scale = 190.0f;

        protected override int Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            // The offset only shifts the range: 72 gives 42, and step 42 converts back to 72.
            return (int)Math.Round((value - slider_min) * slider_scale / (slider_max - slider_min));
        }

        protected override int ConvertBack(int value, Type targetType, object parameter, CultureInfo culture)
        {
            // Truncating the float sum to int is exact here because each step equals one unit.
            return (int)(slider_min + (value * (slider_max - slider_min) / slider_scale));
        }
    }
}
