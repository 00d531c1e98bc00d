/*
 * Declares posts of early-detection records to a URL. Each method takes one record type, such as
 * pain scale, BMI or fall registration data. Instead of returning a value, each reports through a
 * callback with a success flag, a message string and an MvxColor, so callers continue inside that
 * callback.
 */
using System;
using ObvaTec.Common.Model;
using ObvaTec.Common.Model.EarlyDetection;
using Cirrious.CrossCore.UI;

namespace ObvaTec.Common.Portable.Services.EarlyDetection
{
    public interface IEDMeasureService
    {
        void PostTobsData(string url, TobsData tobs, Action<bool, string,MvxColor> callback);
        void PostChangeSchemaData(string url, ChangeSchemaData schema, Action<bool, string, MvxColor> callback);
        void PostChairTestData(string url, ChairTestData testData, Action<bool, string, MvxColor> callback);
        void PostNutritionSchemaData(string url, NutritionSchema nutrition, Action<bool, string, MvxColor> callback);
        void PostBMIData(string url, BMIData bmiData, Action<bool, string, MvxColor> callback);
        void PostPainScaleData(string url, PainScaleData scaleData, Action<bool, string, MvxColor> callback);
        void PostDepressionData(string url, PostDepressionSchemaData depressionData, Action<bool, string, MvxColor> callback);
        void PostEarlySigns(string url, EarlySignsSchemaData earlyData, Action<bool, string, MvxColor> callback);
        void PostFallRegistration(string url, FallRegistration fallRegistration, Action<bool, string, MvxColor> callback);
    }
}
