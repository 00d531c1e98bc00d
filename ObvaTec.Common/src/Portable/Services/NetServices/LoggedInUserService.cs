/*
 * Runs two account lookups. GetInformation fetches user details from a given url, fills in a
 * missing full name, and reports failures to the insights service. GetLogged checks the session at
 * "{DomainUrl}offline/index/isLogedIn" and deserializes only the "user" object. Each call uses a
 * local client, so concurrent calls do not share state.
 */
using System;
using Cirrious.CrossCore;
using ObvaTec.Common.Model.Lin;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Analytics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObvaTec.Common.Portable.Services.NetServices
{
    public class LoggedInUserService : ServiceBase, ILoggedInUserService
    {
        public void GetInformation(string url, Action<bool, LoggedInUserResult> callback)
        {
            // The same url is passed both as the request resource and as the client base.
            var request = BuildRequest(url);
            var client = BuildClient(url);

            client.ExecuteAsync(request, response => { HandleResponse(callback, response); });
        }


        void HandleResponse(Action<bool, LoggedInUserResult> callback, IRestResponse response)
        {
            Mvx.Trace("GetInformation Response: {0}", response.Content);
            if (response.StatusCode == 200)
            {
                var result = new LoggedInUserResult();
                try
                {
                    var jsonSettings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore
                    };

                    result = JsonConvert.DeserializeObject<LoggedInUserResult>(response.Content, jsonSettings);
                    // If no full name is given, it is built from the parts: "Ann" and "Lee" become
                    // "Ann Lee". A null User throws here; the general catch turns that into a
                    // reported failure.
                    if (string.IsNullOrWhiteSpace(result.User.UserFullName))
                    {
                        result.User.UserFullName = result.User.FirstName + " " + result.User.LastName;
                    }
                }
                catch (JsonReaderException ex)
                {
                    Mvx.Trace(ex.Message);
                    Mvx.GetSingleton<IInsightsService>().ReportError(ex);
                    callback.Invoke(false, null);

                    return;
                }
                catch (Exception ex)
                {
                    Mvx.Trace(ex.Message);
                    Mvx.GetSingleton<IInsightsService>().ReportError(ex);
                    callback.Invoke(false, null);

                    return;
                }

                callback.Invoke(true, result);
            }
            else
            {
                // The callback runs first, and then the response body is reported as an error.
                callback.Invoke(false, null);
                Mvx.GetSingleton<IInsightsService>()
                    .ReportError(new Exception(string.Format("Error getting acount information :{0}", response.Content)));
            }
        }

        public void GetLogged(Action<bool, LoggedInResponse> callback)
        {
            var appsettings = Mvx.GetSingleton<IAppSettings>();

            var domain = appsettings.DomainUrl;
            // With no domain set, the callback fails at once, synchronously, and no request is
            // sent.
            if (!string.IsNullOrEmpty(domain))
            {
                // DomainUrl must end with a slash for this path to join correctly.
                var currentUrl = string.Format("{0}offline/index/isLogedIn", domain);

                var request = BuildRequest(currentUrl);
                var client = BuildClient(currentUrl);

                client.ExecuteAsync(request, response => { HandleResponse(callback, response); });
                return;
            }
            callback.Invoke(false, null);
        }

        void HandleResponse(Action<bool, LoggedInResponse> callback, IRestResponse response)
        {
            Mvx.Trace("GetLogged Response: {0}", response.Content);
            if (response.StatusCode == 200)
            {
                LoggedInResponse content;
                try
                {
                    var jsonSettings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore
                    };
                    var obj = JObject.Parse(response.Content);
                    // If there is no "user" property, SelectToken returns null and ToString
                    // throws. The catch then reports (false, null).
                    var data = obj.SelectToken("user");
                    content = JsonConvert.DeserializeObject<LoggedInResponse>(data.ToString(), jsonSettings);
                }
                catch (Exception ex)
                {
                    Mvx.Trace(ex.Message);
                    callback.Invoke(false, null);
                    return;
                }
                callback.Invoke(true, content);
            }
            else
            {
                // Unlike GetInformation, a non-200 status returns a non-null response whose Error
                // holds the body.
                callback.Invoke(false, new LoggedInResponse {Error = response.Content});
            }
        }
    }
}
