/*
 * Shows the citizen detail screen for EDCitizenDetailViewModel. ThemeHelper chooses the theme
 * before the base activity is created, then the activity registers with the presenter and inflates
 * the EDDetailCitizen layout, with no further logic of its own.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Webkit;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.ViewModels;
using ObvaTec.Droid.Utils;

namespace ObvaTec.Droid.UI.EarlyDetection
{
    [MvxViewFor(typeof(EDCitizenDetailViewModel))]
    [Activity(Label = "Fensabex Care", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, Theme = "@android:style/Theme.Black.NoTitleBar", NoHistory = false)]
	public class EDCitizenDetailView : BaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            ThemeHelper.ChooseTheme(this);
            base.OnCreate (bundle);
            this.RegisterWithPresenter();
            this.SetContentView (Resource.Layout.EDDetailCitizen);
        }
    }
}
