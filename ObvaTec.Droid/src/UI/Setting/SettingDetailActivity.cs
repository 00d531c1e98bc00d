/*
 * Hosts the detailed settings screen. It shows the view_setting_detail layout and routes the view
 * model's error and confirm interactions to AlertView dialogs, and Dispose unsubscribes them. It
 * runs no view-model command on creation or resume, and it is not declared NoHistory, so it stays
 * in the back stack.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Interaction.Confirm;
using ObvaTec.Common.Interaction.Error;
using ObvaTec.Common.ViewModels;
using ObvaTec.Common.Utils;
using ObvaTec.Droid.UI.Utils;
using Android.Widget.Wheel.Adapters;
using System.Timers;
using ObvaTec.Common.Services;
using Android.Text.Method;



namespace ObvaTec.Droid.UI.Setting
{
    [MvxViewFor(typeof(SettingsDetailViewModel))]
    [Activity(Label = "Fensabex Care", Theme = "@android:style/Theme.Black.NoTitleBar", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class SettingDetailActivity : BaseActivity
    {
        #region Properties
        //presenter
        protected SettingsDetailViewModel SettingsDetailViewModel
        {
            get { return ViewModel.GetCastViewModelSafely<SettingsDetailViewModel>(typeof(SettingsDetailViewModel)); }
        }
        #endregion Properties

        #region Variables

        IDisposable _errorSubscription;
        IDisposable _confirmSubscription;

        #endregion Variables

        #region Override Methods
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.RegisterWithPresenter();

            Title = "Settings".Local();


            SetContentView(Resource.Layout.view_setting_detail);

            SetExpandables();

         
            // Tokens are kept so Dispose can end both subscriptions.
            _errorSubscription = SettingsDetailViewModel.ErrorInteraction.WeakSubscribe(ErrorToShow); 
            _confirmSubscription = SettingsDetailViewModel.Confirm.WeakSubscribe(Confirm);

        }

        private void SetExpandables()
        {
        }

        private void CollapseClick(object sender, EventArgs e)
        {
            var imageView = (ImageView)sender;

            // Same arrow toggle as the main settings screen: a null or "Open" tag shows the up
            // arrow and stores "Close", and any other tag shows the down arrow and stores "Open".
            if (imageView.Tag == null)
            {
                imageView.Background = Resources.GetDrawable(Resource.Drawable.Arrow_up);
                imageView.Tag = "Close";
            }
            else if (imageView.Tag.ToString() == "Open")
            {
                imageView.Background = Resources.GetDrawable(Resource.Drawable.Arrow_up);
                imageView.Tag = "Close";
            }
            else
            {
                imageView.Background = Resources.GetDrawable(Resource.Drawable.Arrow_down);
                imageView.Tag = "Open";
            }

        }

        private void Confirm(object sender, MvxValueEventArgs<ConfirmMessage> e)
        {

            // Only the confirm callback is passed on, so any cancel callback in the message does
            // not reach the dialog.
            AlertView.ShowYesNo(e.Value.Title, e.Value.Contents, "Yes".Local(), "No".Local(), e.Value.OnConfirmAction);

        }
        private void ErrorToShow(object sender, MvxValueEventArgs<ErrorMessage> e)
        {
            // The contents are shown as given, without the upper-casing applied on the domain
            // screen.
            AlertView.Show(e.Value.Title, e.Value.Contents, "Close".Local(), e.Value.OnFinishAction);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A field that OnCreate never assigned is still null, so each one is checked.
                if (_errorSubscription != null)
                    _errorSubscription.Dispose();
                if (_confirmSubscription != null)
                    _confirmSubscription.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion Override Methods
    }
}
