/*
 * Follows InnerException links down to the innermost one, so A wrapping B wrapping C returns C.
 */
using System;

namespace ObvaTec.Common.Utils
{
    public static class ExtensionMethodsException
    {
        public static Exception TrackFirstException(this Exception exception)
        {
            return exception.InnerException != null ? exception.InnerException.TrackFirstException() : exception;
        }
    }
}
