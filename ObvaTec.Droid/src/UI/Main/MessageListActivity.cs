/*
 * Message inbox. OnCreate picks a phone or tablet layout and subscribes to four view model
 * interactions. Error messages pass through a filter before the shared error handling. The
 * manual-input interaction opens a dialog for the current message. Progress and confirm messages
 * are shown on the UI thread. OnResume runs the view model's resume command before the base
 * resume.
 */
namespace ObvaTec.Droid.UI.Main
{
    using System;

    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using Android.Provider;
    using Android.Support.V4.App;
    using Android.Views;
    using Android.Widget;

    using Cirrious.CrossCore;
    using Cirrious.CrossCore.Core;
    using Cirrious.MvvmCross.Binding.BindingContext;
    using Cirrious.MvvmCross.Droid.Views;
    using Cirrious.MvvmCross.ViewModels;

    using ObvaTec.Common.Interaction;
    using ObvaTec.Common.Services;
    using ObvaTec.Common.ViewModels;
    using ObvaTec.Common.Interaction.Error;
    using ObvaTec.Common.Interaction.Progress;
    using ObvaTec.Common.Interaction.Confirm;
    using ObvaTec.Common.Utils;
    using ObvaTec.Droid.UI.Measure;

	/// <summary>
    /// The message list activity.
    /// </summary>
    [MvxViewFor(typeof(MessageListViewModel))]
    [Activity(Label = "Fensabex Care", Theme = "@android:style/Theme.Black.NoTitleBar", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MessageListActivity : BaseActivity
    {
        /// <summary>
        /// These fields hold the WeakSubscribe tokens so the subscriptions last as long as the
        /// activity.
        /// </summary>
        private IDisposable _errorInteractionSubscription = null;
        private IDisposable _showMessageInteractionSubscription = null;
        private IDisposable _progressInteractionSubscription      = null;
        private IDisposable _confirmInteractionSubscription       = null;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.RegisterWithPresenter();
            bool isPhone = this.IsPhone();
            // The result of IsPhone alone decides which of the two list layouts is used.
            if (isPhone)
            {
                SetContentView(Resource.Layout.message_list_view_phone);
            }
            else
            {
                SetContentView(Resource.Layout.message_list_view_tablet);
            }

            _errorInteractionSubscription = MessageListViewModel.ErrorInteraction.WeakSubscribe(this.HandleResponse);
                        
            _showMessageInteractionSubscription = this.MessageListViewModel.ManualInputInteraction.WeakSubscribe(this.ShowMessageDialog);

            _progressInteractionSubscription = this.MessageListViewModel.ProgressInteraction.WeakSubscribe(this.ProgressAction);

            _confirmInteractionSubscription = MessageListViewModel.ConfirmInteraction.WeakSubscribe(this.ConfirmAction);
        }

        private void HandleResponse(object sender, MvxValueEventArgs<ErrorMessage> e)
        {
            // An error whose Contents exactly equals the localized "NotHaveAccessToCalendar" text
            // is dropped without a dialog. Every other error goes on to HandleError.
            if (!e.Value.Contents.Equals("NotHaveAccessToCalendar".Local()))
                this.HandleError(sender, e);
        }

        public void ProgressAction(object sender, MvxValueEventArgs<ProgressMessage> e)
        {
            this.RunOnUiThread(
                () =>
                {
                    // The title is always the localized "Please_wait_data" text, not the message's
                    // title. Progress is shown against a maximum of 100.
                    UI.Utils.AlertView.ShowProgress("Please_wait_data".Local(), e.Value.Progress, 100, e.Value.CancelAction);
                });
        }

        private void ConfirmAction(object sender, MvxValueEventArgs<ConfirmMessage> e)
        {
            this.RunOnUiThread(
                () =>
                {
                    UI.Utils.AlertView.ShowConfirm(e.Value.Title, e.Value.Contents, null, e.Value.OnConfirmAction);
                });
        }

        /// <summary>
        /// Reads CurMessage when the interaction fires. Its sender becomes the dialog title and its
        /// text the body.
        /// </summary>
        private void ShowMessageDialog(object sender, EventArgs eventArgs)
        {
            System.Console.WriteLine("Hello");
            var builder = new AlertDialog.Builder(this);
            builder.SetTitle(this.MessageListViewModel.CurMessage.Sender);
            builder.SetMessage(this.MessageListViewModel.CurMessage.MessageText);
            // "Read" asks the view model to show the current message. "Cancel" only closes the
            // dialog.
            builder.SetPositiveButton("Read", (s, e) => this.MessageListViewModel.ShowCurrentMessage());
            builder.SetNegativeButton("Cancel", (s, e) => { });
            builder.Create().Show();
        }

        public MessageListViewModel MessageListViewModel
        {
            get
            {
                // A direct cast: a view model of another type throws InvalidCastException, and
                // null passes through as null.
                return (MessageListViewModel)this.ViewModel;
            }
        }

        protected override void OnResume()
        {
            MessageListViewModel.CommandOnResume.Execute();

            base.OnResume();
        }
    }
}
