/*
 * Picks one of two fixed colours from an integer: any positive value gives 0xFFFFFFFF, and zero or
 * a negative value gives 0x99EEBDCC.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.UI;
using Cirrious.MvvmCross.Plugins.Color;

namespace ObvaTec.Common.ValueConverters
{
    public class BackgroundColorConverter : MvxColorValueConverter<int>
    {
        protected override MvxColor Convert(int value, object parameter, CultureInfo culture)
        {
            if (value > 0)
                return new MvxColor(0xFFFFFFFF);
            else
                return new MvxColor(0x99EEBDCC);
        }
    }
}
