using System;

namespace ObvaTec.Common
{
    /// <summary>
    /// Reported to analytics when the server answers with an unexpected response.
    /// </summary>
    public class WebUnknownException : Exception
    {
    }
}
