/*
 * Reports errors and messages for analytics. An exception can be sent alone, with one key/value
 * pair, with a dictionary or with a model object. Messages take a track value plus a key and
 * message, or a dictionary.
 */
using System;
using System.Collections.Generic;

namespace ObvaTec.Common.Services.Analytics
{
    public interface IInsightsService
    {
        void ReportError(Exception err);

        void ReportError(Exception err, string key, string value);

        void ReportError(Exception err, Dictionary<string, string> extraValues);

        void ReportError(Exception err, object model);

        void ReportMessage(string trackValue, string key, string message);

        void ReportMessage(string trackValue, Dictionary<string, string> extraValues);

        string GetStackTrace();
    }
}
