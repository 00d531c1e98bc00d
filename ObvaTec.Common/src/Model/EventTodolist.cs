/*
 * Links one calendar event to one to-do list by their ids, one row per event and list pair.
 */
using ObvaTec.Common.Services.Repository;
using Newtonsoft.Json;

namespace ObvaTec.Common.Model
{
	public class EventTodolist : ICSVTable
	{
		[JsonProperty("id")]
		public int Id { get; set; }

		[JsonProperty("event_id")]
		public int EventId { get; set; }

		[JsonProperty("todolist_id")]
		public int TodoListId { get; set; }
	}
}
