/*
 * Payload for filing an issue with a title, description, project id and assignee id.
 */
using System.Net.Http;
using Newtonsoft.Json;

namespace ObvaTec.Common.Model
{
	public class Issue
	{
		[JsonProperty("title")]
		public string Title { get; set; }

		[JsonProperty("description")]
		public string Description { get; set; }

		/// <summary>
		/// ProjectId is written under the JSON key "id".
		/// </summary>
		[JsonProperty("id")]
		public int ProjectId { get; set; }

		[JsonProperty("assignee_id")]
		public int UserAssign { get; set; }
	}
}
