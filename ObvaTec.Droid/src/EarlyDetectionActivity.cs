/*
 * Hosts EarlyDetectionViewModel. It refreshes the citizen list on every resume and runs the save
 * command each time the screen stops being visible.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Interaction.Error;
using ObvaTec.Common.Utils;
using ObvaTec.Common.ViewModels;
using Android.Views;
using ObvaTec.Droid.Utils;
using Android.Widget;
using Java.Text;
using ObvaTec.Droid.Controls;

namespace ObvaTec.Droid
{
    [MvxViewFor(typeof(EarlyDetectionViewModel))]
    [Activity(Label = "Fensabex Care", NoHistory = false, Theme = "@android:style/Theme.Black.NoTitleBar", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class EarlyDetectionActivity : ObvaTec.Droid.UI.BaseActivity
    {
        private IDisposable _errorInteraction;

        #region Properties

        protected EarlyDetectionViewModel EarlyDetectionViewModel
        {
            get
            {
                return ViewModel.GetCastViewModelSafely<EarlyDetectionViewModel>(typeof(EarlyDetectionViewModel));
            }
        }

        #endregion Properties

        protected override void OnCreate(Bundle bundle)
        {
            // The theme is picked before base.OnCreate and before the layout is set.
            ThemeHelper.ChooseTheme(this);

            base.OnCreate(bundle);

            this.RegisterWithPresenter();

            SetContentView(Resource.Layout.TypueWhActivity);

            // Keeps the soft keyboard hidden when the screen opens.
            Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);

            // The error subscription is made once here and held for the activity's life; it is not
            // renewed on resume.
            this._errorInteraction =
                EarlyDetectionViewModel.ErrorInteraction.WeakSubscribe(HandleError);

        }

        protected override void OnResume()
        {
            // The citizen fetch runs before base.OnResume, both on first show and on each return
            // to the screen.
            EarlyDetectionViewModel.CommandGetCitizens.Execute();
            base.OnResume();
        }

        protected override void OnStop()
        {
            EarlyDetectionViewModel.CommandSaveData.Execute();
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
