/*
 * A measurement wizard delivered under "wizards" in calendar data, with an id, a name, an icon and
 * its steps.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObvaTec.Common.Model
{
	public class CustomMeasurment
	{
		public CustomMeasurment()
		{
			// The list is non-null right after construction; an explicit JSON null would still
			// replace it.
			Steps = new List<CustomMeasurementStep>();
		}

		[JsonProperty("id")]
		public string Id { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("icon")]
		public string Icon { get; set; }

		[JsonProperty("steps")]
		public List<CustomMeasurementStep> Steps { get; set; }
	}
}
