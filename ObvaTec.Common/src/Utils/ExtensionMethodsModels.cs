/*
 * Maps a UserBaseline onto a new ChangeSchemaData in a single object initializer. Each score field
 * is passed through NullableUtils.ParseUInt before assignment. WhatCitizenCanDo is copied
 * unchanged into WhatCitizenCanDoServer, and the comment texts are copied without parsing. Every
 * call builds a fresh object and only reads from the baseline.
 */
using System;
using Cirrious.CrossCore;
using ObvaTec.Common.Model.EarlyDetection;

namespace ObvaTec.Common.Utils
{
    /// <summary>
    /// Couple these methods with a model belonging to the shared project
    /// </summary>
	public static class ExtensionMethodsModels
	{
        /// <summary>
        /// A null userBaseLine throws on the first member read, because extension methods can be
        /// called on null.
        /// </summary>
        public static ChangeSchemaData ToChangeSchema(this UserBaseline userBaseLine)
        {
            // Comment targets are fed from baseline members whose names can be shorter, e.g.
            // WhatCitizen_Comment feeds WhatCitizenCanDoComment and DegreeOfHygiene_Comment feeds
            // TheDegreeOfHygieneComment; a target property without a line here keeps its default
            // value.
            return new ChangeSchemaData
            {
                Appetite = NullableUtils.ParseUInt(userBaseLine.Appetite),
                Breathing = NullableUtils.ParseUInt(userBaseLine.Breathing),
                Cough = NullableUtils.ParseUInt(userBaseLine.Cough),
                Dizzy = NullableUtils.ParseUInt(userBaseLine.Dizzy),
                Fall = NullableUtils.ParseUInt(userBaseLine.Fall),
                Fatigue = NullableUtils.ParseUInt(userBaseLine.Fatigue),
                FecesPattern = NullableUtils.ParseUInt(userBaseLine.FecesPattern),
                GenerallyInitiativeOfCitizen = NullableUtils.ParseUInt(userBaseLine.GenerallyInitiativeOfCitizen),
                HowDoesTheHomeLook = NullableUtils.ParseUInt(userBaseLine.HowDoesTheHomeLook),
                Memory = NullableUtils.ParseUInt(userBaseLine.Memory),
                Mood = NullableUtils.ParseUInt(userBaseLine.Mood),
                Pain = NullableUtils.ParseUInt(userBaseLine.Pain),
                PhysicalActivity = NullableUtils.ParseUInt(userBaseLine.PhysicalActivity),
                SleepDisorder = NullableUtils.ParseUInt(userBaseLine.SleepDisorder),
                SocialActivity = NullableUtils.ParseUInt(userBaseLine.SocialActivity),
                TheDegreeOfHygiene = NullableUtils.ParseUInt(userBaseLine.TheDegreeOfHygiene),
                Thirst = NullableUtils.ParseUInt(userBaseLine.Thirst),
                Urination = NullableUtils.ParseUInt(userBaseLine.Urination),
                Weight = NullableUtils.ParseUInt(userBaseLine.Weight),
                MoreThan5Preparations = NullableUtils.ParseUInt(userBaseLine.MoreThan5Preparations),
                DischargedWithMedicationChanges = NullableUtils.ParseUInt(userBaseLine.DischargedWithMedicationChanges),
                ManagesCitizenHisDailyMedication = NullableUtils.ParseUInt(userBaseLine.ManagesCitizenHisDailyMedication),
                DoesCitizenTakeOtherMedicine = NullableUtils.ParseUInt(userBaseLine.DoesCitizenTakeOtherMedicine),
                DoesCitizenTakeAlternativeMedicine = NullableUtils.ParseUInt(userBaseLine.DoesCitizenTakeAlternativeMedicine),
                AreThereOldMedicineInCabinet = NullableUtils.ParseUInt(userBaseLine.AreThereOldMedicineInCabinet),
                WhatCitizenCanDoServer = userBaseLine.WhatCitizenCanDo,

                //String comments
                MoodComment = userBaseLine.Mood_Comment,
                MemoryComment = userBaseLine.Memory_Comment,
                SleepDisorderComment = userBaseLine.SleepDisorder_Comment,
                HowDoesTheHomeLookComment = userBaseLine.HomeLook_Comment,
                WhatCitizenCanDoComment = userBaseLine.WhatCitizen_Comment,
                GenerallyInitiativeOfCitizenComment = userBaseLine.GenerallyInitiative_Comment,
                TheDegreeOfHygieneComment = userBaseLine.DegreeOfHygiene_Comment,
                PhysicalActivityComment = userBaseLine.PhysicalActivity_Comment,
                AppetiteComment = userBaseLine.Appetite_Comment,
                ThirstComment = userBaseLine.Thirst_Comment,
                WeightComment = userBaseLine.Weight_Comment,
                FecesPatternComment = userBaseLine.FecesPattern_Comment,
                UrinationComment = userBaseLine.Urination_Comment,
                BreathingComment = userBaseLine.Breathing_Comment,
                CoughComment = userBaseLine.Cough_Comment,
                FatigueComment = userBaseLine.Fatigue_Comment,
                PainComment = userBaseLine.Pain_Comment,
                DizzyComment = userBaseLine.Dizzy_Comment
            };
        }
	}
}
