/*
 * Shows a single-choice list with the given position pre-checked; after closing, it hands the
 * checked position to the yes action or runs the no action.
 */
using System;
using Android.App;
using Android.Content;
using Android.Widget;

namespace ObvaTec.Droid.Controls
{
    /// <summary>
    /// A single choice from a list; yes reports the checked position.
    /// </summary>
    public class ApolloListDialog : Dialog
    {
        public ApolloListDialog(Context context, string[] items, int checkedItem, string title, string message,
            string yesButtonText, string noButtonText, Action<int> yesAction, Action noAction) : base(context)
        {
            Context.SetTheme(Resource.Style.ApolloDialogTheme);
            SetContentView(Resource.Layout.ApolloListDialog);

            FindViewById<TextView>(Resource.Id.title).Text = title;
            FindViewById<TextView>(Resource.Id.dialogMessage).Text = message;
            var list = FindViewById<ListView>(Resource.Id.dialogListView);
            list.Adapter = new ArrayAdapter<string>(context, Android.Resource.Layout.SimpleListItemSingleChoice, items);
            // Single choice mode must be set before SetItemChecked, which has no effect in the
            // default mode; this mode is also what makes CheckedItemPosition report a position.
            list.ChoiceMode = ChoiceMode.Single;
            list.SetItemChecked(checkedItem, true);

            var yesButton = FindViewById<Button>(Resource.Id.yes_button);
            var noButton = FindViewById<Button>(Resource.Id.no_button);
            yesButton.Text = yesButtonText;
            noButton.Text = noButtonText;
            yesButton.Click += (s, e) =>
            {
                Dismiss();
                // The position is read at click time, so it reflects the user's last choice; with
                // nothing checked it is -1.
                if (yesAction != null) yesAction(list.CheckedItemPosition);
            };
            noButton.Click += (s, e) =>
            {
                Dismiss();
                if (noAction != null) noAction();
            };

            // Touches outside do not close the dialog.
            SetCanceledOnTouchOutside(false);
        }
    }
}
