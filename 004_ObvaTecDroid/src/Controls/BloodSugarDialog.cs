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
    /// Manual blood-sugar entry; OK is enabled while the reading lies within min and max.
    /// </summary>
    public class BloodSugarDialog : Dialog
    {
        private readonly float _minValue;
        private readonly float _maxValue;
        private readonly EditText _bloodSugarEditText;
        private readonly Button _okButton;

        public BloodSugarDialog(Context context, string title, string message, string yesButtonText, string noButtonText,
            Func<string, bool> yesAction, float value, float minValue, int maxValue) : base(context)
        {
            _minValue = minValue;
            _maxValue = maxValue;

            Context.SetTheme(Resource.Style.NoBorderDialogTheme);
            RequestWindowFeature((int)WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.bloodsugardialog);

            FindViewById<TextView>(Resource.Id.titleDialogTextView).Text = title;
            FindViewById<TextView>(Resource.Id.bloodSugarDialogMessage).Text = message;
            _bloodSugarEditText = FindViewById<EditText>(Resource.Id.bloodSugarEditText);
            _bloodSugarEditText.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            _okButton = FindViewById<Button>(Resource.Id.dialogButtonOK);
            var cancelButton = FindViewById<Button>(Resource.Id.dialogButtonCancel);
            _okButton.Text = yesButtonText;
            cancelButton.Text = noButtonText;

            _bloodSugarEditText.TextChanged += (s, e) => _okButton.Enabled = IsValid;
            _bloodSugarEditText.Text = float.IsNaN(value) ? string.Empty : value.ToString(CultureInfo.InvariantCulture);
            _okButton.Enabled = IsValid;
            _okButton.Click += (s, e) =>
            {
                Dismiss();
                if (yesAction != null) yesAction(_bloodSugarEditText.Text);
            };
            cancelButton.Click += (s, e) => Dismiss();

            SetCanceledOnTouchOutside(false);
        }

        private bool IsValid
        {
            get
            {
                float reading;
                return float.TryParse(_bloodSugarEditText.Text.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out reading)
                    && reading >= _minValue && reading <= _maxValue;
            }
        }
    }
}
