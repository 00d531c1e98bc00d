/*
 * Null fallbacks: Optional replaces a null object with a new T after reporting a null-reference
 * event, and OptionalString turns null into an empty string.
 */
using System;
using System.Collections.Generic;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Exceptions;
using ObvaTec.Common.Services.Analytics;

namespace ObvaTec.Common.Utils
{
    /// <summary>
    /// Core library extension methods that are service, device or project agnostic
    /// </summary>
    public static class FunctionalExtensionMethods
    {
        /// <summary>
        /// Extension method that allows fail safe null object behavior. Use this extensions method on a value before passing it to a function,
        /// and the method will return a default instance of the object without failing.
        ///
        /// objectInstance.OptionalMethod() 
        /// 
        /// </summary>
        public static T Optional<T>(this T obj) where T : new()
        {
            // For value types this is never true, so the value is returned untouched.
            if (obj == null)
            {
                var analytics = Mvx.GetSingleton<IInsightsService>();
                var anparams = new Dictionary<string, string>();
                // The report carries the stack trace from GetStackTrace and the full name of T.
                anparams.Add(AnalyticsEventNames.STACKTRACE, analytics.GetStackTrace());
                anparams.Add(AnalyticsEventNames.CLASSNAME, typeof(T).ToString());
                analytics.ReportMessage(AnalyticsEventNames.NULLREFERENCE, anparams);
                return new T();
            }

            return obj;
        }

        public static string OptionalString(this string str)
        {
            // Empty input also returns string.Empty, so only null is actually replaced.
            if (String.IsNullOrEmpty(str)) { return string.Empty; }
            return str;
        }
    }
}
