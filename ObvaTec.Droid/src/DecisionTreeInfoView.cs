using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Services;
using ObvaTec.Common.Utils;
using ObvaTec.Common.ViewModels;
using ObvaTec.Droid.UI;
using Ionic.Zip;
using Environment = Android.OS.Environment;

namespace ObvaTec.Droid
{
	[MvxViewFor(typeof(DecisionTreeInfoViewModel))]
	[Activity(Label = "Fensabex Care",
						Theme = "@android:style/Theme.Black.NoTitleBar",
						ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
						NoHistory = false)]
	public class DecisionTreeInfoView : BaseActivity
	{
		public DecisionTreeInfoViewModel InfoViewModel
		{
			get { return ViewModel.GetCastViewModelSafely<DecisionTreeInfoViewModel>(typeof(DecisionTreeInfoViewModel)); }
		}

		protected override void OnCreate(global::Android.OS.Bundle bundle)
		{
			base.OnCreate(bundle);
			this.RegisterWithPresenter();
			SetContentView(Resource.Layout.DecisionTreeInfoLayout);

			var webView = FindViewById<WebView>(Resource.Id.webview);
			webView.SetWebChromeClient(new WebChromeClient());
			webView.SetWebViewClient(new WebViewClient());
			var error = LoadInfo(webView);
			var toast = new AlertDialog.Builder(this).Create();
			switch (error)
			{
				case 0:
					toast.SetMessage("noinfodata".Local());
					toast.SetButton("Ok".Local(), (s, e) => Finish());
					toast.Show();
					break;
				case 1:
					toast.SetMessage("failtoshowinfo".Local());
					toast.SetButton("Ok".Local(), (s, e) => Finish());
					toast.Show();
					break;
				case 2:
					break;
			}
			FindViewById<Button>(Resource.Id.backbutton1).Click += (sender, e) =>
			{
				if (webView.CanGoBack())
				{
					webView.GoBack();
				}
				else
				{
					Finish();
				}
			};
		}

		private int LoadInfo(WebView webView)
		{
			var error = 0;

			if (InfoViewModel.CurrentTree == null || InfoViewModel.CurrentTree.library == null || InfoViewModel.CurrentTree.library.zip == null)
			{
				return error;
			}

			byte[] zipAsBytes = Base64.Decode(InfoViewModel.CurrentTree.library.zip, Base64Flags.Default);

			//Get the main SD card file path on the particular device
			string path = Environment.ExternalStorageDirectory.AbsolutePath;
			string treesFolder = path + "/decisiontree";

			path += "/decisiontree/" + InfoViewModel.CurrentTree.name;

			if (!IsInside(treesFolder, path))
			{
				return 1;
			}

			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			path += "/";

			//Get the specific path to where you want to store the file
			string zipPath = path + "temp.zip";

			//Write the bytes of your file out to the device
			if (!File.Exists(zipPath))
			{
				File.WriteAllBytes(zipPath, zipAsBytes);
			}

			//Do this in a Try/Catch to handle any errors 
			ZipFile zip = null;
			try
			{
				if (ZipFile.IsZipFile(zipPath))
				{
					//Open the zip file you ahve written in previously
					zip = ZipFile.Read(zipPath);
				}
				else
				{
					return 1;
				}
			}
			catch (IOException e)
			{
				Log.Debug("io exception", e.ToString());
				return 1;
			}

			const string folderName = "tempFolder";

			//if the folder already holds index.html it has been extracted before, so we wont do it again
			if (Directory.Exists(path + folderName))
			{
				if (!File.Exists(path + folderName + "/index.html"))
				{
					try
					{
						//Extract / uncompress all the files within the zip file to the folder on your sd card
						ExtractAllInside(zip, path + folderName);
					}
					catch (IOException e)
					{
						Log.Debug("io exception", e.ToString());
						zip.Dispose();
						return 1;
					}
				}
			}
			else
			{
				Directory.CreateDirectory(path + folderName);

				try
				{
					//Extract / uncompress all the files within the zip file to the folder on your sd card
					ExtractAllInside(zip, path + folderName);
				}
				catch (IOException e)
				{
					Log.Debug("io exception", e.ToString());
					zip.Dispose();
					return 1;
				}
			}

			zip.Dispose();

			//Load file in webview from the unzip folder and display the files within
			Log.Debug("path", path + folderName);
			webView.LoadUrl("file:///" + path + folderName + "/index.html");
			return 2;
		}

		private static bool IsInside(string baseFolder, string candidate)
		{
			var root = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			var full = Path.GetFullPath(candidate).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return full.StartsWith(root, StringComparison.Ordinal);
		}

		private static void ExtractAllInside(ZipFile zip, string folder)
		{
			foreach (ZipEntry entry in zip)
			{
				if (!IsInside(folder, Path.Combine(folder, entry.FileName)))
				{
					throw new IOException("Zip entry lies outside the target folder: " + entry.FileName);
				}
				entry.Extract(folder);
			}
		}
	}
}
