/*
 * Picks a background color for a yes button from a pressed flag: true gives the pressed color,
 * false the not-pressed color, and null the default, which has the same value as the not-pressed
 * color. NoBackgroundColorValueConverter is its counterpart, and its default equals its pressed
 * color instead.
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
    public class YesBackgroundColorValueConverter : MvxColorValueConverter
    {
        protected override MvxColor Convert(object value, object parameter, CultureInfo culture)
        {
            var notPressedColor = Android.Graphics.Color.ParseColor("#c0db8a");
            var pressedColor = Android.Graphics.Color.ParseColor("#7fa983");

            var defaultColor = Android.Graphics.Color.ParseColor("#c0db8a");

            // Er vi pressed eller ej?
            var selectedColor = value == null ? defaultColor : (((bool)value) ? pressedColor : notPressedColor);

            return new MvxColor(selectedColor); 
        }
    }
}
