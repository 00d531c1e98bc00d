/*
 * Shows a title over a progress bar, optionally with a cancel button, and keeps the title and bar
 * so ChangeProgress can update both while the dialog is shown.
 */
using System;
using Android.App;
using Android.Content;
using Android.Widget;

namespace ObvaTec.Droid.Controls
{
    /// <summary>
    /// A titled progress bar; the cancel button appears only when there is a cancel action.
    /// </summary>
    public class ApolloProgressDialog : Dialog
    {
        private readonly TextView _title;
        private readonly ProgressBar _progressBar;

        public ApolloProgressDialog(Context context, string title, string cancelText, Action cancelAction, int progress, int maxProgress) : base(context)
        {
            Context.SetTheme(Resource.Style.ApolloDialogTheme);
            SetContentView(Resource.Layout.ApolloProgressDialog);

            _title = FindViewById<TextView>(Resource.Id.title);
            _progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            // A maxProgress of 0 or less switches to an indeterminate bar, whose animation ignores
            // the progress value.
            _progressBar.Indeterminate = maxProgress <= 0;
            _progressBar.Max = maxProgress;
            // The constructor reuses ChangeProgress, so the initial update and later ones set the
            // same views.
            ChangeProgress(title, progress);

            var cancelButton = FindViewById<Button>(Resource.Id.no_button);
            cancelButton.Text = cancelText;
            // Gone rather than Invisible, so a dialog without a cancel action takes no space for
            // the button.
            cancelButton.Visibility = cancelAction != null ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            cancelButton.Click += (s, e) =>
            {
                Dismiss();
                if (cancelAction != null) cancelAction();
            };

            SetCanceledOnTouchOutside(false);
        }

        public void ChangeProgress(string title, int progress)
        {
            _title.Text = title;
            _progressBar.Progress = progress;
        }
    }
}
