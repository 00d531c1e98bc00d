/*
 * Hosts a WebView whose address is bound from WebViewModel.Url through the activity's Url setter.
 * Pull-to-refresh reloads the page. Downloads go to the system DownloadManager and are saved in
 * the public Downloads folder. File uploads start the WebView's chooser intent through the static
 * Instance, and the result returns via StartActivity and OnActivityResult. Permission requests are
 * granted only when the page origin's host matches the configured domain.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction.Confirm;
using ObvaTec.Common.Services;
using ObvaTec.Common.Utils;
using ObvaTec.Common.ViewModels;
using Java.IO;
using Java.Lang;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Android.Runtime;

namespace ObvaTec.Droid.UI.Web
{
    [MvxViewFor(typeof (WebViewModel))]
    [Activity(Label = "Fensabex Care",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
        Theme = "@android:style/Theme.Black.NoTitleBar")]
    public class WebViewActivity : BaseActivity, IDownloadListener
    {
        private WebView _webView;
        /// <summary>
        /// Set in OnCreate to the latest created activity; the nested chrome client uses it to
        /// start activities and to reach the UI thread.
        /// </summary>
        private static WebViewActivity Instance;
        private Android.Support.V4.Widget.SwipeRefreshLayout mySwipeRefreshLayout;

        protected WebViewModel WebViewModel
        {
            get { return ViewModel.GetCastViewModelSafely<WebViewModel>(typeof (WebViewModel)); }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Instance = this;
            this.RegisterWithPresenter();

            SetContentView(Resource.Layout.Web);

            _webView = FindViewById<WebView>(Resource.Id.browser);
            mySwipeRefreshLayout = FindViewById<Android.Support.V4.Widget.SwipeRefreshLayout>(Resource.Id.RefreshLayout);
            mySwipeRefreshLayout.Refresh += RefreshBrowser;

            SetupWebView();
            // Pushes WebViewModel.Url into the Url setter below, which loads the page.
            var set = this.CreateBindingSet<WebViewActivity, WebViewModel>();
            set.Bind().For(v => v.Url).To(vm => vm.Url);
            set.Apply();
        }
        private void RefreshBrowser(object sender, EventArgs e)
        {
            // Clears the refresh spinner at once and then reloads, so the spinner does not follow
            // page loading.
            mySwipeRefreshLayout.Refreshing = false;
            _webView.Reload();
        }

        /// <summary>
        /// Turns on JavaScript and DOM storage and blocks cross-access from file URLs. A plain
        /// WebViewClient keeps link navigation inside this WebView, while the custom chrome client
        /// handles file choosers and permissions.
        /// </summary>
        private void SetupWebView()
        {
            var FilkeChooser = new FileChooserWebChromeClient();
            _webView.Settings.JavaScriptEnabled = true;
            _webView.Settings.JavaScriptCanOpenWindowsAutomatically = true;
            _webView.Settings.AllowFileAccess = true; 
            _webView.Settings.AllowUniversalAccessFromFileURLs = false;
            _webView.Settings.AllowFileAccessFromFileURLs = false;
            _webView.Settings.AllowContentAccess = true;
            _webView.Settings.DomStorageEnabled = true;//local db
            _webView.Settings.LoadsImagesAutomatically = true;//images
            _webView.SetWebViewClient(new WebViewClient());
            _webView.SetWebChromeClient(FilkeChooser);
            _webView.SetDownloadListener(this);
        }

        /// <summary>
        /// The file name is taken from after the last slash, so ".../docs/report.pdf" becomes
        /// "report.pdf"; a URL ending in a slash gives an empty name.
        /// </summary>
        public void OnDownloadStart(string url, string userAgent, string contentDisposition, string mimetype, long contentLength)
        {
            string filename = url.Substring(url.LastIndexOf("/") + 1);
            DownloadManager.Request request = new DownloadManager.Request(Android.Net.Uri.Parse(url));
            request.SetDescription("Are you going to download this file?");
            request.SetTitle("Downloading");
            // SDK 11 and later also get media scanning and a notification that stays visible after
            // completion.
            if ((int)Build.VERSION.SdkInt >= 11)
            {
                request.AllowScanningByMediaScanner();
                request.SetNotificationVisibility(DownloadVisibility.VisibilityVisibleNotifyCompleted);
            }
            request.SetDestinationInExternalPublicDir(Android.OS.Environment.DirectoryDownloads, filename);

            // The download id returned by Enqueue is not kept; the system service carries out the
            // transfer.
            DownloadManager dlManager = (DownloadManager)GetSystemService(DownloadService);
            dlManager.Enqueue(request);

        }
    
        class FileChooserWebChromeClient : WebChromeClient
        {
            /// <summary>
            /// The request code this client passes to StartActivity; OnActivityResult compares the
            /// returned code with it.
            /// </summary>
            private static int FILECHOOSER_RESULTCODE = 1;
            private IValueCallback mUploadMessage;

            [Register("onShowFileChooser", "(Landroid/webkit/WebView;Landroid/webkit/ValueCallback;Landroid/webkit/WebChromeClient$FileChooserParams;)Z", "GetOnShowFileChooser_Landroid_webkit_WebView_Landroid_webkit_ValueCallback_Landroid_webkit_WebChromeClient_FileChooserParams_Handler")]
            public override bool OnShowFileChooser(Android.Webkit.WebView webView, Android.Webkit.IValueCallback filePathCallback, Android.Webkit.WebChromeClient.FileChooserParams fileChooserParams)
            {
                // The callback is stored until a result arrives. Returning true tells the WebView
                // that this client will answer the callback.
                mUploadMessage = filePathCallback;
                var intent = fileChooserParams.CreateIntent();
                WebViewActivity.Instance.StartActivity(intent, FILECHOOSER_RESULTCODE, OnActivityResult);
                return true;
            }

            private void OnActivityResult(int requestCode, Result resultCode, Intent data)
            {
                // A cancelled or empty result still answers with null, so the WebView releases the
                // pending chooser.
                if (null == data)
                {
                    if (null != mUploadMessage) mUploadMessage.OnReceiveValue(null);
                    mUploadMessage = null;
                    return;
                }
                if (requestCode == FILECHOOSER_RESULTCODE)
                {
                    if (null == mUploadMessage || null == data)
                    {
                        return;
                    }
                    // ParseResult turns the result intent into the array of chosen URIs that the
                    // WebView callback expects.
                    var datasa = (Java.Lang.Object[]) FileChooserParams.ParseResult((int) resultCode, data);
                    mUploadMessage.OnReceiveValue(datasa);
                    mUploadMessage = null;
                }
            }
            public override void OnPermissionRequest(PermissionRequest request)
            {
                System.Uri site;
                var fromSite = System.Uri.TryCreate(Mvx.Resolve<IAppSettings>().DomainUrl, UriKind.Absolute, out site) && request.Origin.Host == site.Host;
                ((Activity)WebViewActivity.Instance).RunOnUiThread(() => { if (fromSite) request.Grant(request.GetResources()); else request.Deny(); });
            }
        }   

        /// <summary>
        /// Holds only one pending callback, so a second StartActivity before a result replaces the
        /// first.
        /// </summary>
        private System.Action<int, Result, Intent> _resultCallback;
        public void StartActivity(Intent intent, int requestCode, System.Action<int, Result, Intent> resultCallback)
        {
            _resultCallback = resultCallback;
            WebViewActivity.Instance.StartActivityForResult(intent, requestCode);
        }

        /// <summary>
        /// The stored callback receives every result whatever its request code and is then cleared;
        /// the chrome client filters on its own code.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (_resultCallback != null)
            {
                _resultCallback(requestCode, resultCode, data);
                _resultCallback = null;
            }
        }

        /// <summary>
        /// Returns the WebView's current address, or an empty string before the view exists.
        /// Setting a blank value shows a not-recognized confirm message instead of loading.
        /// </summary>
        public string Url
        {
            get
            {
                if (_webView != null)
                {
                    return _webView.Url;
                }
                return string.Empty;
            }
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    Mvx.Trace("Navigating to...");
                    _webView.LoadUrl(value);
                }
                else
                {
                    HandleMessage(this, new MvxValueEventArgs<ConfirmMessage>(
                        new ConfirmMessage(Resource.String.UrlNotRecognized.Local(),
                            "Url: " + (value + " " + Resource.String.NotValid.Local()), null, null)));
                }
            }
        }
    }
}
