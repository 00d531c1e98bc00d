/*
 * Activity for the decision-tree list view model that registers with the presenter and shows its
 * layout on create. Orientation and screen-size changes are declared handled, so rotation does not
 * recreate it.
 */
using Android.App;
using ObvaTec.Droid;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.ViewModels;

namespace Diabetes.Droid
{
	[Activity (Label = "Fensabex Care", Theme = "@android:style/Theme.Black.NoTitleBar", NoHistory = false, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]		
	[MvxViewFor (typeof (DecisionTreeListDetailViewModel))]
	public class DecisionTreeListDetailView : ObvaTec.Droid.UI.BaseActivity
	{
		protected override void OnCreate (Android.OS.Bundle bundle)
		{
			base.OnCreate (bundle);

			this.RegisterWithPresenter ();

			SetContentView (Resource.Layout.DecisionTreeListDetailLayout);
		}
	}
}
