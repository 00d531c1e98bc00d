/*
 * Maps one calendar entry from the server, including its times, location, completion state, icon
 * and reminder settings. It adds local fields for alarm handling and change tracking and also
 * serves as a repository row through ICSVTable.
 */
using System;
using Cirrious.CrossCore;
using Newtonsoft.Json;
using ObvaTec.Common.Services.Repository;

namespace ObvaTec.Common.Model
{
	public class Event : ICSVTable
	{
		[JsonProperty("Id")]
		public int Id { get; set; }

		/// <summary>
		/// Summary is filled from the JSON "Subject" field.
		/// </summary>
		[JsonProperty("Subject")]
		public string Summary { get; set; }

		[JsonProperty("Description")]
		public string Description { get; set; }

		[JsonProperty("StartTime")]
		public DateTime StartTime { get; set; }

		[JsonProperty("EndTime")]
		public DateTime EndTime { get; set; }

		[JsonProperty("Location")]
		public string Location { get; set; }

		[JsonProperty("done_date")]
		public DateTime DoneDate { get; set; }

		/// <summary>
		/// Nullable, so an absent done flag stays distinct from 0.
		/// </summary>
		[JsonProperty("done")]
		public int? Done { get; set; }

		[JsonProperty("iconname")]
		public string Icon { get; set; }

		/// <summary>
		/// The all-day flag arrives as an int, not a bool.
		/// </summary>
		[JsonProperty("IsAllDayEvent")]
		public int AllDayEvent { get; set; }

		[JsonProperty("Color")]
		public int Color { get; set; }

		[JsonProperty("feedback")]
		public string Feedback { get; set; }

		[JsonProperty("userid")]
		public int UserId { get; set; }

		[JsonProperty("longitude")]
		public float Longitude { get; set; }

		[JsonProperty("latitude")]
		public float Latitude { get; set; }

		[JsonProperty("date_modified")]
		public DateTime DateModified { get; set; }

		/// <summary>
		/// This property, NotifyTime, AlarmAcknowledged and Dirty carry no JsonProperty, so
		/// Json.NET still reads and writes them under their C# names.
		/// </summary>
		public bool PostponeUsed { get; set; }

		[JsonProperty("notify_before")]
		public float? NotifyBefore { get; set; }

		[JsonProperty("notify_before_interval")]
		public string NotifyBeforeInterval { get; set; }

		[JsonProperty("userDefinedIcon")]
		public int UserDefined { get; set; }

		[JsonProperty("iconId")]
		public string IconId { get; set; }

		[JsonProperty("hasMoreData")]
		public int HasMoreData { get; set; }

		public DateTime NotifyTime { get; set; }

		public bool AlarmAcknowledged { get; set; }

		public bool Dirty { get; set; }

		/// <summary>
		/// A new two-item array is built on every read, UserDefined first and then Icon;
		/// UserDefined 1 with Icon null gives {1, null}.
		/// </summary>
		public object[] IconParameters { get { return new object[] { UserDefined, Icon }; } }
	}
}
