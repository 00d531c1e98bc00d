/*
 * Opens a modal dialog for entering a pulse and an oxygen reading by hand, each checked against a
 * range given by the caller. The constructor stores the values and limits, then builds the view.
 * Every edit re-parses both fields, gives invalid fields an error background and enables OK only
 * when both are in range. OK closes the dialog and passes the parsed values to the callback,
 * Cancel only closes it, and a touch outside does not close it.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.Views;
using Android.Widget;
using ObvaTec.Common.Services;
using System;
using Android.Text;
using ObvaTec.Droid.Utils;

namespace ObvaTec.Droid.Controls
{
    public class NoninDialog : Dialog
    {
        private readonly string _title;
        private readonly string _yesButtonText;
        private readonly string _cancelButtonText;
        /// <summary>
        /// Receives the pulse and the oxygen value; its bool result is ignored.
        /// </summary>
        private readonly Func<int, float, bool> _yesAction;
        private EditText _pulseEditText;
        private EditText _o2EditText;
        private Button _okButton;
        private Button _cancelButton;

        /// <summary>
        /// Start as the caller's values but are overwritten with the parsed field contents on every
        /// parse, so they always match what is typed.
        /// </summary>
        int _pulseValue;
        float _o2Value;
        int _minPulseValue;
        int _maxPulseValue;
        float _minO2Value;
        float _maxO2Value;

        public NoninDialog(Context context, string title, string message, string yesButtonText, string cancelButtonText, Func<int, float, bool> yesAction, int pulseValue, float o2Value, int minPulseValue, int maxPulseValue, float minO2Value, float maxO2Value) : base(context)
        {
            _title = title;
            _yesButtonText = yesButtonText;
            _cancelButtonText = cancelButtonText;
            _yesAction = yesAction;
            _pulseValue = pulseValue;
            _o2Value = o2Value;
            _minPulseValue = minPulseValue;
            _maxPulseValue = maxPulseValue;
            _minO2Value = minO2Value;
            _maxO2Value = maxO2Value;
            // Configure reads the fields above, so it must run after they are assigned.
            Configure();
        }

        private void Configure()
        {
            Context.SetTheme(Resource.Style.ObvaTecTheme);
            RequestWindowFeature((int)WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.dialog_noninModal);

            TextView textViewTitle = FindViewById<TextView>(Resource.Id.textViewTitle);
            _pulseEditText = FindViewById<EditText>(Resource.Id.editTextPulse);
            _o2EditText = FindViewById<EditText>(Resource.Id.editTextPercentage);

            _okButton = FindViewById<Button>(Resource.Id.okButton);
            _cancelButton = FindViewById<Button>(Resource.Id.cancelButton);

            FindViewById<TextView>(Resource.Id.textViewPulseLabel).Text = "ManualPulseLabel".Local();
            FindViewById<TextView>(Resource.Id.textViewPulseUnits).Text = "ManualPulseUnits".Local();
            FindViewById<TextView>(Resource.Id.textViewO2Label).Text = "ManualO2Label".Local();
            FindViewById<TextView>(Resource.Id.textViewO2Units).Text = "ManualO2Units".Local();

            // The fields are prefilled with the caller's values, which the first ActivateOkButton
            // call parses back.
            _pulseEditText.Text = _pulseValue.ToString();
            _o2EditText.Text = _o2Value.ToString();
            textViewTitle.Text = _title;

            _okButton.Text = _yesButtonText;
            _okButton.Click += (s, e) =>
            {
                // The dialog is dismissed before the callback runs, and the values passed are
                // those from the latest parse.
                Dismiss();
                if (_yesAction != null)
                    _yesAction(_pulseValue, _o2Value);
            };
            // OK starts disabled; the ActivateOkButton call below enables it if the prefilled
            // values are already in range.
            _okButton.Enabled = false;

            _cancelButton.Text = _cancelButtonText;
            _cancelButton.Click += (s, e) =>
            {
                Dismiss();
            };

            _pulseEditText.TextChanged += (object sender, TextChangedEventArgs args) =>
            {
                ActivateOkButton();
            };

            _o2EditText.TextChanged += (object sender, TextChangedEventArgs args) =>
            {
                ActivateOkButton();
            };

            // Called directly because the Text assignments above happen before the listeners are
            // attached, so they raise no event here.
            ActivateOkButton();

            SetCanceledOnTouchOutside(false);
        }

        public bool IsValid
        {
            get
            {
                return IsPulseValid && IsO2Valid;
            }
        }

        public bool IsPulseValid
        {
            get
            {
                // Both limits are inclusive: with limits 40 and 200, the values 40 and 200 pass
                // and 39 fails.
                return _pulseValue >= _minPulseValue && _pulseValue <= _maxPulseValue;
            }
        }

        public bool IsO2Valid
        {
            get
            {
                return _o2Value >= _minO2Value && _o2Value <= _maxO2Value;
            }
        }

        private void ActivateOkButton()
        {
            // Text that does not parse counts as 0, so "7a" or an empty field is invalid whenever
            // the minimum is above 0.
            _pulseValue = 0;
            if (int.TryParse(_pulseEditText.Text, out int pulse))
            {
                _pulseValue = pulse;
            }


            _o2Value = 0;
            // Parsing uses the current culture, so the decimal separator follows the device
            // locale, as does the ToString used to prefill the field.
            if (float.TryParse(_o2EditText.Text, out float o2))
            {
                _o2Value = o2;
            }


            _pulseEditText.SetBackgroundResource(IsPulseValid ? Resource.Drawable.text_edit : Resource.Drawable.text_edit_error);
            _o2EditText.SetBackgroundResource(IsO2Valid ? Resource.Drawable.text_edit : Resource.Drawable.text_edit_error);

            if (IsValid)
            {
                _okButton.Enabled = true;
            }
            else
            {
                _okButton.Enabled = false;
            }
        }

    }
}
