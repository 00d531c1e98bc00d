/*
 * Shows an icon named either by a web address or by a drawable resource name. Values containing
 * "http" go through the inherited Url path. Any other value is looked up as a drawable in the app
 * package, with a fixed fallback when nothing matches.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;

namespace ObvaTec.Droid.Controls
{
    public class MvxImageViewModule : MvxImageViewBase64
    {
        string _icon;

        public MvxImageViewModule(Context context) : base(context)
        {

        }

        public MvxImageViewModule(Context context, IAttributeSet attr) : base(context, attr)
        {

        }

        public override string ImageId
        {
            get
            {
                return base.ImageId;
            }
            set
            {
                base.ImageId = value;
            }
        }


        public string Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                // A null value throws here before anything is shown.
                if (value.Contains("http"))
                {
                    Url = value;
                }
                else
                {
                    // Hyphens are replaced with underscores before lookup, so "heart-rate" is
                    // looked up as "heart_rate".
                    string icon = value.Replace('-', '_');
                    int resourceId = Context.Resources.GetIdentifier(icon, "drawable", Context.PackageName);

                    // GetIdentifier returns 0 when no resource matches, which selects the fallback
                    // drawable.
                    if (resourceId <= 0)
                    {
                        resourceId = Resource.Drawable.bag_alt;
                    }

                    SetImageDrawable(Context.Resources.GetDrawable(resourceId));
                }
            }
        }
    }
}
