/*
 * Specializes BaseYesNoDrawableTargetBinding for the no button by reporting false from WantsTrue;
 * everything else comes from the base class.
 */
using Android.Graphics.Drawables;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.Droid.Target;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Android.Widget;

namespace ObvaTec.Droid.ValueConverters
{
    public class NoDrawableTargetBinding : BaseYesNoDrawableTargetBinding
    {
        public NoDrawableTargetBinding(Button target) : base(target) { }
        // Empty constructor

        protected override bool WantsTrue { get { return false; } }
    }
}
