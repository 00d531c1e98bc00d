/*
 * Posts a nutrition schema through BaseMeasureSevice and parses the response into NutritionSchema.
 * The user-facing text is the server's messages separated by blank lines. With no message list, it
 * reports a null reference to analytics under "NutritionSchema" and falls back to the localised
 * success text.
 */
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Portable.Services.NetServices;
using System;
using ObvaTec.Common.Services.Analytics;
using Cirrious.CrossCore;
using Cirrious.CrossCore.UI;

namespace ObvaTec.Common.Services.EarlyDetection
{
	public class EDMeasureNutritionSchemaService : IBaseMeasureService<NutritionSchema>
	{
		public void Post(string url, NutritionSchema data, Action<bool, string,MvxColor> callback)
		{
			var baseService = new BaseMeasureSevice<NutritionSchema>();

			baseService.Post(url, data, (Newtonsoft.Json.Linq.JObject jobj) =>
			{
				return jobj.ToObject<NutritionSchema>();
			}, callback, (NutritionSchema responseObject) =>
			{
				if (responseObject.Messages != null)
				{
					return string.Join("\n\n", responseObject.Messages);
				}
				else
				{
					Mvx.GetSingleton<IInsightsService>().ReportMessage(AnalyticsEventNames.NULLREFERENCE, AnalyticsKeyNames.MESSAGESNULLREFERENCE, $"NutritionSchema");
					return LanguageExtensions.Local("data_submitted_succesfully");
				}
			}, "NutritionSchema");

		}
	}
}
