/*
 * Fall alert payload with the user name, the position as latitude and longitude, and the recording
 * time as a string under "recordeddatetimeutc".
 */
using Newtonsoft.Json;

namespace ObvaTec.Common.Model
{
	public class FallAlarm
	{
		[JsonProperty("username")]
		public string UserName { get; set; }

		[JsonProperty("latitude")]
		public double Latitude { get; set; }

		[JsonProperty("longitude")]
		public double Longitude { get; set; }

		[JsonProperty("recordeddatetimeutc")]
		public string RecordedDateTimeUtc { get; set; }
	}
}
