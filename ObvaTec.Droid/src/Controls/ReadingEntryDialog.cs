/*
 * Subclasses pass in their layout and the ids of the message and input views. This class then sets
 * up a decimal input, keeps OK enabled only while the text parses into the inclusive range, and
 * hands the raw text to the callback on OK.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace ObvaTec.Droid.Controls
{
    /// <summary>
    /// Manual entry of one reading; OK is enabled while the reading lies within min and max.
    /// </summary>
    public abstract class ReadingEntryDialog : Dialog
    {
        private readonly float _minValue;
        private readonly float _maxValue;
        private readonly EditText _readingEditText;

        protected ReadingEntryDialog(Context context, int layoutId, int messageId, int readingId, string title, string message,
            string yesButtonText, string noButtonText, Func<string, bool> yesAction, float value, float minValue, float maxValue) : base(context)
        {
            _minValue = minValue;
            _maxValue = maxValue;

            Context.SetTheme(Resource.Style.NoBorderDialogTheme);
            RequestWindowFeature((int)WindowFeatures.NoTitle);
            SetContentView(layoutId);

            FindViewById<TextView>(Resource.Id.titleDialogTextView).Text = title;
            FindViewById<TextView>(messageId).Text = message;
            _readingEditText = FindViewById<EditText>(readingId);
            _readingEditText.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            var okButton = FindViewById<Button>(Resource.Id.dialogButtonOK);
            var cancelButton = FindViewById<Button>(Resource.Id.dialogButtonCancel);
            okButton.Text = yesButtonText;
            cancelButton.Text = noButtonText;

            // The listener is attached before the start text is set, and OK is also set explicitly
            // afterwards, so the button matches the start value either way.
            _readingEditText.TextChanged += (s, e) => okButton.Enabled = IsValid;
            // NaN means no start value and leaves the field empty; other values are written with a
            // period, e.g. 5.6 becomes "5.6".
            _readingEditText.Text = float.IsNaN(value) ? string.Empty : value.ToString(CultureInfo.InvariantCulture);
            okButton.Enabled = IsValid;
            okButton.Click += (s, e) =>
            {
                Dismiss();
                if (yesAction != null) yesAction(_readingEditText.Text);
            };
            cancelButton.Click += (s, e) => Dismiss();

            SetCanceledOnTouchOutside(false);
        }

        private bool IsValid
        {
            get
            {
                float reading;
                // Commas become periods before parsing, so "5,6" is read as 5.6; with min 2 and
                // max 30 that enables OK.
                return float.TryParse(_readingEditText.Text.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out reading)
                    && reading >= _minValue && reading <= _maxValue;
            }
        }
    }
}
