/*
 * Pain-scale record for early detection, serialized with Newtonsoft and usable as a repository CSV
 * table. Its points live in PainPoints, and X, Y and PainPoint are JSON-ignored views on the first
 * point that create it on demand, so callers working with a single point need no array handling.
 * Color and Messages are excluded from JSON and serve the triage interface, while server responses
 * arrive in Responses under the messages key.
 */
using System;
using Cirrious.CrossCore;
using ObvaTec.Common.Services.Repository;
using Newtonsoft.Json;

namespace ObvaTec.Common.Model.EarlyDetection
{
    public class PainScaleData : ISyncModel, ICSVTable, ITriageResult
    {
        [JsonIgnore] public int Id { get; set; }

        [JsonProperty("for_user")] public string FormTargetUserId { get; set; }

        [JsonProperty("area")] public string Area { get; set; }
        [JsonProperty("location")] public string Location { get; set; }

        [JsonIgnore]
        public int X
        {
            get { return PainPoints?.Length > 0 ? PainPoints[0].X : 0; }
            // Reading gives 0 when PainPoints is null or empty. Writing to a null array creates
            // one point: setting X to 3 gives [{X=3, Y=0}], and a later Y of 7 updates that same
            // point. An empty array is left as it is, and the value is dropped.
            set
            {
                if (PainPoints == null)
                    PainPoints = new[] { new PainPoint { X = value, Y = 0 } };
                if (PainPoints.Length > 0)
                    PainPoints[0].X = value;
            }
        }

        [JsonIgnore]
        public int Y
        {
            get { return PainPoints?.Length > 0 ? PainPoints[0].Y : 0; }
            set
            {
                if (PainPoints == null)
                    PainPoints = new[] { new PainPoint { X = 0, Y = value } };
                if (PainPoints.Length > 0)
                    PainPoints[0].Y = value;
            }
        }

        [JsonIgnore]
        public PainPoint PainPoint => PainPoints?.Length > 0 ? PainPoints[0] : (PainPoints = new[] { new PainPoint { Level = 5 } })[0];

        [JsonProperty("painpoints")] public PainPoint[] PainPoints { get; set; }

        private string _comment;
        /// <summary>
        /// Never returns null; an unset or null comment reads as an empty string.
        /// </summary>
        [JsonProperty("comment")] public string Comment { get { return _comment ?? string.Empty; } set { _comment = value; } }

        [JsonIgnore] public string Color { get; set; }

        [JsonProperty("saved")] public bool Saved { get; set; }

        [JsonProperty("messages")] public Response[] Responses { get; set; }

        [JsonIgnore] public string[] Messages { get; set; }

        /// <summary>
        /// JsonIgnore overrides the JsonProperty here, so sync_date is neither written to nor read
        /// from JSON.
        /// </summary>
        [JsonProperty("sync_date", PropertyName = "sync_date"), JsonIgnore] public DateTime? SyncDate { get; set; }

        [JsonIgnore] public string TypeName => "PainScale";
    }

    public class Response
    {
        [JsonProperty("color")] public string Color { get; set; }
        [JsonProperty("name")] public string Name { get; set; }
        [JsonProperty("message")] public string MessageText { get; set; }
        [JsonProperty("customMessage")] public string CustomMessage { get; set; }
    }

    public enum PainScaleState
    {
        PositionEnd,
        StartMovement,
        Delete,
        EndSubmit,
        Cancel,
        CancelPosition,
        /// <summary>
        /// Each alias shares the value of its target: CorrectPosition and PositionEnd are 0, Move
        /// and StartMovement 1, Deleted and Delete 2, Submitted and EndSubmit 3. A switch therefore
        /// cannot list both names of a pair, and ToString may print either name.
        /// </summary>
        CorrectPosition = PositionEnd,
        Move = StartMovement,
        Deleted = Delete,
        Submitted = EndSubmit
    }
}
