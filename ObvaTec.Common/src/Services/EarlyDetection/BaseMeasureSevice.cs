/*
 * Both Post overloads check their arguments, send one POST and return at once; the outcome arrives
 * later through callback as a success flag, a message and a colour. A 200 response is parsed with
 * the caller's function: a triage result gets the formatted message and its colour, while any
 * other result or an empty body gets success with no message. Any other status, and any parsing
 * failure, goes to HandleError, which calls callback with false and then files an insights report
 * through CallInsights. The overloads differ only in whether the body is a TData object or a ready
 * string.
 */
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Portable.Services.NetServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using Cirrious.CrossCore;
using ObvaTec.Common.Services.Analytics;
using Cirrious.CrossCore.Exceptions;

namespace ObvaTec.Common.Services.EarlyDetection
{
	/// <summary>
	/// Represent a excecution of a service for a concret measurment and his properties
	/// </summary>
	/// <typeparam name="TData">Data accepted for the measurment</typeparam>
    public class BaseMeasureSevice<TData> : ServiceBase where TData : class,IEarlyDetection
    {
		/// <summary>
		/// Holds the client of the latest Post and is cleared at the end of its response handler; a
		/// second Post sent before the first answers replaces it.
		/// </summary>
		IRestClient _client;

		/// <summary>
		/// Specific service implementation
		/// </summary>
		/// <param name="data"></param>
		/// <param name="callback">Result on service call.</param>
		/// <param name="handleErrorEndPoint">End point name used when reporting errors.</param>
		public void Post(
			string url, 
			TData data, 
			Func<JObject, TData> getResponseObjectFromJObject, 
			System.Action<bool, string, Cirrious.CrossCore.UI.MvxColor> callback, 
			Func<TData, string> callBackMessageFormatter,
			string handleErrorEndPoint)
		{
			// Each missing argument throws ArgumentException named after it before anything is
			// sent, so callback is never called in these cases.
			if (string.IsNullOrEmpty (url)) {
				throw new ArgumentException ("Is mandatory", "url");
			}
			if (data == null) {
				throw new ArgumentException ("Is mandatory", "data");
			}
			if (getResponseObjectFromJObject == null) {
				throw new ArgumentException ("Is mandatory", "getResponseObjectFromJObject");
			}
			if (callback == null) {
				throw new ArgumentException ("Is mandatory", "callback");
			}
			if (callBackMessageFormatter == null) {
				throw new ArgumentException ("Is mandatory", "callBackMessageFormatter");
			}
			if (string.IsNullOrEmpty (handleErrorEndPoint)) {
				throw new ArgumentException ("Is mandatory", "handleErrorEndPoint");
			}

			// The request is kept so its PayLoad can go into the error reports.
			var request = BuildPostRequest(data: data, urlresource: "");
			_client = BuildClient(url: url);
			// The handler runs when the response arrives, after Post has returned.
			_client.ExecuteAsync(request, response => 
			{             
				// Only exactly 200 counts: a 201 or 204 goes to HandleError like a failure.
				if ((int) response.StatusCode == 200)
                {
					// Set on every 200 before parsing, so it stays set even when parsing then
					// fails.
					Mvx.GetSingleton<IAppSettings>().CitizensChange = true;
                    JObject jsonObj = null;

                    try
                    {
                        // A missing body or the literal text null means success with an empty
                        // message and no colour.
                        if (response.Content != null && response.Content != "null")
                        {
                            // A body that is not a JSON object throws here and reaches HandleError
                            // through the outer catch; there the second parse fails too, so with
                            // status 200 callback gets Request_not_avialable.
                            jsonObj = JObject.Parse(response.Content);

                            try
                            {
								// An exception from the caller's function lands in the inner
								// catch; if the formatter or callback throws, HandleError then
								// calls callback again with false.
								var responseObject = getResponseObjectFromJObject(jsonObj);

								var ri = responseObject as ITriageResult;

								if (ri != null)
								{
									// GetColor returns null for an unknown colour, so a triage
									// result can still arrive without one.
									callback(true, callBackMessageFormatter(responseObject), GetColor(ri));
								}
								else
								{
									callback(true, string.Empty, null);
								}
                            }
							catch (Exception exc)
							{
                                Mvx.Trace("Deserialization error {0}", exc.ToLongString());
                                HandleError(response, callback, endPoint: handleErrorEndPoint, url: url, payload: request.PayLoad());
							}
                        }                    
                        else
                        {
                            callback(true, string.Empty, null);
                        }
                    }
					catch (Exception exc)
                    {
						Mvx.Trace("Deserialization error {0}", exc.ToLongString());
						HandleError(response, callback, endPoint: handleErrorEndPoint, url: url, payload: request.PayLoad());
                    }                
                }
                else
                {
					HandleError(response, callback, endPoint: handleErrorEndPoint, url: url, payload: request.PayLoad());
                }

                // Cleared after every branch, success or error, once HandleError has returned.
                _client = null;
			});
		}

