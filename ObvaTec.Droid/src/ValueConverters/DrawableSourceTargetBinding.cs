/*
 * Binds a Drawable to an ImageView's background and uses the app's userdefault drawable when the
 * bound value is null.
 */
using System;
using Cirrious.MvvmCross.Binding.Droid.Target;
using Android.Widget;
using Android.Graphics.Drawables;
using Cirrious.CrossCore;
using Android.Graphics;
using Cirrious.CrossCore.Droid;

namespace ObvaTec.Droid.ValueConverters
{
    public class DrawableSourceTargetBinding : MvxAndroidTargetBinding
    {
        public DrawableSourceTargetBinding(ImageView image) : base((object)image) { }

        protected override void SetValueImpl(object target, object value)
        {
            var image = (ImageView)target;
            // A value that is not a Drawable throws here; null casts without error and reaches the
            // fallback branch.
            var drawable = (Drawable)value;

            // If there is no drawable, select the default.
            if(drawable != null)
            {
                image.Background = drawable;
            }
            else
            {
                // The application context is fetched from the Mvx singleton on each null update.
                image.Background = (Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext.Resources.GetDrawable(Resource.Drawable.userdefault));
            }
        }

        public override Type TargetType
        {
            get { return typeof(Drawable); }
        }
    }
}
