/*
 * Image view built from a drawable and shown fitted to the view. Every touch is passed first to a
 * gesture detector, whose double-tap handler flips a zoom flag and the scale type.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace ObvaTec.Droid.UI.Main
{
    /// <summary>
    /// Full-screen image that a double tap switches between fitting the screen and its own size.
    /// </summary>
    public class ImageScaleView : ImageView
    {
        private readonly GestureDetector _gestureDetector;
        private bool _zoomed;

        public ImageScaleView(Context context, Drawable drawable) : base(context)
        {
            SetImageDrawable(drawable);
            SetScaleType(ScaleType.FitCenter);
            // The detector only sees touches that OnTouchEvent passes to it.
            _gestureDetector = new GestureDetector(context, new DoubleTapListener(this));
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // When the detector does not consume the event, the ImageView's own touch handling
            // still runs.
            return _gestureDetector.OnTouchEvent(e) || base.OnTouchEvent(e);
        }

        private class DoubleTapListener : GestureDetector.SimpleOnGestureListener
        {
            private readonly ImageScaleView _view;

            public DoubleTapListener(ImageScaleView view)
            {
                _view = view;
            }

            public override bool OnDoubleTap(MotionEvent e)
            {
                _view._zoomed = !_view._zoomed;
                // Center draws the image at its own size, cropped when it is larger than the view;
                // FitCenter scales it to fit.
                _view.SetScaleType(_view._zoomed ? ScaleType.Center : ScaleType.FitCenter);
                return true;
            }
        }
    }
}
