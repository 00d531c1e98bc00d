/*
 * Posts pain scale data through a new BaseMeasureSevice, turns the reply back into PainScaleData,
 * and builds the user message by joining its Messages with blank lines.
 */
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Portable.Services.NetServices;
using ObvaTec.Common.Services.Analytics;
using Cirrious.CrossCore;
using Newtonsoft.Json.Linq;

namespace ObvaTec.Common.Services.EarlyDetection
{	
	internal class EDMeasurePainScaleService : IBaseMeasureService<PainScaleData>
	{
		public void Post(string url, PainScaleData data, System.Action<bool, string, Cirrious.CrossCore.UI.MvxColor> callback)
		{
			var service = new BaseMeasureSevice<PainScaleData>();
            service.Post(url, data,
			    getResponseObjectFromJObject: jobj =>
                {
                    var dataResponse = jobj.ToObject<PainScaleData>();
                    return dataResponse;
                },
			    callback: callback,
				callBackMessageFormatter: (responseObject) => 
                {
					// Messages of ["Pain noted", "Call us"] give "Pain noted\n\nCall us". When
					// Messages is null, the gap is reported under the tag PainScale and a
					// localized success text is returned.
					if (responseObject.Messages != null)
					{
						return string.Join("\n\n", responseObject.Messages);
					}

					Mvx.GetSingleton<IInsightsService>().ReportMessage(AnalyticsEventNames.NULLREFERENCE, AnalyticsKeyNames.MESSAGESNULLREFERENCE, "PainScale");

					return "data_submitted_succesfully".Local();
					
				},
				handleErrorEndPoint: "PainScale"
              );
		}
	}
}
