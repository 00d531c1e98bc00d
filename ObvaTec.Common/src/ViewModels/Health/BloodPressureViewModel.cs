/*
 * Blood pressure wizard step that collects systolic, diastolic and pulse values, either from
 * Bluetooth readings or from bound input. The values are posted to the sync service as DeviceData
 * records and can also be saved to or loaded from a WizardRecord. A value of zero or less counts
 * as missing: its text shows "?", it is left out of the device data, and submission is refused.
 * Any incoming reading marks the step done. A successful post clears the values and the comment so
 * the next measurement starts empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.BluetoothPlugin;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.ViewModels.Questions;
using Cirrious.MvvmCross.Plugins.Network.Reachability;

namespace ObvaTec.Common.ViewModels.Health
{
    public class BloodPressureViewModel : BaseBluetoothHealthViewModel
    {
        /// <summary>
        /// Public bounds for systolic, diastolic and pulse values, exposed for callers of this view
        /// model.
        /// </summary>
        public const int MinSysValue = 20;
        public const int MaxSysValue = 280;
        public const int MinDiaValue = 20;
        public const int MaxDiaValue = 280;
        public const int MinPulseValue = 30;
        public const int MaxPulseValue = 220;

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

        private readonly ISyncDataService _syncDataService;

        public BloodPressureViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings, IBluetoothHealthServiceFactory factory, ISyncDataService syncDataService)
            : base(reachability, careSamlLoginFactory, appSettings, factory, HealthService.BloodPressure)
        {
            _syncDataService = syncDataService;
        }

        /// <summary>
        /// MvvmCross passes navigation parameters to Init; the user id is kept as a string and
        /// copied into every DeviceData this step builds.
        /// </summary>
        public void Init(int currentUserId)
        {
            FormTargetUserId = currentUserId.ToString();
        }

        public override string Title => "BloodPressure".Local();

        protected override void ReadingAvailable(object sender, MvxValueEventArgs<BluetoothHealthReading> reading)
        {
            // A reading fills only the property that matches its name; other names leave all three
            // values unchanged.
            switch (reading.Value.Name)
            {
                case BluetoothHealthReading.ReadingName.Dia:
                    Dia = reading.Value.Value;
                    break;
                case BluetoothHealthReading.ReadingName.Sys:
                    Sys = reading.Value.Value;
                    break;
                case BluetoothHealthReading.ReadingName.Pulse:
                    Pulse = reading.Value.Value;
                    break;
            }
            // Done becomes true after the first reading, even when only one of the three values
            // has arrived; DoSubmit still requires all three.
            Done = true;
        }

        private int _sys;
        public int Sys
        {
            get { return _sys; }
            set
            {
                _sys = value;
                RaisePropertyChanged(() => Sys);
                // SysAsText is derived from Sys, so both changes are raised to keep bindings
                // current.
                RaisePropertyChanged(() => SysAsText);
            }
        }
        /// <summary>
        /// For example, Sys 0 shows "?" and Sys 120 shows "120".
        /// </summary>
        public string SysAsText => Sys <= 0 ? "?" : Sys.ToString();

        private int _dia;
        public int Dia
        {
            get { return _dia; }
            set
            {
                _dia = value;
                RaisePropertyChanged(() => Dia);
                RaisePropertyChanged(() => DiaAsText);
            }
        }
        public string DiaAsText => Dia <= 0 ? "?" : Dia.ToString();

        private int _pulse;
        public int Pulse
        {
            get { return _pulse; }
            set
            {
                _pulse = value;
                RaisePropertyChanged(() => Pulse);
                RaisePropertyChanged(() => PulseAsText);
            }
        }

        public string PulseAsText => Pulse <= 0 ? "?" : Pulse.ToString();

        /// <summary>
        /// A new command is built on each read, and each one runs DoSubmit.
        /// </summary>
        public IMvxCommand SubmitCommand => new MvxCommand(DoSubmit);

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
            // All three values must be positive; for example Sys 120, Dia 80 and Pulse 0 shows the
            // validation message and posts nothing.
            if (Dia <= 0 || Sys <= 0 || (Pulse <= 0))
            {
                RaiseError("", "noDataToSaveValidationMessage".Local(), () =>
                {

                });
                return;
            }

            List<DeviceData> data = GetDeviceData();
            // IsSubmitting stays true until OnSubmitResult clears it when the service calls back.
            IsSubmitting = true;
            Mvx.Trace("Requesting Auth");
            _syncDataService.PostBT(data.ToArray(), OnSubmitResult);
        }

        /// <summary>
        /// Builds up to three records, each added only when its value is positive. Pressure values
        /// use mmHg and pulse uses /min.
        /// </summary>
        private List<DeviceData> GetDeviceData()
        {
            var list = new List<DeviceData>();
            // Captured once, so every record from a single call carries the same local timestamp.
            var currentDataTime = DateTime.Now;

            if (Dia > 0)
            {
                var dialData = new DeviceData
                {
                    Value = Dia,
                    MeasurementDate = currentDataTime,
                    Device = "Unavailable",
                    GroupId = null,
                    RawUnit = "mmHg",
                    RawValue = Dia,
                    RemoteId = null,
                    Type = DeviceDataTypes.BloodPressure_Dia.ToString(),
                    Unit = "mmHg",
                    Comment = Comment,
                    FormTargetUserId = FormTargetUserId
                };
                list.Add(dialData);
            }
            if (Sys > 0)
            {
                var sysData = new DeviceData
                {
                    Value = Sys,
                    MeasurementDate = currentDataTime,
                    Device = "Unavailable",
                    GroupId = null,
                    RawUnit = "mmHg",
                    RawValue = Sys,
                    RemoteId = null,
                    Type = DeviceDataTypes.BloodPressure_Sys.ToString(),
                    Unit = "mmHg",
                    Comment = Comment,
                    FormTargetUserId = FormTargetUserId
                };
                list.Add(sysData);
            }
            if (Pulse > 0)
            {
                var pulseData = new DeviceData
                {
                    Value = Pulse,
                    MeasurementDate = currentDataTime,
                    Device = "TODO:Get device id in app",
                    GroupId = null,
                    RawUnit = "/min",
                    RawValue = Pulse,
                    RemoteId = null,
                    Type = DeviceDataTypes.Pulse.ToString(),
                    Unit = "/min",
                    Comment = Comment,
                    FormTargetUserId = FormTargetUserId
                };
                list.Add(pulseData);
            }

            return list;
        }

        public override void Reset()
        {
            // Values and Done are cleared before base.Reset raises the IsDone change, so bound
            // views see the cleared state.
            Sys = 0;
            Dia = 0;
            Pulse = 0;
            Done = false;
            base.Reset();
        }

        private void OnSubmitResult(EnumSuccessNetwork result, string message)
        {
            Mvx.Trace("Submit Back: {0} {1}", result, message);
            IsSubmitting = false;
            // Both outcomes show the service message; only success clears the values and comment,
            // so after a failure the entered data can be sent again.
            if (result == EnumSuccessNetwork.Success)
            {
                RaiseError("", message, () =>
                {

                });
                Sys = 0;
                Dia = 0;
                Pulse = 0;
                Comment = string.Empty;
            }
            else
            {
                RaiseError("", message, () =>
                {

                });
            }
        }

        public override string IconName => "list_blood_pressure_grey";

        public override string Name => "BloodPressure".Local();
        public override string ShortName => "BloodPressure".Local();
        public override string BackImageName => "list_back_land_1";

        private bool _done;

        public bool Done
        {
            get { return _done; }
            set
            {
                _done = value;
                // Raises IsDone rather than Done, because IsDone is the overridden property that
                // reads this field.
                RaisePropertyChanged(() => IsDone);
            }
        }

        public override bool IsDone => _done;

        public override void LoadFrom(WizardRecord record)
        {
            // Only the first record of each type is used, and a type with no record leaves the
            // current value in place. The int cast drops any fraction, so for example 119.7
            // becomes 119.
            var devices = record.BloodPressure;
            if (devices != null)
            {
                var pulseData = devices.FirstOrDefault(x => x.Type == DeviceDataTypes.Pulse.ToString());
                if (pulseData != null)
                {
                    Pulse = (int)pulseData.Value;
                }
                var sysData = devices.FirstOrDefault(x => x.Type == DeviceDataTypes.BloodPressure_Sys.ToString());
                if (sysData != null)
                {
                    Sys = (int)sysData.Value;
                }
                var dialData = devices.FirstOrDefault(x => x.Type == DeviceDataTypes.BloodPressure_Dia.ToString());
                if (dialData != null)
                {
                    Dia = (int)dialData.Value;
                }
            }
        }

        public override void SaveTo(WizardRecord record)
        {
            var result = GetDeviceData();
            // The list is cleared and then refilled with the records from GetDeviceData, so a
            // value of zero or less removes that type from the record.
            record.BloodPressure.Clear();
            foreach (var deviceData in result)
            {
                record.BloodPressure.Add(deviceData);
            }
        }

        public override void RetrieveDeviceData(List<DeviceData> deviceDatas)
        {
            // Appends this step's records to the caller's list without clearing it.
            deviceDatas.AddRange(GetDeviceData());
        }
    }
}
