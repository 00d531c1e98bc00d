/*
 * Posts a fall registration through BaseMeasureSevice and parses the response JSON into
 * FallRegistration. Unlike the other measure services, it reads a single Message string rather
 * than a list.
 */
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Portable.Services.NetServices;
using System;
using ObvaTec.Common.Services.Analytics;
using Cirrious.CrossCore;
using Cirrious.CrossCore.UI;


namespace ObvaTec.Common.Services.EarlyDetection
{
	public class EDMeasureFallRegistrationService : IBaseMeasureService<FallRegistration>
	{
		public void Post(string url, FallRegistration data, Action<bool, string,MvxColor> callback)
		{
			var baseService = new BaseMeasureSevice<FallRegistration>();

			baseService.Post(url, data, (Newtonsoft.Json.Linq.JObject jobj) =>
			{
				return jobj.ToObject<FallRegistration>();
			}, callback, (FallRegistration responseObject) =>
			{
				// A message that is null, empty or only whitespace counts as missing. It triggers
				// the analytics report tagged "FallRegistration" and the localised success text.
				if (!string.IsNullOrWhiteSpace(responseObject.Message))
				{
					return responseObject.Message;
				}
				else
				{
					Mvx.GetSingleton<IInsightsService>().ReportMessage(AnalyticsEventNames.NULLREFERENCE, AnalyticsKeyNames.MESSAGESNULLREFERENCE, $"FallRegistration");
					return LanguageExtensions.Local("data_submitted_succesfully");
				}

			}, "FallRegistration");
		}
	}
}
