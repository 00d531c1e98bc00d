/*
 * Binds an MvxColor to a LinearLayoutOutlined's BackColor after converting it to an Android color.
 */
using Android.Views;
using Android.Graphics;
using ObvaTec.Droid.Utils;
using ObvaTec.Droid.Controls;
using Cirrious.MvvmCross.Binding.Droid.Target;
using Cirrious.CrossCore.UI;

namespace ObvaTec.Droid.ValueConverters
{
    public class LinearLayoutOutlinedBackgroundColorTargetBinding : MvxAndroidTargetBinding
    {
        public LinearLayoutOutlinedBackgroundColorTargetBinding(View view)
           : base(view)
        { }

        protected override void SetValueImpl(object target, object value)
        {
			// Throws if the bound view is not a LinearLayoutOutlined.
			var linearLayoutOutlined = (LinearLayoutOutlined)target;
            // The as cast gives null for any value that is not an MvxColor, and that null is what
            // reaches ToAndroidColor.
            var androidColor = (value as MvxColor).ToAndroidColor();

			linearLayoutOutlined.BackColor = androidColor;
        }

        public override System.Type TargetType
        {
            get { return typeof(Color); }
        }
    }
}