		/// <summary>
		/// Same steps as the TData overload with a prebuilt string body; only a null string is
		/// rejected, so an empty body is sent as is.
		/// </summary>
		public void Post(
            string url, 
            string data, 
            Func<JObject, TData> getResponseObjectFromJObject, 
            System.Action<bool, string, Cirrious.CrossCore.UI.MvxColor> callback, 
            Func<TData, string> callBackMessageFormatter,
            string handleErrorEndPoint)
        {
            if (string.IsNullOrEmpty (url)) {
                throw new ArgumentException ("Is mandatory", "url");
            }
            if (data == null) {
                throw new ArgumentException ("Is mandatory", "data");
            }
            if (getResponseObjectFromJObject == null) {
                throw new ArgumentException ("Is mandatory", "getResponseObjectFromJObject");
            }
            if (callback == null) {
                throw new ArgumentException ("Is mandatory", "callback");
            }
            if (callBackMessageFormatter == null) {
                throw new ArgumentException ("Is mandatory", "callBackMessageFormatter");
            }
            if (string.IsNullOrEmpty (handleErrorEndPoint)) {
                throw new ArgumentException ("Is mandatory", "handleErrorEndPoint");
            }

            var request = BuildPostRequest(data: data, urlresource: "");
            _client = BuildClient(url: url);
            _client.ExecuteAsync(request, response => 
                {             
                    if ((int) response.StatusCode == 200)
                    {
						Mvx.GetSingleton<IAppSettings>().CitizensChange = true;
                        JObject jsonObj = null;

                        try
                        {
                            if (response.Content != null && response.Content != "null")
                            {
                                jsonObj = JObject.Parse(response.Content);

                                try
                                {
                                    var responseObject = getResponseObjectFromJObject(jsonObj);

                                    var ri = responseObject as ITriageResult;

                                    if (ri != null)
                                    {
                                        callback(true, callBackMessageFormatter(responseObject), GetColor(ri));
                                    }
                                    else
                                    {
                                        callback(true, string.Empty, null);
                                    }
                                }
                                catch (Exception exc)
                                {
									Mvx.Trace("Deserialization error {0}", exc.ToLongString());
                                    HandleError(response, callback, endPoint: handleErrorEndPoint, url: url, payload: request.PayLoad());
                                }
                            }                    
                            else
                            {
                                callback(true, string.Empty, null);
                            }
                        }
                        catch (Exception exc)
                        {
							Mvx.Trace("Deserialization error {0}", exc.ToLongString());
                            HandleError(response, callback, endPoint: handleErrorEndPoint, url: url, payload: request.PayLoad());
                        }                
                    }
                    else
                    {
                        HandleError(response, callback, endPoint: handleErrorEndPoint, url: url, payload: request.PayLoad());
                    }

                    _client = null;
                });
        }

		private Cirrious.CrossCore.UI.MvxColor GetColor(ITriageResult responseObject)
		{
			// Matches exact lower-case text only: Red, an unknown value or a null Color all give
			// null.
			switch (responseObject.Color) 
			{
				case "red":
					return Cirrious.CrossCore.UI.MvxColors.Red;
				case "yellow":
					return Cirrious.CrossCore.UI.MvxColors.Yellow;
				case "green":
					return Cirrious.CrossCore.UI.MvxColors.Green;
				default :
					return null;
			}
		}

        /// <summary>
        /// Reached for any non-200 status and for parse failures of a 200. It first tries to read
        /// the server's errors token; when the body is not JSON or has no such token,
        /// ErrorCallbacks picks a message by status instead.
        /// </summary>
        private void HandleError(
            IRestResponse response, 
            System.Action<bool, string, Cirrious.CrossCore.UI.MvxColor> callback, 
            string endPoint,
            string url, 
            string payload)
        {
            try
            {
                // A null body throws here too and is handled by the general catch below.
                var errorObj = JObject.Parse(response.Content);
                // SelectToken returns null when errors is absent; the foreach then throws, and the
                // general catch turns that into a status-based message.
                var errArray = errorObj.SelectToken("errors");

                var list = new List<string>();
                list.Add("Server messages".Local());

                foreach (var err in errArray)
                {
                    // For the body {"errors":{"blood_pressure":["too high"]}} each err is a
                    // property whose text is cut at its first colon, so the line is the quoted
                    // name with underscores turned to spaces, "blood pressure" with its quotes.
                    var key = err.ToString().Split(':')[0].Replace("_", " ");
                    list.Add(key);  

                    foreach (var err2 in err.Children())
                    {
                        // The child is the value array; its text loses the brackets but keeps the
                        // quotes and indentation, and gets an extra line break.
                        list.Add(err2.ToString().Replace("[", "").Replace("]", "") + Environment.NewLine);
                    }
                }

                // Joined with line breaks on top of the ones added above, so each value is
                // followed by an empty line.
                callback(false, string.Join(Environment.NewLine, list), null);
            }
            catch(JsonReaderException ex)
            {
                // Body that is not JSON: the status decides the message, and the report carries
                // the endpoint and the raw body.
                ErrorCallbacks(response.Content, response.StatusCode, callback);

                var data = new Dictionary<string, string>();
                data.Add(AnalyticsEventNames.ENDPOINT, endPoint);
                data.Add(AnalyticsEventNames.CONTENT, response.Content);
                Mvx.GetSingleton<IInsightsService>().ReportError(ex, data);
            }
            catch (Exception ex)
            {
                // Any other failure, such as a null body or a missing errors token, reports only
                // the exception.
                ErrorCallbacks(response.Content, response.StatusCode, callback);
                Mvx.GetSingleton<IInsightsService>().ReportError(ex);
            }

            // Runs after every path, so the fallback paths file two reports, the one above and
            // this one.
            CallInsights(response, endPoint, url, payload);
        }

