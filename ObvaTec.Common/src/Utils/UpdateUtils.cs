/*
 * Queries the server for the latest app build and for a forced hotfix, and reports each result
 * through a callback instead of a return value. Both methods first ask the MvvmCross reachability
 * plugin whether the host can be reached. They then fetch a JSON document with HttpWebRequest and
 * read its fields with Json.NET. Callers tell the outcomes apart by the callback arguments alone.
 */
using System;
using System.IO;
using System.Linq;
using Cirrious.CrossCore;
using ObvaTec.Common.Services;
using Newtonsoft.Json.Linq;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using System.Net.Http;

namespace ObvaTec.Common.Utils
{
	public static  class UpdateUtils
	{
		/// <summary>
		/// Reports (build, version) from apps/version.json under DomainUrl. It reports (0, empty)
		/// when the request or parsing throws, and (-1, empty) when the host is unreachable.
		/// </summary>
		public static async void CheckVersion(Action<int, string> callback)
		{
            IMvxReachability reachability = Cirrious.CrossCore.Mvx.Resolve<IMvxReachability>();
            IAppSettings appSettingsService = Mvx.GetSingleton<IAppSettings>();
			string checkHost = appSettingsService.DomainUrl;

				if (checkHost.StartsWith ("http:") || checkHost.StartsWith ("https:")) {
					Uri uri;
					if (Uri.TryCreate (checkHost, UriKind.Absolute, out uri)) {
						checkHost = uri.Host;
					}
				}

				if (reachability.IsHostReachable (checkHost)) {
					// The path is appended with no separator, so DomainUrl must already end with a
					// slash.
					var request = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create (string.Format ("{0}apps/version.json", appSettingsService.DomainUrl));
					try{
						string jsonResult;
						using (var response = await request.GetResponseAsync ())
						using (var reader = new StreamReader (response.GetResponseStream ()))
							jsonResult = reader.ReadToEnd ();
						// The top-level JSON needs a numeric build and a string version; if a
						// token is missing, the exception lands in the catch.
						var build = JToken.Parse (jsonResult).SelectToken ("build").Value<int> ();
						var version = JToken.Parse (jsonResult).SelectToken ("version").Value<string> ();
						callback (build, version);
					} catch{
						callback (0, string.Empty);
					}
				} else {
					callback (-1, string.Empty);
				}
		}



		public static async void CheckHotFixVersion(Action<string, string> callback)
		{
			IMvxReachability reachability = Cirrious.CrossCore.Mvx.Resolve<IMvxReachability>();
			string url = AppStart.Host("https://care.example") + "/forcedUpdates.json";
			if (reachability.IsHostReachable (new Uri (url).Host)) {
				var request = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create (url);
				try{
					string jsonResult;
					using (var response = await request.GetResponseAsync ())
					using (var reader = new StreamReader (response.GetResponseStream ()))
						jsonResult = reader.ReadToEnd ();
					// Only the first child of the parsed root is read. Its updateTo is prefixed to
					// form the version, e.g. updateTo 12 gives 3.0.12.
					var item = JToken.Parse (jsonResult).Children ().ToList () [0];
					var relevantForBuild =  item.SelectToken ("relevantForBuild").Value<string> ();
					var updateTo = item.SelectToken ("updateTo").Value<string> ();
					callback (relevantForBuild, string.Format("3.0.{0}", updateTo));
				} catch {
					callback (string.Empty, string.Empty);
				}
			}
			else{
				callback (string.Empty, string.Empty);
			}
		}
	}
}
