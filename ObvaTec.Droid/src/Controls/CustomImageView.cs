/*
 * An image view that raises SizeChanged after the base view has handled each size change, so
 * listeners see the new width and height.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace ObvaTec.Droid.Controls
{
    /// <summary>
    /// ImageView that tells when its size changes.
    /// </summary>
    public class CustomImageView : ImageView
    {
        public event EventHandler SizeChanged;

        public CustomImageView(Context context) : base(context) { }

        public CustomImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            SizeChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
