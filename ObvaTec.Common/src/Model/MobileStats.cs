/*
 * Device and app details for statistics: user id, server name, OS and its version, app version and
 * an identifier, each under a lowercase JSON key such as "mobilappversion".
 */
using Newtonsoft.Json;

namespace ObvaTec.Common.Model
{
	public class MobileStats
	{
		[JsonProperty("userid")]
		public int UserId { get; set; }

		[JsonProperty("server_name")]
		public string ServerName { get; set; }

		[JsonProperty("os")]
		public string OS { get; set; }

		[JsonProperty("osversion")]
		public string OSVersion { get; set; }

		[JsonProperty("mobilappversion")]
		public string MobileVersion { get; set; }

		[JsonProperty("identifier")]
		public string Identifier { get; set; }
	}
}
