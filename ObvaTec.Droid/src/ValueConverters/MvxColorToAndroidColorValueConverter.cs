/*
 * Converts an Android Color to an MvxColor and back again, copying the red, green, blue and alpha
 * channels one to one. Convert goes from Android Color to MvxColor, and ConvertBack goes the other
 * way.
 */
using System;
using Cirrious.CrossCore.Converters;
using Android.Graphics;
using Cirrious.CrossCore.UI;

namespace ObvaTec.Droid.ValueConverters
{
	public class MvxColorToAndroidColorValueConverter : MvxValueConverter<Android.Graphics.Color, Cirrious.CrossCore.UI.MvxColor>
	{
		//Convert from Android to MvxColor
		protected override Cirrious.CrossCore.UI.MvxColor Convert(Android.Graphics.Color value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Both directions pass channels in red, green, blue, alpha order, so a round trip
			// returns the same color.
			return new Cirrious.CrossCore.UI.MvxColor((int)value.R, (int)value.G, (int)value.B, (int)value.A);
		}

		//Convert from MvxColor to Android 
		protected override Android.Graphics.Color ConvertBack(Cirrious.CrossCore.UI.MvxColor value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return new Android.Graphics.Color(value.R, value.G, value.B, value.A);
		}
	}
}
