/*
 * Carries the data for a selected wheel item: its drawable, its position and its color, all of
 * which can be changed after construction.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace ObvaTec.Droid.Controls
{
    public class OnWheelItemSelectEventArgs : EventArgs
    {
        public OnWheelItemSelectEventArgs(Drawable itemDrawable, int position, Color elementColor)
        {
            this.ItemDrawable = itemDrawable;
            this.Position = position;
            this.ElementColor = elementColor;
        }

        public Drawable ItemDrawable { get; set; }

        public int Position { get; set; }

        public Color ElementColor { get; set; }
    }
}
