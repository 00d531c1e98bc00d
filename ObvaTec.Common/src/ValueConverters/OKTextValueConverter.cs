/*
 * Returns the localized text for the binding parameter's string form and does not read the bound
 * Language value; a null parameter throws on ToString.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;
using ObvaTec.Common.Services;

namespace ObvaTec.Common.ValueConverters
{
    public class OKTextValueConverter : MvxValueConverter<Language, string>
    {
        protected override string Convert(Language value, Type targetType, object parameter, CultureInfo culture)
        {
            return parameter.ToString().Local();
        }
    }
}
