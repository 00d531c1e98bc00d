/*
 * Inverts a boolean in both directions: Convert turns the source value into its negation for the
 * view, and ConvertBack negates the view value again before writing it back.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;
using Cirrious.MvvmCross.Plugins.Color;
using ObvaTec.Common.Services;

namespace ObvaTec.Common.ValueConverters
{
    public class NotValueConverter : MvxValueConverter<bool, bool>
    {
        protected override bool Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value;
        }

        protected override bool ConvertBack(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value;
        }
    }
}
