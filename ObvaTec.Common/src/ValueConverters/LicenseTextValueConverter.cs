/*
 * Supplies the localized text for the "LicenseAgreement" key; the bound Language value and the
 * parameter are not read by the conversion.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;
using ObvaTec.Common.Services;

namespace ObvaTec.Common.ValueConverters
{
    public class LicenseTextValueConverter : MvxValueConverter<Language, string>
    {
        protected override string Convert(Language value, Type targetType, object parameter, CultureInfo culture)
        {
            return "LicenseAgreement".Local();
        }
    }
}
