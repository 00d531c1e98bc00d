/*
 * Shows the help_view layout for HelpViewModel and registers with the presenter. The class keeps
 * no state and reads nothing from the view model itself.
 */
namespace ObvaTec.Droid.UI.Main
{
	using System.Diagnostics;

	using Android.App;
	using Android.Content.PM;
	using Android.OS;

	using Cirrious.CrossCore;
	using Cirrious.MvvmCross.ViewModels;
	using Cirrious.MvvmCross.Binding.Droid.BindingContext;
	using Cirrious.MvvmCross.Droid.Views;

	using ObvaTec.Common.Services;
	using ObvaTec.Common.ViewModels;
	using ObvaTec.Common.Utils;

	/// <summary>
	/// The Help main view.
	/// </summary>
	[MvxViewFor(typeof(HelpViewModel))]
	[Activity(Label = "Fensabex Care", Theme = "@android:style/Theme.Black.NoTitleBar", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
	public class HelpView : BaseActivity
	{
		public HelpViewModel HelpViewModel
		{
			get
			{
                // Typed access to the bound view model; nothing in this class reads it.
                return ViewModel.GetCastViewModelSafely<HelpViewModel>(typeof(HelpViewModel));
			}
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

            SetContentView(Resource.Layout.help_view);
            
            this.RegisterWithPresenter();
		}
	}
}
