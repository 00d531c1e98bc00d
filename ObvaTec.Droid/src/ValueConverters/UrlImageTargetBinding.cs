/*
 * Hands a bound value to an MvxImageViewBase64 as its Url string; unlike IdImageTargetBinding, a
 * null value clears the Url.
 */
using System;
using Cirrious.MvvmCross.Binding.Droid.Target;
using Android.Widget;
using Android.Views;
using ObvaTec.Droid.Controls;

namespace ObvaTec.Droid.ValueConverters
{
    public class UrlImageTargetBinding : MvxAndroidTargetBinding
    {
        public UrlImageTargetBinding(View view) : base((object)view) { }

        protected override void SetValueImpl(object target, object value)
        {
            var image = (MvxImageViewBase64)target;
            // A non-null view of another type has already thrown on the cast before this check
            // runs.
            if (image != null)
            {
                image.Url = value == null ? null : value.ToString();
            }
        }

        public override Type TargetType { get { return typeof(string); } }
    }
}
