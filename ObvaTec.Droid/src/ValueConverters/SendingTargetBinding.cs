/*
 * Shows a sending flag on a Button: while it is true the button turns light gray and shows the
 * localized Waiting text, and when it is false the button returns to the yes color and the sendStr
 * text. Unlike EnabledTargetBinding, it leaves the Enabled state untouched.
 */
using Android.Graphics.Drawables;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid;
using Cirrious.MvvmCross.Binding.Droid.Target;
using Cirrious.MvvmCross.Binding.Droid.Views;
using System;
using ObvaTec.Common.ViewModels;
using Android.Widget;
using Android.Graphics.Drawables.Shapes;
using ObvaTec.Common.Services;

namespace ObvaTec.Droid.ValueConverters
{
    public class SendingTargetBinding : MvxAndroidTargetBinding
    {
        public SendingTargetBinding(Button target) : base((object)target) { }
        public override Type TargetType { get { return typeof(bool); } }

        protected override void SetValueImpl(object target, object value)
        {
            var button = (Button)target;
            // Unboxing needs a non-null bool value.
            var val = (bool)value;

            // The application context, resolved on each update, supplies the color resources.
            var context = Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext;
            if (val)
            {
                button.SetBackgroundColor(context.Resources.GetColor(Resource.Color.lightgray_color));
				((TextView) button).Text = LanguageExtensions.Local("Waiting"); 
            }
            else
            {
                button.SetBackgroundColor(context.Resources.GetColor(Resource.Color.yes_color));
				((TextView) button).Text = LanguageExtensions.Local("sendStr");
            }
        }
    }
}
