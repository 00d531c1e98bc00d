/*
 * Holds one set of vital-sign readings for a target user: pulse, awareness, temperature,
 * respiration and systolic blood pressure. The numeric readings are not nullable, so any reading
 * absent from the JSON stays 0 rather than null. Unlike the other screening models in this
 * namespace, it has no form or validation attributes.
 */
using ObvaTec.Common.Services.Repository;
using Newtonsoft.Json;

namespace ObvaTec.Common.Model.EarlyDetection
{
    
    public class TobsData : ISyncModel, ICSVTable, ITriageResult, IEarlyDetection
    {
        [JsonIgnore] public int Id { get; set; }
        [JsonProperty(PropertyName = "for_user")] public string FormTargetUserId { get; set; }

        [JsonProperty(PropertyName = "pulse")] public int Pulse { get; set; }
        
        [JsonProperty(PropertyName = "awareness")] public string Awareness { get; set; }
        
        [JsonProperty(PropertyName = "temperature")] public float Temperature { get; set; }
        
        [JsonProperty(PropertyName = "respiration")] public int Respiration { get; set; }
        
        [JsonProperty(PropertyName = "systolic_blood_pressure")] public int SystolicBloodPressure { get; set; }

        [JsonProperty(PropertyName = "color")] public string Color { get; set; }

        /// <summary>
        /// Submitted is an int, not a bool, so it holds whatever number the server sends.
        /// </summary>
        [JsonProperty(PropertyName = "submitted")] public int Submitted { get; set; }

        [JsonProperty(PropertyName = "messages")] public string[] Messages { get; set; }

        /// <summary>
        /// JsonIgnore takes precedence over the JsonProperty name, so SyncDate stays local and
        /// never reaches the payload.
        /// </summary>
        [JsonProperty(PropertyName = "sync_date")] [JsonIgnore] public System.DateTime? SyncDate { get; set; }

        [JsonProperty(PropertyName = "comment")] public string Comment { get; set; }

        /// <summary>
        /// Kept out of the JSON; other code identifies this record by the constant "TOBS".
        /// </summary>
        [JsonIgnore]
        public string TypeName {
            get { return "TOBS"; }
        }
    } // end class
}
