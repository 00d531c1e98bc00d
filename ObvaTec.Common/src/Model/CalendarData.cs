/*
 * Receives the calendar sync payload. It holds events, their links to to-do lists, the lists and
 * their items, ids of deleted events, audio files, messages and measurement wizards, plus the
 * server's sync time.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObvaTec.Common.Model
{
	public class CalendarData
	{
		[JsonProperty("events")]
		public List<Event> Events { get; set; }

		[JsonProperty("calendar_relate_todolist")]
		public List<EventTodolist> EventToDoLists { get; set; }

		[JsonProperty("todolist")]
		public List<TodoList> TodoLists { get; set; }

		[JsonProperty("todolist_items")]
		public List<TodoListItem> TodoListItems { get; set; }

		/// <summary>
		/// Deleted events arrive as bare ids, not full Event objects.
		/// </summary>
		[JsonProperty("deleted_events")]
		public List<int> DeletedEvents { get; set; }

		/// <summary>
		/// Kept as the raw string from the server, not parsed into a DateTime.
		/// </summary>
		[JsonProperty("server_sync_time")]
		public string ServerLastSyncDateTime { get; set; }

		[JsonProperty("anxiety_files")]
		public List<ObvaTec.Common.Services.MP3.AudioFileDescription> AnxietyFiles { get; set; }

		[JsonProperty("messages")]
		public List<Message> Messages { get; set; }

		/// <summary>
		/// The JSON key is "wizards", while the property is named Measurements.
		/// </summary>
		[JsonProperty("wizards")]
		public List<CustomMeasurment> Measurements { get; set; }
	}
}
