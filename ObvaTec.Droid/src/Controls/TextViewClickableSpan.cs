/*
 * Forwards taps on a text span to the Click delegate and does nothing when no delegate is
 * assigned.
 */
using System;
using Android.Text.Style;
using Android.Views;

namespace ObvaTec.Droid.Controls
{
    public class TextViewClickableSpan : ClickableSpan
    {
        public Action<View> Click;

        public override void OnClick(View widget)
        {
            if (Click != null)
            {
                Click(widget);
            }
        }
    }
}
