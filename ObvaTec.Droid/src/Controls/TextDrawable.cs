/*
 * Paints white bold text with a black shadow, one line for each phrase separated by a newline,
 * with each phrase padded on the left to 20 characters. Lines are stacked downward from the
 * vertical center of the bounds, spaced by the measured height of the whole text plus 10 pixels.
 */
using Android.Graphics;
using Android.Graphics.Drawables;

namespace ObvaTec.Droid.Controls
{
    public class TextDrawable : Drawable
    {
        private string _text;
        private Paint _paint;

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public TextDrawable(string text, float fontSize)
        {
            _text = text;
            _paint = new Paint();
            _paint.Color = Color.White;
            _paint.AntiAlias = true;
            _paint.FakeBoldText = true;
            _paint.SetShadowLayer(12f, 0f, 0f, Color.Black);
            _paint.SetStyle(Paint.Style.Fill);
            _paint.TextAlign = Paint.Align.Left;
            _paint.TextSize = fontSize;
        }

        public override void Draw(Canvas canvas)
        {
            var bounds = new Rect();
            // The height is measured once for the whole string and reused as the spacing for every
            // line.
            _paint.GetTextBounds(_text, 0, _text.Length, bounds);

            // Splits only on Environment.NewLine; empty lines are dropped and add no spacing.
            string[] phrases = _text.Split(new string[] { System.Environment.NewLine }, System.StringSplitOptions.RemoveEmptyEntries);

            int range = 0;
            foreach (var phrase in phrases)
            {
                string textWhiteSpaces = InsertWhiteSpaces(phrase);

                // The first line uses the center of the bounds as its baseline, and each later
                // line sits lower by range.
                canvas.DrawText(textWhiteSpaces, 0, textWhiteSpaces.Length, Bounds.Left, Bounds.CenterY() + range, _paint);
                range += (bounds.Height() + 10);
            }
        }

        /// <summary>
        /// White spaces so that it does not exceed the limit in case he hit bottom type
        /// </summary>
        private string InsertWhiteSpaces(string text)
        {
            // "Rest", with 4 characters, gets 16 leading spaces; phrases of 20 or more characters
            // are left unchanged.
            int whitespaces = 20 - text.Length;

            if (whitespaces > 0)
            {
                for (int i = 0; i < whitespaces; i++)
                {
                    text = text.Insert(0, " ");
                }
            }

            return text;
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
            // Reported as translucent whatever the paint's alpha.
            get { return (int)Format.Translucent; }
        }
    }
}
