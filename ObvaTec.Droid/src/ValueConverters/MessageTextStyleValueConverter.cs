/*
 * Shows a message in bold when the bound int is zero and in normal weight for any other value,
 * negatives included.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;
using Android.Graphics;

namespace ObvaTec.Droid.ValueConverters
{
    public class MessageTextStyleValueConverter : MvxValueConverter<int, TypefaceStyle>
    {
        protected override TypefaceStyle Convert(int value, Type targetType, object parameter, CultureInfo culture)
		{
            if(value == 0)
			{
				return TypefaceStyle.Bold;
			}
			else
			{
				return TypefaceStyle.Normal;
			}
		}
    }
}
