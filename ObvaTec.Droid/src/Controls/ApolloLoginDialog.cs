/*
 * Asks for a user name and password and passes them to the yes action, whose result decides
 * whether the dialog closes; the no button closes it and then runs its action.
 */
using System;
using Android.App;
using Android.Content;
using Android.Widget;

namespace ObvaTec.Droid.Controls
{
    /// <summary>
    /// User name and password; the dialog stays open while the yes action turns them down.
    /// </summary>
    public class ApolloLoginDialog : Dialog
    {
        public ApolloLoginDialog(Context context, string title, string message, string usernameHint, string passwordHint,
            string yesButtonText, string noButtonText, Func<string, string, bool> yesAction, Action noAction) : base(context)
        {
            Context.SetTheme(Resource.Style.ApolloDialogTheme);
            SetContentView(Resource.Layout.ApolloLoginDialog);

            FindViewById<TextView>(Resource.Id.title).Text = title;
            FindViewById<TextView>(Resource.Id.dialogMessage).Text = message;
            var username = FindViewById<EditText>(Resource.Id.usernameEditText);
            var password = FindViewById<EditText>(Resource.Id.passwordEditText);
            username.Hint = usernameHint;
            password.Hint = passwordHint;

            var yesButton = FindViewById<Button>(Resource.Id.yes_button);
            var noButton = FindViewById<Button>(Resource.Id.no_button);
            yesButton.Text = yesButtonText;
            noButton.Text = noButtonText;
            yesButton.Click += (s, e) =>
            {
                // Both texts are read at click time. A false result keeps the dialog open with the
                // typed text so the user can retry, and a null action closes it at once.
                if (yesAction == null || yesAction(username.Text, password.Text))
                    Dismiss();
            };
            noButton.Click += (s, e) =>
            {
                // The no button dismisses before running its action, unlike yes, which runs its
                // action first.
                Dismiss();
                if (noAction != null) noAction();
            };

            // Touches outside do not close it.
            SetCanceledOnTouchOutside(false);
        }
    }
}
