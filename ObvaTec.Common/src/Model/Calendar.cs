/*
 * Wraps the calendar sync reply, whose payload sits under the JSON "data" key.
 */
using Newtonsoft.Json;

namespace ObvaTec.Common.Model
{
	public class Calendar
	{
		[JsonProperty("data")]
		public CalendarData Data { get; set; }
	}
}
