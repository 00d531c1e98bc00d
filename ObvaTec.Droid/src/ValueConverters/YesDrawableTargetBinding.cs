/*
 * Specializes BaseYesNoDrawableTargetBinding for the yes button by reporting true from WantsTrue.
 */
using Android.Widget;

namespace ObvaTec.Droid.ValueConverters
{
    public class YesDrawableTargetBinding : BaseYesNoDrawableTargetBinding
    {
        public YesDrawableTargetBinding(Button target) : base(target) { } // Empty constructor

        protected override bool WantsTrue { get { return true; } }
    }
}
