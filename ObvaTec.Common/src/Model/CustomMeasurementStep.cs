/*
 * Describes one step of a server-defined measurement wizard: its label, icon, class name, question
 * and the device data type it collects, all as plain strings.
 */
using Newtonsoft.Json;

namespace ObvaTec.Common.Model
{
	public class CustomMeasurementStep
	{
		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("icon")]
		public string Icon { get; set; }

		[JsonProperty("classname")]
		public string ClassName { get; set; }

		[JsonProperty("question")]
		public string Question { get; set; }

		[JsonProperty("devicedata_type")]
		public string DeviceDataType { get; set; }
	}
}
