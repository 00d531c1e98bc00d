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
    /// Manual FEV1 entry (litres); OK is enabled while the reading lies within min and max.
    /// </summary>
    public class ApolloMeasurementFev1Dialog : Dialog
    {
        private readonly float _minValue;
        private readonly float _maxValue;
        private readonly EditText _readingEditText;
        private readonly Button _okButton;

        public ApolloMeasurementFev1Dialog(Context context, string title, string message, string units, string yesButtonText, string noButtonText,
            Func<string, bool> yesAction, float value, float minValue, float maxValue) : base(context)
        {
            _minValue = minValue;
            _maxValue = maxValue;

            Context.SetTheme(Resource.Style.NoBorderDialogTheme);
            RequestWindowFeature((int)WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.ApolloMeasurementFev1Dialog);

            FindViewById<TextView>(Resource.Id.titleDialogTextView).Text = title;
            FindViewById<TextView>(Resource.Id.dialogMessage).Text = message;
            FindViewById<TextView>(Resource.Id.ReadingUnits).Text = units;
            _readingEditText = FindViewById<EditText>(Resource.Id.Reading);
            _readingEditText.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            _okButton = FindViewById<Button>(Resource.Id.dialogButtonOK);
            var cancelButton = FindViewById<Button>(Resource.Id.dialogButtonCancel);
            _okButton.Text = yesButtonText;
            cancelButton.Text = noButtonText;

            _readingEditText.TextChanged += (s, e) => _okButton.Enabled = IsValid;
            _readingEditText.Text = float.IsNaN(value) ? string.Empty : value.ToString(CultureInfo.InvariantCulture);
            _okButton.Enabled = IsValid;
            _okButton.Click += (s, e) =>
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
                return float.TryParse(_readingEditText.Text.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out reading)
                    && reading >= _minValue && reading <= _maxValue;
            }
        }
    }
}
