/*
 * Drawable pairing two WheelBubbleIndicator counters for one wheel slice, a yellow warning bubble
 * and a red danger bubble. Setting WheelBounds positions both bubbles, and Draw paints danger
 * first and then warning. Alpha and colour filters are passed on to both bubbles. Both counts show
 * zero until UpdateTriageIndicator sets them.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;

namespace ObvaTec.Droid.Controls
{
	public class WheelTriageIndicator : Drawable
	{
        WheelBubbleIndicator _bubbleDanger;
        WheelBubbleIndicator _bubbleWarning;
        Rect _wheelBounds;

        public WheelTriageIndicator()
        {
            Init();
        }

        private void Init()
        {
            _bubbleDanger = new WheelBubbleIndicator(Color.Red);
            _bubbleWarning = new WheelBubbleIndicator(Color.Yellow);
        }

        public Rect WheelBounds
        {
            get { return _wheelBounds; }
            set { 
                _wheelBounds = value;
                _bubbleWarning.Bounds = value;
                // The danger bubble is shifted 75 px to the right. Example: WheelControl passes a
                // zero-width box at centre minus 30, so the warning bubble centres there and the
                // danger bubble at centre plus 45.
                _bubbleDanger.Bounds = new Rect(value.Left + 75, value.Top, value.Right + 75, value.Bottom);
            }
        }

        public void UpdateTriageIndicator(int bubbleWarningValue, int bubbleDangerValue)
        {
            _bubbleDanger.ValueIndicator = bubbleDangerValue;
            _bubbleWarning.ValueIndicator = bubbleWarningValue;
        }

        public override void Draw(Canvas canvas)
        {
            var paint = new Paint();
            paint.Color = Color.Blue;
            paint.SetStyle(Paint.Style.Fill);
            paint.AntiAlias = true;


            _bubbleDanger.Draw(canvas);
            _bubbleWarning.Draw(canvas);

        }

        

        public override void SetAlpha(int alpha)
        {
            _bubbleDanger.SetAlpha(alpha);
            _bubbleWarning.SetAlpha(alpha);
        }

        public override void SetColorFilter(ColorFilter cf)
        {
            _bubbleDanger.SetColorFilter(cf);
            _bubbleWarning.SetColorFilter(cf);
        }

        public override int Opacity
        {
            get { return (int)Format.Translucent; }
        }
    }
}
