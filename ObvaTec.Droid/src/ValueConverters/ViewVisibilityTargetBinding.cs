/*
 * Shows a view for true and hides it for false, using Gone so that a hidden view also gives up its
 * layout space.
 */
using Android.Views;
using Cirrious.MvvmCross.Binding.Droid.Target;
using System;

namespace ObvaTec.Droid.ValueConverters
{
    public class ViewVisibilityTargetBinding : MvxAndroidTargetBinding
    {
        public ViewVisibilityTargetBinding(View view) : base((object)view) { }

        protected override void SetValueImpl(object target, object value)
        {
            var view = (View)target;
            // A null value throws on unboxing.
            bool val = (bool)value;
            if (val)
            {
                view.Visibility = ViewStates.Visible;
            }
            else
            {
                view.Visibility = ViewStates.Gone;
            }
        }

        public override Type TargetType
        {
            get
            {
                return typeof(bool);
            }
        }
    }
}
