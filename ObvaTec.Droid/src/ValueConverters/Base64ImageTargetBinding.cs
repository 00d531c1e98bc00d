/*
 * Lets a binding hand a bound string to an MvxImageViewBase64 through its Base64Image property.
 */
using System;
using Cirrious.MvvmCross.Binding.Droid.Target;
using ObvaTec.Droid.Controls;

namespace ObvaTec.Droid.ValueConverters
{
    public class Base64ImageTargetBinding : MvxAndroidTargetBinding
    {
        public Base64ImageTargetBinding(MvxImageViewBase64 view) : base((object)view) { }

        /// <summary>
        /// A bound value that is not a string reaches the view as null.
        /// </summary>
        protected override void SetValueImpl(object target, object value)
        {
            ((MvxImageViewBase64)target).Base64Image = value as string;
        }

        public override Type TargetType { get { return typeof(string); } }
    }
}
