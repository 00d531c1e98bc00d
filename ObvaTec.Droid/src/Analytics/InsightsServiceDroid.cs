/*
 * Reports errors and tracked events to Xamarin Insights for the Android app. Either constructor
 * initializes Insights with the MvvmCross application context or a given context, and skips that
 * step once Insights reports itself initialized. Every ReportError overload funnels into the
 * dictionary version. That version adds the user id and server name when IAppSettings is
 * registered, adds a stack trace, and sends the exception as a warning. ReportMessage sends named
 * events instead of exceptions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Android.Content;
using Android.OS;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Analytics;
using ObvaTec.Common.Utils;

namespace ObvaTec.Droid.Analytics
{
    public class InsightsServiceDroid : IInsightsService
    {
        public InsightsServiceDroid()
        {

            var androidContext = Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext;
            var insightsApiKey = "YOUR_INSIGHTS_API_KEY";
            // Initialize runs only for a non-empty key and only while Insights is not yet
            // initialized, so creating several instances initializes it at most once.
            if (!string.IsNullOrEmpty(insightsApiKey) && !Xamarin.Insights.IsInitialized)
            {
                Xamarin.Insights.Initialize(insightsApiKey, androidContext);
            }
        }

        public InsightsServiceDroid(Context context)
        {
            var insightsApiKey = "YOUR_INSIGHTS_API_KEY";
            if (!string.IsNullOrEmpty(insightsApiKey) && !Xamarin.Insights.IsInitialized)
            {
                Xamarin.Insights.Initialize(insightsApiKey, context);
            }
        }

        public void ReportError(Exception err)
        {
            ReportError(err, new Dictionary<string, string>());
        }

        public void ReportError(Exception err, string key, string value)
        {
            var exceptionData = new Dictionary<string, string>();
            // The key must be non-null, and it must differ from the user and stack-trace keys
            // added later, because Dictionary.Add throws on a null or duplicate key.
            exceptionData.Add(key, value);
            ReportError(err, exceptionData);
        }

        /// <summary>
        /// Entries are added to the caller's dictionary itself, not a copy, so err and extraValues
        /// must be non-null and the dictionary must not already hold the stack-trace keys.
        /// </summary>
        public void ReportError(Exception err, Dictionary<string, string> extraValues)
        {
            string stackTrace = string.Empty;
            extraValues.AddRange(GetUserValues());

            // An exception that was created but never thrown has no stack trace. In that case the
            // current call stack is sent instead, and STACKTRACEEMPTY is added with an empty value
            // as a flag.
            if (string.IsNullOrWhiteSpace(err.StackTrace))
            {
                stackTrace = GetStackTrace();
                extraValues.Add(AnalyticsEventNames.STACKTRACEEMPTY, string.Empty);
            }
            else
            {
                stackTrace = err.StackTrace;
            }

            extraValues.Add(AnalyticsEventNames.STACKTRACE, stackTrace);
            
            // Every error goes out with Warning severity, whatever the exception.
            Xamarin.Insights.Report(err, extraValues, Xamarin.Insights.Severity.Warning);
        }

        public void ReportError(Exception err, object model)
        {
            ReportError(err, GetPropertiesValues(model));
        }

        /// <summary>
        /// Turns each public instance property of the model into a name/string pair via reflection.
        /// A null model gives an empty dictionary, and a property whose value is null is stored as
        /// null.
        /// </summary>
        private Dictionary<string, string> GetPropertiesValues(object obj)
        {
            if (obj != null)
            {
                Dictionary<string, string> propertiesValues = new Dictionary<string, string>();

                foreach (var myPropInfo in obj.GetType().GetProperties())
                {
                    // Keeps the first property seen for a name, so a repeated name does not make
                    // Add throw.
                    if (!propertiesValues.ContainsKey(myPropInfo.Name))
                    {
                        propertiesValues.Add(myPropInfo.Name, myPropInfo.GetValue(obj)?.ToString());
                    }
                }

                return propertiesValues;
            }

            return new Dictionary<string, string>();
        }

        public void ReportMessage(string trackValue, string key, string message)
        {
            Dictionary<string, string> exceptionData = new Dictionary<string, string>();
            exceptionData.Add(key, message);
            Xamarin.Insights.Track(trackValue, exceptionData);
        }

        public void ReportMessage(string trackValue, Dictionary<string, string> extraValues)
        {
            Xamarin.Insights.Track(trackValue, extraValues);
        }

        public string GetStackTrace()
        {
            // Environment.StackTrace is the stack at this call, so it shows the reporting code
            // rather than where the error arose.
            return System.Environment.StackTrace;
        }

        private Dictionary<string, string> GetUserValues()
        {
            var dict = new Dictionary<string, string>();

            // User id and server name are attached only when IAppSettings has been registered with
            // MvvmCross; otherwise reports carry no user data.
            if (Mvx.CanResolve<IAppSettings>())
            {
                var appSettings = Mvx.GetSingleton<IAppSettings>();

                dict.Add(AnalyticsKeyNames.USERID, appSettings.UserId.ToString());
                dict.Add(AnalyticsKeyNames.SERVERNAME, appSettings.DomainName);
            }
            return dict;
        }
    }
}
