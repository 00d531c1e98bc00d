/*
 * One reading from a measuring device, with a value and unit, an optional raw value and unit, and
 * when and for whom it was taken. It is both a JSON model and a locally stored row that can be
 * synced.
 */
using System;
using ObvaTec.Common.Services.Repository;
using Newtonsoft.Json;

namespace ObvaTec.Common.Model
{
    public class DeviceData : ISyncModel, ICSVTable
	{
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("value")]
        public double Value { get; set; }

        [JsonProperty("unit")]
        public string Unit { get; set; }

		/// <summary>
		/// Nullable; the pregnancy upload reads this field and sends 0 when it is null.
		/// </summary>
		[JsonProperty("raw_value")]
		public double? RawValue { get; set; }

		[JsonProperty("raw_unit")]
		public string RawUnit { get; set; }

        [JsonProperty("device")]
        public string Device { get; set; }

		[JsonProperty("measurement_date")]
		public DateTime MeasurementDate { get; set; }

		[JsonProperty("remote_id")]
		public int? RemoteId { get; set; }

		[JsonProperty("group_id")]
		public int? GroupId { get; set; }

		[JsonProperty("comment")]
		public string Comment { get; set; }

		[JsonProperty("for_user")]
		public string FormTargetUserId { get; set; }

		public DateTime? SyncDate { get; set; }

		/// <summary>
		/// Fixed type label, the same for every instance.
		/// </summary>
		public string TypeName { get { return "DeviceData"; } }

		/// <summary>
		/// Local key, excluded from JSON.
		/// </summary>
		[JsonIgnore]
		public int Id { get; set; }
	}
}
