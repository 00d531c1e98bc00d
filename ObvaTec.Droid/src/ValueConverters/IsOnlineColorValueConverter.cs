/*
 * Colors an online indicator green for true and light gray for false, returned as Android colors
 * ready to bind to a view property.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;
using Android.Graphics;

namespace ObvaTec.Droid.ValueConverters
{
    public class IsOnlineColorValueConverter : MvxValueConverter<bool, Color>
    {
        protected override Color Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value)
            {
                return Color.Green;
            }
            return Color.LightGray;
        }
    }
}
