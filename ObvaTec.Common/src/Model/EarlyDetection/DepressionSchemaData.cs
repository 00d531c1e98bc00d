/*
 * Holds answers to five depression screening questions as nullable ints; with no JsonProperty
 * attributes, Newtonsoft.Json uses the property names themselves as keys.
 */
using Newtonsoft.Json;
using ObvaTec.Common.Utils.Validation;

namespace ObvaTec.Common.Model.EarlyDetection
{
    public class DepressionSchemaData
    {
        #region Construstor
        /// <summary>
        /// Starts every answer at -1 instead of null, so a fresh instance holds a value in each
        /// field until it is set.
        /// </summary>
        public DepressionSchemaData()
        {
            AreYouReasonablySatisfiedWithYourLife = -1;
            AreYouOftenBored = -1;
            DoYouOftenFeelHelpless = -1;
            WouldYouStillPreferToStayAtHome = -1;
            DoYouThinkYouAreWorthless = -1;
        }
        #endregion

        [ValidationAttributeCheckRequired("Are_You_Reasonably_Satisfied_With_Your_Life")]
        public int? AreYouReasonablySatisfiedWithYourLife { get; set; }
        [ValidationAttributeCheckRequired("Are_You_Often_Bored")]
        public int? AreYouOftenBored { get; set; }
        [ValidationAttributeCheckRequired("Do_You_Often_Feel_Helpless")]
        public int? DoYouOftenFeelHelpless { get; set; }
        [ValidationAttributeCheckRequired("Would_You_Still_Prefer_To_Stay_At_Home")]
        public int? WouldYouStillPreferToStayAtHome { get; set; }
        [ValidationAttributeCheckRequired("Do_You_Think_You_Are_Worthless")]
        public int? DoYouThinkYouAreWorthless { get; set; }
    }
}
