/*
 * Maps a value from 0 to 5 onto integer slider steps from 0 to 70 and back, about 0.0714 per step.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;

namespace ObvaTec.Droid.ValueConverters
{
    public class LungCapacitySliderConvertValueConverter : MvxValueConverter<float, int>
    {
        const float slider_min = 0.0f;
        const float slider_max = 5.0f;
        const float slider_scale = 70.0f;

        protected override int Convert(float value, Type targetType, object parameter, CultureInfo culture)
        {
            // Rounds to the nearest step, so 2.5 gives 35 and 3.0 gives 42.
            return (int)Math.Round((value - slider_min) * slider_scale / (slider_max - slider_min));
        }

        protected override float ConvertBack(int value, Type targetType, object parameter, CultureInfo culture)
        {
            // Exact inverse of Convert, so step 35 returns 2.5; values outside 0 to 5 give steps
            // outside 0 to 70.
            return slider_min + (value * (slider_max - slider_min) / slider_scale);
        }
    }
}
