/*
 * Drives the weight-measurement screen. A Bluetooth weight reading, divided by 100, sets Weight,
 * and that raises change notifications for both Weight and its display text AsText. Submitting
 * first checks that Weight is non-zero. It then packs Weight, Comment and FormTargetUserId into a
 * DeviceData, sets IsSubmitting and posts through ISyncDataService. OnSubmitResult clears
 * IsSubmitting, shows the returned message and, on success, clears Weight and Comment. Inside a
 * questionnaire the value moves instead through LoadFrom and SaveTo on a COPDRecord, and
 * RetrieveDeviceData gathers it.
 */
using System.Collections.Generic;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.BluetoothPlugin;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.ViewModels.Questions;
using System;

namespace ObvaTec.Common.ViewModels.Health
{
    public class WeightViewModel : BaseBluetoothHealthViewModel
    {
        private readonly ISyncDataService _syncDataService;

        public const float MinWeightValue = 0.1f;
        public const float MaxWeightValue = 400.0f;

        public WeightViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory,
            IAppSettings appSettings, IBluetoothHealthServiceFactory factory, ISyncDataService syncDataService)
            : base(reachability, careSamlLoginFactory, appSettings, factory, HealthService.WeightScaleService)
        {
            _syncDataService = syncDataService;
        }

        public void Init(int currentUserId)
        {
            // Stored as text because GetDeviceData copies FormTargetUserId into every DeviceData
            // it builds.
            FormTargetUserId = currentUserId.ToString();
        }

        public override string Title
        {
            get { return "Weight".Local(); }
        }

        protected override void ReadingAvailable(object sender, MvxValueEventArgs<BluetoothHealthReading> reading)
        {
            // Only weight-measurement readings are used; any other reading name from the scale
            // service is ignored.
            if (reading.Value.Name == BluetoothHealthReading.ReadingName.kWeightMeasurement)
            {
                // The raw value is divided by 100, so a reading of 7250 gives Weight 72.5.
                Weight = reading.Value.Value / 100.0f;
            }
        }

        private string _comment;

        public string Comment
        {
            get { return _comment; }
            set
            {
                _comment = value;
                RaisePropertyChanged(() => Comment);
            }
        }

        private float _weight;

        public float Weight
        {
            get { return _weight; }
            set
            {
                _weight = value;
                RaisePropertyChanged(() => Weight);
                // AsText is derived from Weight, so it has to be raised here or bound labels keep
                // showing the old text.
                RaisePropertyChanged(() => AsText);
            }
        }

        public string AsText
        {
            // Zero or negative weights show "? kg"; otherwise one decimal in the current culture,
            // so 72.46 gives "72.5 kg".
            get { return $"{(Weight > 0 ? Weight.ToString("0.0") : "?")} kg"; }
        }

        public IMvxCommand SubmitCommand
        {
            get { return new MvxCommand(() => DoSubmit()); }
        }

        private bool _isSubmitting;

        public override bool IsSubmitting
        {
            get { return _isSubmitting; }
            set
            {
                _isSubmitting = value;
                RaisePropertyChanged(() => IsSubmitting);
            }
        }

        /// <summary>
        /// Returns Device Data using fields from this View Model/Fragment
        /// </summary>
        private DeviceData GetDeviceData()
        {
            // Negative weights are clamped to 0 for both Value and RawValue; MeasurementDate is
            // the local clock when this is called, not when the reading arrived.
            return new DeviceData
            {
                Value = Weight > 0 ? Weight : 0,
                MeasurementDate = DateTime.Now,
                Device = "Unavailable",
                GroupId = null,
                RawUnit = "kg",
                RawValue = Weight > 0 ? Weight : 0,
                RemoteId = null,
                Type = DeviceDataTypes.Weight.ToString(),
                Unit = "kg",
                Comment = Comment,
                FormTargetUserId = FormTargetUserId
            };
        }

        private void DoSubmit()
        {
            // Exactly zero, the state after Reset or a successful submit, stops here with a
            // validation message and nothing is posted.
            if (Weight == 0)
            {
                RaiseError("", "noDataToSaveValidationMessage".Local(), () => { });
                return;
            }

            var deviceData = GetDeviceData();
            // Set before posting; OnSubmitResult clears it whatever the outcome.
            IsSubmitting = true;

            Mvx.Trace("Requesting Auth");

            _syncDataService.PostBT(deviceData, OnSubmitResult);
        }

        public override void Reset()
        {
            Weight = 0;
            Done = false;
            base.Reset();
        }

        private void OnSubmitResult(EnumSuccessNetwork result, string message)
        {
            Mvx.Trace("Submit Back: {0} {1}", result, message);

            IsSubmitting = false;

            // Both outcomes show the returned message; only success clears Weight and Comment, so
            // the next submit needs a new reading.
            if (result == EnumSuccessNetwork.Success)
            {
                RaiseError("", message, () => { });
                Weight = 0;
                Comment = string.Empty;
            }
            else
            {
                RaiseError("", message, () => { });
            }
        }

        public override string BackImageName
        {
            get
            {
                return "list_back_land_2";
            }
        }      

        private bool _done;

        public bool Done
        {
            get { return _done; }
            set
            {
                _done = value;
                // Raises IsDone rather than Done, because IsDone reads this same _done field.
                RaisePropertyChanged(() => IsDone);
            }
        }

        public override bool IsDone
        {
            get { return _done; }
        }

        public override void LoadFrom(WizardRecord record)
        {
            // The record must be a COPDRecord; any other type makes the as-cast null and this line
            // throw.
            Weight = (record as COPDRecord).Weight;
        }

        public override void SaveTo(WizardRecord record)
        {
            (record as COPDRecord).Weight = Weight;
        }

        public override void RetrieveDeviceData(List<DeviceData> deviceDatas)
        {
            deviceDatas.Add(GetDeviceData());
        }
    }
}
