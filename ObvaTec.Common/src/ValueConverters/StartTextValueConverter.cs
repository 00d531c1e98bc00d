/*
 * Supplies the localized text for the "Lets Go" key; the bound Language value and the parameter
 * are both ignored.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;
using Cirrious.MvvmCross.Plugins.Color;
using ObvaTec.Common.Services;

namespace ObvaTec.Common.ValueConverters
{
    public class StartTextValueConverter : MvxValueConverter<Language, string>
    {
        protected override string Convert(Language value, Type targetType, object parameter, CultureInfo culture)
        {
            return "Lets Go".Local();
        }
    }
}
