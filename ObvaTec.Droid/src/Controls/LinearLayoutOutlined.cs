/*
 * Setting BackColor replaces the layout's background with a new rounded drawable in that colour,
 * with a 2-pixel outline.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Widget;

namespace ObvaTec.Droid.Controls
{
    /// <summary>
    /// LinearLayout with a rounded background in the bound colour and a darker outline.
    /// </summary>
    public class LinearLayoutOutlined : LinearLayout
    {
        private Color _backColor;

        public LinearLayoutOutlined(Context context) : base(context) { }

        public LinearLayoutOutlined(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public Color BackColor
        {
            get { return _backColor; }
            set
            {
                _backColor = value;
                var background = new GradientDrawable();
                background.SetColor(value);
                background.SetCornerRadius(12);
                // Each outline channel is three quarters of the fill channel, using integer
                // division; e.g. fill (200, 100, 255) gives outline (150, 75, 191).
                background.SetStroke(2, new Color(value.R * 3 / 4, value.G * 3 / 4, value.B * 3 / 4));
                Background = background;
            }
        }
    }
}
