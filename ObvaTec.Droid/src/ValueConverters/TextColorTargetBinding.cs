/*
 * Sets an EditText's text color from a bound Android Color.
 */
using System;
using Cirrious.MvvmCross.Binding.Droid.Target;
using Android.Widget;
using Android.Graphics;

namespace ObvaTec.Droid.ValueConverters
{
    public class TextColorTargetBinding : MvxAndroidTargetBinding
    {
        public TextColorTargetBinding(EditText editext) : base((object)editext)
        {
        }

        protected override void SetValueImpl(object target, object value)
        {
            var sDate = (EditText)target;           
            // Unboxing needs a non-null Color, such as the output of
            // TextColorDisconnectedValueConverter.
            var temp = (Color)value;
            sDate.SetTextColor(temp);
        }

        public override Type TargetType
        {
            get
            {
                return typeof(Color);
            }
        }
    }
}
