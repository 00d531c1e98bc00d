/*
 * Blood sugar wizard step built on the generic device view model, reading its value from
 * DeviceRecord.BloodSugar. Submitting stops the device and posts one DeviceData in mmol/l to the
 * sync service. A successful post resets the value and the comment. Its SaveTo and LoadFrom do
 * nothing, so this step leaves the WizardRecord untouched.
 */
using System.Collections.Generic;
using Cirrious.CrossCore;
using ObvaTec.BluetoothPlugin.Devices;
using ObvaTec.BluetoothPlugin.Devices.MyGlucoHealth;
using ObvaTec.Common.ViewModels.Questions;
using System;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Saml;
using Cirrious.MvvmCross.Plugins.Network.Reachability;

namespace ObvaTec.Common.ViewModels.MyGlucoHealth
{
    public class MyGlucoHealthViewModel : BaseDeviceViewModel<IMyGlucoHealthDevice, MyGlucoHealthRecord>
    {
        private readonly ISyncDataService _syncDataService;
        /// <summary>
        /// Public bounds for a blood sugar value, exposed for callers of this view model.
        /// </summary>
        public const float MinBloodSugarValue = 0.1f;
        public const float MaxBloodSugarValue = 400;

        public MyGlucoHealthViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings, ISyncDataService syncDataService, IDeviceFinder<IMyGlucoHealthDevice> deviceFinder)
            : base(appSettings, reachability, careSamlLoginFactory, deviceFinder)
        {
            _syncDataService = syncDataService;
        }

        /// <summary>
        /// MvvmCross passes navigation parameters to Init; the user id is stored as a string for
        /// the posted record.
        /// </summary>
        public void Init(int currentUserId)
        {
            FormTargetUserId = currentUserId.ToString();
        }

        public override string DeviceType => "MyGlucoHealth";

        public override string Name => "BloodSugar".Local();

        public override string Title => Name;

        private string _comment;

        public string Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                _comment = value;
                RaisePropertyChanged(() => Comment);
            }
        }

        public override string IconName => "list_nonin_grey";

        public override string BackImageName => "list_back_land_1";

        /// <summary>
        /// Always false, whatever the container holds.
        /// </summary>
        public override bool IsPrevDone => false;

        /// <summary>
        /// Checks a fixed position rather than this step's neighbour, so the container must hold at
        /// least two steps or indexing throws.
        /// </summary>
        public override bool IsNextDone => ContainerView.Steps[1].IsDone && IsDone;

        public override void SaveTo(WizardRecord record)
        {
        }

        public override void LoadFrom(WizardRecord record)
        {
        }

        public IMvxCommand SubmitCommand => new MvxCommand(() => DoSubmit());

        private bool _isSubmitting;
        public override bool IsSubmitting
        {
            get
            {
                return _isSubmitting;
            }
            set
            {
                _isSubmitting = value;
                RaisePropertyChanged(() => IsSubmitting);
            }
        }

        private void DoSubmit()
        {
            // Only a value of exactly zero blocks submission.
            if (DeviceRecord.BloodSugar == 0)
            {
                RaiseError("", "noDataToSaveValidationMessage".Local(), null);
                return;
            }

            // The device is stopped before the data is posted, and this class does not restart it
            // after either result.
            StopDevice();

            DeviceData data = GetDeviceData();
            IsSubmitting = true;
            Mvx.Trace("Requesting Auth");
            _syncDataService.PostBT(data, OnSubmitResult);
        }

        private DeviceData GetDeviceData()
        {
            // Builds a single record stamped with the current local time, using mmol/l for both
            // the unit and the raw unit.
            var data = new DeviceData
            {
                Value = DeviceRecord.BloodSugar,
                MeasurementDate = DateTime.Now,
                Device = "Unavailable",
                GroupId = null,
                RawUnit = "mmol/l",
                RawValue = DeviceRecord.BloodSugar,
                RemoteId = null,
                Type = DeviceDataTypes.Glucose.ToString(),
                Unit = "mmol/l",
                Comment = Comment,
                FormTargetUserId = FormTargetUserId
            };
            return data;
        }

        private void OnSubmitResult(EnumSuccessNetwork result, string message)
        {
            Mvx.Trace("Submit Back: {0} {1}", result, message);
            IsSubmitting = false;
            if (result == EnumSuccessNetwork.Success)
            {
                RaiseError("", message, () =>
                {

                });
                // Setting the value back to zero makes a second submit fail validation until a new
                // value is set.
                DeviceRecord.BloodSugar = 0;
                Comment = string.Empty;
            }
            else
            {
                RaiseError("", message, () =>
                {

                });
            }
        }

        public override void RetrieveDeviceData(List<DeviceData> deviceDatas)
        {
            // Always adds one record, including when BloodSugar is zero.
            deviceDatas.Add(GetDeviceData());
        }
    }
}
