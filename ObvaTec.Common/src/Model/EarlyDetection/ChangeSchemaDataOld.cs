/*
 * Holds one filled-in change schema: nullable int scores and free-text comments that
 * Newtonsoft.Json maps to snake_case keys, plus color, messages, a general comment and the target
 * user. The seven "what the citizen can do" checkboxes are plain bool properties hidden from JSON
 * and marked DbIgnore. They reach the JSON payload only through the WhatCitizenCanDo array, and
 * they reach storage only through the WhatCitizenCanDoDatabase string. Both views and
 * ParseArrayBool use one fixed index order: nothing, flowers, bed linens, waste, dish, toilet,
 * post. A new checkbox must take the same position in all three.
 */
using System;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Platform;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Utils.Validation;
using Newtonsoft.Json;
using System.Linq;
using System.Collections.Generic;
using Cirrious.MvvmCross.Localization;

namespace ObvaTec.Common.Model.EarlyDetection
{
    /// <summary>
    /// Implements IEarlyDetection; Id and TypeName stay out of JSON, while FormTargetUserId travels
    /// as for_user.
    /// </summary>
    public class ChangeSchemaDataOld : IEarlyDetection
    {
        #region Properties

        /// <summary>
        /// Local identity only: JsonIgnore keeps it out of the payload, and unlike the checkbox
        /// flags it carries no DbIgnore.
        /// </summary>
        [JsonIgnore]
        public int Id { get; set; }

        [JsonProperty("for_user")]
        public string FormTargetUserId{ get; set;}

        /// <summary>
        /// Each scored item is an int? so an unanswered item stays null instead of defaulting to 0;
        /// the string passed to ValidationAttributeCheckRequired is a label and need not match the
        /// property or JSON name.
        /// </summary>
        [ValidationAttributeCheckRequired("Mood")]
        [JsonProperty("mood")]
        public int? Mood { get; set; }

        [ValidationAttributeCheckRequired("Memory")]
        [JsonProperty("memory")]
        public int? Memory { get; set; }

        [ValidationAttributeCheckRequired("Social Activity")]
        [JsonProperty("social_activity")]
        public int? SocialActivity { get; set; }

        [ValidationAttributeCheckRequired("Sleep Problems")]
        [JsonProperty("sleep_disorder")]
        public int? SleepDisorder { get; set; }

        [ValidationAttributeCheckRequired("How about home out")]
        [JsonProperty("how_does_the_home_look")]
        public int? HowDoesTheHomeLook { get; set; }

        /// <summary>
        /// Each checkbox flag carries both JsonIgnore and DbIgnore, so neither serializer writes it
        /// directly; the flags are read and written only through WhatCitizenCanDo and
        /// WhatCitizenCanDoDatabase.
        /// </summary>
        [DbIgnore]
        [JsonIgnore]
        public bool WhatCitizenCanDoFlower { get; set; }

        [DbIgnore]
        [JsonIgnore]
        public bool WhatCitizenCanDoBedLinens { get; set; }

        [DbIgnore]
        [JsonIgnore]
        public bool WhatCitizenCanDoWaste { get; set; }

        [DbIgnore]
        [JsonIgnore]
        public bool WhatCitizenCanDoDish { get; set; }

        [DbIgnore]
        [JsonIgnore]
        public bool WhatCitizenCanDoToilet { get; set; }

        [DbIgnore]
        [JsonIgnore]
        public bool WhatCitizenCanDoPost { get; set; }

        [DbIgnore]
        [JsonIgnore]
        public bool WhatCitizenCanDoNothing { get; set; }

        [JsonIgnore]
        public string WhatCitizenCanDoServer { get; set;}

        /// <summary>
        /// Turns a list of option keys into the seven-slot array in WhatCitizenCanDo order: a key's
        /// presence sets its slot, unknown keys are ignored and duplicates change nothing. For
        /// example, {"waste","post"} gives [false,false,false,true,false,false,true], which the
        /// WhatCitizenCanDo setter accepts because it has seven elements. A null array makes the
        /// LINQ Contains call throw ArgumentNullException.
        /// </summary>
        bool[] ParseArrayBool(string[] array)
        {
            return new bool[] {
                array.Contains("nothing"),
                array.Contains("flowers"),
                array.Contains("bed_lines"),
                array.Contains("waste"),
                array.Contains("dish"),
                array.Contains("toilet_bath"),
                array.Contains("post") };
        }

