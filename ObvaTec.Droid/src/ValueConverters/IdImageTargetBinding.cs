/*
 * Hands a bound id to an MvxImageViewBase64 as its ImageId string.
 */
using System;
using Cirrious.MvvmCross.Binding.Droid.Target;
using Android.Widget;
using Android.Graphics.Drawables;
using ObvaTec.Droid.Controls;
using Android.Views;

namespace ObvaTec.Droid.ValueConverters
{
    public class IdImageTargetBinding : MvxAndroidTargetBinding
    {
        public IdImageTargetBinding(View view) : base((object)view) { }

        protected override void SetValueImpl(object target, object value)
        {
            // The view must be an MvxImageViewBase64, though the constructor accepts any View.
            var image = (MvxImageViewBase64)target;
            // A null value leaves the previous ImageId in place and does not clear it.
            if(value != null)
            {
                image.ImageId = value.ToString();
            }
        }

        public override Type TargetType
        {
            get { return typeof(string); }
        }
    }
}
