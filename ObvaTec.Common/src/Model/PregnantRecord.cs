/*
 * Models a pregnancy record and the reply that can come back for it. PregnantRecord extends
 * WizardRecord with four nullable yes/no answers, a sync date and a local id.
 * PregnantRecordResponse holds a string array for each JSON field. Its ToString folds them into
 * one localized text headed by the localized "Error" entry, and it returns an empty string if
 * building that text throws.
 */
using System;
using System.Linq;

using ObvaTec.Common.Services.Repository;

using Newtonsoft.Json;

namespace ObvaTec.Common.Model
{
    public class PregnantRecord : WizardRecord, ISyncModel, ICSVTable
    {
        public PregnantRecord() { }

        #region Statement

        /// <summary>
        /// The four answers are bool?, so each can stay null, which is distinct from an explicit
        /// false.
        /// </summary>
        public bool? AbdominalPain { get; set; }

        public bool? Headache { get; set; }

        public bool? SightImpairment { get; set; }

        public bool? DoYouFeelLife { get; set; }

        #endregion

        /// <summary>
        /// There is no JsonIgnore here, so unlike the early detection models, SyncDate is
        /// serialized under its default name.
        /// </summary>
        public DateTime? SyncDate { get; set; }

        #region ICSVTable

        [JsonIgnore]
        public int Id { get; set; }

        /// <summary>
        /// This property is not marked JsonIgnore, so the fixed "PregnantRecord" label is written
        /// out along with the other properties.
        /// </summary>
        public string TypeName { get { return "PregnantRecord"; } }

        #endregion

    }

    /// <summary>
    /// Each property holds a list of strings for one JSON field, and any of them is left null when
    /// its field is absent.
    /// </summary>
    public class PregnantRecordResponse
    {
        [JsonProperty("name")]        
        public string[] Name { get; set; }

        [JsonProperty("systolic")]
        public string[] Systolic { get; set; }

        [JsonProperty("diastolic")]
        public string[] Diastolic { get; set; }

        [JsonProperty("headache")]
        public string[] Headache { get; set; }

        [JsonProperty("flicker")]
        public string[] Flicker { get; set; }

        [JsonProperty("abdominal_pains")]
        public string[] AbdominalPain { get; set; }

        [JsonProperty("pulse")]
        public string[] Pulse { get; set; }

        [JsonProperty("do_you_feel_life")]
        public string[] DoYouFeelLife { get; set; }

        public override string ToString()
        {
            // The result always begins with the localized "Error" text, even when no field carries
            // anything.
            var result = Services.LanguageExtensions.Local("Error");

            try
            {
                // A field is appended only when its array is non-null and non-empty, in the fixed
                // order Name, Systolic, Diastolic, Headache, Flicker, AbdominalPain, Pulse,
                // DoYouFeelLife. For Name = {"a", "b"}, the appended piece is "\n\n Name: a\n\nb"
                // with the label localized, so items are separated by blank lines.
                if (Name != null && Name.Count() > 0)
                {
                    result += string.Format("{0} {1}: {2}", "\n\n",
                        Services.LanguageExtensions.Local("Name"), string.Join("\n\n", Name));
                }
                if (Systolic != null && Systolic.Count() > 0)
                {
                    result += string.Format("{0} {1}: {2}", "\n\n",
                        Services.LanguageExtensions.Local("Systolic"), string.Join("\n\n", Systolic));
                }
                if (Diastolic != null && Diastolic.Count() > 0)
                {
                    result += string.Format("{0} {1}: {2}", "\n\n",
                        Services.LanguageExtensions.Local("Diastolic"), string.Join("\n\n", Diastolic));
                }
                if (Headache != null && Headache.Count() > 0)
                {
                    result += string.Format("{0} {1}: {2}", "\n\n",
                        Services.LanguageExtensions.Local("Headache"), string.Join("\n\n", Headache));
                }
                if (Flicker != null && Flicker.Count() > 0)
                {
                    result += string.Format("{0} {1}: {2}", "\n\n",
                        Services.LanguageExtensions.Local("Flicker"), string.Join("\n\n", Flicker));
                }
                if (AbdominalPain != null && AbdominalPain.Count() > 0)
                {
                    result += string.Format("{0} {1}: {2}", "\n\n",
                        Services.LanguageExtensions.Local("AbdominalPain"), string.Join("\n\n", AbdominalPain));
                }
                if (Pulse != null && Pulse.Count() > 0)
                {
                    result += string.Format("{0} {1}: {2}", "\n\n",
                        Services.LanguageExtensions.Local("Pulse"), string.Join("\n\n", Pulse));
                }
                if (DoYouFeelLife != null && DoYouFeelLife.Count() > 0)
                {
                    result += string.Format("{0} {1}: {2}", "\n\n",
                        Services.LanguageExtensions.Local("DoYouFeelLife"), string.Join("\n\n", DoYouFeelLife));
                }
                return result;
            }
            catch (Exception ex)
            {
                // Any exception thrown while building the text is passed to the registered
                // IInsightsService, and the method then falls through to return string.Empty.
                Cirrious.CrossCore.Mvx.GetSingleton<Services.Analytics.IInsightsService>().ReportError(ex);
            }

            return string.Empty;
        }
    }
}
