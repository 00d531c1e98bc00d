/*
 * Formats a DateTime for display with a localized format string and a culture chosen from the
 * app's current language code, not from the binding's culture argument. The ILanguageControl is
 * resolved from the Mvx container on first use and then cached in the field.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Converters;
using ObvaTec.Common.Services; // Da ILanguageControl vil herfra.

namespace ObvaTec.Droid.ValueConverters
{
    public class DateFormatValueConverter : MvxValueConverter<DateTime, string>
    {
        private ILanguageControl _languageControl;
        /// <summary>
        /// Resolves the language control once and reuses it on every later conversion.
        /// </summary>
        private ILanguageControl LanguageControl
        {
            get
            {
                _languageControl = _languageControl ?? Mvx.Resolve<ILanguageControl>();
                return _languageControl;
            }
        }

        protected override string Convert(DateTime value, Type targetType, object parameter, CultureInfo culture)
        {
            var format = ObvaTec.Common.Services.LanguageExtensions.Local("Date_Format") ;
                        
            // Da String.format ikke kan forstå et ":" skal sættes et "\" og det sker bare ved et .replace
            format = format.Replace(":", "\\:");

            CultureInfo iceCulture; // Denne matcher ICE Styringen

            string LanguageName = LanguageControl.GetLanguage(); // [en, da]

            // The null, empty and en codes all fall to English, so an unset language still
            // formats.
            switch (LanguageName)
            {
                case null:
                case "":
                case "en": //Engelsk og default
                    iceCulture = CultureInfo.GetCultureInfo("en");
                    break;
                case "da": //Dansk
                    iceCulture = CultureInfo.GetCultureInfo("da");
                    break;

                // An unknown code is logged but still passed to GetCultureInfo, which throws if
                // the runtime has no culture of that name.
                default:
                    Mvx.Warning("Unknown language code {0}", LanguageName);
                    iceCulture = CultureInfo.GetCultureInfo(LanguageName);
                    break;
            }

            // Wraps the localized pattern as a composite item, so HH\:mm becomes {0:HH\:mm}, and
            // formats it with the chosen culture.
            return String.Format(iceCulture, "{0:" + format + "}", value);
        }
    }
}
