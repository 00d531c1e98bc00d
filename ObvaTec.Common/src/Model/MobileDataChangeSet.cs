/*
 * Wraps MobileDataChanges under "data", together with the server sync time as a string.
 */
using Newtonsoft.Json;

namespace ObvaTec.Common.Model
{
	public class MobileDataChangeSet
	{
		[JsonProperty("data")]
		public MobileDataChanges Data { get; set; }

		[JsonProperty("server_sync_time")]
		public string ServerSyncTime { get; set; }
	}
}
