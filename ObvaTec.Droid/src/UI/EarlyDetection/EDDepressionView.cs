/*
 * Hosts the depression form screen for EDDepressionViewModel on BaseFormActivity. While resumed it
 * subscribes to six interactions (error, confirm, visibility change, scroll-to, after-submit and
 * before-submit) and routes each to an inherited handler. It disposes all six on pause. Unlike
 * EDChangeSchemaView, it takes no unselect-options subscription and disables no groups.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.ViewModels;
using ObvaTec.Common.Interaction.ChangeVisibility;
using ObvaTec.Common.Interaction.Confirm;
using ObvaTec.Common.Interaction.Error;
using ObvaTec.Common.Interaction.ScrollTo;
using System;
namespace ObvaTec.Droid.UI.EarlyDetection
{
    [MvxViewFor(typeof(EDDepressionViewModel))]
    [Activity(Label = "Fensabex Care", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, Theme = "@android:style/Theme.Black.NoTitleBar", NoHistory = false)]
	public class EDDepressionView : BaseFormActivity
	{
        #region Private Properties
        /// <summary>
        /// Tokens from OnResume, held only so that OnPause can dispose them; each resume replaces
        /// them.
        /// </summary>
        private IDisposable _errorInteractionSubscription;
        private IDisposable _confirmInteractionSubscription;
        private IDisposable _changeVisibilitySubscription;
        private IDisposable _scrollToSubscription;
        private IDisposable _afterSubmitSubscription;
        private IDisposable _beforeSubmitSubscription;
        #endregion

        #region Overrides
        /// <summary>
        /// Adds nothing to base creation. This screen's own behaviour lives in the resume and pause
        /// overrides.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        protected override void OnResume()
        {
            // Subscriptions are made before base.OnResume, and their disposals come before
            // base.OnPause, so the handlers are attached only between those two lifecycle calls.
            _errorInteractionSubscription = BaseFormViewModel.ErrorInteraction.WeakSubscribe<ErrorMessage>(HandleError);
            _confirmInteractionSubscription = BaseFormViewModel.ConfirmInteraction.WeakSubscribe<ConfirmMessage>(HandleMessage);
            _changeVisibilitySubscription = BaseFormViewModel.ChangeVisibilityInteraction.WeakSubscribe<ChangeVisibilityMessage>(HandleChangeVisibility);
            _scrollToSubscription = BaseFormViewModel.ScrollToInteraction.WeakSubscribe<ScrollToMessage>(HandleToScroll);
            _afterSubmitSubscription = BaseFormViewModel.AfterSubmitInteraction.WeakSubscribe(HandleAfterSubmit);
            _beforeSubmitSubscription = BaseFormViewModel.BeforeSubmitInteraction.WeakSubscribe(HandleBeforeSubmit);

            base.OnResume();
        }
        protected override void OnPause()
        {
            // Disposes every token set in OnResume. A new subscription needs a matching line here,
            // or it outlives the pause.
            _errorInteractionSubscription.DisposeIfDisposable();
            _confirmInteractionSubscription.DisposeIfDisposable();
            _changeVisibilitySubscription.DisposeIfDisposable();
            _scrollToSubscription.DisposeIfDisposable();
            _afterSubmitSubscription.DisposeIfDisposable();
            _beforeSubmitSubscription.DisposeIfDisposable();

            base.OnPause();
        }
        #endregion
    }
}
