/*
 * Plain JSON record for one pain point: integer x and y coordinates, a location string, an integer
 * level and a comment.
 */
using Newtonsoft.Json;

namespace ObvaTec.Common.Model.EarlyDetection
{
	public class PainPoint
	{
		[JsonProperty("x")]
		public int X { get; set; }

		[JsonProperty("y")]
		public int Y { get; set; }

		[JsonProperty("location")]
		public string Location { get; set; }

		[JsonProperty("level")]
		public int Level { get; set; }

		[JsonProperty("comment")]
		public string Comment { get; set; }
	}
}
