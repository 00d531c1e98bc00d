/*
 * Shows a modal dialog with a title, a text field and two buttons, and passes the typed text to a
 * caller-supplied callback when the confirm button is pressed. The constructor stores the texts
 * and callbacks, then Configure inflates the layout, finds the views, fills in their text and
 * wires the click handlers. Either button closes the dialog before its callback runs, and a null
 * callback is skipped.
 */
using System;
using Android.App;
using Android.Content;
using Android.Widget;

namespace ObvaTec.Droid.Controls
{
    public class ApolloTextDialog : Dialog
    {
        private readonly string _title;
        private readonly string _yesButtonText;
        private readonly string _noButtonText;
        private readonly Action<string> _yesAction;
        private readonly Action _noAction;
        private EditText _detailEditText;
        private TextView _textViewTitle;
        private Button _yesButton;
        private Button _noButton;

        public ApolloTextDialog(Context context, string title, string yesButtonText, string noButtonText, Action<string> yesAction, Action noAction) : base(context)
        {
            _title = title;
            _yesButtonText = yesButtonText;
            _noButtonText = noButtonText;
            _yesAction = yesAction;
            _noAction = noAction;

            Configure();
        }

        private void Configure()
        {
            // The theme is set before the layout is inflated so the inflated views use it.
            Context.SetTheme(Resource.Style.ApolloDialogTheme);
            SetContentView(Resource.Layout.user_material_join_password);

            _detailEditText = FindViewById<EditText>(Resource.Id.detail);
            _textViewTitle = FindViewById<TextView>(Resource.Id.title);
            _yesButton = FindViewById<Button>(Resource.Id.yes_button);
            _noButton = FindViewById<Button>(Resource.Id.no_button);

            _yesButton.Text = _yesButtonText;
            _noButton.Text = _noButtonText;
            _textViewTitle.Text = _title;

            SetEvents();

            // Only outside touches are blocked; cancelling with the back button closes the dialog
            // without running either callback.
            SetCanceledOnTouchOutside(false);
        }

        private void SetEvents()
        {
            _yesButton.Click += (s, e) =>
            {
                Dismiss();
                // The text is read after Dismiss; the EditText still holds the typed value.
                if (_yesAction != null) _yesAction(_detailEditText.Text);
            };

            _noButton.Click += (s, e) =>
            {
                Dismiss();
                if (_noAction != null) _noAction();
            };
        }
    }
}