		/// <summary>
		/// Calls a delegate according to situation
		/// </summary>
		/// <param name="responseContent">Response content.</param>
		/// <param name="statusCode">Status code.</param>
		/// <param name="callback">Delegate to call.</param>
		private void ErrorCallbacks(string responseContent, int statusCode, System.Action<bool, string, Cirrious.CrossCore.UI.MvxColor> callback)
		{
			// Order of decisions: 404 always gives Request_not_avialable; a null or empty body
			// gives Check_Values_Correctly for 403 and an empty message for every other status,
			// 400 and 500 included; any other status with a body gives Request_not_avialable.
			// Example: a 500 with an HTML page gives Request_not_avialable, a 500 with no body an
			// empty message.
			if (statusCode == 404)
			{
				callback(false, "Request_not_avialable".Local(), null);
				return;
			}

			if (string.IsNullOrEmpty(responseContent))
			{
				if (statusCode == 403)
				{
					callback(false, "Check_Values_Correctly".Local(), null);
					return;
				}
				if (statusCode == 400)
				{
					callback(false, string.Empty, null);
					return;
				}
				if (statusCode == 500)
				{
					callback(false, string.Empty, null);
					return;
				}

				callback(false, string.Empty, null);

				return;
			}
			callback(false, "Request_not_avialable".Local(), null);
		}

        /// <summary>
        /// Calls the insights.
        /// </summary>
        /// <param name="response">Response.</param>
        /// <param name="endPoint">End point.</param>
        private void CallInsights(IRestResponse response, string endPoint, string url, string payload)
        {
            // Exactly one report per call: 400, 403 and 500 send the endpoint under their own key
            // with the body; 404 adds the status and url; every other status, 200 parse failures
            // included, goes to the last branch with the status and the request payload.
            if (response.StatusCode == 400)
            {
                var data = new Dictionary<string, string>();
                data.Add(AnalyticsEventNames.ERROR400, endPoint);
                data.Add(AnalyticsEventNames.CONTENT, response.Content);
                Mvx.GetSingleton<IInsightsService>().ReportError(new WebException(), data);
                return;
            }

            if (response.StatusCode == 403)
            {
                var data = new Dictionary<string, string>();
                data.Add(AnalyticsEventNames.ERROR403, endPoint);
                data.Add(AnalyticsEventNames.CONTENT, response.Content);
                Mvx.GetSingleton<IInsightsService>().ReportError(new WebException(), data);
                return;
            }

            if (response.StatusCode == 500)
            {
                var data = new Dictionary<string, string>();
                data.Add(AnalyticsEventNames.ERROR500, endPoint);
                data.Add(AnalyticsEventNames.CONTENT, response.Content);
                Mvx.GetSingleton<IInsightsService>().ReportError(new WebException(), data);
                return;
            }


            if (response.StatusCode == 404)
            {
                var data = new Dictionary<string, string>();
                data.Add(AnalyticsEventNames.UNHANDLEERROR, endPoint);
                data.Add(AnalyticsEventNames.CONTENT, response.Content);
                data.Add(AnalyticsEventNames.ERRORCODE, response.StatusCode.ToString());
                data.Add(AnalyticsEventNames.URL, url);
                Mvx.GetSingleton<IInsightsService>().ReportError(new WebException("Receive 404"), data);
                return;
            }
            else
            {
                var data = new Dictionary<string, string>();
                data.Add(AnalyticsEventNames.UNHANDLEERROR, endPoint);
                data.Add(AnalyticsEventNames.CONTENT, response.Content);
                data.Add(AnalyticsEventNames.ERRORCODE, response.StatusCode.ToString());
                data.Add(AnalyticsEventNames.PAYLOAD, payload);
                Mvx.GetSingleton<IInsightsService>().ReportError(new WebUnknownException(), data);
                return;
            }
        }
    }
}
