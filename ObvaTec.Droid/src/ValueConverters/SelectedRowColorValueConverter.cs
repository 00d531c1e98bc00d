/*
 * Gives selected rows a fixed highlight color and unselected rows the two-argument MvxColor(0, 0),
 * both as MvxColor.
 */
using System;
using Android.Graphics;
using Cirrious.MvvmCross.Plugins.Color;

namespace ObvaTec.Droid.ValueConverters
{
    public class SelectedRowColorValueConverter : MvxColorValueConverter<bool>
    {
        protected override Cirrious.CrossCore.UI.MvxColor Convert(bool value, object parameter, System.Globalization.CultureInfo culture)
        {
            // Many OEM are not doing this correct 100%.
            var color = value ? new Cirrious.CrossCore.UI.MvxColor(133, 151, 188, 120) : new Cirrious.CrossCore.UI.MvxColor(0, 0);
            return color;
        }
    }
}
