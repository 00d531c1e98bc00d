/*
 * Returns one parsed hex color for true and another for false, as an Android Color for binding to
 * a text color.
 */
using System;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.UI;
using Android.Graphics;
using Cirrious.MvvmCross.Plugins.Color;

namespace ObvaTec.Droid.ValueConverters
{
    public class TextColorDisconnectedValueConverter : MvxValueConverter<bool, Color>
    {
        protected override Color Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value)
                return Color.ParseColor("#56a487");
            else
                return Color.ParseColor("#FF0000");
        }
    }
}
