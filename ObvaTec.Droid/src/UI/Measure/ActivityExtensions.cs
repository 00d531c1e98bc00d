/*
 * Reports whether an activity is in landscape and whether its display counts as a phone, judged by
 * the physical screen diagonal.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Util;

namespace ObvaTec.Droid.UI.Measure
{
    public static class ActivityExtensions
    {
        public static bool IsLandscape(this Activity activity)
        {
            return activity.Resources.Configuration.Orientation == Orientation.Landscape;
        }

        public static bool IsPhone(this Activity activity)
        {
            DisplayMetrics metrics = new DisplayMetrics();
            activity.WindowManager.DefaultDisplay.GetMetrics(metrics);

            // Pixels divided by dots per inch gives inches: 1080x1920 at 420 dpi is 2.57 by 4.57
            // inches, a diagonal of about 5.2, so it counts as a phone.
            float heightDPI = (metrics.HeightPixels / metrics.Ydpi);
            float widthDPI = (metrics.WidthPixels / metrics.Xdpi);

            return Math.Sqrt(
                widthDPI * widthDPI +
                heightDPI * heightDPI) <= 6;
        }
    }
}
