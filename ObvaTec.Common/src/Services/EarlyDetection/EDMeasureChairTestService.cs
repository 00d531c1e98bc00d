/*
 * Posts a chair-test measurement through BaseMeasureSevice. It parses the response JSON into
 * ChairTestData and turns the server's messages into the user-facing text, joined by blank lines.
 * When the response has no message list, it reports a null reference to analytics under
 * "ChairTest" and falls back to the localised success text.
 */
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Portable.Services.NetServices;
using System;
using ObvaTec.Common.Services.Analytics;
using Cirrious.CrossCore;
using Cirrious.CrossCore.UI;

namespace ObvaTec.Common.Services.EarlyDetection
{
	public class EDMeasureChairTestService : IBaseMeasureService<ChairTestData>
	{
		public void Post(string url, ChairTestData data, Action<bool, string,MvxColor> callback)
		{
			var baseService = new BaseMeasureSevice<ChairTestData>();

            baseService.Post(url, data, (Newtonsoft.Json.Linq.JObject jobj) =>
            {
				return jobj.ToObject<ChairTestData>();
			}, callback, (ChairTestData responseObject) =>
			{
				if (responseObject.Messages != null)
				{
					return string.Join("\n\n", responseObject.Messages);
				}
				else
				{
					Mvx.GetSingleton<IInsightsService>().ReportMessage(AnalyticsEventNames.NULLREFERENCE, AnalyticsKeyNames.MESSAGESNULLREFERENCE, $"ChairTest");
					return LanguageExtensions.Local("data_submitted_succesfully");
				}
			}, "ChairTest");

		}
	}
}
