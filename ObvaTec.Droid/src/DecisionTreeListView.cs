/*
 * Activity shown for DecisionTreeListViewModel; it only registers with the shared presenter and
 * inflates its layout, so list content and behaviour come from the layout's bindings and the view
 * model.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Model;
using ObvaTec.Common.ViewModels;
using ObvaTec.Droid.UI;
using Cirrious.MvvmCross.Binding.BindingContext;
using ObvaTec.Common.Services;

namespace ObvaTec.Droid
{
	[MvxViewFor(typeof(DecisionTreeListViewModel))]
	[Activity(Label = "Fensabex Care",
						Theme = "@android:style/Theme.Black.NoTitleBar",
						ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
						NoHistory = false)]
	public class DecisionTreeListView : BaseActivity
	{
		/// <summary>
		/// The presenter registration must follow base.OnCreate, the same order the other
		/// activities use.
		/// </summary>
		protected override void OnCreate(global::Android.OS.Bundle bundle)
		{
			base.OnCreate(bundle);
			this.RegisterWithPresenter();
			SetContentView(Resource.Layout.DecisionTreeListLayout);
		}
	}
}
