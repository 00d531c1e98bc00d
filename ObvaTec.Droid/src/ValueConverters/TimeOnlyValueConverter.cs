/*
 * Shows only the 24-hour hours and minutes of a DateTime; the escaped colon stays literal, so
 * 14:05 prints as 14:05 in every culture.
 */
using System;
using Cirrious.CrossCore.Converters;
using System.Globalization;

namespace ObvaTec.Droid.ValueConverters
{
    public class TimeOnlyValueConverter : MvxValueConverter<DateTime, string>
    {
        protected override string Convert(DateTime value, Type targetType, object parameter, CultureInfo culture)
        {
            return String.Format("{0:HH\\:mm}", value);
        }
    }
}
