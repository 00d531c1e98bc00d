/*
 * Holds one early-signs observation as 30 string answers in four AutoForm groups (Everyday,
 * Mental, Cognitive and Physics), together with color, messages, a comment and the target user.
 * For each field, the AutoForm attribute supplies a key, a group and AllowUnSelect, while
 * JsonProperty fixes the snake_case key used in the payload. Its Id, FormTargetUserId, Color,
 * Messages, Comment, SyncDate and TypeName match ChangeSchemaDataOld in shape. Unlike that class,
 * it stores answers as strings and carries no required-field validation, so any answer may be
 * null.
 */
using System;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Platform;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Utils.Validation;
using Newtonsoft.Json;
using Cirrious.MvvmCross.Localization;
using ObvaTec.Common.Utils.AutoForm;

namespace ObvaTec.Common.Model.EarlyDetection
{
    /// <summary>
    /// Implements ISyncModel, ICSVTable, IAutoFormModel, ITriageResult and IEarlyDetection, so
    /// public members here may be needed by any of those contracts.
    /// </summary>
    public class EarlySignsSchemaData : ISyncModel, ICSVTable, IAutoFormModel, ITriageResult, IEarlyDetection
    {
        #region Properties

        #region Everyday
        /// <summary>
        /// Every field sets AllowUnSelect = true. The first AutoForm argument is a separate key
        /// spelled independently of the property, for example "WalkingUnsteadly" here against the
        /// property WalkingUnsteadily.
        /// </summary>
        [AutoForm("WalkingUnsteadly", GroupName = "Everyday", AllowUnSelect = true)]
        [JsonProperty("walking_unsteadily")]
        public string WalkingUnsteadily { get; set; }

        [AutoForm("LongerTimeTo", GroupName = "Everyday", AllowUnSelect = true)]
        [JsonProperty("longer_time_to")]
        public string LongerTimeTo { get; set; }

        [AutoForm("NeedForMoreHelp", GroupName = "Everyday", AllowUnSelect = true)]
        [JsonProperty("need_for_more_help")]
        public string NeedForMoreHelp { get; set; }

        [AutoForm("InabilityToStand", GroupName = "Everyday", AllowUnSelect = true)]
        [JsonProperty("inability_to_stand")]
        public string InabilityToStand { get; set; }
        #endregion

        #region Mental
        [AutoForm("Sad", GroupName = "Mental", AllowUnSelect = true)]
        [JsonProperty("sad")]
        public string Sad { get; set; }

        /// <summary>
        /// The C# name and the JSON key differ in several places: RestLess is "restless", WithDraws
        /// is "withdraws_themselves" and HardToFindTheirWay is "hard_to_find_way". The JsonProperty
        /// string is the wire name, so renaming the property leaves the payload unchanged but
        /// editing the string does not.
        /// </summary>
        [AutoForm("Restless", GroupName = "Mental", AllowUnSelect = true)]
        [JsonProperty("restless")]
        public string RestLess { get; set; }

        [AutoForm("AlcoholProblems", GroupName = "Mental", AllowUnSelect = true)]
        [JsonProperty("alcohol_problems")]
        public string AlcoholProblems { get; set; }

        [AutoForm("MedicinProblems", GroupName = "Mental", AllowUnSelect = true)]
        [JsonProperty("medicine_problems")]
        public string MedicinProblems { get; set; }

        [AutoForm("WithDraws", GroupName = "Mental", AllowUnSelect = true)]
        [JsonProperty("withdraws_themselves")]
        public string WithDraws { get; set; }
        #endregion

        #region Cognitive
        [AutoForm("ForgetFul", GroupName = "Cognitive", AllowUnSelect = true)]
        [JsonProperty("forgetful")]
        public string ForgetFul { get; set; }

        [AutoForm("Irritable", GroupName = "Cognitive", AllowUnSelect = true)]
        [JsonProperty("irritable")]
        public string Irritable { get; set; }

        [AutoForm("HardToFindTheirWay", GroupName = "Cognitive", AllowUnSelect = true)]
        [JsonProperty("hard_to_find_way")]
        public string HardToFindTheirWay { get; set; }

        [AutoForm("NoSenseOfTime", GroupName = "Cognitive", AllowUnSelect = true)]
        [JsonProperty("no_sense_of_time")]
        public string NoSenseOfTime { get; set; }

