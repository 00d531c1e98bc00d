/*
 * Each method forwards one kind of early-detection measurement to its own posting service. It
 * creates a new service object per call and passes the url, payload and callback through
 * unchanged. No state is kept between calls, so the methods can be used in any order. The callback
 * gets a success flag, a message and a colour, whose values come from the per-measure services.
 */
using System;
using Cirrious.CrossCore;
using Cirrious.CrossCore.UI;
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Services.EarlyDetection;

namespace ObvaTec.Common.Portable.Services.EarlyDetection
{
    public class EDMeasureService : IEDMeasureService
    {
        /// <summary>
        /// Making a new EDMeasureTOBSService on every call means two posts in flight share no
        /// request state; every method below uses the same pattern.
        /// </summary>
        public void PostTobsData(string url, TobsData tobs, System.Action<bool, string, MvxColor> callback)
        {
            var service = new EDMeasureTOBSService();
            service.Post(url, tobs, callback);
        }

        public void PostChangeSchemaData(string url, ChangeSchemaData schema, System.Action<bool, string, MvxColor> callback)
        {
            var service = new EDMeasureChangeSchemaService();
            service.Post(url, schema, callback);
        }

        public void PostChairTestData(string url, ChairTestData testData, System.Action<bool, string, MvxColor> callback)
        {
            var service = new EDMeasureChairTestService();
            service.Post(url, testData, callback);
        }

        public void PostNutritionSchemaData(string url, NutritionSchema nutrition, System.Action<bool, string, MvxColor> callback)
        {
            var service = new EDMeasureNutritionSchemaService();
            service.Post(url, nutrition, callback);
        }

        public void PostBMIData(string url, BMIData bmiData, Action<bool, string, MvxColor> callback)
        {
            var service = new EDMeasureBMIService();
            service.Post(url, bmiData, callback);
        }

        public void PostPainScaleData(string url, PainScaleData scaleData, Action<bool, string, MvxColor> callback)
        {
            var service = new EDMeasurePainScaleService();
            service.Post(url, scaleData, callback);
        }

        public void PostDepressionData(string url, PostDepressionSchemaData depressionData, Action<bool, string, MvxColor> callback)
        {
            var service = new EDMeasurePostDepressionService();
            service.Post(url, depressionData, callback);
        }

        public void PostEarlySigns(string url, EarlySignsSchemaData earlyData, Action<bool, string, MvxColor> callback)
        {
            var service = new EDMeasureEarlySignsService();
            service.Post(url, earlyData, callback);
        }

        /// <summary>
        /// Delegates like the others; the parameter list only wraps over two lines.
        /// </summary>
        public void PostFallRegistration(string url, FallRegistration fallRegistration,
            Action<bool, string, MvxColor> callback)
        {
            var service = new EDMeasureFallRegistrationService();
            service.Post(url, fallRegistration, callback);
        }
    }
}
