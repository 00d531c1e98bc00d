/*
 * Shows an element only when the ICarePresenter reports more than one view and the current view
 * model is not the module menu.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore;
using ObvaTec.Common.ViewModels;

namespace ObvaTec.Droid.ValueConverters
{
    public class TopActivityVisibilityValueConverter : MvxValueConverter<BaseViewModel, bool>
    {
        protected override bool Convert(BaseViewModel value, Type targetType, object parameter, CultureInfo culture)
        {
            return (Mvx.GetSingleton<ICarePresenter>().ViewsCount > 1) && !(value is ModuleMenuViewModel);
        }
    }
}
