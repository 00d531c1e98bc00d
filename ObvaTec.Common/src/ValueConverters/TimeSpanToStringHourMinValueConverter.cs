/*
 * Shows the Hours and Minutes components without zero padding, so 9 h 5 min becomes "9:5"; whole
 * days are dropped, since Hours stays within 0 to 23.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;
using Cirrious.MvvmCross.Plugins.Color;

namespace ObvaTec.Common.ValueConverters
{
    public class TimeSpanToStringHourMinValueConverter : MvxValueConverter<TimeSpan, string>
    {
        protected override string Convert(TimeSpan value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Format("{0}:{1}", value.Hours, value.Minutes);
        }
    }
}
