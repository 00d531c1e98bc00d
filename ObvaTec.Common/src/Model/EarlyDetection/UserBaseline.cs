/*
 * Holds a citizen's baseline record (identity, contact details, observed state, medication
 * answers, depression answers and a comment per observation), exchanged as JSON under snake_case
 * names. It also serves as a bindable list item. Only Image and isOnlineToCall raise change
 * notifications; the commands let a list raise clicks and calls; StateColorValue turns the text
 * state into a display color. IsNull, IsNullChangeSchema and IsCorrupted judge whether a loaded
 * record has usable content. SetChangeSchemaBaseLine overwrites the observation and medication
 * fields from a ChangeSchemaData, leaving identity and contact data untouched.
 */
using Cirrious.CrossCore.UI;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Services.Repository;
using Newtonsoft.Json;
using System;

namespace ObvaTec.Common.Model.EarlyDetection
{
    public class UserBaseline : MvxNotifyPropertyChanged, ICSVTable
    {
        /// <summary>
        /// Image starts as an empty string, and WhatCitizenCanDo starts with the single entry
        /// "nothing", so neither is null on a freshly built record until something assigns it.
        /// </summary>
        public UserBaseline() {
            Image = string.Empty;
            WhatCitizenCanDo = new string[] { "nothing" };
        }

        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        /// <summary>
        /// The backing field is null until the first assignment; after any assignment the getter
        /// returns at least an empty string.
        /// </summary>
        private string _fullname;
        [JsonProperty(PropertyName = "fullname")]
        public string fullname
        {
            get { return _fullname; }
            // Null and empty input both end up as string.Empty, so once the value has been set, a
            // caller reading fullname never sees null.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _fullname = value;
                }
                else {
                    _fullname = string.Empty;
                }
            }
        }

        /// <summary>
        /// Same rule as fullname: null before any set, never null afterwards.
        /// </summary>
        private string _cpr;

        [JsonProperty(PropertyName = "cpr")]
        public string cpr
        {
            get { return _cpr; }
            // Null and empty both become string.Empty; any other value is stored unchanged.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _cpr = value;
                }
                else {
                    _cpr = string.Empty;
                }
            }
        }

        [JsonProperty(PropertyName = "address")]
        public string address { get; set; }

        [JsonProperty(PropertyName = "zipcode")]
        public string zipcode { get; set; }

        [JsonProperty(PropertyName = "city")]
        public string city { get; set; }

        [JsonProperty(PropertyName = "mood")]
        public string Mood { get; set; }

        [JsonProperty(PropertyName = "memory")]
        public string Memory { get; set; }

        [JsonProperty(PropertyName = "home_phone")]
        public string HomePhone { get; set; }

        [JsonProperty(PropertyName = "mobile")]
        public string Mobile { get; set; }

        [JsonProperty(PropertyName = "social_activity")]
        public string SocialActivity { get; set; }

        [JsonProperty(PropertyName = "sleep_disorder")]
        public string SleepDisorder { get; set; }

        [JsonProperty(PropertyName = "how_does_the_home_look")]
        public string HowDoesTheHomeLook { get; set; }
        
        [JsonProperty(PropertyName = "what_citizen_can_do")]
        public string[] WhatCitizenCanDo { get; set; }

        [JsonProperty(PropertyName = "generally_initiative_of_citizen")]
        public string GenerallyInitiativeOfCitizen { get; set; }

        [JsonProperty(PropertyName = "the_degree_of_hygiene")]
        public string TheDegreeOfHygiene { get; set; }

        [JsonProperty(PropertyName = "physical_activity")]
        public string PhysicalActivity { get; set; }

        [JsonProperty(PropertyName = "fall")]
        public string Fall { get; set; }

        [JsonProperty(PropertyName = "appetite")]
        public string Appetite { get; set; }

        [JsonProperty(PropertyName = "thirst")]
        public string Thirst { get; set; }

        [JsonProperty(PropertyName = "weight")]
        public string Weight { get; set; }

        [JsonProperty(PropertyName = "feces_pattern")]
        public string FecesPattern { get; set; }

        [JsonProperty(PropertyName = "urination")]
        public string Urination { get; set; }

        [JsonProperty(PropertyName = "breathing")]
        public string Breathing { get; set; }

        [JsonProperty(PropertyName = "cough")]
        public string Cough { get; set; }

        [JsonProperty(PropertyName = "fatigue")]
        public string Fatigue { get; set; }

        [JsonProperty(PropertyName = "pain")]
        public string Pain { get; set; }

        [JsonProperty(PropertyName = "dizzy")]
        public string Dizzy { get; set; }

        [JsonProperty(PropertyName = "color")]
        public string color { get; set; }

        [JsonProperty(PropertyName = "more_than_5_preparations")]
        public string MoreThan5Preparations { get; set; }

        [JsonProperty(PropertyName = "manages_citizen_his_daily_medication")]
        public string ManagesCitizenHisDailyMedication { get; set; }

        [JsonProperty(PropertyName = "does_citizen_take_other_medicine")]
        public string DoesCitizenTakeOtherMedicine { get; set; }

        [JsonProperty(PropertyName = "does_citizen_take_alternative_medicine")]
        public string DoesCitizenTakeAlternativeMedicine { get; set; }

        [JsonProperty(PropertyName = "discharged_with_medication_changes")]
        public string DischargedWithMedicationChanges { get; set; }

        [JsonProperty(PropertyName = "are_there_old_medicine_in_cabinet")]
        public string AreThereOldMedicineInCabinet { get; set; }

        [JsonProperty(PropertyName = "are_you_reasonably_satisfied_with_your_life")]
        public string AreYouReasonablySatisfiedWithYourLife { get; set; }

        [JsonProperty(PropertyName = "are_you_often_bored")]
        public string AreYouOftenBored { get; set; }

        [JsonProperty(PropertyName = "do_you_often_feel_helpless")]
        public string DoYouOftenFeelHelpless { get; set; }

        [JsonProperty(PropertyName = "would_you_still_prefer_to_stay_at_home")]
        public string WouldYouStillPreferToStayAtHome { get; set; }

        [JsonProperty(PropertyName = "do_you_think_you_are_worthless")]
        public string DoYouThinkYouAreWorthless { get; set; }

        [JsonProperty(PropertyName = "height")]
        public string Height { get; set; }

        [JsonProperty(PropertyName = "sex")]
        public string Sex { get; set; }

        [JsonProperty(PropertyName = "state_color")]
        public string StateColor { get; set; }

        [JsonProperty(PropertyName = "profile_image_modified")]
        public DateTime? ProfileImageModified { get; set; }

        /// <summary>
        /// Image has no JsonProperty, so Newtonsoft serializes it under its own name "Image".
        /// </summary>
        private string _image;

        public string Image
        {
            get { return _image; }
            // The change notification lets bound views refresh when the image text is replaced.
            set
            {
                _image = value;
                RaisePropertyChanged(() => Image);
            }
        }

        private bool _isOnlinteToCall;
        /// <summary>
        /// The setter always raises a notification, even when the value is unchanged, so bound
        /// views refresh on every assignment.
        /// </summary>
        public bool isOnlineToCall
        {
            get { return _isOnlinteToCall; }
            set
            {
                _isOnlinteToCall = value;
                RaisePropertyChanged(() => isOnlineToCall);
            }
        }


        /// <summary>
        /// DbIgnore keeps the command out of storage, so CommandCall and CommandClickElement must
        /// be assigned again on every loaded instance.
        /// </summary>
        [DbIgnore]
        public IMvxCommand CommandCall { get; set; }

        [DbIgnore]
        public IMvxCommand CommandClickElement { get; set; }

        /// <summary>
        /// Each read builds a new MvxCommand that passes this record to CommandClickElement. That
        /// target is looked up when the command runs, so an unset CommandClickElement makes
        /// execution do nothing.
        /// </summary>
        [DbIgnore]
        public IMvxCommand CommandItemElement { get { return new MvxCommand(() => { CommandClickElement?.Execute(this); }); } }

        
        /// <summary>
        /// Without a JsonProperty, UserName is serialized under its own name.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// The match is exact and case-sensitive: "red" gives 229,102,129, but "Red", null or an
        /// unknown value falls through to white.
        /// </summary>
        public MvxColor StateColorValue {
            get {
                switch (StateColor) {
                    case "red":
                        return new MvxColor(229, 102, 129);

                    case "yellow":
                        return new MvxColor(255, 230, 128);

                    case "green":
                        return new MvxColor(193, 220, 139);

                    default:
                        return MvxColors.White;
                }

            }
        }

        /// <summary>
        /// Like UserName, this carries no JsonProperty and is serialized under its own name.
        /// </summary>
        public int UserStatus { get; set; }

        [JsonProperty(PropertyName = "mood_comment")]
        public string Mood_Comment { get; set; }

        [JsonProperty(PropertyName = "memory_comment")]
        public string Memory_Comment { get; set; }

        /// <summary>
        /// The property is spelled SocialActiviy_Comment, but the JSON name follows the
        /// social_activity field, so the wire format does not depend on the property spelling.
        /// </summary>
        [JsonProperty(PropertyName = "social_activity_comment")]
        public string SocialActiviy_Comment { get; set; }

        [JsonProperty(PropertyName = "sleep_disorder_comment")]
        public string SleepDisorder_Comment { get; set; }

        [JsonProperty(PropertyName = "how_does_the_home_look_comment")]
        public string HomeLook_Comment { get; set; }

        [JsonProperty(PropertyName = "what_citizen_can_do_comment")]
        public string WhatCitizen_Comment { get; set; }

        [JsonProperty(PropertyName = "generally_initiative_of_citizen_comment")]
        public string GenerallyInitiative_Comment { get; set; }

        [JsonProperty(PropertyName = "the_degree_of_hygiene_comment")]
        public string DegreeOfHygiene_Comment { get; set; }

        [JsonProperty(PropertyName = "physical_activity_comment")]
        public string PhysicalActivity_Comment { get; set; }

        [JsonProperty(PropertyName = "fall_comment")]
        public string Fall_Comment { get; set; }

        [JsonProperty(PropertyName = "appetite_comment")]
        public string Appetite_Comment { get; set; }

        [JsonProperty(PropertyName = "thirst_comment")]
        public string Thirst_Comment { get; set; }

        [JsonProperty(PropertyName = "weight_comment")]
        public string Weight_Comment { get; set; }

        [JsonProperty(PropertyName = "feces_pattern_comment")]
        public string FecesPattern_Comment { get; set; }

        [JsonProperty(PropertyName = "urination_comment")]
        public string Urination_Comment { get; set; }

        [JsonProperty(PropertyName = "breathing_comment")]
        public string Breathing_Comment { get; set; }

        [JsonProperty(PropertyName = "cough_comment")]
        public string Cough_Comment { get; set; }

        [JsonProperty(PropertyName = "fatigue_comment")]
        public string Fatigue_Comment { get; set; }

        [JsonProperty(PropertyName = "pain_comment")]
        public string Pain_Comment { get; set; }

        [JsonProperty(PropertyName = "dizzy_comment")]
        public string Dizzy_Comment { get; set; }

        /// <summary>
        /// Returns true only when every listed field is null or empty: the name, personal number,
        /// address, phone numbers, mood, memory and the observation fields. WhatCitizenCanDo, the
        /// medication and depression answers, the color and all comments are not checked. For
        /// example, a record with only Mobile set returns false.
        /// </summary>
        public bool IsNull() {
            bool bIsNull =
                string.IsNullOrEmpty(fullname) &&
                string.IsNullOrEmpty(cpr) &&
                string.IsNullOrEmpty(address) &&
                string.IsNullOrEmpty(zipcode) &&
                string.IsNullOrEmpty(city) &&
                string.IsNullOrEmpty(Mood) &&
                string.IsNullOrEmpty(Memory) &&
                string.IsNullOrEmpty(HomePhone) &&
                string.IsNullOrEmpty(Mobile) &&
                string.IsNullOrEmpty(SocialActivity) &&
                string.IsNullOrEmpty(SleepDisorder) &&
                string.IsNullOrEmpty(HowDoesTheHomeLook) &&
                string.IsNullOrEmpty(GenerallyInitiativeOfCitizen) &&
                string.IsNullOrEmpty(TheDegreeOfHygiene) &&
                string.IsNullOrEmpty(PhysicalActivity) &&
                string.IsNullOrEmpty(Fall) &&
                string.IsNullOrEmpty(Appetite) &&
                string.IsNullOrEmpty(Thirst) &&
                string.IsNullOrEmpty(Weight) &&
                string.IsNullOrEmpty(FecesPattern) &&
                string.IsNullOrEmpty(Urination) &&
                string.IsNullOrEmpty(Breathing) &&
                string.IsNullOrEmpty(Cough) &&
                string.IsNullOrEmpty(Fatigue) &&
                string.IsNullOrEmpty(Pain) &&
                string.IsNullOrEmpty(Dizzy);
            
            return bIsNull;
        }


        /// <summary>
        /// Checks the same string fields that SetChangeSchemaBaseLine writes, except Mood and
        /// Memory, which are skipped. Example: Mood = "2" with everything else empty still returns
        /// true. Identity and contact fields are ignored, so a fully named record with no
        /// observations counts as empty here.
        /// </summary>
        public bool IsNullChangeSchema()
        {
            bool bIsNull =
                string.IsNullOrEmpty(SocialActivity) &&
                string.IsNullOrEmpty(SleepDisorder) &&
                string.IsNullOrEmpty(HowDoesTheHomeLook) &&
                string.IsNullOrEmpty(GenerallyInitiativeOfCitizen) &&
                string.IsNullOrEmpty(TheDegreeOfHygiene) &&
                string.IsNullOrEmpty(PhysicalActivity) &&
                string.IsNullOrEmpty(Fall) &&
                string.IsNullOrEmpty(Appetite) &&
                string.IsNullOrEmpty(Thirst) &&
                string.IsNullOrEmpty(Weight) &&
                string.IsNullOrEmpty(FecesPattern) &&
                string.IsNullOrEmpty(Urination) &&
                string.IsNullOrEmpty(Breathing) &&
                string.IsNullOrEmpty(Cough) &&
                string.IsNullOrEmpty(Fatigue) &&
                string.IsNullOrEmpty(Pain) &&
                string.IsNullOrEmpty(Dizzy) &&
                string.IsNullOrEmpty(MoreThan5Preparations) &&
                string.IsNullOrEmpty(DischargedWithMedicationChanges) &&
                string.IsNullOrEmpty(ManagesCitizenHisDailyMedication) &&
                string.IsNullOrEmpty(DoesCitizenTakeOtherMedicine) &&
                string.IsNullOrEmpty(DoesCitizenTakeAlternativeMedicine) &&
                string.IsNullOrEmpty(AreThereOldMedicineInCabinet);

            return bIsNull;
        }

        /// <summary>
        /// A record counts as corrupted only when cpr is empty and fullname is either empty or
        /// contains the text {"a":. Traced: cpr "" with fullname "" gives true; cpr "" with
        /// fullname "Ann" gives false; any non-empty cpr gives false, whatever fullname holds.
        /// </summary>
        public bool IsCorrupted() {
            bool bIsCorrupted = string.IsNullOrEmpty(cpr);
            if (bIsCorrupted && !string.IsNullOrEmpty(fullname))
                bIsCorrupted = fullname.Contains("{\"a\":");

            return bIsCorrupted;
        }

        /// <summary>
        /// schemaData must not be null, because its first member access would throw. Identity,
        /// contact, depression and comment fields keep their current values.
        /// </summary>
        public void SetChangeSchemaBaseLine(ChangeSchemaData schemaData)
        {
            // ?.ToString() turns a null answer into null, so a missing answer clears the old
            // baseline value instead of keeping it.
            Mood = schemaData.Mood?.ToString();
            Memory = schemaData.Memory?.ToString();
            SocialActivity = schemaData.SocialActivity?.ToString();
            SleepDisorder = schemaData.SleepDisorder?.ToString();
            HowDoesTheHomeLook = schemaData.HowDoesTheHomeLook?.ToString();
            // This is the only field assigned without conversion; it takes whatever
            // WhatCitizenCanDoServer returns, including null.
            WhatCitizenCanDo =  schemaData.WhatCitizenCanDoServer;
            GenerallyInitiativeOfCitizen = schemaData.GenerallyInitiativeOfCitizen?.ToString();
            TheDegreeOfHygiene = schemaData.TheDegreeOfHygiene?.ToString();
            PhysicalActivity = schemaData.PhysicalActivity?.ToString();
            Fall = schemaData.Fall?.ToString();
            Appetite = schemaData.Appetite?.ToString();
            Thirst = schemaData.Thirst?.ToString();
            Weight = schemaData.Weight?.ToString();
            FecesPattern = schemaData.FecesPattern?.ToString();
            Urination = schemaData.Urination?.ToString();
            Breathing = schemaData.Breathing?.ToString();
            Cough = schemaData.Cough?.ToString();
            Fatigue = schemaData.Fatigue?.ToString();
            Pain = schemaData.Pain?.ToString();
            Dizzy = schemaData.Dizzy?.ToString();

            // The medication answers follow the same null-clears rule as the observation fields
            // above.
            MoreThan5Preparations = schemaData.MoreThan5Preparations?.ToString();
            DischargedWithMedicationChanges = schemaData.DischargedWithMedicationChanges?.ToString();
            ManagesCitizenHisDailyMedication = schemaData.ManagesCitizenHisDailyMedication?.ToString();
            DoesCitizenTakeOtherMedicine = schemaData.DoesCitizenTakeOtherMedicine?.ToString();
            DoesCitizenTakeAlternativeMedicine = schemaData.DoesCitizenTakeAlternativeMedicine?.ToString();
            AreThereOldMedicineInCabinet = schemaData.AreThereOldMedicineInCabinet?.ToString();
        }

    } // end class
}
