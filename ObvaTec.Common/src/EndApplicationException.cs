using System;

namespace ObvaTec.Common
{
    /// <summary>
    /// Ends the app on purpose (e.g. no network on the first start); the unhandled-exception handler expects it.
    /// </summary>
    public class EndApplicationException : Exception
    {
    }
}
