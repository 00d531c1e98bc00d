/*
 * Binds any value to an EditText's hint through its ToString form.
 */
using System;
using Cirrious.MvvmCross.Binding.Droid.Target;
using Android.Widget;

namespace ObvaTec.Droid.ValueConverters
{
    public class HintEditTextTargetBinding : MvxAndroidTargetBinding
    {
        public HintEditTextTargetBinding(EditText editText) : base((object)editText)
        {
        }

        protected override void SetValueImpl(object target, object value)
        {
            var textView = (EditText)target;   
            // A null value clears the hint instead of throwing on ToString.
            textView.Hint = value == null ? null : value.ToString();
        }

        public override Type TargetType
        {
            get
            {
                return typeof(string);
            }
        }
    }
}
