/*
 * Picks a field background from a boolean: false gives pink and true gives white.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid;
using Cirrious.CrossCore.UI;
using Android.Graphics;
using Cirrious.MvvmCross.Plugins.Color;

namespace ObvaTec.Droid.ValueConverters
{
    public class ErrorBackgroundValueConverter : MvxColorValueConverter<bool>
    {
        protected override MvxColor Convert(bool value, object parameter, CultureInfo culture)
        {
            // Because the test is negated, true is the plain state and false is the highlighted
            // one.
            if(!value)
            {
                return MvxColors.Pink;
            }
            else
            {
                return MvxColors.White;
            }
        }
    }
}
