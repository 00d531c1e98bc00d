/*
 * Rounds the corners of whatever drawable the view holds, every time it draws. Before each draw, a
 * drawable with a positive size is converted to a bitmap, rounded and set back as the image, and
 * then normal drawing proceeds.
 */
using Android.Content;
using Android.Util;
using Android.Graphics;
using Cirrious.MvvmCross.Binding.Droid.Views;
using ObvaTec.Droid.Utils;

namespace ObvaTec.Droid.Controls
{
    public class MvxRoundedImageView : MvxImageView
    {
        public MvxRoundedImageView(Context context) : base(context)
        {
        }

        public MvxRoundedImageView(Context context, IAttributeSet attributes) : base(context, attributes)
        {

        }

        protected override void OnDraw(Canvas canvas)
        {
            // Drawables with a zero or negative intrinsic size are skipped and drawn unchanged.
            if (Drawable != null && Drawable.IntrinsicHeight > 0 && Drawable.IntrinsicWidth > 0)
            {
                Bitmap bm = ImageHelper.GetRoundedCornerBitmap(ImageHelper.ToBitmap(Drawable));

                SetImageBitmap(bm);

            }

            base.OnDraw(canvas);
        }
    }
}
