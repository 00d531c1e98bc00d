/*
 * The care-site list, read from the JSON key "caresites".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObvaTec.Common.Model
{
	public class DomainList
	{
		[JsonProperty("caresites")]
		public List<Domain> Items { get; set; }
	}
}
