/*
 * Posts a BMI measurement through BaseMeasureSevice. It supplies a parser that turns the response
 * JSON into BMIData and a builder for the user-facing text. That text is the server's messages
 * joined by blank lines or, when the response carries none, the localised success text after an
 * analytics report tagged "BMI".
 */
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Portable.Services.NetServices;
using ObvaTec.Common.Services.Analytics;
using Cirrious.CrossCore;
using Cirrious.CrossCore.UI;
using System;

namespace ObvaTec.Common.Services.EarlyDetection
{
    public class EDMeasureBMIService : IBaseMeasureService<BMIData>
    {
        public void Post(string url, BMIData data, Action<bool, string, MvxColor> callback)
        {
            var baseService = new BaseMeasureSevice<BMIData>();

            baseService.Post(url, data, (Newtonsoft.Json.Linq.JObject jobj) =>
            {
                return jobj.ToObject<BMIData>();
            }, callback, (BMIData responseObject) =>
            {
                if (responseObject.Messages != null){
                    // Each message becomes its own paragraph, so ["a","b"] gives "a\n\nb".
                    return string.Join("\n\n", responseObject.Messages);
                }
                else{
                    Mvx.GetSingleton<IInsightsService>().ReportMessage(AnalyticsEventNames.NULLREFERENCE, AnalyticsKeyNames.MESSAGESNULLREFERENCE, $"BMI");
                    return LanguageExtensions.Local("data_submitted_succesfully");
                }

            }, "BMI");
        }
    }
}
