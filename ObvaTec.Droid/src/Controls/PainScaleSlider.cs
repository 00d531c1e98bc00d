/*
 * Builds a pain-scale control from a layout with a seek bar, minus and plus buttons and a value
 * label. The seek bar drives everything: the buttons move its progress, and its change handler
 * sets Value. Setting Value recolors the bar and the label from PainScaleColors. Progress below 1
 * is raised to 1, so user input never gives a Value of 0.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Droid.Utils;

namespace ObvaTec.Droid.Controls
{
    public class PainScaleSlider : LinearLayout
    {
        private const int MINIMUM_VALUE = 1;

        private int _value;
        Button _buttonMinusPain;
        Button _buttonPlusPain;
        TextView _textViewValueSeekBarPain;
        SeekBar _seekBarPain;
        PainScaleColors _painScaleValues;
        Color _painScaleColor;

        public int Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Repeated values are ignored, so the color lookup and repaint run only on an
                // actual change.
                if (_value != value)
                {
                    _value = value;

                    // _painScaleValues is created in the constructor before Configure, so it
                    // exists when the first progress change arrives.
                    _painScaleColor = _painScaleValues.GetPainColor(_value).ToAndroidColor();
                    ChangeBarColor();
                    ChangeTextViewValue();
                }
            }
        }

        public bool VerticalAligment { get; set; }

        public PainScaleSlider(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _painScaleValues = new PainScaleColors();
            Configure();
        }

        private void Configure()
        {
            LayoutInflater layoutInflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            layoutInflater.Inflate(Resource.Layout.view_painSlider, this);

            _buttonMinusPain = FindViewById<Button>(Resource.Id.buttonViewSeekBarMinusPain);
            _buttonPlusPain = FindViewById<Button>(Resource.Id.buttonViewSeekBarPlusPain);
            _textViewValueSeekBarPain = FindViewById<TextView>(Resource.Id.textViewValueSeekBarPain);
            _seekBarPain = FindViewById<SeekBar>(Resource.Id.seekBarPain);

            // The handler is attached before Progress is set to 5, so that initial change runs
            // through Value and colors the bar.
            _seekBarPain.ProgressChanged += SeekBarPainProgressChanged;
            _seekBarPain.Progress = 5;

            _buttonMinusPain.Click += ButtonMinusPainClick;
            _buttonPlusPain.Click += ButtonPlusPainClick;
        }

        private void ButtonPlusPainClick(object sender, System.EventArgs e)
        {
            // The seek bar clamps progress to its maximum, so pressing plus at the top has no
            // effect.
            _seekBarPain.Progress = this.Value + 1;
        }

        private void ButtonMinusPainClick(object sender, System.EventArgs e)
        {
            // At 1 this sets progress to 0, which the handler maps back to a Value of 1.
            _seekBarPain.Progress = this.Value - 1;
        }

        private void SeekBarPainProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            // For example, progress 0 gives a Value of 1 and progress 7 gives 7.
            if (e.Progress < 1)
            {
                this.Value = MINIMUM_VALUE;
            }
            else
            {
                this.Value = e.Progress;
            }
        }

        private void ChangeBarColor()
        {
            _seekBarPain.ProgressDrawable.SetColorFilter(_painScaleColor, PorterDuff.Mode.SrcAtop);
        }

        private void ChangeTextViewValue()
        {
            _textViewValueSeekBarPain.SetBackgroundColor(_painScaleColor);
            _textViewValueSeekBarPain.Text = _value.ToString();
        }

        /// <summary>
        /// Progress is set first and Value afterwards, so Value ends at the requested number. For
        /// 0, the handler first maps it to 1, and this method then sets Value to 0. A value above
        /// the seek bar's maximum is clamped in the bar but stored in Value unchanged.
        /// </summary>
        public void Initialize(int value)
        {
            _seekBarPain.Progress = value;
            this.Value = value;
        }
    }
}
