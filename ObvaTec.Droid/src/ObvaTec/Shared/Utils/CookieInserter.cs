/*
 * Adds the session cookie header kept in app settings to each REST request passed to Fixup.
 */
using ObvaTec.Common.Services;
using RestSharp;

namespace ObvaTec.Shared.Utils
{
    public class CookieInserter : ICookieInserter
    {
        private readonly IAppSettings _appSettings;

        public CookieInserter(IAppSettings appSettings)
        {
            _appSettings = appSettings;
        }

        /// <summary>
        /// Adds the cookie header stored at sign-in (e.g. "PHPSESSID=...; SimpleSAMLAuthToken=...").
        /// </summary>
        public void Fixup(RestClient client, IRestRequest request)
        {
            // The setting is read on every call rather than cached, so a header stored later is
            // used by the next request.
            var cookieHeader = _appSettings.CookieHeader;
            // When the stored value is null or empty, the request goes out without a Cookie
            // header.
            if (!string.IsNullOrEmpty(cookieHeader))
                request.AddHeader("Cookie", cookieHeader);
        }
    }
}
