/*
 * Holds only a Message string, with no JSON key attribute.
 */
using Newtonsoft.Json;

namespace ObvaTec.Common.Model
{
	public class MobileStatsResults
	{
		public string Message { get; set; }
	}
}
