/*
 * Reminder screen. It subscribes to three interactions: a postpone request opens a list of
 * intervals, a reminder notification refreshes the button state, and a confirm request opens a
 * Yes/No dialog. Focusing the reminder time field scrolls the form header into view after a delay,
 * and losing focus hides the keyboard. Resuming clears that focus and refreshes the button state.
 * Back only cancels, and only when the view model allows it.
 */
namespace ObvaTec.Droid.UI.Main
{
    using System;
    using System.Linq;
    using System.Threading;

    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;
    using Android.Util;
    using Android.Views;
    using Android.Views.InputMethods;
    using Android.Widget;

    using Cirrious.CrossCore;
    using Cirrious.CrossCore.Core;
    using Cirrious.MvvmCross.Droid.Views;
    using Cirrious.MvvmCross.ViewModels;

    using ObvaTec.Common.Interaction;
    using ObvaTec.Common.Interaction.PostponeInterval;

    using ObvaTec.Common.Services;
    using ObvaTec.Common.ViewModels;
    using ObvaTec.Common.Interaction.ReminderNotification;
    using Android.Runtime;
    using ObvaTec.Common.Interaction.Confirm;
    using ObvaTec.Common.Utils;

    [MvxViewFor(typeof(ReminderViewModel))]
    [Activity(Label = "Fensabex Care", Theme = "@android:style/Theme.Black.NoTitleBar", WindowSoftInputMode = SoftInput.AdjustPan, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class ReminderActivity : BaseActivity
    {
        private IDisposable _reminderSubscription = null;
        private IDisposable _reminderNotificationSubscription = null;
        private IDisposable _confirmSubscription                 = null;
        /// <summary>
        /// Created each time the time field gains focus. It is disposed in its own UI callback once
        /// the scroll is done.
        /// </summary>
        private Timer _hackScrollTimer;

        public ReminderViewModel ReminderViewModel
        {
            get
            {
                return this.ViewModel.GetCastViewModelSafely<ReminderViewModel>(typeof(ReminderViewModel));
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.RegisterWithPresenter();

            this.SetContentView(Resource.Layout.reminder_view);

			// The reminder time field, found as a TextView. Its focus changes drive the scroll and
			// keyboard handling below.
			var feedbackView = this.FindViewById<TextView>(Resource.Id.remindertime_edit_text);

            _reminderSubscription = this.ReminderViewModel.PostponeIntervalInteraction.WeakSubscribe(this.OnPostponeIntervalRequested);

            _reminderNotificationSubscription = this.ReminderViewModel.ReminderNotificationInteraction.WeakSubscribe(this.OnReminderNotificationReceived);

            _confirmSubscription = ReminderViewModel.ConfirmInteraction.WeakSubscribe(this.Confirm);

            this.HackForceFeedbackToScrollIntoView(feedbackView);
        }

        private void Confirm(object sender, MvxValueEventArgs<ConfirmMessage> e)
        {
            // The Yes/No dialog uses localized labels and runs the message's OnConfirmAction.
            // Unlike the other interaction handlers here, it is not posted to the UI thread.
            UI.Utils.AlertView.ShowYesNo(e.Value.Title, e.Value.Contents, "Yes".Local(), "No".Local(), e.Value.OnConfirmAction);
        }

        protected override void OnResume()
        {
            base.OnResume();
			// Clearing focus on resume fires the focus-lost branch of the handler, which hides the
			// keyboard.
			var time = this.FindViewById(Resource.Id.remindertime_edit_text);
            if (time != null && time.HasFocus)
                time.ClearFocus();

			this.ReminderViewModel.RefreshButtonStateCommand.Execute();
        }

        private void HackForceFeedbackToScrollIntoView(TextView feedbackView)
		{
			var scroll = this.FindViewById<ScrollView>(Resource.Id.reminder_scroll_container);
			feedbackView.FocusChange += (s, e) => {
				if (e.HasFocus)
				{
					// The due time is 500 ms and the period is 0, so the timer fires once on a
					// pool thread. That is why the scroll is posted to the UI thread.
					this._hackScrollTimer = new Timer(
						ignored =>
						{
							try
							{
								this.RunOnUiThread(
									() =>
									{
										// Any exception is swallowed. If one happens before
										// Dispose, the timer is left in the field, but with period
										// 0 it does not fire again.
										try
										{
											var formHeader = FindViewById<TextView>(Resource.Id.result_type_label);
											// Scrolls only downward. For example, with ScrollY 100
											// and a header Top of 300 it scrolls to 300; with
											// ScrollY 400 it stays where it is.
											if (scroll.ScrollY < formHeader.Top)
												scroll.ScrollTo(0, formHeader.Top);
											this._hackScrollTimer.Dispose();
											this._hackScrollTimer = null;
										}
										catch {}
									});
							}
							catch (Exception)
							{
							}
						},
						null, 500, 0);
				}
				else
				{
					// When the field loses focus, the soft keyboard is hidden using the field's
					// window token.
					var imm = (InputMethodManager)this.GetSystemService(Context.InputMethodService);
					imm.HideSoftInputFromWindow(feedbackView.WindowToken, HideSoftInputFlags.None);
				}
			};
        }

		private void OnPostponeIntervalRequested(object sender, MvxValueEventArgs<IPostponeIntervalResult> e)
		{
			var alert = new AlertDialog.Builder(this);
			alert.SetTitle("Remind Me In...");
			// The option keys are the list labels. The tapped index is mapped back to the same
			// list to get the interval value.
			alert.SetItems(
				ReminderViewModel.PostponeOptions.Select(x => x.Key).ToArray(), 
				(s, args) =>
				{
					var whichSelected = args.Which;
					// An index outside the option list reports a cancel instead of an interval.
					if (whichSelected >= 0 && whichSelected < ReminderViewModel.PostponeOptions.Count)
					{
						var interval = ReminderViewModel.PostponeOptions[whichSelected].Value;
						e.Value.IntervalChosen(interval);
					}
					else
						e.Value.Canceled();
				});
			alert.SetCancelable(true);
			// Closing the dialog with back or an outside tap also reports a cancel, so each
			// request ends with either a chosen interval or a cancel.
			alert.SetOnCancelListener(new DialogCancelTransform(e.Value.Canceled));
			alert.Create().Show();
		}

        /// <summary>
        /// base.OnBackPressed is never called, so back never closes the activity directly. When
        /// AllowBack is false, back does nothing.
        /// </summary>
        public override void OnBackPressed()
        {
            if (this.ReminderViewModel.AllowBack)
                this.ReminderViewModel.CancelCommand.Execute();
        }

        private void OnReminderNotificationReceived(object sender, MvxValueEventArgs<ReminderNotificationMessage> e)
		{
			this.ReminderViewModel.RefreshButtonStateCommand.Execute();
		}
	}
}
