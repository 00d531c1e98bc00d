/*
 * Lets a binding set a view's background from a bound MvxColor, converting it to an Android
 * colour.
 */
using System;
using Android.Graphics;
using Android.Views;
using Cirrious.CrossCore.UI;
using Cirrious.MvvmCross.Binding.Droid.Target;
using ObvaTec.Droid.Utils;

namespace ObvaTec.Droid.ValueConverters
{
    public class BackgroundColorTargetBinding : MvxAndroidTargetBinding
    {
        public BackgroundColorTargetBinding(View view) : base((object)view) { }

        protected override void SetValueImpl(object target, object value)
        {
            // A value that is not an MvxColor, null included, leaves the current background
            // unchanged.
            var color = value as MvxColor;
            if (color != null)
                ((View)target).SetBackgroundColor(color.ToAndroidColor());
        }

        public override Type TargetType { get { return typeof(Color); } }
    }
}
