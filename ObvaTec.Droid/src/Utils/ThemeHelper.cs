/*
 * Applies one of three themes to an activity: one for phones, and for other devices one per
 * orientation.
 */
using System;

using Android.App;
using Android.OS;

using ObvaTec.Droid.UI.Measure;
using Environment = Android.OS.Environment;

namespace ObvaTec.Droid.Utils
{
    public class ThemeHelper
    {
        public static void ChooseTheme(Activity context)
        {
            // Must run before the activity's views are created; BaseActivity.OnCreate calls it
            // before its base.
            if (context.IsPhone())
            {
                context.SetTheme(Resource.Style.ObvaTecTheme_mq400);
            }
            else {
                if (context.IsLandscape())
                {
                    context.SetTheme(Resource.Style.ObvaTecTheme_mq768);
                }
                else {
                    context.SetTheme(Resource.Style.ObvaTecTheme_mq600);
                }
            }
        }

    }
}
