/*
 * Turns an online flag into display text by looking up the OnLine or OffLine key in the localized
 * strings, so the wording follows the app language.
 */
using System;
using Cirrious.CrossCore.Converters;
using ObvaTec.Common.Services;

namespace ObvaTec.Droid.ValueConverters
{
    public class IsOnlineTextValueConverter : MvxValueConverter<bool, string>
    {
        protected override string Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value)
            {
                return LanguageExtensions.Local("OnLine");
            }
            return LanguageExtensions.Local("OffLine");
        }
    }
}
