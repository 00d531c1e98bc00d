/*
 * A keyboard view with key press previews turned off, plus a helper that attaches an animation and
 * makes the view visible once that animation ends.
 */
using System;
using Android.Content;
using Android.InputMethodServices;
using Android.Util;
using Android.Views;
using Android.Views.Animations;

namespace ObvaTec.Droid.UI.Keyboard
{
    public class CustomKeyboardView : KeyboardView
    {
        public CustomKeyboardView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            PreviewEnabled = false;
        }

        /// <summary>
        /// Each call adds another AnimationEnd handler to the animation passed in; the view becomes
        /// visible only when that animation finishes.
        /// </summary>
        public void ShowWithAnimation(Animation animation)
        {
            animation.AnimationEnd += (sender, e) =>
            {
                Console.WriteLine("Set visibility!");
                Visibility = ViewStates.Visible;
            };
            Animation = animation;
        }
    }
}
