/*
 * Draws a filled path and a label rotated toward one of six directions, plus an optional icon.
 * Position picks a base angle in 60-degree steps and Angle is added to it. The canvas is rotated
 * about a point below the top center, the path, an arc, the text and the icon are drawn, and the
 * canvas is then restored. The label is drawn by a TextDrawable that is rebuilt whenever Text is
 * assigned.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace ObvaTec.Droid.Controls
{
    /// <summary>
    /// Esta dibujable ubica un texto en un triangulo de acuerdo a los tiempos. 
    /// 
    /// </summary>
    public class TriangleDrawable : Drawable
    {
        private Paint _paint;
        private Path _path;
        private Drawable _iconImage;
        private TextDrawable _textDrawable;

        public Drawable IconImage
        {
            get { return _iconImage; }
            set { _iconImage = value; }
        }

        /// <summary>
        ///Color del triangulo
        /// </summary>
        public Color Color
        {
            get { return _paint.Color; }
            set { _paint.Color = value; }
        }

        /// <summary>
        /// Ancho del mapa
        /// </summary>
        public int Width
        {
            get
            {
                return Bounds.Width();
            }
        }

        /// <summary>
        /// Posicion de este tiempo en donde se debe dibujar
        /// </summary>
        public int Position { get; set; }

        public float Angle { get; set; }

        private string _text;

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                // The TextDrawable is built with a font size of 0, as in Create.
                _textDrawable = new TextDrawable(value, 0);
            }
        }

        public TriangleDrawable(Context context, int position, string text) : this(context, Color.Red, position, text)
        {
        }

        public TriangleDrawable(Context context, Color color, int position, string text)
        {
            // Text is assigned before Create, which then rebuilds the TextDrawable from the same
            // text.
            Text = text;
            Create();
            // This must come after Create, because the Color setter writes into _paint, which
            // Create allocates.
            Color = color;

            Position = position;

        }

        private void Create()
        {
            _paint = new Paint();
            _paint.SetStyle(Paint.Style.Fill);
            _paint.Dither = true;
            _paint.StrokeJoin = Paint.Join.Round;
            _paint.StrokeCap = Paint.Cap.Round;
            _paint.AntiAlias = true;

            _textDrawable = new TextDrawable(Text, 0);
        }

        public override void Draw(Canvas canvas)
        {
            // The text and the icon take their bounds from this drawable's bounds at each draw.
            _textDrawable.Bounds = Bounds;
            if (_iconImage != null)
            {
                // The icon box is 100 by 100, starting at the horizontal center and lying 150 to
                // 250 pixels below the top.
                _iconImage.Bounds = new Rect(Bounds.CenterX(), Bounds.Top + 150, Bounds.CenterX() + 100, Bounds.Top + 250);
            }

            _path = Calculate();
            // Save and Restore keep this rotation from affecting later drawing on the same canvas.
            canvas.Save();

            // The pivot is at the horizontal center, 0.86 of the width below the top. For bounds
            // at 0,0 with a width of 200, the pivot is (100, 172). Position 3 with an Angle of 15
            // rotates by 135 degrees.
            canvas.Rotate(this.DirectionToDegrees() + this.Angle, Bounds.CenterX(), (int)(Width * 0.86) + Bounds.Top);

            canvas.DrawPath(_path, _paint);
            // The arc fills a band 20 pixels tall across the full width and starts at 315 degrees.
            // Because the sweep of 405 is at least 360, the full oval is drawn, filled toward its
            // center.
            canvas.DrawArc(new RectF(Bounds.Left, Bounds.Top, Bounds.Left + Width, Bounds.Top + 20), 315, 405, true, _paint);

            if (_textDrawable != null)
            {
                _textDrawable.Draw(canvas);
            }
            if (_iconImage != null)
            {
                _iconImage.Draw(canvas);
            }

            canvas.Restore();
        }

        /// <summary>
        /// Convierte la direccion recibida en angulos en base a un circulo
        /// </summary>
        private int DirectionToDegrees()
        {
            // Position 4 gives 180. Any value outside 1 to 6, including 0, gives 360, which
            // rotates the same way as 0.
            switch (Position)
            {
                case 1:
                    return 0;
                case 2:
                    return 60;
                case 3:
                    return 120;
                case 4:
                    return 180;
                case 5:
                    return 240;
                case 6:
                    return 300;
                default:
                    return 360;
            }
        }

        private Path Calculate()
        {
            var vertices = new Point();
            vertices.X = Bounds.Left;
            vertices.Y = Bounds.Top;

            var path = new Path();
            path.Close();

            return path;
        }

        public override void SetAlpha(int alpha)
        {
            _paint.Alpha = alpha;
        }

        public override void SetColorFilter(ColorFilter colorFilter)
        {
            _paint.SetColorFilter(colorFilter);
        }

        public override int Opacity
        {
            // Reported as translucent whatever the triangle's color alpha.
            get { return (int)Format.Translucent; }
        }
    }
}
