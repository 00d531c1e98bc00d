/*
 * Collects vital-sign readings (systolic blood pressure, pulse, temperature, respiration), an
 * awareness level picked from five fixed values and a comment, then validates them and posts them
 * through the sync service. Range attributes on the numeric properties feed ValidationService in
 * DoSubmit, and only a form without errors is posted. SelectedAwareness indexes AwarenessValues
 * and keeps Awareness in step, while AwarenessLabels gives the localized text for the same
 * positions. Submitting disables the controls; CommandNew resets the fields and enables them
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Interaction.ManualInput;
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.Utils.Validation;

namespace ObvaTec.Common.ViewModels
{
    public class TOBSViewModel : BaseViewModel
    {
        private readonly ISyncDataService _syncDataService;

        private string _currentUserId;

        /// <summary>
        /// Each range attribute gives ValidationService the bounds it checks on submit: blood
        /// pressure 50 to 250, pulse 0 to 200, temperature 25 to 45, respiration 0 to 40.
        /// </summary>
        [ValidationAttributeRange("bloodPressureMeasurement", 50, 250, false, false, "Systolic_Correctly")]
        public int BloodPressure { get; set; }

        private int _selectedAwareness;
        private string _awareness;

        [ValidationAttributeRange("Pulse", 0, 200, true, false, "Pulse_Correctly")]
        public int Pulse { get; set; }

        [ValidationAttributeRange("temperature", 25, 45, false, false, "Temperature_Correctly")]
        public float Temperature { get; set; }

        [ValidationAttributeRange("Respiration", 0, 40, true, false, "Respiration_Correctly")]
        public int Respiration { get; set; }

        public String Comment { get; set; }

        private bool _enabledControls;
        private IMvxCommand _submitCommand;
        /// <summary>
        /// Raised without arguments by OpenTimer and exposed to the view as OpenTimerInteraction.
        /// </summary>
        private readonly ManualInputInteraction _openTimerInteraction = new ManualInputInteraction();

        public TOBSViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory,
            IAppSettings appSettings, IEventRepository eventRepository,
            ISyncDataService syncDataService)
            : base(reachability, careSamlLoginFactory, appSettings)
        {
            _syncDataService = syncDataService;

            EnabledControls = true;

            // Index 1 selects "Habitual" and also sets Awareness through the setter, so the form
            // starts with an awareness value rather than null.
            SelectedAwareness = 1;

        }

        public void Init(string userid)
        {
            _currentUserId = userid;
        }

        public string FormName
        {
            get { return "MainParameter".Local(); }
        }

        public override string Title
        {
            get { return FormName; }
        }

        public List<string> AwarenessValues
        {
            // The values are unlocalized and in a fixed order; positions must line up with
            // AwarenessLabels, because a label and a value at the same index describe the same
            // level.
            get { return new List<string>() { "Agitated", "Habitual", "Only responds to voice", "Responds only to pain", "No reaction" }; }
        }

        public List<string> AwarenessLabels
        {
            get
            {
                var values = new List<string>();
                {
                    values.Add("Agitated".Local());
                    values.Add("Habitual".Local());
                    values.Add("Only responds to voice".Local());
                    values.Add("Responds only to pain".Local());
                    values.Add("No reaction".Local());
                };
                return values;
            }
        }

        public int SelectedAwareness
        {
            get { return _selectedAwareness; }
            set
            {
                _selectedAwareness = value;
                RaisePropertyChanged(() => SelectedAwareness);
                // The index must be 0 to 4; any other value makes the list indexer throw
                // ArgumentOutOfRangeException.
                Awareness = AwarenessValues[SelectedAwareness];
                RaisePropertyChanged(() => Awareness);

            }
        }

        public string Awareness
        {
            // The getter localizes the stored value, but PrepareTobsData reads the raw field, so
            // the posted awareness is the untranslated value.
            get { return _awareness.Local(); }
            set
            {
                _awareness = value;
                RaisePropertyChanged(() => Awareness);
            }
        }


        public bool EnabledControls {
            get { return _enabledControls; }
            set { _enabledControls = value;
                RaisePropertyChanged(()=>EnabledControls);
            }
        }

        //Commands
        /// <summary>
        /// Open Timer CsCommand.
        /// </summary>
        public IManualInputInteraction OpenTimerInteraction
        {
            get { return _openTimerInteraction; }
        }

        /// <summary>
        /// Gets the opentimer CsCommand.
        /// </summary>
        public ICommand OpenTimer
        {
            get
            {
                return new MvxCommand(() => _openTimerInteraction.Raise());
            }
        }

        public ICommand CommandStart
        {
            get
            {
                return new MvxCommand(() =>
                    {
                        // Both lists are rebuilt on every get, so raising these makes the view
                        // fetch fresh lists, with the labels localized again.
                        RaisePropertyChanged(() => AwarenessLabels);
                        RaisePropertyChanged(() => AwarenessValues);
                    });
            }
        }

        public ICommand CommandNew
        {
            get
            {
                return new MvxCommand(() =>
                    {
                        ResetData();
                        EnabledControls = true;
                    });
            }
        }

        private void ResetData()
        {
            // The numeric fields and Comment are plain auto-properties without change
            // notification; only SelectedAwareness, Awareness and EnabledControls notify during a
            // reset.
            BloodPressure = 0;
            SelectedAwareness = 1;
            Pulse = 0;
            Temperature = 0;
            Respiration = 0;
            Awareness = AwarenessValues[1];
            Comment = string.Empty;
        }

        public ICommand SubmitCommand
        {
            get { return _submitCommand = _submitCommand ?? new MvxCommand(DoSubmit); }
        
        }

        private void DoSubmit()
        {
            // Validation reads this instance's range attributes; the previous message is cleared
            // first, so a passing submit shows no message.
            var errors = new ValidationService().Validate(this, null);
            ValidationMessage = string.Empty;
            if (errors.Count == 0)
            {
                IsSubmitting = true;
                // Only the sync service receives the data; nothing is written to the event
                // repository in this view model.
                _syncDataService.PostTobsData(PrepareTobsData(), PostCallBackColor);
                EnabledControls = false;
            }
            else
            {
                // Only the first error is shown, even when several fields are out of range.
                ValidationMessage = errors.First().ToString();
            }
        }

        private TobsData PrepareTobsData()
        {
            var _data = new TobsData();

            // Admins post for the citizen id given to Init; other users post for their own id.
            if (AppSettings.IsAdmin)
            {
                _data.FormTargetUserId = _currentUserId;
            }
            else
            {
                _data.FormTargetUserId = AppSettings.UserId.ToString();
            }
            _data.SystolicBloodPressure = BloodPressure;
            _data.Awareness = _awareness;
            _data.Pulse = Pulse;
            _data.Temperature = Temperature;
            _data.Respiration = Respiration;
            _data.Comment = Comment;
            return _data;

        }

    }
}
