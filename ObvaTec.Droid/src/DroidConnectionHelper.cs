/*
 * Fires a JSON-format POST with no body to version.txt under the configured domain URL and writes
 * to the console when it finishes or fails to start.
 */
using System;
using Android.Locations;
using Cirrious.MvvmCross.Plugins.Location;
using Cirrious.CrossCore;
using Newtonsoft.Json;
using RestSharp;
using ObvaTec.Common.Services;
using ObvaTec.Shared.Utils;


namespace ObvaTec.Droid
{
	public class DroidConnectionHelper
	{
		public void SendServerMessage()
		{
			var appSettings = Mvx.GetSingleton<IAppSettings>();
			var versionUrl = $"{appSettings.DomainUrl}/version.txt";
			try
			{
			    var client = new RestClient(versionUrl);
			    var request = new RestRequest(Method.POST)
			    {
			        RequestFormat = DataFormat.Json,
			        Resource = null,
			        RootElement = ""
			    };
				request.JsonSerializer = new RestSharpJsonNetSerializer();
			    // The callback ignores the response and its error. The catch only sees exceptions
			    // raised while building or starting the request, not ones that arise
			    // asynchronously.
			    client.ExecuteAsync(request, (arg1, arg2) => { Console.WriteLine("Completed"); });
			}
			catch (Exception ex)
			{
			    Console.WriteLine("Server Error - " + ex.ToString());
			}
		}
	}
}
