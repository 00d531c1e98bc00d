/*
 * Shows a help document as HTML in a WebView. OnCreate sets the layout, registers with the
 * presenter and finds the WebView. OnResume loads the view model's DocumentText every time the
 * screen comes back, so the page shows the current text.
 */
namespace ObvaTec.Droid.UI.Main
{
	using Android.App;
	using Android.Content.PM;
	using Android.OS;
	using Android.Webkit;

	using Cirrious.MvvmCross.ViewModels;

	using ObvaTec.Common.ViewModels;
	using ObvaTec.Common.Utils;

	/// <summary>
	/// The Help detail view.
	/// </summary>
	[MvxViewFor(typeof(HelpDetailViewModel))]
	[Activity(Label = "Fensabex Care", Theme = "@android:style/Theme.Black.NoTitleBar", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
	public class HelpDetailView : BaseActivity
	{
		/// <summary>
		/// Assigned in OnCreate and read in OnResume, which Android always calls later.
		/// </summary>
		private WebView _webView;

		/// <summary>
		/// Gets the help detail view model.
		/// </summary>
        public HelpDetailViewModel HelpDetailViewModel
		{
			get
			{
                return ViewModel.GetCastViewModelSafely<HelpDetailViewModel>(typeof(HelpDetailViewModel));
			}
		}

		/// <summary>
		/// Called when [create].
		/// </summary>
		/// <param name="bundle">The bundle.</param>
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

            SetContentView(Resource.Layout.help_detail_view);
            
            this.RegisterWithPresenter();
            
            _webView = FindViewById<WebView>(Resource.Id.help_document_text);
		}

		/// <summary>
		/// Called when [resume].
		/// </summary>
		protected override void OnResume()
		{
			// The text is loaded as UTF-8 HTML with no base URL and no history URL.
			_webView.LoadDataWithBaseURL(null, this.HelpDetailViewModel.DocumentText, "text/html", "utf-8", null);
			base.OnResume();
		}
	}
}
