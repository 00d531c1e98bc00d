/*
 * Activity for the early signs form, built on BaseFormActivity. The form's view model reaches this
 * screen only while the activity is resumed. OnResume subscribes the base class's handlers to six
 * interactions: error, confirm, visibility change, scroll, before submit and after submit. OnPause
 * disposes every one of those subscriptions. The attribute makes the activity handle orientation
 * and screen-size changes itself instead of being recreated, and keeps the soft keyboard hidden.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Droid.Views;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Interaction.ChangeVisibility;
using ObvaTec.Common.Interaction.Confirm;

namespace ObvaTec.Droid.UI.EarlyDetection
{
    [Activity(Label = "Fensabex Care", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, NoHistory = false, Theme = "@android:style/Theme.Black.NoTitleBar", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    public class EDEarlySignsView : BaseFormActivity
    {
        /// <summary>
        /// These hold the tokens returned by WeakSubscribe so that OnPause can end each
        /// subscription.
        /// </summary>
        private IDisposable _errorInteractionSubscription;
        private IDisposable _confirmInteractionSubscription;
        private IDisposable _changeVisibilitySubscription;
        private IDisposable _scrollToSubscription;
        private IDisposable _afterSubmitSubscription;
        private IDisposable _beforeSubmitSubscription;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected override void OnResume()
        {
            // The handlers are attached before base.OnResume and detached before base.OnPause, so
            // they cover the whole resumed period.
            _errorInteractionSubscription = BaseFormViewModel.ErrorInteraction.WeakSubscribe(HandleError);
            _confirmInteractionSubscription = BaseFormViewModel.ConfirmInteraction.WeakSubscribe(HandleMessage);
            _changeVisibilitySubscription = BaseFormViewModel.ChangeVisibilityInteraction.WeakSubscribe(HandleChangeVisibility);
            _scrollToSubscription = BaseFormViewModel.ScrollToInteraction.WeakSubscribe(HandleToScroll);
            _afterSubmitSubscription = BaseFormViewModel.AfterSubmitInteraction.WeakSubscribe(HandleAfterSubmit);
            _beforeSubmitSubscription = BaseFormViewModel.BeforeSubmitInteraction.WeakSubscribe(HandleBeforeSubmit);
            base.OnResume();
        }

        protected override void OnPause()
        {
            // Each resume creates new tokens, so disposing them here stops handlers from piling up
            // over repeated pause and resume cycles.
            _errorInteractionSubscription.DisposeIfDisposable();
            _confirmInteractionSubscription.DisposeIfDisposable();
            _changeVisibilitySubscription.DisposeIfDisposable();
            _scrollToSubscription.DisposeIfDisposable();
            _afterSubmitSubscription.DisposeIfDisposable();
            _beforeSubmitSubscription.DisposeIfDisposable();
            base.OnPause();
        }
    }
}