        [AutoForm("SpeaskIncoherently", GroupName = "Cognitive", AllowUnSelect = true)]
        [JsonProperty("speaks_incoherently")]
        public string SpeaskIncoherently { get; set; }

        [AutoForm("DifficultyFindingWords", GroupName = "Cognitive", AllowUnSelect = true)]
        [JsonProperty("difficulty_finding_words")]
        public string DifficultyFindingWords { get; set; }
        #endregion

        #region Physics
        /// <summary>
        /// The Physics group holds 15 of the 30 answers; its Pain uses the same "pain" key as
        /// ChangeSchemaDataOld.Pain but holds a string rather than an int?.
        /// </summary>
        [AutoForm("Ulcer", GroupName = "Physics", AllowUnSelect = true)]
        [JsonProperty("ulcer")]
        public string Ulcer { get; set; }

        [AutoForm("Tired", GroupName = "Physics", AllowUnSelect = true)]
        [JsonProperty("tired")]
        public string Tired { get; set; }

        [AutoForm("Fever", GroupName = "Physics", AllowUnSelect = true)]
        [JsonProperty("fever")]
        public string Fever { get; set; }

        [AutoForm("Falls", GroupName = "Physics", AllowUnSelect = true)]
        [JsonProperty("falls")]
        public string Falls { get; set; }

        [AutoForm("Coughs", GroupName = "Physics", AllowUnSelect = true)]
        [JsonProperty("coughs")]
        public string Coughs { get; set; }

        [AutoForm("Bleeds", GroupName = "Physics", AllowUnSelect = true)]
        [JsonProperty("bleeds")]
        public string Bleeds { get; set; }

        [AutoForm("Nausea", GroupName = "Physics", AllowUnSelect = true)]
        [JsonProperty("nausea")]
        public string Nausea { get; set; }

        [AutoForm("Pain", GroupName = "Physics", AllowUnSelect = true)]
        [JsonProperty("pain")]
        public string Pain { get; set; }

        [AutoForm("Dizziness", GroupName = "Physics", AllowUnSelect = true)]
        [JsonProperty("dizziness")]
        public string Dizziness { get; set; }

        [AutoForm("LosesWeight", GroupName = "Physics", AllowUnSelect = true)]
        [JsonProperty("loses_weight")]
        public string LosesWeight { get; set; }

        [AutoForm("BreathLess", GroupName = "Physics", AllowUnSelect = true)]
        [JsonProperty("breathless")]
        public string BreathLess { get; set; }

        [AutoForm("SwollenLegs", GroupName = "Physics", AllowUnSelect = true)]
        [JsonProperty("swollen_legs")]
        public string SwollenLegs { get; set; }

        [AutoForm("DifficultySwallowing", GroupName = "Physics", AllowUnSelect = true)]
        [JsonProperty("difficulty_swallowing")]
        public string DifficultySwallowing { get; set; }

        [AutoForm("BadTeeth", GroupName = "Physics", AllowUnSelect = true)]
        [JsonProperty("bad_teeth")]
        public string BadTeeth { get; set; }

        [AutoForm("ProblemsWithDrainage", GroupName = "Physics", AllowUnSelect = true)]
        [JsonProperty("problems_with_drainage")]
        public string ProblemsWithDrainage { get; set; }
        #endregion



        #endregion

        [JsonProperty("color")]
        public string Color { get; set; }

        [JsonProperty("messages")]
        public String[] Messages { get; set; }

        /// <summary>
        /// JsonIgnore overrides the JsonProperty name in Newtonsoft.Json, so sync_date never
        /// appears in the payload.
        /// </summary>
        [JsonIgnore]
        [JsonProperty("sync_date")]
        public DateTime? SyncDate { get; set; }

        [JsonProperty("comment")]
        public string Comment { get; set; }

        #region Methods

        /// <summary>
        /// Returns the constant "EarlySignsData", which differs from the class name; JsonIgnore
        /// keeps it out of the payload.
        /// </summary>
        [JsonIgnore]
        public string TypeName
        {
            get
            {
                return "EarlySignsData";
            }
        }
        #endregion

        /// <summary>
        /// Local identity only; JsonIgnore keeps it out of the payload.
        /// </summary>
        [JsonIgnore]
        public int Id { get; set; }

        /// <summary>
        /// Uses the same for_user key as ChangeSchemaDataOld.FormTargetUserId.
        /// </summary>
        [JsonProperty("for_user")]
        public string FormTargetUserId { get; set; }
    }
}
