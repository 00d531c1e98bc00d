/*
 * Applies the same rule as SettingsVisibilityValueConverter: false for the three settings-related
 * view models, true for every other value including null.
 */
using System;
using Cirrious.CrossCore.Converters;
using ObvaTec.Common.ViewModels;

namespace ObvaTec.Droid.ValueConverters
{
    public class SignalVisibilityValueConverter : MvxValueConverter<BaseViewModel, bool>
    {
        protected override bool Convert(BaseViewModel value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(value is SettingsViewModel || value is SettingsDetailViewModel || value is ChooseDomainViewModel);
        }
    }
}
