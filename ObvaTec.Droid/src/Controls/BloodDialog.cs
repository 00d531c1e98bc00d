/*
 * Checks three whole-number fields against their own inclusive bounds after every edit and, on OK,
 * passes the parsed values to the caller's callback. Three parallel arrays, indexed 0 to 2, tie
 * each field to its minimum and maximum.
 */
using System;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace ObvaTec.Droid.Controls
{
    /// <summary>
    /// Manual blood-pressure entry: systolic, diastolic and pulse, each within its bounds before OK is enabled.
    /// </summary>
    public class BloodDialog : Dialog
    {
        private readonly EditText[] _fields;
        private readonly int[] _min;
        private readonly int[] _max;
        private readonly Button _okButton;

        public BloodDialog(Context context, string title, string message, string yesButtonText, string noButtonText,
            Func<int, int, int, bool> yesAction, int sys, int dia, int pulse,
            int minSys, int maxSys, int minDia, int maxDia, int minPulse, int maxPulse) : base(context)
        {
            // Index i of _min, _max and _fields refers to the same reading, so all three arrays
            // must keep the same order.
            _min = new[] { minSys, minDia, minPulse };
            _max = new[] { maxSys, maxDia, maxPulse };

            Context.SetTheme(Resource.Style.NoBorderDialogTheme);
            RequestWindowFeature((int)WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.bloodpressuredialog);

            FindViewById<TextView>(Resource.Id.titleDialogTextView).Text = title;
            FindViewById<TextView>(Resource.Id.bloodDialogMessage).Text = message;
            _okButton = FindViewById<Button>(Resource.Id.dialogButtonOK);
            var cancelButton = FindViewById<Button>(Resource.Id.dialogButtonCancel);
            _okButton.Text = yesButtonText;
            cancelButton.Text = noButtonText;

            _fields = new[]
            {
                FindViewById<EditText>(Resource.Id.bloodSysEditText),
                FindViewById<EditText>(Resource.Id.bloodDiaEditText),
                FindViewById<EditText>(Resource.Id.bloodPulseEditText)
            };
            var values = new[] { sys, dia, pulse };
            for (int i = 0; i < _fields.Length; i++)
            {
                _fields[i].InputType = InputTypes.ClassNumber;
                // A start value of 0 or below leaves the field empty, which fails the check until
                // the user types a number.
                _fields[i].Text = values[i] > 0 ? values[i].ToString() : string.Empty;
                // Each keystroke re-runs the check over all three fields, so editing one field can
                // enable or disable OK.
                _fields[i].TextChanged += (s, e) => _okButton.Enabled = IsValid;
            }
            _okButton.Enabled = IsValid;

            _okButton.Click += (s, e) =>
            {
                Dismiss();
                // The callback's bool result is ignored; the dialog is already dismissed.
                if (yesAction != null) yesAction(Value(0), Value(1), Value(2));
            };
            cancelButton.Click += (s, e) => Dismiss();

            SetCanceledOnTouchOutside(false);
        }

        private int Value(int index)
        {
            int value;
            // Empty or non-numeric text yields -1, which lies below any non-negative minimum and
            // so keeps OK disabled; e.g. "12a" gives -1.
            return int.TryParse(_fields[index].Text, out value) ? value : -1;
        }

        private bool IsValid
        {
            get
            {
                for (int i = 0; i < _fields.Length; i++)
                {
                    var value = Value(i);
                    if (value < _min[i] || value > _max[i])
                        return false;
                }
                return true;
            }
        }
    }
}
