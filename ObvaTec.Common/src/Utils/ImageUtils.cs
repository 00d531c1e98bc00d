/*
 * Downloads an image over HTTP and hands it to a callback as a base64 string, and also tests
 * whether a string is valid base64. The download starts with BeginGetResponse and returns at once.
 * The success or error callback runs later, on whichever thread completes the request. Failures
 * while setting up the request are traced and sent to the insights service instead of reaching the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Cirrious.CrossCore;
using ObvaTec.Common.Services.Analytics;

namespace ObvaTec.Common.Utils
{
	public static class ImageUtils
	{
        /// <summary>
        /// Gets the image64.
        /// </summary>
        /// <param name="url">URL.</param>
		/// <param name="callbackOK">Callback receiving the image as base64 string.</param>
		/// <param name="callbackError">Callback error.</param>
        public static void GetImage64(string url,Action<string> callbackOK,Action<Exception> callbackError)
        {
			// Tags sent along with the error report if setup fails.
			var param = new Dictionary<string, string> ();
            try
            {
                var request = System.Net.WebRequest.Create(url);
				if (request == null) {
					param.Add (AnalyticsEventNames.GETIMAGE64,url);
				}

                var hwr = (System.Net.HttpWebRequest)request;
                hwr.Method = "GET";

                hwr.BeginGetResponse(new AsyncCallback(
                    (result) => {
                        try{
                            // The request was passed as the state object to BeginGetResponse, so
                            // it is recovered here to end the call.
                            System.Net.WebRequest req = (System.Net.HttpWebRequest)result.AsyncState;

                            using (var response = req.EndGetResponse(result))
                            using (var imageStream = response.GetResponseStream())
                            using (var buffer = new MemoryStream())
                            {
                                // The whole body is copied into a memory buffer, so the response
                                // stream need not report its length.
                                imageStream.CopyTo(buffer);
                                var array = buffer.ToArray();

                                var imageString = Convert.ToBase64String(array);
                                callbackOK(imageString);
                            }

                        }
                        catch(System.Net.WebException ex) {
                            // callbackError runs for any WebException.
                            // Any other failure here calls neither callback.
                            callbackError(ex);
                        }
                    }), hwr);

            }
            catch (Exception e)
            {                
                Mvx.Trace("Error in GetImage64 {0}", e.Message);
				param.Add (AnalyticsEventNames.GETIMAGE64,AnalyticsEventNames.GETIMAGE64);
				Mvx.GetSingleton<IInsightsService> ().ReportError (e, param);
            }
        }

		/// <summary>
		/// Is the base64.
		/// </summary>
		/// <returns><c>true</c>, if base64 was ised, <c>false</c> otherwise.</returns>
		/// <param name="base64String">Base64 s.</param>
        public static bool IsBase64(string base64String)
        {
			// Cheap rejections come first: null, empty, a length that is not a multiple of 4, or
			// any whitespace. For example, "abc" (length 3) fails here without a decode.
			if (base64String == null 
				|| base64String.Length == 0 
				|| base64String.Length % 4 != 0 
				|| base64String.Contains(" ") 
				|| base64String.Contains("\t") 
				|| base64String.Contains("\r") 
				|| base64String.Contains("\n")) {	
				return false;
			}

			// The final check is a real decode, and any exception means false.
			try
			{
				Convert.FromBase64String(base64String);
				return true;
			}
			catch
			{
			}
			return false;
        }

	}
}
