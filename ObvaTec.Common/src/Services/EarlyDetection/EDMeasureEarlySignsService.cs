/*
 * Posts an early-signs schema through BaseMeasureSevice. It parses the response JSON into
 * EarlySignsSchemaData and builds the user-facing text from its messages, one blank line between
 * each. When the response has no message list, it reports a null reference to analytics under
 * "EarlySigns" and falls back to the localised success text.
 */
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Portable.Services.NetServices;
using System;
using ObvaTec.Common.Services.Analytics;
using Cirrious.CrossCore;
using Cirrious.CrossCore.UI;

namespace ObvaTec.Common.Services.EarlyDetection
{
	public class EDMeasureEarlySignsService:IBaseMeasureService<EarlySignsSchemaData>
	{
		public void Post(string url, EarlySignsSchemaData data, Action<bool, string,MvxColor> callback)
		{
			var baseService = new BaseMeasureSevice<EarlySignsSchemaData>();

			baseService.Post(url, data, (Newtonsoft.Json.Linq.JObject jobj) =>
			{
				return jobj.ToObject<EarlySignsSchemaData>();
			}, callback, (EarlySignsSchemaData responseObject) =>
			{
				if (responseObject.Messages != null)
				{
					return string.Join("\n\n", responseObject.Messages);
				}
				else
				{
					Mvx.GetSingleton<IInsightsService>().ReportMessage(AnalyticsEventNames.NULLREFERENCE, AnalyticsKeyNames.MESSAGESNULLREFERENCE, $"EarlySigns");
					return LanguageExtensions.Local("data_submitted_succesfully");
				}

			}, "EarlySigns");
		}
	}
}
