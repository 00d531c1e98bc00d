using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObvaTec.Common.Model
{
	public class MobileDataChanges
	{
		[JsonProperty("events")]
		public List<Event> Events { get; set; }

		[JsonProperty("todolist_items")]
		public List<TodoListItem> TodoListItems { get; set; }
	}
}
