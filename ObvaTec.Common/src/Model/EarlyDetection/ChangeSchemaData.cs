/*
 * Holds one early-detection assessment record: nullable integer answers grouped into form
 * sections, a free-text comment per question, and one multi-select answer stored as seven boolean
 * flags. Those flags are the only state behind four views of the same answer: a string array for
 * JSON, a bool array, a comma-separated 0/1 string, and a list of 1-based codes. An incoming JSON
 * array goes through WhatCitizenCanDoServer's setter, then ParseArrayBool, then WhatCitizenCanDo's
 * setter, which writes the flags. The getters rebuild each view from the flags. The bool array and
 * the 0/1 string share one slot order that starts with "nothing", while the code list follows
 * WhatCanCitizenCanDoConsts, which lists "nothing" last.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaTec.Common.Services.Repository;
using Newtonsoft.Json;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Utils.AutoForm;
using ObvaTec.Common.Utils.Validation;
using System;
using System.Linq;

namespace ObvaTec.Common.Model.EarlyDetection
{
    public class ChangeSchemaData : ISyncModel, ICSVTable, ITriageResult, IEarlyDetection, IAutoFormModel
    {
        /// <summary>
        /// Its order sets the codes produced by WhatCitizenCanDoOld: flowers is 1, bed_linens 2,
        /// waste 3, dish 4, toilet_bath 5, post 6 and nothing 7. This order differs from the slot
        /// order used by WhatCitizenCanDo and WhatCitizenCanDoDatabase, so reordering it changes
        /// the codes but not the flags.
        /// </summary>
        private string[] WhatCanCitizenCanDoConsts =
        {
            "flowers", "bed_linens", "waste", "dish", "toilet_bath", "post", "nothing"
        };

        /// <summary>
        /// JsonIgnore keeps the record key out of serialized JSON, so it is not sent or read with
        /// the form data.
        /// </summary>
        [JsonIgnore]
        public int Id { get; set; }

        [JsonProperty("for_user")]
        public string FormTargetUserId { get; set; }

        #region masrking

        /// <summary>
        /// Each answer is an int? and stays null until it is set. Newtonsoft reads and writes it
        /// under the snake_case name given in JsonProperty.
        /// </summary>
        [AutoForm("Mood", GroupName = "Mental and Social", IncludeComment = true, AnswerList = new[] { "Glad/Positive", "Neutral", "Sad/Negative" },RedGroupColor = 80,BlueGroupColor = 90,GreenGroupColor = 120)]
        [ValidationAttributeCheckRequired("Mood", "")]
        [JsonProperty("mood")]
        public int? Mood { get; set; }

        [AutoForm("Memory", GroupName = "Mental and Social", IncludeComment = true, AnswerList = new[] { "Good", "Fluctuating", "Forgetful" })]
        [ValidationAttributeCheckRequired("Memory", "")]
        [JsonProperty("memory")]
        public int? Memory { get; set; }

        [AutoForm("Social Activity", "SocialActivity", GroupName = "Mental and Social", IncludeComment = true, AnswerList = new[] { "Active", "Little Active", "Passive" })]
        [ValidationAttributeCheckRequired("Social Activity", "")]
        [JsonProperty("social_activity")]
        public int? SocialActivity { get; set; }

        [AutoForm("Sleep Problems", "SleepDisorder", GroupName = "Mental and Social", IncludeComment = true, AnswerList = new[] { "Rarely", "Occasionally", "Often" })]
        [ValidationAttributeCheckRequired("Sleep Problems", "")]
        [JsonProperty("sleep_disorder")]
        public int? SleepDisorder { get; set; }

        [AutoForm("How about home out", "HowDoesTheHomeLook", GroupName = "Home_cs", IncludeComment = true, AnswerList = new[] { "Very Tidy", "Tidy", "Less Tidy" }, RedGroupColor = 80, BlueGroupColor = 90, GreenGroupColor = 120)]
        [ValidationAttributeCheckRequired("How about home out", "")]
        [JsonProperty("how_does_the_home_look")]
        public int? HowDoesTheHomeLook { get; set; }
        /// <summary>
        /// This flag and the six after it are JsonIgnore, so none of them is serialized directly.
        /// They reach JSON only through WhatCitizenCanDoServer, which is mapped to
        /// "what_citizen_can_do".
        /// </summary>
        [DbIgnore]
        [JsonIgnore]
        [AutoFormMultiAnswer("Flowers", "What does citizen himself")]
        public bool WhatCitizenCanDoFlower { get; set; }

        [JsonIgnore]
        [DbIgnore]
        [AutoFormMultiAnswer("Bed Rescue", "What does citizen himself")]
        public bool WhatCitizenCanDoBedLinens { get; set; }
        [DbIgnore]
        [JsonIgnore]
        [AutoFormMultiAnswer("Waste", "What does citizen himself")]
        public bool WhatCitizenCanDoWaste { get; set; }


        [JsonIgnore]
        [DbIgnore]
        [AutoFormMultiAnswer("Dishwashing", "What does citizen himself")]
        public bool WhatCitizenCanDoDish { get; set; }

        [JsonIgnore]
        [DbIgnore]
        [AutoFormMultiAnswer("Toilet/Bathroom", "What does citizen himself")]
        public bool WhatCitizenCanDoToilet { get; set; }

        [DbIgnore]
        [JsonIgnore]
        [AutoFormMultiAnswer("Post", "What does citizen himself")]
        public bool WhatCitizenCanDoPost { get; set; }

        /// <summary>
        /// Besides being an ordinary slot, this flag takes precedence in the WhatCitizenCanDo
        /// getter, where it hides every other flag.
        /// </summary>
        [DbIgnore]
        [JsonIgnore]
        [AutoFormMultiAnswer("Nothing", "What does citizen himself",UnSelectOption = true)]
        public bool WhatCitizenCanDoNothing { get; set; }

        [JsonProperty("what_citizen_can_do")]
        [AutoForm("What does citizen himself", "WhatCitizenCanDoServer", GroupName = "Home_cs", IncludeComment = true,
            AnswerList
                = new[] { "Flowers", "Bed Rescue", "Waste", "Dishwashing", "Toilet/Bathroom", "Post", "Nothing" }, MultiSelect = true, CommentVariableName = "WhatCitizenCanDoComment"
            )]
        public string[] WhatCitizenCanDoServer
        {
            get
            {
                // Builds the list from scratch on every read, so changing the returned array does
                // not change the flags.
                List<string>  lst = new List<string>();

                // "nothing" is added first whenever its flag is set, and the other tokens follow
                // in slot order. With Nothing and Post set, the result is ["nothing","post"].
                if (WhatCitizenCanDoNothing)
                    lst.Add("nothing");
                if (WhatCitizenCanDoFlower)
                    lst.Add("flowers");
                if (WhatCitizenCanDoBedLinens)
                    lst.Add("bed_linens");
                if (WhatCitizenCanDoWaste)
                    lst.Add("waste");
                if (WhatCitizenCanDoDish)
                    lst.Add("dish");
                if (WhatCitizenCanDoToilet)
                    lst.Add("toilet_bath");
                if (WhatCitizenCanDoPost)
                    lst.Add("post");
                return lst.ToArray();
            }
            // A null array becomes an empty bool array, which the WhatCitizenCanDo setter ignores,
            // so a null value leaves the current flags unchanged.
            set
            {
                WhatCitizenCanDo = ParseArrayBool(value);
            }
        }

        /// <summary>
        /// Maps tokens to the seven-slot order: index 0 is nothing, then flowers, bed_linens,
        /// waste, dish, toilet_bath and post. Matching uses string equality, so it is
        /// case-sensitive. Unknown tokens are dropped, and a repeated token counts once. For
        /// example, ["post","flowers"] gives {false,true,false,false,false,false,true}.
        /// </summary>
        private bool[] ParseArrayBool(string[] array)
        {
            if (array != null)
            {
                return new[]
                {
                    array.Contains("nothing"), array.Contains("flowers"), array.Contains("bed_linens"), array.Contains("waste"),
                    array.Contains("dish"), array.Contains("toilet_bath"), array.Contains("post")
                };
            }

            // A zero-length result is below the seven-slot minimum, so the WhatCitizenCanDo setter
            // discards it.
            return new bool[0];
        }


        /// <summary>
        /// Seven-slot view of the flags, indexed 0 = nothing, 1 = flowers through 6 = post.
        /// ParseArrayBool and WhatCitizenCanDoDatabase use the same layout.
        /// </summary>
        [DbIgnore]
        [JsonIgnore]
        public bool[] WhatCitizenCanDo
        {
            get
            {
                // When "nothing" is set, the other six slots are reported as false even if their
                // flags are still true. This is the only view that hides them;
                // WhatCitizenCanDoServer and WhatCitizenCanDoDatabase still show them.
                if (WhatCitizenCanDoNothing)
                    return new[] { true,false,false,false,false,false,false};
                return new List<bool>() { WhatCitizenCanDoNothing, WhatCitizenCanDoFlower, WhatCitizenCanDoBedLinens, WhatCitizenCanDoWaste, WhatCitizenCanDoDish, WhatCitizenCanDoToilet, WhatCitizenCanDoPost }.ToArray();
            }
            set
            {
                // A null array or one with fewer than seven items leaves every flag as it was, and
                // items past index 6 are ignored.
                if (value == null || value.Length < 7)
                    return;
                WhatCitizenCanDoFlower = value[1];
                WhatCitizenCanDoBedLinens = value[2];
                WhatCitizenCanDoWaste = value[3];
                WhatCitizenCanDoDish = value[4];
                WhatCitizenCanDoToilet = value[5];
                WhatCitizenCanDoPost = value[6];
                WhatCitizenCanDoNothing = value[0];
            }
        }

        /// <summary>
        /// Stores the flags as seven comma-separated 0/1 digits in slot order. Setting Nothing and
        /// Post gives "1,0,0,0,0,0,1".
        /// </summary>
        [JsonIgnore]
        public string WhatCitizenCanDoDatabase
        {
            get
            {
                return $"{Convert.ToInt32(WhatCitizenCanDoNothing)},{Convert.ToInt32(WhatCitizenCanDoFlower)},{Convert.ToInt32(WhatCitizenCanDoBedLinens)},{Convert.ToInt32(WhatCitizenCanDoWaste)},{Convert.ToInt32(WhatCitizenCanDoDish)},{Convert.ToInt32(WhatCitizenCanDoToilet)},{Convert.ToInt32(WhatCitizenCanDoPost)}";
            }
            set
            {
                // The setter expects at least seven integer parts. Any nonzero integer becomes
                // true. A null value, fewer than seven parts, or a part that is not an integer
                // throws, and flags assigned before the failing part keep their new values.
                var q = value.Split(',');

               WhatCitizenCanDoNothing  =Convert.ToBoolean(Convert.ToInt32(q[0]));
               WhatCitizenCanDoFlower = Convert.ToBoolean(Convert.ToInt32(q[1]));
              WhatCitizenCanDoBedLinens = Convert.ToBoolean(Convert.ToInt32(q[2]));
             WhatCitizenCanDoWaste = Convert.ToBoolean(Convert.ToInt32(q[3]));
             WhatCitizenCanDoDish = Convert.ToBoolean(Convert.ToInt32(q[4]));
                WhatCitizenCanDoToilet = Convert.ToBoolean(Convert.ToInt32(q[5]));
               WhatCitizenCanDoPost = Convert.ToBoolean(Convert.ToInt32(q[6]));
            }
        }

        /// <summary>
        /// Converts each token from WhatCitizenCanDoServer into its 1-based position in
        /// WhatCanCitizenCanDoConsts and joins the positions with commas. It is read-only.
        /// </summary>
        [JsonIgnore]
        public string WhatCitizenCanDoOld
        {
            get
            {
                string result = string.Empty;
                var consts = WhatCanCitizenCanDoConsts.ToList();
                foreach (var name in WhatCitizenCanDoServer)
                {
                    // Because "nothing" comes first in the Server list, its code 7 comes first.
                    // Nothing plus Flowers plus Post gives "7,1,6". Every token the Server getter
                    // emits is in the consts array, so IndexOf never returns -1 here.
                    result += $"{(consts.IndexOf(name) + 1).ToString()},";
                }
                // Drops the trailing comma. When no flag is set, the loop adds nothing and the
                // result is the empty string.
                return result.Length > 0 ? result.Remove(result.Length - 1) : result;
            }
        }


        /// <summary>
        /// Like the earlier sections, each answer in this group has a matching string property for
        /// its comment further down the class.
        /// </summary>
        [AutoForm("Generally Initiative of the Citizen", "GenerallyInitiativeOfCitizen", GroupName = "Everyday Activities", IncludeComment = true, AnswerList = new[] { "Very", "Little", "Passive" }, RedGroupColor = 80, BlueGroupColor = 90, GreenGroupColor = 120)]
        [ValidationAttributeCheckRequired("Generally Initiative of the Citizen", "")]
        [JsonProperty("generally_initiative_of_citizen")]
        public int? GenerallyInitiativeOfCitizen { get; set; }

        [AutoForm("The Degree of Hygiene", "TheDegreeOfHygiene", GroupName = "Everyday Activities", IncludeComment = true, AnswerList = new[] { "Groomed1", "Groomed2", "Less Groomed" })]
        [ValidationAttributeCheckRequired("The Degree of Hygiene", "")]
        [JsonProperty("the_degree_of_hygiene")]
        public int? TheDegreeOfHygiene { get; set; }

        [AutoForm("Physical Activities", "PhysicalActivity", GroupName = "Everyday Activities", IncludeComment = true, AnswerList = new[] { "Very Active", "Active", "Passive" })]
        [ValidationAttributeCheckRequired("Physical Activities", "")]
        [JsonProperty("physical_activity")]
        public int? PhysicalActivity { get; set; }

        [AutoForm("Fall", GroupName = "Everyday Activities", IncludeComment = true, AnswerList = new[] { "Never", "Occasionally", "Often" }, IncludingNote = "Note")]
        [ValidationAttributeCheckRequired("Fall", "")]
        [JsonProperty("fall")]
        public int? Fall { get; set; }

        [AutoForm("Appetite", GroupName = "Eating and Drinking", IncludeComment = true, AnswerList = new[] { "Good", "Should be Encouraged" }, RedGroupColor = 80, BlueGroupColor = 90, GreenGroupColor = 120)]
        [ValidationAttributeCheckRequired("Appetite", "")]
        [JsonProperty("appetite")]
        public int? Appetite{ get; set; }

        [AutoForm("Thirst", GroupName = "Eating and Drinking", IncludeComment = true, AnswerList = new[] { "Good", "Should be Encouraged" })]
        [ValidationAttributeCheckRequired("Thirst", "")]
        [JsonProperty("thirst")]
        public int? Thirst{ get; set; }

        [AutoForm("Weight", GroupName = "Eating and Drinking", IncludeComment = true, AnswerList = new[] { "Holder Weight", "Clothes Hanging" })]
        [ValidationAttributeCheckRequired("Weight", "")]
        [JsonProperty("weight")]
        public int? Weight { get; set; }

        [JsonProperty("feces_pattern")]
        [ValidationAttributeCheckRequired("Feces Pattern", "")]
        [AutoForm("Feces Pattern", "FecesPattern", GroupName = "Physical Complaints", IncludeComment = true, AnswerList = new[] { "No Problems", "Of constipation and for", "Complaints" }, RedGroupColor = 80, BlueGroupColor = 90, GreenGroupColor = 120)]
        public int? FecesPattern{ get; set; }
        [AutoForm("Urination", GroupName = "Physical Complaints", IncludeComment = true, AnswerList = new[] { "Continent", "Incontinent" })]
        [ValidationAttributeCheckRequired("Urination", "")]
        [JsonProperty("urination")]
        public int? Urination{ get; set; }

        [JsonProperty("breathing")]
        [ValidationAttributeCheckRequired("Breathing", "")]
        [AutoForm("Breathing", GroupName = "Physical Complaints", IncludeComment = true, AnswerList = new[] { "Normal", "Shortness of Breath Movement", "Shortness of Breath Rest" })]
        public int? Breathing{ get; set; }

        [JsonProperty("cough")]
        [ValidationAttributeCheckRequired("Cough", "")]
        [AutoForm("Cough", GroupName = "Physical Complaints", IncludeComment = true, AnswerList = new[] { "Never", "Occasionally", "Often" })]
        public int? Cough{ get; set; }

        [JsonProperty("fatigue")]
        [AutoForm("Fatigue", GroupName = "Physical Complaints", IncludeComment = true, AnswerList = new[] { "Never", "Occasionally", "Often" })]
        [ValidationAttributeCheckRequired("Fatigue", "")]
        public int? Fatigue { get; set; }

        [AutoForm("Pain", GroupName = "Physical Complaints", IncludeComment = true, AnswerList = new[] { "Never", "Occasionally", "Often" })]
        [ValidationAttributeCheckRequired("Pain", "")]
        [JsonProperty("pain")]
        public int? Pain { get; set; }

        [JsonProperty("dizzy")]
        [ValidationAttributeCheckRequired("Dizzy", "")]
        [AutoForm("Dizzy", GroupName = "Physical Complaints", IncludeComment = true, AnswerList = new[] { "Never", "Occasionally", "Often" })]
        public int? Dizzy { get; set; }

        /// <summary>
        /// The two Medicine answers here have no IncludeComment option and no matching comment
        /// property.
        /// </summary>
        [JsonProperty("more_than_5_preparations")]
        [ValidationAttributeCheckRequired("More than 6", "")]
        [AutoForm("More than 6", "MoreThan5Preparations", GroupName = "Medicine")]
        public int? MoreThan5Preparations { get; set; }

        [JsonProperty("discharged_with_medication_changes")]
        [ValidationAttributeCheckRequired("Discharged with", "")]
        [AutoForm("Discharged with", "DischargedWithMedicationChanges", GroupName = "Medicine")]
        public int? DischargedWithMedicationChanges { get; set; }

        /// <summary>
        /// This answer and the two after it carry visibility settings that name other fields in the
        /// Medicine group by their display labels, so changing a label here means updating those
        /// references too.
        /// </summary>
        [ValidationAttributeCheckRequired("Does municipality", "")]
        [AutoForm("Does municipality", "ManagesCitizenHisDailyMedication", GroupName = "Medicine", FieldsToDoVisible = new[] { "Does citizen take other" }, VisibilyChecking = true, CheckIndexVisibility = 0, RedGroupColor = 80, BlueGroupColor = 90, GreenGroupColor = 120)]
        [JsonProperty("manages_citizen_his_daily_medication")]
        public int? ManagesCitizenHisDailyMedication { get; set; }

        [AutoForm("Does citizen take other", "DoesCitizenTakeOtherMedicine", GroupName = "Medicine", FieldsToDoVisible = new[] { "Does citizen take alternative", "Are there old" }, CanBeVisibiltyChecking = true, VisibilyChecking = true,CheckIndexVisibility = 0)]
        [ValidationAttributeCheckRequired("Does citizen take other", "")]
        [JsonProperty("does_citizen_take_other_medicine")]
        public int? DoesCitizenTakeOtherMedicine { get; set; }

        [JsonProperty("does_citizen_take_alternative_medicine")]
        [ValidationAttributeCheckRequired("Does citizen take alternative", "")]
        [AutoForm("Does citizen take alternative", "DoesCitizenTakeAlternativeMedicine", GroupName = "Medicine", CanBeVisibiltyChecking = true, VisibilyChecking = true, CheckIndexVisibility = 0)]
        public int? DoesCitizenTakeAlternativeMedicine { get; set; }

        /// <summary>
        /// NullValueHandling.Ignore on this property leaves the key out of serialized JSON while
        /// the answer is null, even when the serializer's own settings would write nulls.
        /// </summary>
        [JsonProperty("are_there_old_medicine_in_cabinet", NullValueHandling = NullValueHandling.Ignore)]
        [ValidationAttributeCheckRequired("Are there old", "")]
        [AutoForm("Are there old", "AreThereOldMedicineInCabinet", GroupName = "Medicine", CanBeVisibiltyChecking = true)]
        public int? AreThereOldMedicineInCabinet { get; set; }

        #endregion

        #region ignore_coment

        /// <summary>
        /// Serialized as "messages". Nothing in this class reads or writes it.
        /// </summary>
        [JsonProperty("messages")]
        public string[] Messages { get; set; }

        /// <summary>
        /// Comment fields pair with the answers by name and JSON key, and each is null until set.
        /// </summary>
        [JsonProperty("mood_comment")]
        public string MoodComment { get; set; }

        [JsonProperty("memory_comment")]
        public string MemoryComment { get; set; }


        [JsonProperty("social_activity_comment")]
        public string SocialActivityComment { get; set; }


        [JsonProperty("sleep_disorder_comment")]
        public string SleepDisorderComment { get; set; }


        [JsonProperty("how_does_the_home_look_comment")]
        public string HowDoesTheHomeLookComment { get; set; }


        /// <summary>
        /// The multi-select answer names this property through CommentVariableName, so renaming it
        /// also means changing that attribute argument.
        /// </summary>
        [JsonProperty("what_citizen_can_do_comment")]
        public string WhatCitizenCanDoComment { get; set; }


        [JsonProperty("generally_initiative_of_citizen_comment")]
        public string GenerallyInitiativeOfCitizenComment { get; set; }


        [JsonProperty("the_degree_of_hygiene_comment")]
        public string TheDegreeOfHygieneComment { get; set; }


        [JsonProperty("physical_activity_comment")]
        public string PhysicalActivityComment { get; set; }


        [JsonProperty("fall_comment")]
        public string FallComment { get; set; }


        [JsonProperty("appetite_comment")]
        public string AppetiteComment { get; set; }


        [JsonProperty("thirst_comment")]
        public string ThirstComment { get; set; }


        [JsonProperty("weight_comment")]
        public string WeightComment { get; set; }

        [JsonProperty("feces_pattern_comment")]
        public string FecesPatternComment { get; set; }
        [JsonProperty("urination_comment")]
        public string UrinationComment { get; set; }
        [JsonProperty("breathing_comment")]
        public string BreathingComment { get; set; }


        [JsonProperty("cough_comment")]
        public string CoughComment { get; set; }


        [JsonProperty("fatigue_comment")]
        public string FatigueComment { get; set; }


        [JsonProperty("pain_comment")]
        public string PainComment { get; set; }


        [JsonProperty("dizzy_comment")]
        public string DizzyComment { get; set; }
        #endregion
        #region generate

        /// <summary>
        /// Serialized as "color". Nothing in this class sets it or derives it from the answers.
        /// </summary>
        [JsonProperty("color")]
        public string Color { get; set; }

        [JsonIgnore]
        [JsonProperty("sync_date")]
        public DateTime? SyncDate { get; set; }

        /// <summary>
        /// Record-level free text under "comment", separate from the per-question comments above.
        /// </summary>
        [JsonProperty("comment")]
        public string Comment { get; set; }
        /// <summary>
        /// A fixed type label that is the same for every instance and stays out of JSON.
        /// </summary>
        [JsonIgnore]
        public string TypeName
        {
            get
            {
                return "ChangeSchema";
            }
        }

        #endregion



    }
}
