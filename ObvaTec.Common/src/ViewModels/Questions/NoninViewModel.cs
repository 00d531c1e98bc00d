/*
 * Edits and submits a pulse-oximeter reading of heart rate and oxygen saturation held in
 * DeviceRecord. As a wizard step, it copies the two values to and from a COPDRecord and appends
 * them to a container's device data list. Used on its own, it offers nudge commands that move each
 * value by one within fixed bounds. Its submit command validates both values, turns them into
 * DeviceData entries and posts them through the sync service. A successful post clears the reading
 * and comment so the next entry starts empty.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.BluetoothPlugin.Devices;
using ObvaTec.BluetoothPlugin.Devices.Nonin;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.Services.Security;

namespace ObvaTec.Common.ViewModels.Questions
{
    public class NoninViewModel : BaseDeviceViewModel<INoninDevice, NoninRecord>
    {

        /// <summary>
        /// Bounds used by the nudge commands: saturation in percent, pulse in beats per minute.
        /// </summary>
        public const float MinO2Value = 0.0f;
        public const float MaxO2Value = 100.0f;
        public const int MinPulseValue = 30;
        public const int MaxPulseValue = 220;

        /// <summary>
        /// Used only by DoSubmit to post the built readings.
        /// </summary>
        private ISyncDataService _syncDataService;
        public NoninViewModel(IAppSettings appSettings, IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, ISyncDataService syncDataService, IDeviceFinder<INoninDevice> deviceFinder)
            :base(appSettings, reachability, careSamlLoginFactory, deviceFinder)
        {
            _syncDataService = syncDataService;


        }

        public void Init(int currentUserId)
        {
            FormTargetUserId = currentUserId.ToString();
        }

        public override string DeviceType
        {
            get { return "Nonin"; }
        }

        public override string Name
        {
            get
            {
                return "heartRate".Local();
            }
        }

        /// <summary>
        /// The exact-type comparison means only a CustomMeasurementViewModel container, not a
        /// subclass, gets the base icon; every other container shows the grey list icon.
        /// ContainerView must be set before this is read.
        /// </summary>
        public override string IconName
        {
            get
            {
                if (ContainerView.GetType() == typeof(CustomMeasurementViewModel))
                {
                    return base.IconName;
                }
                else
                {
                    return "list_nonin_grey";
                }
            }
        }

        public override string BackImageName
        {
            get { return "list_back_land_1"; }
        }

        public override bool IsPrevDone
        {
            get
            {
                return false;

            }
        }

        /// <summary>
        /// True only when both the container's second step and this step are done, so the
        /// container's Steps needs at least two entries.
        /// </summary>
        public override bool IsNextDone
        {
            get
            {
                return ContainerView.Steps[1].IsDone && IsDone;
            }
        }

        /// <summary>
        /// Free-text note copied onto every entry built by GetDeviceData and cleared after a
        /// successful submit.
        /// </summary>
        private string _Comment;
        public string Comment
        {
            get { return _Comment; }
            set
            {
                _Comment = value;
                RaisePropertyChanged(() => Comment);
            }
        }



        /// <summary>
        /// The record must be a COPDRecord; with any other type the as-cast yields null and the
        /// assignment throws a NullReferenceException.
        /// </summary>
        public override void SaveTo(WizardRecord record)
        {
            (record as COPDRecord).Pulse = DeviceRecord.HeartRate;
            (record as COPDRecord).OxygenSaturation = DeviceRecord.OxygenSaturation;
        }

        /// <summary>
        /// Appends rather than replaces, so several steps can add to one shared list.
        /// </summary>
        public override void RetrieveDeviceData(List<DeviceData> deviceDatas)
        {
            deviceDatas.AddRange(GetDeviceData());
        }

        /// <summary>
        /// Same COPDRecord requirement as SaveTo; values loaded here become the starting point for
        /// the nudge commands.
        /// </summary>
        public override void LoadFrom(WizardRecord record)
        {
            DeviceRecord.HeartRate = (record as COPDRecord).Pulse;
            DeviceRecord.OxygenSaturation = (record as COPDRecord).OxygenSaturation;
        }

        /// <summary>
        /// Each read builds a new command. It lowers saturation by one only while above 0, so it
        /// stops at the minimum.
        /// </summary>
        public ICommand NudgeO2Down
        {
            get
            {
                return new MvxCommand(() =>
                {
                    if (DeviceRecord.OxygenSaturation > MinO2Value)
                    {
                        DeviceRecord.OxygenSaturation -= 1;
                    }
                });
            }
        }
        /// <summary>
        /// Raises the value by one while below 100, then lifts any value still under the minimum up
        /// to it; for example, -3 becomes -2 and is then set to 0.
        /// </summary>
        public ICommand NudgeO2Up
        {
            get
            {
                return new MvxCommand(() =>
                {
                    if (DeviceRecord.OxygenSaturation < MaxO2Value)
                    {
                        DeviceRecord.OxygenSaturation += 1;
                    }
                    if (DeviceRecord.OxygenSaturation < MinO2Value)
                    {
                        DeviceRecord.OxygenSaturation = MinO2Value;
                    }
                });
            }
        }
        /// <summary>
        /// Lowers pulse by one only while above 30.
        /// </summary>
        public ICommand NudgePulseDown
        {
            get
            {
                return new MvxCommand(() =>
                {
                    if (DeviceRecord.HeartRate > MinPulseValue)
                    {
                        DeviceRecord.HeartRate -= 1;
                    }
                });
            }
        }
        /// <summary>
        /// From an empty reading of 0, the increment gives 1, which the second check raises to 30,
        /// so the first tap jumps straight to the minimum; at 220 nothing changes.
        /// </summary>
        public ICommand NudgePulseUp
        {
            get
            {
                return new MvxCommand(() =>
                {
                    if (DeviceRecord.HeartRate < MaxPulseValue)
                    {
                        DeviceRecord.HeartRate += 1;
                    }
                    if (DeviceRecord.HeartRate < MinPulseValue)
                    {
                        DeviceRecord.HeartRate = MinPulseValue;
                    }
                });
            }
        }

        public IMvxCommand SubmitCommand
        {
            get
            {
                return new MvxCommand(() => DoSubmit());
            }
        }

        /// <summary>
        /// Builds at most two entries, one per positive value, all sharing one timestamp, the
        /// comment and the target user. For example, a heart rate of 72 with saturation 0 yields a
        /// single Pulse entry in bpm.
        /// </summary>
        private List<DeviceData> GetDeviceData()
        {
            List<DeviceData> deviceDatas = new List<DeviceData>();
            var now = DateTime.Now;

            if (DeviceRecord.HeartRate > 0)
            {
                var data = new DeviceData
                {
                    Value = DeviceRecord.HeartRate,
                    MeasurementDate = now,
                    Device = "Unavailable",
                    GroupId = null,
                    RawUnit = "bpm",
                    RawValue = DeviceRecord.HeartRate,
                    RemoteId = null,
                    Type = DeviceDataTypes.Pulse.ToString(),
                    Unit = "bpm",
                    Comment = Comment,
                    FormTargetUserId = FormTargetUserId,
                };
                deviceDatas.Add(data);
            }

            if (DeviceRecord.OxygenSaturation > 0)
            {
                var data = new DeviceData
                {
                    Value = DeviceRecord.OxygenSaturation,
                    MeasurementDate = now,
                    Device = "Unavailable",
                    GroupId = null,
                    RawUnit = "%",
                    RawValue = DeviceRecord.OxygenSaturation,
                    RemoteId = null,
                    Type = DeviceDataTypes.OxygenSaturation.ToString(),
                    Unit = "%",
                    Comment = Comment,
                    FormTargetUserId = FormTargetUserId,
                };
                deviceDatas.Add(data);
            }
            return deviceDatas;

        }

        private void DoSubmit()
        {
            List<DeviceData> deviceDatas = GetDeviceData();

            // For admins, the target user is also written onto the device record; the built
            // entries already carry FormTargetUserId.
            if (AppSettings.IsAdmin)
            {
                DeviceRecord.FormTargetUserId = FormTargetUserId;
            }

            // Both values are required: if either is 0, an error is shown and nothing is posted,
            // even when the list already holds the other reading.
            if (DeviceRecord.HeartRate == 0 || DeviceRecord.OxygenSaturation == 0)
            {
                RaiseError("", "noDataToSaveValidationMessage".Local(), () => { });
                return;
            }

            // Raised before posting; OnSubmitResult lowers it again whatever the outcome.
            IsSubmitting = true;
            Mvx.Trace("Requesting Auth");

            //upload to server now !!!
            _syncDataService.PostBT(deviceDatas.ToArray(), OnSubmitResult);

        }

        /// <summary>
        /// Every outcome shows the returned message. Only Success also resets the reading and
        /// comment, which leaves both values at 0, so a repeat submit fails validation until new
        /// values arrive.
        /// </summary>
        void OnSubmitResult(EnumSuccessNetwork result, string message)
        {
            Mvx.Trace("Submit Back: {0} {1}", result, message);
            IsSubmitting = false;
            if (result == EnumSuccessNetwork.Success)
            {
                RaiseError("", message, () => { });
                //clear previous values
                DeviceRecord.OxygenSaturation = 0;
                DeviceRecord.HeartRate = 0;
                Comment = string.Empty;
                return;
            }

            RaiseError("", message, () => { });
            return;
            
            
        }
    }
}
