/*
 * Chooses text color for a yes button: gray when the flag is true and white when it is false or
 * null, the reverse of NoTextColorValueConverter.
 */
using System;
using Android.Graphics;
using Cirrious.MvvmCross.Plugins.Color;

namespace ObvaTec.Droid.ValueConverters
{
    public class YesTextColorValueConverter : MvxColorValueConverter
    {
        protected override Cirrious.CrossCore.UI.MvxColor Convert(object value, object parameter, System.Globalization.CultureInfo culture)
        {
            var notSelectedColor = Android.Graphics.Color.White;
            var selectedColor = Android.Graphics.Color.Gray;

            var defaultColor = Android.Graphics.Color.White;

            // Er vi pressed eller ej?
            var btSelected = value == null ? defaultColor : (((bool)value) ? selectedColor : notSelectedColor);

            return new Cirrious.CrossCore.UI.MvxColor(btSelected);
        }
    }
}
