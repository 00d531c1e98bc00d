/*
 * Binds a boolean to a Button's Enabled state and recolors the button to match, so enabled and
 * disabled buttons differ in look as well as in behavior. The target must be a Button, although
 * the constructor accepts any object.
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

namespace ObvaTec.Droid.ValueConverters
{
    public class EnabledTargetBinding : MvxAndroidTargetBinding
    {
        public EnabledTargetBinding(object target) : base(target)
        {
            // Empty constructor
        }

        public override Type TargetType { get { return typeof(bool); } }

        // Events and PropertyChangeEvent is handled by base class.
        protected override void SetValueImpl(object target, object value)
        {
            var button = (Button)target;
            // Unboxing needs a non-null bool; a null value throws before the button is touched.
            var val = (bool)value;

            var context = Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext;
                        
            button.Enabled = val;
            if(val)
            {
                // SetBackgroundColor replaces any drawable background with a flat color, so a
                // background set in the layout is gone after the first update.
                button.SetBackgroundColor(context.Resources.GetColor(Resource.Color.yes_color));
            }
            else
            {
                button.SetBackgroundColor(context.Resources.GetColor(Resource.Color.lightgray_color));
            }
        }
    }
}