        /// <summary>
        /// The checkbox group as a seven-element bool array under the key what_citizen_can_do, with
        /// index 0 as "nothing" and the rest in the same order as ParseArrayBool.
        /// </summary>
        [JsonProperty("what_citizen_can_do")]
        [DbIgnore]
        public bool[] WhatCitizenCanDo
        {
            get
            {                
                // Slot 0 wins here: when Nothing is set, the other six are reported false even if
                // their own flags are still true. For example, Nothing and Flower both set yields
                // [true,false,false,false,false,false,false].
                if (WhatCitizenCanDoNothing)
                    return new []{ true, false, false, false, false, false, false};

                return new List<bool>{
                    WhatCitizenCanDoNothing,
                    WhatCitizenCanDoFlower,
                    WhatCitizenCanDoBedLinens,
                    WhatCitizenCanDoWaste,
                    WhatCitizenCanDoDish,
                    WhatCitizenCanDoToilet,
                    WhatCitizenCanDoPost
                }.ToArray();
            }

            set
            {
                // A null or shorter array is dropped without error and leaves every flag
                // unchanged; elements past index 6 are ignored.
                if (value == null || value.Length < 7)
                return;

                WhatCitizenCanDoFlower = value [1];
                WhatCitizenCanDoBedLinens = value [2];
                WhatCitizenCanDoWaste = value [3];
                WhatCitizenCanDoDish = value [4];
                WhatCitizenCanDoToilet = value [5];
                WhatCitizenCanDoPost = value [6];

                // Flags are copied exactly as given, so an incoming array with slot 0 and other
                // slots true stores all of them; only the getter applies the "nothing" rule.
                WhatCitizenCanDoNothing = value [0];
            }
        }

        // For save to database
        [JsonIgnore]
        public string WhatCitizenCanDoDatabase
        {
            get { 
                // Writes each flag as 0 or 1 in the fixed order, so Flower and Post set gives
                // "0,1,0,0,0,0,1". Unlike the WhatCitizenCanDo getter, this writes the raw flags
                // and does not let "nothing" clear the others.
                return string.Format("{0},{1},{2},{3},{4},{5},{6}", 
                    Convert.ToInt32(WhatCitizenCanDoNothing),
                    Convert.ToInt32(WhatCitizenCanDoFlower), 
                    Convert.ToInt32(WhatCitizenCanDoBedLinens),
                    Convert.ToInt32(WhatCitizenCanDoWaste), 
                    Convert.ToInt32(WhatCitizenCanDoDish),
                    Convert.ToInt32(WhatCitizenCanDoToilet),
                    Convert.ToInt32(WhatCitizenCanDoPost)
                );
            }

            set
            {
                // Expects at least seven comma-separated integers, and any nonzero number counts
                // as true, so "0,2,0,0,0,0,0" sets Flower. A null value throws
                // NullReferenceException and a non-numeric part throws FormatException. Too few
                // parts throw IndexOutOfRangeException only after the earlier flags have already
                // been assigned.
                var valuesAr = value.Split(',');

                WhatCitizenCanDoNothing =
                    Convert.ToBoolean(Convert.ToInt32(valuesAr[0]));

                WhatCitizenCanDoFlower = 
                    Convert.ToBoolean(Convert.ToInt32(valuesAr[1]));
                
                WhatCitizenCanDoBedLinens =
                    Convert.ToBoolean(Convert.ToInt32(valuesAr[2]));
                
                WhatCitizenCanDoWaste =
                    Convert.ToBoolean(Convert.ToInt32(valuesAr[3]));
                
                WhatCitizenCanDoDish =
                    Convert.ToBoolean(Convert.ToInt32(valuesAr[4]));
                
                WhatCitizenCanDoToilet =
                    Convert.ToBoolean(Convert.ToInt32(valuesAr[5]));
                
                WhatCitizenCanDoPost =
                    Convert.ToBoolean(Convert.ToInt32(valuesAr[6]));
            }
        }

