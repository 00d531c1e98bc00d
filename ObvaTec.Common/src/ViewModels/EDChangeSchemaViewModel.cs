/*
 * Edits a citizen's change-schema form, which starts from the stored user baseline, and converts
 * answers between form values and stored values around each submit. LoadBaseLine and LoadData read
 * the same repository baseline into two ChangeSchemaData objects, and RecoverChangeSchema turns
 * stored values into form values. Before a submit, PrepareDataToSubmit rewrites the form object in
 * place into stored values. AfterToSubmit may save those values as the new baseline, then runs
 * RecoverChangeSchema on the same object so the form shows form values again. Reset reloads both
 * objects from the repository and notifies the view.
 */
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.Utils;
using ObvaTec.Common.Utils.AutoForm;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using System.Collections.Generic;

namespace ObvaTec.Common.ViewModels
{
    public class EDChangeSchemaViewModel : BaseFormViewModelWithBaseLine
    {
        /// <summary>
        /// Form model bound to the view. It holds form values, except from PrepareDataToSubmit
        /// until the end of AfterToSubmit, when it holds stored values.
        /// </summary>
        private ChangeSchemaData _changeSchemaData;
        /// <summary>
        /// Baseline copy kept beside the form, holding form values after LoadBaseLine.
        /// </summary>
        private ChangeSchemaData _changeSchemaDataBaseLine;


        public EDChangeSchemaViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings)
            : base(reachability, careSamlLoginFactory, appSettings)
        {
            // Both models start empty, so the getters return a model even before any load.
            _changeSchemaData = new ChangeSchemaData();
            _changeSchemaDataBaseLine = new ChangeSchemaData();
        }

        public override IAutoFormModel AutoFormModel
        {
            get { return _changeSchemaData; }
            set
            {
                // The cast throws InvalidCastException for any model that is not a
                // ChangeSchemaData.
                _changeSchemaData = (ChangeSchemaData)value;
                RaisePropertyChanged(() => AutoFormModel);
            }
        }

        public override IAutoFormModel BaseLineAutoFormModel
        {
            get { return _changeSchemaDataBaseLine; }
            // Unlike the AutoFormModel setter, this one raises no property-change notification.
            set { _changeSchemaDataBaseLine = (ChangeSchemaData)value; }
        }

        public string FormName { get { return "ChangeSchema".Local(); } }
        public override string Title { get { return FormName; } }

        /// <summary>
        /// Does nothing when TargetUserId is null or empty, or when no baseline is found. A
        /// non-numeric id makes int.Parse throw FormatException.
        /// </summary>
        public override void LoadBaseLine()
        {
            if (!string.IsNullOrEmpty(TargetUserId))
            {
                var userBaseLine = _eventRepository.GetUserBaseLine(int.Parse(TargetUserId));

                if (userBaseLine != null)
                {
                    // Kept so that AfterToSubmit writes the first submitted answers back as the
                    // baseline.
                    _baseLineNotAvialable = userBaseLine.IsNullChangeSchema();
                    // The object returned by ToChangeSchema holds stored values and is converted
                    // in place to form values.
                    _changeSchemaDataBaseLine = RecoverChangeSchema(userBaseLine.ToChangeSchema());
                }
            }
        }

        /// <summary>
        /// Reads the same baseline as LoadBaseLine, so the form opens with the citizen's baseline
        /// answers. If no baseline is found, the current model is left as it was.
        /// </summary>
        protected override void LoadData()
        {
            if (!string.IsNullOrEmpty(TargetUserId))
            {
                var userBaseLine = _eventRepository.GetUserBaseLine(int.Parse(TargetUserId));

                if (userBaseLine != null)
                {
                    _changeSchemaData = RecoverChangeSchema(userBaseLine.ToChangeSchema());
                }
            }
        }

