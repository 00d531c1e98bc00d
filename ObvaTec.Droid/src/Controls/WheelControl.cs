/*
 * Custom view that shows a rotatable pie wheel of six item slices and reports which slice is
 * selected. Dragging around the centre changes the rotation angle, UpdatePosition maps that angle
 * to a slice index, and each change of index raises OnItemSelect. When the finger lifts, an
 * animation either completes the turn to the new slice or springs back, and then the angle snaps
 * to the selected slice. Item visuals (recoloured pie, texts, icons, triage bubbles) are built
 * lazily on the first draw after WheelItems is assigned, because they depend on the measured
 * bounds.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using ObvaTec.Droid.Utils;
using FM.IceLink;
using System.Collections.Generic;
using System;

namespace ObvaTec.Droid.Controls
{
    
	public class WheelControl : View
	{
        #region Instance Fields
		
		private Drawable _pie;
        private Rect _bounds;
		/// <summary>
		/// Current rotation in degrees, applied to the whole view in OnDraw; a settled wheel sits
		/// at -60 times Position.
		/// </summary>
		private float _rotationAngle;
		//Calculate pZ vector
		private Point _startPoint;
		private Point _endPoint;
        private int _position;
        /// <summary>
        /// Set when Position changes during a gesture; decides on finger-up whether to animate on
        /// to the new slice or back.
        /// </summary>
        private bool _positionChanging;
        /// <summary>
        /// Slice index before the most recent Position change, used to size the completing
        /// animation.
        /// </summary>
        private int _lastPosition;
        private List<WheelElement> _wheelItems;
        private List<TextDrawable> _texts;
        private List<Drawable> _icons;
        private List<WheelTriageIndicator> _triageIndicators;
        /// <summary>
        /// Rotation added during the current gesture only; reset to zero on each touch-down.
        /// </summary>
        private float _angleRest;

        /// <summary>
        /// Template slice colours in the Pie image, each replaced by the matching item's SliceColor
        /// in ChangeColorsPie.
        /// </summary>
        private Color FirstSliceColor = new Color(255, 0, 0, 255);
        private Color SecondSliceColor = new Color(0, 255, 0, 255);
        private Color ThirdSliceColor = new Color(0, 0, 255, 255);
        private Color ForthSliceColor = new Color(255, 0, 255, 255);
        private Color FifthSliceColor = new Color(0, 255, 255, 255);
        private Color SixthSliceColor = new Color(255, 255, 0, 255);
        /// <summary>
        /// False after WheelItems is assigned, so the next draw rebuilds texts, icons, indicators
        /// and the pie.
        /// </summary>
        private bool _itemsSetted;

        #endregion
        #region Public Props
        public List<WheelElement> WheelItems
        {
            get
            {
                return _wheelItems;
            }
            set
            {
                _wheelItems = value;
                _itemsSetted = false;
            }
        }

        public event OnWheelItemSelect OnItemSelect;

        /// <summary>
        /// Setting a different index records the previous one, fires OnItemSelect and flags the
        /// change; setting the same index does nothing.
        /// </summary>
        public int Position
		{
			get
			{
				return _position;
			}

			set
			{
				if (_position != value)
				{
					_lastPosition = _position;
					_position = value;
					RaiseItemSelect();
					_positionChanging = true;
				}
			}
		}

        /// <summary>
        /// Reports the item at the current position, so WheelItems must contain that index.
        /// </summary>
        private void RaiseItemSelect()
        {
            if (OnItemSelect != null)
                OnItemSelect(this, new OnWheelItemSelectEventArgs(_wheelItems[_position].ImageDrawable, _position, _wheelItems[_position].SliceColor));
        }

        #endregion


        #region Constructors

        public WheelControl(Context context) :
			base(context)
		{
			Init();
		}

		public WheelControl(Context context, IAttributeSet attrs) :
			base(context, attrs)
		{
			Init();
		}

        #endregion

        #region Public Members
        private void Init()
        {
            _pie = Context.Resources.GetDrawable(Resource.Drawable.Pie);
            _bounds = new Rect();

            _wheelItems = new List<WheelElement>();
            _texts = new List<TextDrawable>();
            _icons = new List<Drawable>();
            _triageIndicators = new List<WheelTriageIndicator>();
        }

        public override bool OnTouchEvent(MotionEvent e)
        {

            var x = e.RawX;
            var y = e.RawY;

            // Touch-down fixes the reference point; every later event measures from it, not from
            // the previous event.
            if (e.Action == MotionEventActions.Down)
            {
                _startPoint = new Point((int)x, (int)y);
                _angleRest = 0;
            }

            _endPoint = new Point((int)x, (int)y);

            var differenceX = _startPoint.X - _endPoint.X;

            // Distances from the centre to the start point (cb) and to the current point (ca), and
            // between the two points (ab).
            double cb = Math.Sqrt((_startPoint.X - _bounds.CenterX()) * (_startPoint.X - _bounds.CenterX()) + (_startPoint.Y - _bounds.CenterY()) * (_startPoint.Y - _bounds.CenterY()));
            double ca = Math.Sqrt((_endPoint.X - _bounds.CenterX()) * (_endPoint.X - _bounds.CenterX()) + (_endPoint.Y - _bounds.CenterY()) * (_endPoint.Y - _bounds.CenterY()));
            double ab = Math.Sqrt((_endPoint.X - _startPoint.X) * (_endPoint.X - _startPoint.X) + (_endPoint.Y - _startPoint.Y) * (_endPoint.Y - _startPoint.Y));

            //angle
            var angle = (float)Math.Acos(((ca * ca) + (cb * cb) - (ab * ab)) / (2 * cb * ca));

            // The law of cosines gives the angle at the centre in radians, from 0 to pi. When
            // either distance is zero it yields NaN, which fails both comparisons here and leaves
            // the rotation unchanged.
            if (angle > -6.28 && angle < 6.28)
            {

                // A start point to the right of the current one, meaning the finger moved left,
                // turns the wheel negatively; the radian angle is scaled by 4 when added.
                if (differenceX > 0)
                {
                    _rotationAngle -= angle * 4;
                    _angleRest -= angle * 4;
                }
                else
                {
                    _rotationAngle += angle * 4;
                    _angleRest += angle * 4;
                }
            }

            UpdatePosition();
            Invalidate();


            // On release, animate to the new slice if the position changed, otherwise rotate back
            // by the gesture's own rotation; either way the angle snaps to -60 times Position when
            // the animation ends.
            if (e.Action == MotionEventActions.Up)
            {
                RotateAnimation rotateAnimation;
                if (_positionChanging)
                {
                    float rotationValue = CalculateRotation();
                    rotateAnimation = new RotateAnimation(0, rotationValue, _bounds.CenterX(), _bounds.CenterY());
                    _positionChanging = false;
                }
                else
                {
                    rotateAnimation = new RotateAnimation(_angleRest, 0, _bounds.CenterX(), _bounds.CenterY());
                    
                }
                rotateAnimation.Duration = 1000;
                StartAnimation(rotateAnimation);
                rotateAnimation.AnimationEnd += (s, ev) => {
                    _rotationAngle = -Position * 60;
                    Invalidate();
                };
            }

            return true;
        }

        /// <summary>
        /// Degrees still to animate to reach the new slice. A jump of Count-1 slices is a wrap to
        /// the neighbour, so it counts as one. Example: from 0 to 5 with _angleRest -50 gives 1
        /// slice, 60 degrees, and -60 - (-50) = -10.
        /// </summary>
        private float CalculateRotation()
        {
            var slicesRotated = Math.Abs(_position-_lastPosition);
            if (slicesRotated == _wheelItems.Count - 1)
                slicesRotated = 1;

            var rotation = slicesRotated * 60;

            if (_angleRest < 0)
                return -rotation - _angleRest;
            else
                return rotation - _angleRest;
        }

        /// <summary>
        /// Turns the rotation into a slice index. With six items sliceAngle is 60: a rotation of
        /// -130 gives 2.17, rounded to 2, so position 2; +70 gives -1.17, rounded away from zero to
        /// -1, and (-1 + 6) % 6 = 5. An empty list throws on the division.
        /// </summary>
        private void UpdatePosition()
        {
            var sliceAngle = 360 / (_wheelItems.Count);
            var absoluteRotationInSlices = (int)Math.Round(-_rotationAngle / sliceAngle, MidpointRounding.AwayFromZero);
            Position = (absoluteRotationInSlices + _wheelItems.Count) % (_wheelItems.Count);
        }

        protected override void OnDraw(Canvas canvas)
        {
            // Bounds are refreshed on every draw before PrepareItems, which needs them for the
            // layout.
            GetDrawingRect(_bounds);

            PrepareItems();

            
            // Turns the whole view by setting View.Rotation, rather than rotating the canvas.
            Rotation = _rotationAngle;
            _pie.Draw(canvas);


            // All items share one set of bounds at the top of the wheel; rotating the canvas by 60
            // degrees per index places item i on its slice.
            for (int i = 0; i < _texts.Count; i++)
            {
                canvas.Save();
                canvas.Rotate(60 * i, _bounds.CenterX(), _bounds.CenterY());
                _texts[i].Draw(canvas);
                _icons[i].Draw(canvas);
                _triageIndicators[i].Draw(canvas);
                canvas.Restore();

            }

            base.OnDraw(canvas);

        }

        /// <summary>
        /// Rebuilds once per WheelItems assignment, first reporting the current item so listeners
        /// see the initial selection.
        /// </summary>
        private void PrepareItems()
        {
            if (!_itemsSetted)
            {
                RaiseItemSelect();
                SetWheelItems();
                _itemsSetted = true;
            }
        }

        private void SetWheelItems()
        {
            _texts.Clear();
            _icons.Clear();
            _triageIndicators.Clear();
			// Both orientations use a quarter of the vertical centre. Example: a centre Y of 400
			// gives radio 100, so the text box runs from 100 to 75 px left of centre and from 150
			// to 200 px below the top, with a text size of 20.
			var radio = 0;
			if (Resources.Configuration.Orientation == Android.Content.Res.Orientation.Landscape)
			{
				radio = _bounds.CenterY() / 4;
			}
			else
			{
				radio = _bounds.CenterY() / 4;
			}
            var textBounds = new Rect(_bounds.CenterX() - radio, _bounds.Top + 150, _bounds.CenterX() - (int)(radio * 0.75), _bounds.Top + 200);
            // Zero-width box 30 px left of centre; the bubbles draw centred on it, so only its
            // left edge and vertical centre matter.
            var triageBounds = new Rect(_bounds.CenterX() - 30, _bounds.Top + 15, _bounds.CenterX() - 30, _bounds.Top + 65);
            var iconBounds = new Rect(_bounds.CenterX() - 35, (radio * 2) - 50, _bounds.CenterX() + 65, (radio * 2) + 46);

            float fTextSize = (radio) * 0.2f;

            foreach (var item in _wheelItems)
            {
                var preText = PrepareText(item.Text);
                var text = new TextDrawable(preText, fTextSize);
                text.Bounds = textBounds;
                _texts.Add(text);
                var icon = item.ImageDrawable;
                // Sets bounds on the caller's own drawable object.
                icon.Bounds = iconBounds;
                _icons.Add(icon);
                var indicator = new WheelTriageIndicator();
                indicator.WheelBounds = triageBounds;
                _triageIndicators.Add(indicator);
            }
            // ChangeColorsPie swaps in a new drawable, so the bounds are assigned after it.
            ChangeColorsPie();
            _pie.Bounds = _bounds;
        }

        /// <summary>
        /// Hyphens, spaces and the letter á each become a line break, then the text is uppercased.
        /// Example: "heart rate" becomes "HEART" and "RATE" on two lines.
        /// </summary>
        private string PrepareText(string text)
        {
            if(text.Contains("-") || text.Contains(" ") || text.Contains("á"))
            {
                text = text.Replace("-", Environment.NewLine);
                text = text.Replace("á", Environment.NewLine);
                text = text.Replace(" ", Environment.NewLine);
            }
            return text.ToUpper();
        }

        /// <summary>
        /// Recolours the Pie image's six template colours to the items' SliceColors; it reads items
        /// 0 to 5, so fewer than six WheelItems throws.
        /// </summary>
        private void ChangeColorsPie()
        {
            var bitmap = ImageHelper.ToBitmap(Context.Resources.GetDrawable(Resource.Drawable.Pie));
            bitmap = ImageHelper.ChangeColor(bitmap, FirstSliceColor, _wheelItems[0].SliceColor, 20);
            bitmap = ImageHelper.ChangeColor(bitmap, SecondSliceColor, _wheelItems[1].SliceColor, 20);
            bitmap = ImageHelper.ChangeColor(bitmap, ThirdSliceColor, _wheelItems[2].SliceColor, 20);
            bitmap = ImageHelper.ChangeColor(bitmap, ForthSliceColor, _wheelItems[3].SliceColor, 20);
            bitmap = ImageHelper.ChangeColor(bitmap, FifthSliceColor, _wheelItems[4].SliceColor, 20);
            bitmap = ImageHelper.ChangeColor(bitmap, SixthSliceColor, _wheelItems[5].SliceColor, 20);
            _pie = new BitmapDrawable(bitmap);
        }

        private Android.Graphics.Bitmap GetPieDrawable()
        {
            BitmapFactory.Options options = new BitmapFactory.Options();
            options.InSampleSize = 1;
            return BitmapFactory.DecodeResource(Resources, Resource.Drawable.Pie, options);
        }


        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {

        }

        /// <summary>
        /// Sets the bubble counts on the selected slice. The indicator list is filled only on the
        /// first draw after WheelItems is set, so calling this earlier indexes an empty list.
        /// </summary>
        public void UpdateTriageIndicators(int warningValue, int dangerValue)
        {
            _triageIndicators[Position].UpdateTriageIndicator(warningValue, dangerValue);
            Invalidate();
        }

        
        #endregion
    }
    /// <summary>
    /// One wheel slice: SliceColor tints its part of the pie, Text and ImageDrawable are drawn on
    /// it, and the image and colour are sent with the selection event.
    /// </summary>
    public class WheelElement
    {
        public Drawable SliceDrawable{get;set;}
        public Color SliceColor { get; set; }
        public string Text { get; set; }
        public Drawable ImageDrawable { get; set; }
    }
}
