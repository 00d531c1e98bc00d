using System;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Droid.Target;

namespace ObvaTec.Droid.ValueConverters
{
    /// <summary>
    /// Marks a yes or no button as chosen when the bound answer equals the answer the button stands for.
    /// </summary>
    public abstract class BaseYesNoDrawableTargetBinding : MvxAndroidTargetBinding
    {
        protected BaseYesNoDrawableTargetBinding(Button target) : base((object)target) { }

        protected abstract bool WantsTrue { get; }

        public override Type TargetType { get { return typeof(bool); } }

        protected override void SetValueImpl(object target, object value)
        {
            var chosen = value is bool && (bool)value == WantsTrue;
            ((Button)target).SetBackgroundResource(chosen ? Resource.Drawable.select_wizard_blue : Resource.Drawable.select_wizard_transparent);
        }
    }
}
