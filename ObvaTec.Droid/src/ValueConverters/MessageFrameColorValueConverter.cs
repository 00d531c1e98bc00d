/*
 * Picks a message frame color from an int: any nonzero value, negatives included, gives the first
 * fixed color, and zero gives a second fixed color.
 */
using System;
using System.Globalization;
using Android.Graphics;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.UI;
using Cirrious.MvvmCross.Plugins.Color;

namespace ObvaTec.Droid.ValueConverters
{
    public class MessageFrameColorValueConverter : MvxColorValueConverter<int>
    {

        protected override MvxColor Convert(int value, object parameter, CultureInfo culture)
        {
			if(value != 0)
			{
                return new MvxColor(255, 255, 255, 255);
			}
			else
			{
				return new MvxColor(238, 189, 204, 153);
			}

        }

    }
}
