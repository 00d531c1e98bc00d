/*
 * Holds one chair rise test result, mapped to JSON names: the counter, the target user, a triage
 * colour and messages, a saved flag and a comment, plus a local sync date and a fixed type name.
 */
using Newtonsoft.Json;

using System;

using ObvaTec.Common.Services.Repository;

namespace ObvaTec.Common.Model.EarlyDetection
{
    /// <summary>
    /// Chair rise test model
    /// </summary>
    public class ChairTestData : ISyncModel, ICSVTable, ITriageResult, IEarlyDetection
    {
        #region ICSVTable
        [JsonIgnore]
        public int Id { get; set; }
        #endregion
        [JsonProperty("counter")]
        public int Counter { get; set; }

        /// <summary>
        /// The target user id is sent as "for_user", the same JSON name that BMIData uses for its
        /// User property.
        /// </summary>
        [JsonProperty("for_user")]
        public string FormTargetUserId { get; set; }

        #region ITriageResult

        [JsonProperty("color")]
        public string Color { get; set; }

        [JsonProperty("messages")]
        public string[] Messages { get; set; }

        #endregion

        [JsonProperty("saved")]
        public bool Saved { get; set; }

        #region ISyncData

        /// <summary>
        /// Excluded from JSON, because JsonIgnore wins over the JsonProperty beside it.
        /// </summary>
        [JsonIgnore]
        [JsonProperty("sync_date")]
        public DateTime? SyncDate { get; set; }
        
        #endregion

        #region IEarlyDetection

        [JsonProperty("comment")]
        public string Comment { get; set; }
        #endregion

        #region ICSVTable

            [JsonIgnore]
            public string TypeName { get { return "ChairTest"; } }
        #endregion
    }
}
