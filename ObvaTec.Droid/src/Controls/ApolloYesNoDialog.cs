/*
 * Shows a yes/no prompt with caller-supplied title, message and button labels, and runs the
 * matching callback once the dialog closes. Touching outside the dialog does not cancel it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Widget;

namespace ObvaTec.Droid.Controls
{
    public class ApolloYesNoDialog : Dialog
    {
        public ApolloYesNoDialog(Context context, string title, string message, string yesButtonText, string noButtonText, Action yesAction, Action noAction) : base(context)
        {
            Context.SetTheme(Resource.Style.ApolloDialogTheme);
            SetContentView(Resource.Layout.ApolloYesNoDialog);

            FindViewById<TextView>(Resource.Id.title).Text = title;
            FindViewById<TextView>(Resource.Id.dialogMessage).Text = message;

            var yesButton = FindViewById<Button>(Resource.Id.yes_button);
            var noButton = FindViewById<Button>(Resource.Id.no_button);
            yesButton.Text = yesButtonText;
            noButton.Text = noButtonText;
            yesButton.Click += (s, e) =>
            {
                // Dismisses first, then runs the callback; a null action only closes the dialog.
                Dismiss();
                if (yesAction != null) yesAction();
            };
            noButton.Click += (s, e) =>
            {
                Dismiss();
                if (noAction != null) noAction();
            };

            SetCanceledOnTouchOutside(false);
        }
    }
}