        /// <summary>
        /// Changes _changeSchemaData in place, and AfterToSubmit reverses the change afterwards. If
        /// this ran twice without that reversal, a three-level answer of 0 would end up as 2
        /// instead of 1.
        /// </summary>
        protected override void PrepareDataToSubmit()
        {
            _changeSchemaData.Breathing = SetThreeValue(_changeSchemaData.Breathing);
            _changeSchemaData.Cough = SetThreeValue(_changeSchemaData.Cough);
            _changeSchemaData.Dizzy = SetThreeValue(_changeSchemaData.Dizzy);
            _changeSchemaData.Fall = SetThreeValue(_changeSchemaData.Fall);
            _changeSchemaData.Fatigue = SetThreeValue(_changeSchemaData.Fatigue);
            _changeSchemaData.FecesPattern = SetThreeValue(_changeSchemaData.FecesPattern);
            _changeSchemaData.GenerallyInitiativeOfCitizen = SetThreeValue(_changeSchemaData.GenerallyInitiativeOfCitizen);
            _changeSchemaData.HowDoesTheHomeLook = SetThreeValue(_changeSchemaData.HowDoesTheHomeLook);
            _changeSchemaData.Memory = SetThreeValue(_changeSchemaData.Memory);
            _changeSchemaData.Mood = SetThreeValue(_changeSchemaData.Mood);
            _changeSchemaData.Pain = SetThreeValue(_changeSchemaData.Pain);
            _changeSchemaData.PhysicalActivity = SetThreeValue(_changeSchemaData.PhysicalActivity);
            _changeSchemaData.SleepDisorder = SetThreeValue(_changeSchemaData.SleepDisorder);
            _changeSchemaData.SocialActivity = SetThreeValue(_changeSchemaData.SocialActivity);
            _changeSchemaData.TheDegreeOfHygiene = SetThreeValue(_changeSchemaData.TheDegreeOfHygiene);

            _changeSchemaData.Appetite = SetTwoValue(_changeSchemaData.Appetite);
            _changeSchemaData.Thirst = SetTwoValue(_changeSchemaData.Thirst);
            _changeSchemaData.Urination = SetTwoValue(_changeSchemaData.Urination);
            _changeSchemaData.Weight = SetTwoValue(_changeSchemaData.Weight);

            // When unanswered, these three fields fall back to 0 and the other three medicine
            // fields fall back to null. All six become null when medicine is disabled in settings.
            _changeSchemaData.MoreThan5Preparations = SetMedicalValue(_changeSchemaData.MoreThan5Preparations, new int?(0));
            _changeSchemaData.DischargedWithMedicationChanges = SetMedicalValue(_changeSchemaData.DischargedWithMedicationChanges, new int?(0));
            _changeSchemaData.ManagesCitizenHisDailyMedication = SetMedicalValue(_changeSchemaData.ManagesCitizenHisDailyMedication, new int?(0));
            _changeSchemaData.DoesCitizenTakeOtherMedicine = SetMedicalValue(_changeSchemaData.DoesCitizenTakeOtherMedicine);
            _changeSchemaData.DoesCitizenTakeAlternativeMedicine = SetMedicalValue(_changeSchemaData.DoesCitizenTakeAlternativeMedicine);
            _changeSchemaData.AreThereOldMedicineInCabinet = SetMedicalValue(_changeSchemaData.AreThereOldMedicineInCabinet);
        }


        /// <summary>
        /// Shifts a form answer up by one, so 0 becomes 1 and 2 becomes 3. An answer of -1
        /// (unanswered) yields defaultValue, which is null at every call here, and null stays null.
        /// </summary>
        private int? SetThreeValue(int? value, int? defaultValue = null)
        {
            if (value == -1) return defaultValue;
            return value == null ? null : new int?(value.Value + 1);
        }

        /// <summary>
        /// Maps a two-choice answer onto stored 1 or 3. An answer of 0 becomes 1, -1 yields
        /// defaultValue (null at every call here), and any other value becomes 3.
        /// </summary>
        private int? SetTwoValue(int? value, int? defaultValue = null)
        {
            if (value == -1) return defaultValue;
            if (value == 0) return 1;
            return 3;

        }

        /// <summary>
        /// Flips a yes/no answer: 0 becomes 1 and any other answered value becomes 0, so 1 becomes
        /// 0. Null or -1 yields defaultValue.
        /// </summary>
        private int? SetMedicalValue(int? medicalValue, int? defaultValue = null)
        {
            // The settings check comes first, so answered fields are also cleared when medicine is
            // disabled.
            if (AppSettings.DisableMedicine) return null;
            if (medicalValue == null || medicalValue == -1) return defaultValue;
            if (medicalValue == 0) return 1;
            return 0;
        }

       /// <summary>
       /// The base step runs first. The baseline write then uses the stored values still held in
       /// _changeSchemaData, and only after that are they turned back into form values.
       /// </summary>
       protected override void AfterToSubmit()
        {
            base.AfterToSubmit();
            if (_baseLineNotAvialable)
            {
                var userBaseLine = _eventRepository.GetUserBaseLine(int.Parse(TargetUserId));
                userBaseLine.SetChangeSchemaBaseLine(_changeSchemaData);
                // These two fields are emptied after the schema has been copied, so they end up
                // empty whatever the copy put into them.
                userBaseLine.DischargedWithMedicationChanges = string.Empty;
                userBaseLine.AreThereOldMedicineInCabinet = string.Empty;

                _eventRepository.UpdateUsersData(new List<UserBaseline>() { userBaseLine });
            }
            // Without this step the form would keep showing stored values; for example, a
            // three-level answer of 2 would show as 3.
            _changeSchemaData = RecoverChangeSchema(_changeSchemaData);
        }

