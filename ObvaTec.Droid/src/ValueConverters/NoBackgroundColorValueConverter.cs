/*
 * Picks a background color for a no button from a pressed flag: true gives the pressed color,
 * false the not-pressed color, and null the default, which has the same value as the pressed
 * color.
 */
using System;
using Android.Graphics;
using Cirrious.MvvmCross.Plugins.Color;

namespace ObvaTec.Droid.ValueConverters
{
    public class NoBackgroundColorValueConverter : MvxColorValueConverter
    {
        protected override Cirrious.CrossCore.UI.MvxColor Convert(object value, object parameter, System.Globalization.CultureInfo culture)
        {
            var notPressedColor = Android.Graphics.Color.ParseColor("#c44d5a");
            var pressedColor = Android.Graphics.Color.ParseColor("#d6868f");

            var defaultColor = Android.Graphics.Color.ParseColor("#d6868f");

            // Er vi pressed eller ej?
            var selectedColor = value == null ? defaultColor : (((bool)value) ? pressedColor : notPressedColor);

            return new Cirrious.CrossCore.UI.MvxColor(selectedColor);  
        }
    }
}
