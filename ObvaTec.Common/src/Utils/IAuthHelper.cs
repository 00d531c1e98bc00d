/*
 * Provides the auth token and the session id, each as a plain string or as a key/value pair.
 */
using System.Collections.Generic;

namespace ObvaTec.Common.Utils
{
    public interface IAuthHelper
    {
        string GetAuthToken();

        string GetPhpSessionId();

        KeyValuePair<string, string > GetAuthTokenAsKeyValue();

        KeyValuePair<string, string> GetPhpSessionIdAsKeyValue();
    }
}
