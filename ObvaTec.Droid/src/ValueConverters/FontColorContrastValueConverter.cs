/*
 * Picks black or white text for a background MvxColor by estimating its perceived brightness.
 */
using System;
using System.Globalization;
using Android.Graphics;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.UI;
using Cirrious.CrossCore.Core;

namespace ObvaTec.Droid.ValueConverters
{
   public class FontColorContrastValueConverter : MvxValueConverter<MvxColor, Color>
    {
        protected override Color Convert(MvxColor value, Type targetType, object parameter, CultureInfo culture)
        {
            var b = value.ARGB;
            // Weighted root mean square of the red, green and blue bytes unpacked from ARGB; the
            // weights add up to 1, so the result runs from 0 to 255, and pure red gives
            // sqrt(0.241*65025), about 125.
            double luma = Math.Sqrt(0.241 *
                                    (((b & 0xFF0000) >> 16) * ((b & 0xFF0000) >> 16)) +
                                    0.691 * (((b & 0xFF00) >> 8) * ((b & 0xFF00) >> 8)) +
                                    0.068 * ((b & 0xFF) * (b & 0xFF)));

            var blackReact = (int)luma;

            // Backgrounds above 150 get black text and darker ones get white, so pure red at 125
            // gets white.
            if (blackReact > 150)
            {
                return new Color(0, 0, 0, 255);
            }
            else
            {
                return new Color(255, 255, 255, 255);
            }
        }
    }
}
