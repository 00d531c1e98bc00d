/*
 * Uploads JPEG bytes to a URL with a ticks-based file name appended. The outcome goes to the
 * caller as a success flag plus a localised message. Only HTTP 200 counts as success. Any other
 * status adds the server's field errors to the failure text when they can be parsed.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObvaTec.Common.Portable.Services.NetServices;
using System;
using System.Collections.Generic;
using System.Linq;


namespace ObvaTec.Common.Services.NetServices
{
    public class PictureService : ServiceBase, IPictureService
	{
        IRestClient _client;
        public void UploadProfilePicture (string url, byte[] imageData, Action<bool, string> callback)
		{
			string filename = string.Format ("image_{0}.jpg", DateTime.Now.Ticks);
			// url must already end with the separator that the file name needs.
			url += filename;
			IRestRequest request = BuildPostRequest (url, filename, "image/jpeg", imageData);
			_client = BuildClient (url);
			_client.ExecuteAsync(request, response => {
				HandleResponse(callback, response);
			});
		}

		void HandleResponse(Action<bool, string> callback, IRestResponse response){
			if (response.StatusCode == 200) {
				callback(true, LanguageExtensions.Local("data_submitted_succesfully"));
			}
			else
			{
				string errorFormatted= string.Empty;
				try{
					// An error body like {"errors":{"email":["a","b"]}} becomes "email:a,b", with
					// one line per field.
					var responseObject = JObject.Parse(response.Content);
					if (responseObject["errors"] != null) {
						var errors = responseObject ["errors"].ToObject<Dictionary<string,string[]>> ();
						errorFormatted = string.Join ("\n", errors.Select (x => x.Key + ":" + string.Join (",", x.Value)));
					}

				}catch (Exception){
				}

				callback (false,string.Format( "{0}\n{1}",LanguageExtensions.Local ("data_submitted_not_succesfully"),errorFormatted));
			}
		}

	}
}
