/*
 * Drawable that paints a filled circle of radius 30 in CircleColor at the centre of its Bounds,
 * with ValueIndicator written over it in 40-pixel bold light-gray text. New Paint objects are
 * built on every Draw, so a changed colour or value shows on the next redraw.
 */
using Android.Graphics;
using Android.Graphics.Drawables;

namespace ObvaTec.Droid.Controls
{
	public class WheelBubbleIndicator : Drawable
	{
		private int _valueIndicator;

        public int ValueIndicator
        {
            get
            {
                return _valueIndicator;
            }
            set {
                _valueIndicator = value;
            }
        }

        public Color CircleColor { get; set; }

        public WheelBubbleIndicator(Color bubbleColor)
        {
            CircleColor = bubbleColor;
        }
        public override void Draw(Canvas canvas)
        {

            canvas.DrawCircle(Bounds.CenterX(), Bounds.CenterY(), 30f, InstanceCirclePaint());
            // The -12 and +15 offsets put left-aligned short numbers roughly at the circle centre;
            // longer numbers run further to the right.
            canvas.DrawText(ValueIndicator.ToString(), Bounds.CenterX() - 12, Bounds.CenterY() + 15, InstanceTextPaint());
        }

        private Paint InstanceCirclePaint()
        {
            var paint = new Paint();
            paint.SetStyle(Paint.Style.Fill);
            paint.Color = CircleColor;
            paint.AntiAlias = true;
            return paint;
        }

        private Paint InstanceTextPaint()
        {
            var paint = new Paint();
            paint.Color = Color.LightGray;
            paint.SetStyle(Paint.Style.Fill);
            paint.AntiAlias = true;
            paint.TextAlign = Paint.Align.Left;
            paint.TextSize = 40;
            paint.FakeBoldText = true;
            return paint;
        }


		public override void SetAlpha(int alpha)
		{

		}

		public override void SetColorFilter(ColorFilter color)
		{

		}

		/// <summary>
		/// Reported as translucent because only the circle and the text are painted.
		/// </summary>
		public override int Opacity
		{
			get
			{
				return (int)Format.Translucent;
			}
		}
    }
}
