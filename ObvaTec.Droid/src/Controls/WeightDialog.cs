/*
 * Modal dialog for entering a weight with an on-screen numeric keyboard instead of the system one.
 * Configure builds the view and wires up the keyboard. Every text change re-parses the entry
 * through FloatReading and enables OK only when IsWeightValid finds the value within the inclusive
 * min–max range. Pressing OK, or Enter on the keyboard while the value is valid, dismisses the
 * dialog and passes the raw entered text to the yes callback, so the caller does its own parsing.
 */
using Android.App;
using Android.Content;
using Android.InputMethodServices;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using ObvaTec.Common.Services;
using ObvaTec.Droid.UI.Keyboard;
using System;
using System.Globalization;
using System.Linq;
using Android.Text.Style;
using ObvaTec.Droid.Utils;

namespace ObvaTec.Droid.Controls
{
    public class WeightDialog : Dialog
    {
        private readonly string _title;
        private readonly string _yesButtonText;
        private readonly string _noButtonText;
        /// <summary>
        /// Receives the text as typed, for example "72,5", not the parsed float; its bool result is
        /// not used here.
        /// </summary>
        private readonly Func<string, bool> _yesAction;
        private EditText _weightEditText;
        private Button _okButton;
        private Button _cancelButton;
        /// <summary>
        /// Starts as the initial value shown in the box and is overwritten with the parsed reading,
        /// possibly NaN, on every text change.
        /// </summary>
        private float _weightValue;
        private float _minWeightValue;
        private float _maxWeightValue;
        private Keyboard _keyBoard;
        private CustomKeyboardView _customKeyBoard;


        public WeightDialog(Context context, string title, string message, string yesButtonText, string noButtonText, Func<string, bool> yesAction, float weightValue, float minWeightValue, float maxWeightValue) : base(context)
        {
            _title = title;
            _yesButtonText = yesButtonText;
            _noButtonText = noButtonText;
            _yesAction = yesAction;
            _weightValue = weightValue;
            _minWeightValue = minWeightValue;
            _maxWeightValue = maxWeightValue;

            Configure();

        }
        private void Configure()
        {

            Context.SetTheme(Resource.Style.NoBorderDialogTheme);

            RequestWindowFeature((int)WindowFeatures.NoTitle);

            SetContentView(Resource.Layout.WeightDialog);

            var title = FindViewById<TextView>(Resource.Id.titleDialogTextView);

            _weightEditText = FindViewById<EditText>(Resource.Id.weightDialogEditText);
            _okButton = FindViewById<Button>(Resource.Id.dialogButtonOK);
            _cancelButton = FindViewById<Button>(Resource.Id.dialogButtonCancel);

            var units = FindViewById<TextView>(Resource.Id.weightDialogUnitsTextView);
            units.Text = LanguageExtensions.Local("ManualWeightUnits");

            // float.ToString uses the current culture, so the initial text may contain a comma;
            // FloatReading accepts either separator.
            _weightEditText.Text = _weightValue.ToString();
            title.Text = _title;
            _okButton.Text = _yesButtonText;
            _cancelButton.Text = _noButtonText;
            _weightEditText.Text = _weightValue.ToString();
            _weightEditText.InputType = InputTypes.NumberFlagDecimal;
            // Accepts only digits and both decimal separators, matching what FloatReading can
            // parse once commas become dots.
            _weightEditText.KeyListener = DigitsKeyListener.GetInstance("0123456789.,");

            ConfigureKeyBoard();

            //Set the button's click listeners
            _okButton.Click += AcceptDialog;
            _cancelButton.Click += (s, e) => { Dismiss(); };
            // Disabled first, then ActivateOkButton immediately checks the initial value, so a
            // valid starting weight enables OK straight away.
            _okButton.Enabled = false;

            _weightEditText.TextChanged += (sender, args) => { ActivateOkButton(); };
            ActivateOkButton();

            // Keeps the system soft keyboard hidden; input comes only from the custom keyboard
            // view.
            Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);

            // Taps outside the dialog do not dismiss it, so an accidental touch does not lose the
            // entry.
            SetCanceledOnTouchOutside(false);

        }

        /// <summary>
        /// Shows the ImperialWeightKeyboard layout and turns its key presses into key events for
        /// the dialog.
        /// </summary>
        private void ConfigureKeyBoard()
        {
            _keyBoard = new Keyboard(Context, Resource.Xml.ImperialWeightKeyboard);

            _customKeyBoard = FindViewById<CustomKeyboardView>(Resource.Id.weightDialogKeyboardView);

            _customKeyBoard.Keyboard = _keyBoard;

            // Marking every touch as handled keeps the EditText from processing taps itself, so
            // text changes arrive only as key events.
            _weightEditText.Touch += (sender, e) => e.Handled = true;
            _customKeyBoard.Key += (sender, e) =>
            {
                // Each non-Enter key becomes a synthetic key-down carrying the key's code,
                // dispatched through the dialog so the focused field receives it; no key-up is
                // sent.
                if (e.PrimaryCode != Keycode.Enter)
                {
                    long eventTime = Java.Lang.JavaSystem.CurrentTimeMillis();
                    var keyEvent = new KeyEvent(eventTime, eventTime, KeyEventActions.Down, e.PrimaryCode, 0, 0, 0, 0, KeyEventFlags.SoftKeyboard | KeyEventFlags.KeepTouchMode);
                    DispatchKeyEvent(keyEvent);
                }
                else if (IsWeightValid)
                {
                    // Enter accepts only a valid weight; with an invalid entry Enter does nothing.
                    AcceptDialog(null, null);
                }
            };
        }

        #region Public Props

        /// <summary>
        /// Parses with the invariant culture after turning commas into dots. Example: "72,5" gives
        /// 72.5f and "1,000" gives 1.0. Text such as "" or "7..2" fails to parse and yields NaN.
        /// </summary>
        public float FloatReading
        {
            get
            {
                var valueToReturn = 0f;
                var isNumber = float.TryParse(_weightEditText.Text.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out valueToReturn);
                if (!isNumber)
                    valueToReturn = float.NaN;
                return valueToReturn;
            }
        }
        /// <summary>
        /// False for NaN; otherwise true only inside the inclusive range. Example: with limits 0
        /// and 200, 200 is valid and 200.1 is not.
        /// </summary>
        public bool IsWeightValid
        {
            get
            {
                var value = FloatReading;
                if (float.IsNaN(value))
                    return false;
                else
                    return value >= _minWeightValue && value <= _maxWeightValue;
            }
        }
        #endregion

        #region Private

        /// <summary>
        /// Dismisses before invoking the callback, so the callback runs while the dialog is
        /// closing; a null callback just closes it.
        /// </summary>
        private void AcceptDialog(object sender, EventArgs e)
        {
            Dismiss();
            if (_yesAction != null)
                _yesAction(_weightEditText.Text);
        }

        /// <summary>
        /// Brings the field background and the OK button in line with the current validity; runs
        /// for the initial value and after each text change.
        /// </summary>
        private void ActivateOkButton()
        {
            _weightValue = FloatReading;

            _weightEditText.SetBackgroundResource(IsWeightValid ? Resource.Drawable.EditText : Resource.Drawable.EditTextWithErrorStyle);

            if (IsWeightValid)
                _okButton.Enabled = true;
            else
                _okButton.Enabled = false;
        }
        #endregion
    }
}