        [ValidationAttributeCheckRequired("Generally Initiative of the Citizen")]
        [JsonProperty("generally_initiative_of_citizen")]
        public int? GenerallyInitiativeOfCitizen { get; set; }

        [ValidationAttributeCheckRequired("The Degree of Hygiene")]
        [JsonProperty("the_degree_of_hygiene")]
        public int? TheDegreeOfHygiene { get; set; }

        [ValidationAttributeCheckRequired("Physical Activities")]
        [JsonProperty("physical_activity")]
        public int? PhysicalActivity { get; set; }

        [ValidationAttributeCheckRequired("Fall")]
        [JsonProperty("fall")]
        public int? Fall { get; set; }

        [ValidationAttributeCheckRequired("Appetite")]
        [JsonProperty("appetite")]
        public int? Appetite { get; set; }

        [ValidationAttributeCheckRequired("Thirst")]
        [JsonProperty("thirst")]
        public int? Thirst { get; set; }

        [ValidationAttributeCheckRequired("Weight")]
        [JsonProperty("weight")]
        public int? Weight { get; set; }

        [ValidationAttributeCheckRequired("Feces Pattern")]
        [JsonProperty("feces_pattern")]
        public int? FecesPattern { get; set; }

        [ValidationAttributeCheckRequired("Urination")]
        [JsonProperty("urination")]
        public int? Urination { get; set; }

        [ValidationAttributeCheckRequired("Breathing")]
        [JsonProperty("breathing")]
        public int? Breathing { get; set; }

        [ValidationAttributeCheckRequired("Cough")]
        [JsonProperty("cough")]
        public int? Cough { get; set; }

        [ValidationAttributeCheckRequired("Fatigue")]
        [JsonProperty("fatigue")]
        public int? Fatigue { get; set; }

        [ValidationAttributeCheckRequired("Pain")]
        [JsonProperty("pain")]
        public int? Pain { get; set; }

        [ValidationAttributeCheckRequired("Dizzy")]
        [JsonProperty("dizzy")]
        public int? Dizzy { get; set; }

        [ValidationAttributeCheckRequired("More than 6")]
        [JsonProperty("more_than_5_preparations")]
        public int? MoreThan5Preparations { get; set; }

        [ValidationAttributeCheckRequired("Does municipality")]
        [JsonProperty("manages_citizen_his_daily_medication")]
        public int? ManagesCitizenHisDailyMedication { get; set; }

        [ValidationAttributeCheckRequired("Does citizen take other")]
        [JsonProperty("does_citizen_take_other_medicine")]
        public int? DoesCitizenTakeOtherMedicine { get; set; }

        [ValidationAttributeCheckRequired("Does citizen take alternative")]
        [JsonProperty("does_citizen_take_alternative_medicine")]
        public int? DoesCitizenTakeAlternativeMedicine { get; set; }

        [ValidationAttributeCheckRequired("Discharged with")]
        [JsonProperty("discharged_with_medication_changes")]
        public int? DischargedWithMedicationChanges { get; set; }

        /// <summary>
        /// NullValueHandling.Ignore leaves this key out of the JSON when the value is null; the
        /// other int? answers here have no such setting and follow the serializer's null handling.
        /// </summary>
        [ValidationAttributeCheckRequired("Are there old")]
        [JsonProperty("are_there_old_medicine_in_cabinet", NullValueHandling = NullValueHandling.Ignore)]
        public int? AreThereOldMedicineInCabinet { get; set; }

        [JsonProperty("messages")]
        public String[] Messages { get; set; }

        #region Comments
        /// <summary>
        /// Free-text notes paired with most of the scored items; none carries a required-check
        /// attribute, so any of them may be null.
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

        [JsonProperty("color")]
        public string Color { get; set; }

        /// <summary>
        /// In Newtonsoft.Json, JsonIgnore takes precedence over JsonProperty, so sync_date is
        /// neither written to nor read from JSON.
        /// </summary>
        [JsonIgnore]
        [JsonProperty("sync_date")]
        public DateTime? SyncDate { get; set; }

        [JsonProperty("comment")]
        public string Comment { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Returns the constant "ChangeSchema" rather than the class name, so renaming the class
        /// does not change it; JsonIgnore keeps it out of the payload.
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
