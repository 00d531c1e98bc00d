/*
 * Holds one depression screening for a target user: five yes/no style questions stored as strings,
 * JSON names, form keys and required checks. Each answer is bound by its first string argument to
 * the same key in both AutoForm and ValidationAttributeCheckRequired, and the second AutoForm
 * argument repeats the property name. Color, messages and a comment sit alongside the answers in
 * the JSON object. The answers are never parsed in this class; they are kept exactly as received.
 */
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Utils.AutoForm;
using ObvaTec.Common.Utils.Validation;
using Newtonsoft.Json;

namespace ObvaTec.Common.Model.EarlyDetection {
    
    public class PostDepressionSchemaData : ISyncModel, ICSVTable, ITriageResult, IEarlyDetection, IAutoFormModel  {

        [JsonIgnore]
        public int Id { get; set; }
        [JsonProperty(PropertyName = "for_user")]
        public string FormTargetUserId { get; set; }
        
        /// <summary>
        /// The key passed to AutoForm and to the validation attribute must stay identical, as it
        /// does for each question below.
        /// </summary>
        [AutoForm("Are_You_Reasonably_Satisfied_With_Your_Life", "AreYouReasonablySatisfiedWithYourLife")]
        [JsonProperty(PropertyName = "satisfied_with_life")]
        [ValidationAttributeCheckRequired("Are_You_Reasonably_Satisfied_With_Your_Life", "")]
        public string AreYouReasonablySatisfiedWithYourLife { get; set; }
        
        [AutoForm("Are_You_Often_Bored", "AreYouOftenBored")]
        [JsonProperty(PropertyName = "feel_bored")]
        [ValidationAttributeCheckRequired("Are_You_Often_Bored", "")]
        public string AreYouOftenBored { get; set; }
        
        [JsonProperty(PropertyName = "feel_helpless")]
        [ValidationAttributeCheckRequired("Do_You_Often_Feel_Helpless", "")]
        [AutoForm("Do_You_Often_Feel_Helpless", "DoYouOftenFeelHelpless")]
        public string DoYouOftenFeelHelpless { get; set; }
        
        [AutoForm("Would_You_Still_Prefer_To_Stay_At_Home", "WouldYouStillPreferToStayAtHome")]
        [ValidationAttributeCheckRequired("Would_You_Still_Prefer_To_Stay_At_Home", "")]
        [JsonProperty(PropertyName = "prefer_to_stay_home")]
        public string WouldYouStillPreferToStayAtHome { get; set; }
        
        /// <summary>
        /// The JSON name "worth_anything" does not follow the property name, so the server field
        /// must keep this exact spelling.
        /// </summary>
        [JsonProperty(PropertyName ="worth_anything")]
        [AutoForm("Do_You_Think_You_Are_Worthless", "DoYouThinkYouAreWorthless")]
        [ValidationAttributeCheckRequired("Do_You_Think_You_Are_Worthless", "")]
        public string DoYouThinkYouAreWorthless { get; set; }
        
        [JsonProperty(PropertyName = "color")]
        public string Color { get; set; }

        [JsonProperty(PropertyName = "messages")]
        public string[] Messages { get; set; }

        /// <summary>
        /// JsonIgnore overrides the JsonProperty name, so SyncDate is never written to or read from
        /// JSON.
        /// </summary>
        [JsonIgnore]
        [JsonProperty(PropertyName = "sync_date")]
        public System.DateTime? SyncDate { get; set; }

        [JsonProperty(PropertyName = "comment")]
        public string Comment { get; set; }

        /// <summary>
        /// The returned string is "DepressionSchema", not the class name, so anything matching on
        /// TypeName has to use that literal.
        /// </summary>
        [JsonIgnore]
        public string TypeName {
            get {
                return "DepressionSchema";
            }
        }

    }    
}
