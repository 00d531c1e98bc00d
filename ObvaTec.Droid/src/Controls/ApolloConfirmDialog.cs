/*
 * Shows a titled message with a single button that closes the dialog and then runs an optional
 * action.
 */
using System;
using Android.App;
using Android.Content;
using Android.Widget;
using Cirrious.CrossCore.UI;
using ObvaTec.Common.Services;
using ObvaTec.Droid.Utils;

namespace ObvaTec.Droid.Controls
{
    /// <summary>
    /// A message with one button; an optional colour marks the message.
    /// </summary>
    public class ApolloConfirmDialog : Dialog
    {
        public ApolloConfirmDialog(Context context, string title, string message, string buttonText, Action confirmAction)
            : this(context, title, message, null, buttonText, confirmAction)
        {
        }

        public ApolloConfirmDialog(Context context, string title, string message, MvxColor color, string buttonText, Action confirmAction) : base(context)
        {
            // The theme is set before SetContentView so the layout inflated next uses it.
            Context.SetTheme(Resource.Style.ApolloDialogTheme);
            SetContentView(Resource.Layout.ApolloConfirmDialog);

            FindViewById<TextView>(Resource.Id.title).Text = title;
            var messageView = FindViewById<TextView>(Resource.Id.dialogMessage);
            messageView.Text = message;
            // Without a colour the message keeps the layout's background.
            if (color != null)
                messageView.SetBackgroundColor(color.ToAndroidColor());

            var confirmButton = FindViewById<Button>(Resource.Id.yes_button);
            // A null button text falls back to a localised "Close".
            confirmButton.Text = buttonText ?? "Close".Local();
            confirmButton.Click += (s, e) =>
            {
                // Dismissing first means the action runs with the dialog already closed.
                Dismiss();
                if (confirmAction != null) confirmAction();
            };

            // Touches outside do not close it; the back key can still cancel it, which skips
            // confirmAction.
            SetCanceledOnTouchOutside(false);
        }
    }
}
