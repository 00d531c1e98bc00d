/*
 * Posts a change-schema measurement in one of two JSON shapes, chosen by the
 * OldVersionWhatCitizenCanDo app setting. In the old shape, the request goes through as
 * ChangeSchemaDataOld. The response's comma-separated what_citizen_can_do field is then rewritten
 * into a seven-slot boolean array before parsing. In the new shape, data is posted and parsed
 * directly as ChangeSchemaData. Both paths build the user message the same way: joined server
 * messages, or an analytics report plus the localised success text.
 */
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Portable.Services.NetServices;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObvaTec.Common.Services.Analytics;
using Cirrious.CrossCore;
using Cirrious.CrossCore.UI;

namespace ObvaTec.Common.Services.EarlyDetection
{
	public class EDMeasureChangeSchemaService:IBaseMeasureService<ChangeSchemaData>
	{
		public void Post(string url, ChangeSchemaData data, Action<bool, string,MvxColor> callback)
		{
			if (Mvx.GetSingleton<IAppSettings>().OldVersionWhatCitizenCanDo)
			{
				// The new model is re-serialised with what_citizen_can_do as a plain array and
				// then read back into the old type, so both types must agree on every other
				// property name.
				ChangeSchemaDataOld dataOld = JsonConvert.DeserializeObject<ChangeSchemaDataOld>(GetDataString(data).Replace("\n","")); 

				var baseServiceOld = new BaseMeasureSevice<ChangeSchemaDataOld>();

				baseServiceOld.Post(url, dataOld, (Newtonsoft.Json.Linq.JObject jobj) =>
				{
					return HandleOldServers(jobj);
				}, callback, (ChangeSchemaDataOld responseObject) =>
				{
					if (responseObject.Messages != null)
					{
						return string.Join("\n\n", responseObject.Messages);
					}
					else
					{
						Mvx.GetSingleton<IInsightsService>().ReportMessage(AnalyticsEventNames.NULLREFERENCE, AnalyticsKeyNames.MESSAGESNULLREFERENCE, $"ChangeSchema");
						return LanguageExtensions.Local("data_submitted_succesfully");
					}
				}, "ChangeSchema");
			}else{
				var baseService = new BaseMeasureSevice<ChangeSchemaData>();

				baseService.Post(url, data, (Newtonsoft.Json.Linq.JObject jobj) =>
				{
					return jobj.ToObject<ChangeSchemaData>();
				}, callback, (ChangeSchemaData responseObject) =>
				{
					if (responseObject.Messages != null)
					{
						return string.Join("\n\n", responseObject.Messages);
					}
					else
					{
						Mvx.GetSingleton<IInsightsService>().ReportMessage(AnalyticsEventNames.NULLREFERENCE, AnalyticsKeyNames.MESSAGESNULLREFERENCE, $"ChangeSchema");
						return LanguageExtensions.Local("data_submitted_succesfully");
					}
				}, "ChangeSchema");
			}
		}

		/// <summary>
		/// Converts a response such as "1,3" into [true,false,true,false,false,false,false]. Tokens
		/// that are not integers or fall outside 1..7 are skipped, and duplicates just set the same
		/// slot again.
		/// </summary>
		ChangeSchemaDataOld HandleOldServers(JObject jobj)
		{
			var whatCitizenCanDo = jobj ["what_citizen_can_do"].ToString().Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
			bool[] booleans = new bool[7];
            foreach (var wcc in whatCitizenCanDo){
				int n;
				if (!int.TryParse(wcc, out n) || n < 1 || n > booleans.Length)
					continue;
				var i = n - 1;
				booleans[i] = true;
			}
			var cfgArray = JsonConvert.SerializeObject(booleans);
			// The field must hold a JSON array, not a string, before ToObject can fill the old
			// model's array property.
			jobj["what_citizen_can_do"] = JArray.Parse(cfgArray);
			return jobj.ToObject<ChangeSchemaDataOld>();
		}

		/// <summary>
		/// Serialises the whole object, then overwrites what_citizen_can_do with a separate
		/// serialisation of data.WhatCitizenCanDo. It returns indented JSON text, which is why the
		/// caller strips the newlines.
		/// </summary>
		private string GetDataString(ChangeSchemaData data)
		{
			var jobj = JObject.Parse(JsonConvert.SerializeObject(data));
			var cfgArray = JsonConvert.SerializeObject(data.WhatCitizenCanDo);
			jobj["what_citizen_can_do"] = JArray.Parse(cfgArray);
			return jobj.ToString();
		}
	}
}
