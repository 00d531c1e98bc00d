/*
 * Registers and unregisters a push registration token with the server at the domain URL taken from
 * IAppSettings. Each method POSTs form parameters. On status 200 it calls callbackOK with the
 * literal "OK", and on any other status it calls callbackError with the response body.
 */
using System;
using System.Linq;
using Cirrious.CrossCore;
using ObvaTec.Common.Portable.Services.NetServices;
using ObvaTec.Common.Services;

namespace ObvaTec.Common.Services.NetServices
{
    public class PushService : ServiceBase, IPushService
    {
        public void RegisterToServer(int userId, string tokenId, Action<string> callbackOK, Action<string> callbackError)
        {
            string url = string.Format("{0}message/index/insertRegistrationId", Mvx.GetSingleton<IAppSettings>().DomainUrl);
            // A DomainUrl without "http", such as an empty one that leaves just
            // "message/index/insertRegistrationId", skips the request entirely, and neither
            // callback runs.
            if (url.Contains("http"))
            {
                var request = BuildPostRequest("");
                // The token travels as the registrationId parameter next to the numeric userId.
                request.AddParameter("userId", userId);
                request.AddParameter("registrationId", tokenId);
                var client = BuildClient(url);
                client.ExecuteAsync(request, response =>
                {
                    if (response.StatusCode == 200)
                    {
                        callbackOK("OK");
                    }
                    else
                    {
                        callbackError(response.Content);
                    }
                });
            }
        }

        public void UnRegisterToServer(string tokenId, Action<string> callbackOK, Action<string> callbackError)
        {
            string url = string.Format("{0}message/index/deleteRegistrationId", Mvx.GetSingleton<IAppSettings>().DomainUrl);
            // Uses the same guard as RegisterToServer. Only the token is sent, so the server
            // receives the registrationId alone when unregistering.
            if (url.Contains("http"))
            {
                var request = BuildPostRequest("");
                request.AddParameter("registrationId", tokenId);
                var client = BuildClient(url);
                client.ExecuteAsync(request, response =>
                {
                    if (response.StatusCode == 200)
                    {
                        callbackOK("OK");
                    }
                    else
                    {
                        callbackError(response.Content);
                    }
                });
            }
        }
    }
}
