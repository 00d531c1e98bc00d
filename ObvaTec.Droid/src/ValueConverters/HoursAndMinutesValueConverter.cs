/*
 * Formats a TimeSpan with the localized hours_and_minutes template, passing whole total hours and
 * the leftover minutes; 1 day 2 h 30 min gives 26 and 30.
 */
using System;
using Cirrious.CrossCore.Converters;
using System.Globalization;
using ObvaTec.Common.Services;

namespace ObvaTec.Droid.ValueConverters
{
    public class HoursAndMinutesValueConverter : MvxValueConverter<TimeSpan, string>
    {
        protected override string Convert(TimeSpan value, Type targetType, object parameter, CultureInfo culture)
        {
            return LanguageExtensions.Local("hours_and_minutes", Math.Floor(value.TotalHours), value.Minutes);
        }
    }
}
