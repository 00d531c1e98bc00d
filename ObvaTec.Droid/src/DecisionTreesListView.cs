/*
 * Android activity for DecisionTreesListViewModel that shows a pull-to-refresh list and a hidden
 * WebView for error details. OnCreate inflates the layout, hooks the list's Refresh event, finds
 * the WebView and weakly subscribes to the view model's error interaction. Each error shows a
 * localized alert. A JSON parse error also hides the list and renders the error contents as HTML.
 * A pull-to-refresh passes the subfolders of the external-storage decisiontree folder to the view
 * model's delete command.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Interaction.Error;
using ObvaTec.Common.Services;
using ObvaTec.Common.Utils;
using ObvaTec.Common.ViewModels;
using ObvaTec.Droid.UI;
using ObvaTec.Droid.UI.Main;
using ObvaTec.Droid.UI.Utils;
using System;
using System.IO;

namespace ObvaTec.Droid
{
    [MvxViewFor(typeof(DecisionTreesListViewModel))]
    [Activity(Label = "Fensabex Care", NoHistory = false, Theme = "@android:style/Theme.Black.NoTitleBar", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class DecisionTreesListView : BaseActivity
    {
        private IDisposable _errorInteractionSubscription;
        private BindablePullToRefreshListView _pullRefreshListView;
        private WebView _webParseError;

        #region Properties

        public DecisionTreesListViewModel TreesListViewModel
        {
            get
            {
                return ViewModel.GetCastViewModelSafely<DecisionTreesListViewModel>(typeof(DecisionTreesListViewModel));
            }
        }

        #endregion Properties

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            this.RegisterWithPresenter();

            SetContentView(Resource.Layout.DecisionTreeListView);

            // The layout must already be set, or FindViewById returns nothing for these ids.
            _pullRefreshListView = FindViewById<BindablePullToRefreshListView>(Resource.Id.treeList);
            _pullRefreshListView.Refresh += PullRefreshListView_Refresh;

            _webParseError = FindViewById<WebView>(Resource.Id.WebParseError);

            _errorInteractionSubscription =
                TreesListViewModel.ErrorInteraction.WeakSubscribe(ParseDecisionTreeError);
        }

        protected override void OnResume()
        {
            TreesListViewModel.CommandOnResume.Execute(null);
            base.OnResume();
        }

        private void ParseDecisionTreeError(object sender, Cirrious.CrossCore.Core.MvxValueEventArgs<ErrorMessage> e)
        {
            AlertView.ShowConfirm("Error".Local(), e.Value.Title, "Ok".Local());

            // Substring match on localized text. Any title whose localized form contains the
            // localized parse-error title counts as a JSON parse error.
            if (e.Value.Title.Local().Contains("parsing_error_json_title".Local()))
            {
                _pullRefreshListView.Visibility = ViewStates.Gone;
                _webParseError.Visibility = ViewStates.Visible;
                // The contents are loaded as UTF-8 HTML with no base URL or history URL, so the
                // page can't resolve relative links.
                _webParseError.LoadDataWithBaseURL(null, e.Value.Contents, "text/html", "utf-8", null);
            }
        }

        private void PullRefreshListView_Refresh(object sender, EventArgs e)
        {
            // The path always ends with a slash, for example "<external root>/decisiontree/".
            var path = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + "/decisiontree/";

            // If the folder is missing, a refresh does nothing. GetDirectories lists only the
            // direct subfolders, as full paths.
            if (Directory.Exists(path))
            {
                TreesListViewModel.CommandDeleteOldTemp.Execute(Directory.GetDirectories(path));
            }
        }
    }
}
