/*
 * Pushes a bound boolean into the IsSelected property of an MvxImageViewCOPDStep.
 */
using System;
using Cirrious.MvvmCross.Binding.Droid.Target;
using Android.Views;
using ObvaTec.Droid.Controls;

namespace ObvaTec.Droid.ValueConverters
{
    public class IsSelectedImageTargetBinding : MvxAndroidTargetBinding
    {
        public IsSelectedImageTargetBinding(View view) : base((object)view) { }

        protected override void SetValueImpl(object target, object value)
        {
            var image = (MvxImageViewCOPDStep)target;
            // The view must be that control type and the value a non-null bool, or one of the
            // casts throws.
            image.IsSelected = (bool)value;
        }

        public override Type TargetType
        {
            get { return typeof(bool); }
        }
    }
}
