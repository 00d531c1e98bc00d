/*
 * Reply screen. AdjustResize makes the window shrink when the keyboard opens. OnCreate sets the
 * layout after registering with the presenter. Each OnResume subscribes the view model's confirm
 * interaction to HandleMessage.
 */
namespace ObvaTec.Droid.UI.Main
{
    using System;

    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using Android.Views;

    using Cirrious.MvvmCross.ViewModels;

    using ObvaTec.Common.Interaction;
    using ObvaTec.Common.ViewModels;
    using ObvaTec.Common.Interaction.Confirm;
    using ObvaTec.Common.Utils;

    [MvxViewFor(typeof(MessageResponseViewModel))]
    [Activity(Label = "Fensabex Care", Theme = "@android:style/Theme.Black.NoTitleBar", WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MessageResponseActivity : BaseActivity
    {
        private IDisposable _confirmInteractinSubscription;
        public MessageResponseViewModel MessageResponseViewModel
        {
            get
            {
                return this.ViewModel.GetCastViewModelSafely<MessageResponseViewModel>(typeof(MessageResponseViewModel));
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.RegisterWithPresenter();

            this.SetContentView(Resource.Layout.message_response_view);

        }

        protected override void OnResume()
        {
            // Runs on every resume; the token from the previous resume is disposed first.
            if (_confirmInteractinSubscription != null)
            {
                _confirmInteractinSubscription.Dispose();
            }
            _confirmInteractinSubscription  = this.MessageResponseViewModel.ConfirmInteraction.WeakSubscribe(this.HandleMessage);
      
            base.OnResume();
        }
    }
}
