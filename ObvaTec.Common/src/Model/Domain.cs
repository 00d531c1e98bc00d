/*
 * One care site from the server list, with its display name, site address and calendar feed
 * address.
 */
using Newtonsoft.Json;

namespace ObvaTec.Common.Model
{
	public class Domain
	{
		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("siteurl")]
		public string SiteUrl { get; set; }

		[JsonProperty("icalurl")]
		public string IcalFeedUrl { get; set; }
	}
}
