/*
 * Builds a request from a lung-disease or pregnancy check record, sends it asynchronously to the
 * care server at the given URL, and reports the outcome to the caller as a pass/fail flag plus a
 * message. Both overloads follow the same path. BuildRequest takes an endpoint path, AddParameter
 * is called once per reading, then BuildClient and ExecuteAsync run, and ExecuteAsync's callback
 * parses the JSON reply. The client is kept in the shared _currentClient field while the request
 * runs, so a second call on the same instance overwrites it. Nothing is returned; the Action is
 * the only result channel.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Exceptions;
using ObvaTec.Common.Model;
using ObvaTec.Common.Portable.Services.NetServices;
using ObvaTec.Common.Services.Analytics;
using ObvaTec.Common.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObvaTec.Common.Services.COPD
{
	public class COPDUploadService : ServiceBase, ICOPDUploadService
	{
		/// <summary>
		/// Holds the client of the latest request; each SendToServer assigns it and the callback
		/// clears it on its failure paths.
		/// </summary>
		private IRestClient _currentClient;

		/// <summary>
		/// Sends a lung-disease record; success gets true only when the reply is HTTP 200 and its
		/// JSON code is 0.
		/// </summary>
		public void SendToServer(string url, COPDRecord record, Action<bool, string> success)
		{
			IRestRequest request = BuildRequest("/measurement/index/createCOPDMeasurement");

			request.AddParameter("name", "My Measurement Measurement".Local());
			request.AddParameter("reason", record.Reason);
			// Optional yes/no answers become 1 or 0 only when answered; an unanswered one is left
			// out of the request entirely.
			if (record.DifficultyBreathing.HasValue)
			{
				request.AddParameter("difficultyBreating", record.DifficultyBreathing.Value ? 1 : 0);
			}
			if (record.IncreasedCough.HasValue)
			{
				request.AddParameter("inceasedCough", record.IncreasedCough.Value ? 1 : 0);
			}
			// Invariant culture keeps "." as the decimal separator on any device locale; 2.5 is
			// sent as "2.50".
			request.AddParameter("lungFunction", (record.LungFunction).ToString("0.00", CultureInfo.InvariantCulture.NumberFormat));
			request.AddParameter("pulse", (record.Pulse));
			request.AddParameter("state", record.State);
			if (record.ColoredSputum.HasValue)
			{
				request.AddParameter("coloredSputum", record.ColoredSputum.Value ? 1 : 0);
			}
			// A missing temperature is sent as "0.0" rather than omitted.
			request.AddParameter("temperature", ((record.Temperature ?? 0f)).ToString("0.0", CultureInfo.InvariantCulture.NumberFormat));
			// The cast truncates: a saturation of 97.8 is sent as 97.
			request.AddParameter("oxygenSaturation", ((int) record.OxygenSaturation));
			request.AddParameter("for_user", record.FormTargetUserId);
			request.AddParameter("comment", record.Comment);
			request.AddParameter("weight", (record.Weight));
			// Each extra question's key is used directly as the parameter name, with 1 for yes and
			// 0 for no.
			foreach (var yesNoQuestion in record.YesNoQuestions)
			{
				request.AddParameter(yesNoQuestion.Key, yesNoQuestion.Value ? 1 : 0);
			}
			// Each entry adds a parameter named by its Type string, carrying Value rather than
			// RawValue.
			foreach (var deviceData in record.BloodPressure)
			{
				request.AddParameter(deviceData.Type, deviceData.Value);
			}

			Mvx.Trace("Building client");
			_currentClient = BuildClient(url);
			_currentClient.ExecuteAsync(
				request,
				response =>
				{
					Mvx.Trace("client executed " + response.StatusCode);
					// Only HTTP 200 leads to parsing; any other status is turned into text by
					// GetCodeResponse.
					if (response.StatusCode == 200)
					{
						COPDResponse results = null;
						try
						{
							JsonSerializerSettings settings = new JsonSerializerSettings
							{
								NullValueHandling = NullValueHandling.Ignore
							};
							results = JsonConvert.DeserializeObject<COPDResponse>(response.Content, settings);
							Mvx.Trace("Response was:{0} {1}", results.code, results.message ?? "-");
							// Code 0 means accepted; any other code is passed back as a failure
							// with the server's message, or an empty string when there is none.
							switch (results.code)
							{
								case 0:
									success(true, results.message ?? string.Empty);
									break;
								default:
									success(false, results.message ?? string.Empty);
									break;
							}
							return;
						}
						catch (Exception ex)
						{
							// Bad JSON lands here, and so does an empty body, because it
							// deserializes to null and results.code then throws; the body is
							// traced and the caller gets a failure with no message.
							Mvx.Trace("Exception during Send Measurement error response:{0} Exc: {1}", response.Content, ex.ToLongString());
							success(false, string.Empty);
						}
					}
					else
					{
						success(false, GetCodeResponse(response.StatusCode, ""));
					}

					// Reached only on the exception and non-200 paths, since a parsed reply
					// returns early.
					_currentClient = null;
				});
		}

		/// <summary>
		/// Sends a pregnancy record; the result rules match the other overload, except that parse
		/// failures also go to the insights service and error bodies on non-200 replies are read.
		/// </summary>
		public void SendToServer(string url, PregnantRecord record, Action<bool, string> success)
		{
			IRestRequest request = BuildRequest("/PregnancyMeasurement/index/CreatePregnancyMeasurement");

			request.AddParameter("name", "MyPregnancyMeasureemnt");
			request.AddParameter("reason", record.Reason);
			if (record.AbdominalPain.HasValue)
			{
				request.AddParameter("abdominal_pains", record.AbdominalPain.Value ? 1 : 0);
			}
			if (record.Headache.HasValue)
			{
				request.AddParameter("headache", record.Headache.Value ? 1 : 0);
			}
			if (record.SightImpairment.HasValue)
			{
				request.AddParameter("flicker", record.SightImpairment.Value ? 1 : 0);
			}
			if (record.DoYouFeelLife.HasValue)
			{
				request.AddParameter("do_you_feel_life", record.DoYouFeelLife.Value ? 1 : 0);
			}
			// Values are found by DeviceDataTypes name and sent as truncated integers from
			// RawValue; a RawValue of 118.9 gives 118, and a null RawValue gives 0.
			request.AddParameter("diastolic", (int)(record.BloodPressure.FirstOrNew(x=>x.Type == DeviceDataTypes.BloodPressure_Dia.ToString()).RawValue??0));
			request.AddParameter("systolic", (int)(record.BloodPressure.FirstOrNew(x => x.Type == DeviceDataTypes.BloodPressure_Sys.ToString()).RawValue ?? 0));
			request.AddParameter("pulse", (int)(record.BloodPressure.FirstOrNew(x => x.Type == DeviceDataTypes.Pulse.ToString()).RawValue ?? 0));
			request.AddParameter("for_user", record.FormTargetUserId);
			request.AddParameter("comment", record.Comment);

			Mvx.Trace("Building client");
			_currentClient = BuildClient(url);
			_currentClient.ExecuteAsync(
				request,
				response =>
				{
					JsonSerializerSettings settings = new JsonSerializerSettings
					{
						NullValueHandling = NullValueHandling.Ignore
					};
					Mvx.Trace("client executed " + response.StatusCode);
					if (response.StatusCode == 200)
					{
						COPDResponse results = null;
						try
						{
							results = JsonConvert.DeserializeObject<COPDResponse>(response.Content, settings);
							Mvx.Trace("Response was:{0} {1}", results.code, results.message ?? "-");
							switch (results.code)
							{
								case 0:
									success(true, results.message ?? string.Empty);
									break;
								default:
									success(false, results.message ?? string.Empty);
									break;
							}
							return;
						}
						catch (Exception ex)
						{
							string message = $"Exception during Send Measurement error response:{response.Content} Exc: {ex.ToLongString()}";
							Mvx.Trace(message);
							Mvx.GetSingleton<IInsightsService>().ReportError(new Exception(message));
							success(false, string.Empty);
						}
					}
					else
					{
						// A non-200 reply with a body is read as JSON, and its "errors" token is
						// deserialized into a PregnantRecordResponse whose ToString text goes to
						// the caller.
						if (!string.IsNullOrWhiteSpace(response.Content))
						{
							string failureMessage;
							try
							{
								var serverResponse = JObject.Parse(response.Content);
								var messageFromServer = serverResponse.SelectToken("errors").ToString();
								var fullMessage = JsonConvert.DeserializeObject<PregnantRecordResponse>(messageFromServer, settings);
								failureMessage = fullMessage.ToString();
							}
							catch (Exception)
							{
								failureMessage = GetCodeResponse(response.StatusCode, "");
							}
							success(false, failureMessage);
						}
						else {
							// An empty body falls back to the generic status text.
							success(false, GetCodeResponse(response.StatusCode, ""));
						}
					}

					_currentClient = null;
				});
		}
	}
}
