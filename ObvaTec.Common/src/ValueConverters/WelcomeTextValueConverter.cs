/*
 * Supplies the localized text for the "Welcome" key; the bound Language value is not read, so the
 * output depends only on the current localization.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;
using Cirrious.MvvmCross.Plugins.Color;
using ObvaTec.Common.Services;

namespace ObvaTec.Common.ValueConverters
{
    public class WelcomeTextValueConverter : MvxValueConverter<Language, string>
    {
        protected override string Convert(Language value, Type targetType, object parameter, CultureInfo culture)
        {
            return "Welcome".Local();
        }
    }
}
