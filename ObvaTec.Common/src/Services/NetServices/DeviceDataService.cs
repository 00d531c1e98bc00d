/*
 * Posts device records to a caller-given URL and reports the outcome as a success flag plus a
 * message. Both RecordDeviceData overloads send their payload, one record or an array, in the same
 * way and share HandleResponse. HandleResponse turns a non-200 reply into readable text built from
 * the server's "errors" object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTec.Common.Model;
using ObvaTec.Common.Portable.Services.NetServices;
using Newtonsoft.Json.Linq;

namespace ObvaTec.Common.Services.NetServices
{
    public class DeviceDataService : ServiceBase, IDeviceDataService
    {
        /// <summary>
        /// Overwritten by each call, so it holds only the latest request's client.
        /// </summary>
        private IRestClient _client;

        public void RecordDeviceData(string url, DeviceData deviceData, Action<bool, string> callback)
        {
            var request = BuildPostRequest(url, "", deviceData);
            _client = BuildClient(url);
            _client.ExecuteAsync(request,
                response =>
                {
                    HandleResponse(callback, response);
                });
        }

        public void RecordDeviceData(string url, DeviceData[] deviceData, Action<bool, string> callback)
        {
            var request = BuildPostRequest(url, "", deviceData);
            _client = BuildClient(url);
            _client.ExecuteAsync(request,
                response =>
                {
                    HandleResponse(callback, response);
                });
        }


        private void HandleResponse(Action<bool, string> callback, IRestResponse response)
        {
            if (response.StatusCode == 200)
            {
                callback(true, "data_submitted_succesfully".Local());
            }
            else
            {
                // Expects a body such as {"errors":{"imei":["required","short"]}}, which becomes
                // "imei:required,short", with several keys joined by newlines. If the body can't
                // be read this way, errorTxt stays empty and the message ends right after the
                // newline.
                string errorTxt = String.Empty;
                try
                {
                    var obj = JObject.Parse(response.Content);
                    var dataErrors = obj["errors"].ToObject<Dictionary<string, string[]>>();
                    errorTxt = String.Join("\n", dataErrors.Select(x => x.Key + ":" + String.Join(",", x.Value)));
                }
                catch (Exception)
                {
                }
                callback(false, string.Format("{0}\n{1}", "data_submitted_not_succesfully".Local(), errorTxt));
            }
        }
    }
}
