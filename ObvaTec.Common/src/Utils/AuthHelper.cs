/*
 * Reads the auth token and the PHP session id out of the raw cookie header kept in app settings.
 * Each lookup splits the header on semicolons and returns the first trimmed segment that starts
 * with the key, ignoring case. The key-value variants then split that segment on '='.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Analytics;

namespace ObvaTec.Common.Utils
{
    public class AuthHelper : IAuthHelper
    {
        private readonly IAppSettings _appSettings;
        private const string SimpleSAMLAuthTokenKey = "SimpleSAMLAuthToken";
        private const string PHPSESSIDKey = "PHPSESSID";

        public AuthHelper(IAppSettings appSettings)
        {
            _appSettings = appSettings;
        }

        public string GetAuthToken()
        {
            return GetCookiePart(SimpleSAMLAuthTokenKey);
        }

        public string GetPhpSessionId()
        {
            return GetCookiePart(PHPSESSIDKey);
        }

        public KeyValuePair<string, string> GetAuthTokenAsKeyValue()
        {
            return GetKeyValue(SimpleSAMLAuthTokenKey);
        }

        public KeyValuePair<string, string> GetPhpSessionIdAsKeyValue()
        {
            return GetKeyValue(PHPSESSIDKey);
        }

        private KeyValuePair<string, string> GetKeyValue(string cookieKey)
        {
            // Returns an empty pair when the cookie is missing or when its segment does not split
            // into exactly two parts. For example, a value that itself contains '=' gives three
            // parts and so an empty pair.
            var PairCookiePart = new KeyValuePair<string, string>(string.Empty, string.Empty);
            string[] arr = GetCookiePart(cookieKey).Split('=');

            if (arr.Length == 2)
            {
                PairCookiePart = new KeyValuePair<string, string>(arr[0], arr[1]);
            }
            return PairCookiePart;
        }


        /// <summary>
        /// The returned string keeps the cookie name, e.g. PHPSESSID=abc. It is empty when the
        /// settings object is null, the header is null or no segment matches.
        /// </summary>
        private string GetCookiePart(string cookieKey)
        {
            if (_appSettings != null)
            {
                var list = (_appSettings.CookieHeader ?? "").Split(';').ToList();

                // The prefix test means the first segment whose name begins with the key is taken.
                return list.FirstOrDefault(x => x.Trim().StartsWith(cookieKey, StringComparison.CurrentCultureIgnoreCase))?.Trim() ?? string.Empty;
            }
            else
                return string.Empty;

        }

    }
}