        /// <summary>
        /// Reverses PrepareDataToSubmit in place and returns the same object. Three-level values
        /// drop by one, so 3 becomes 2 and null stays null. Two-choice values go through
        /// GetTwoValue, and medicine values go through GetMedicalValue with -1 for missing. As a
        /// round trip, an Appetite answer of 0 is stored as 1 and recovered as 0, and an answer of
        /// 1 is stored as 3 and recovered as 1.
        /// </summary>
        private ChangeSchemaData RecoverChangeSchema(ChangeSchemaData schemaData)
        {
            schemaData.Breathing = schemaData.Breathing - 1;
            schemaData.Cough = schemaData.Cough - 1;
            schemaData.Dizzy = schemaData.Dizzy - 1;
            schemaData.Fall = schemaData.Fall - 1;
            schemaData.Fatigue = schemaData.Fatigue - 1;
            schemaData.FecesPattern = schemaData.FecesPattern - 1;
            schemaData.GenerallyInitiativeOfCitizen = schemaData.GenerallyInitiativeOfCitizen - 1;
            schemaData.HowDoesTheHomeLook = schemaData.HowDoesTheHomeLook - 1;
            schemaData.Memory = schemaData.Memory - 1;
            schemaData.Mood = schemaData.Mood - 1;
            schemaData.Pain = schemaData.Pain - 1;
            schemaData.PhysicalActivity = schemaData.PhysicalActivity - 1;
            schemaData.SleepDisorder = schemaData.SleepDisorder - 1;
            schemaData.SocialActivity = schemaData.SocialActivity - 1;
            schemaData.TheDegreeOfHygiene = schemaData.TheDegreeOfHygiene - 1;

            schemaData.Appetite = GetTwoValue(schemaData.Appetite);
            schemaData.Thirst = GetTwoValue(schemaData.Thirst);
            schemaData.Urination = GetTwoValue(schemaData.Urination);
            schemaData.Weight = GetTwoValue(schemaData.Weight);

            schemaData.MoreThan5Preparations = GetMedicalValue(schemaData.MoreThan5Preparations, -1);
            schemaData.DischargedWithMedicationChanges = GetMedicalValue(schemaData.DischargedWithMedicationChanges, -1);
            schemaData.ManagesCitizenHisDailyMedication = GetMedicalValue(schemaData.ManagesCitizenHisDailyMedication, -1);
            schemaData.DoesCitizenTakeOtherMedicine = GetMedicalValue(schemaData.DoesCitizenTakeOtherMedicine, -1);
            schemaData.DoesCitizenTakeAlternativeMedicine = GetMedicalValue(schemaData.DoesCitizenTakeAlternativeMedicine, -1);
            schemaData.AreThereOldMedicineInCabinet = GetMedicalValue(schemaData.AreThereOldMedicineInCabinet, -1);
            return schemaData;
        }

        /// <summary>
        /// A value of 3 gives 1, any other positive value gives 0, and zero, negatives or null give
        /// defaultValue, which is -1 at every call here.
        /// </summary>
        private int? GetTwoValue(int? value, int? defaultValue = -1)
        {
            if (value == 3) return 1;
            if (value > 0) return 0;
            return defaultValue;
        }

        /// <summary>
        /// Reverses SetMedicalValue: stored 1 gives 0 and any other answered value gives 1. Null or
        /// -1 gives the default, which is -1 at every call in RecoverChangeSchema.
        /// </summary>
        private int? GetMedicalValue(int? medicalValue, int? defaulMedicalValue = null)
        {
            if (medicalValue == null || medicalValue == -1) return defaulMedicalValue;
            if (medicalValue == 1) return 0;
            return 1;
        }

        /// <summary>
        /// Rereads both models from the repository, leaving a model unchanged if no baseline is
        /// found. Then it refreshes every binding, and the reset interaction notifies the view.
        /// </summary>
        protected override void Reset()
        {
            base.Reset();
            LoadBaseLine();
            LoadData();
            this.RaiseAllPropertiesChanged();
            _resetFormInteraction.Raise();
        }
    }
}
