/*
 * A wizard step for a lung-function reading in litres, taken from a device located by the base
 * class's finder or adjusted by hand between 0.0 and 5.0. The value lives in
 * DeviceRecord.LungFunction. It is saved to the wizard record and can also be submitted directly
 * with a comment through the sync service, using the same DeviceData that RetrieveDeviceData
 * emits. IsSubmitting is set before posting and cleared in the callback.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.BluetoothPlugin.Devices;
using ObvaTec.BluetoothPlugin.Devices.Zephyr;
using System;
using System.Windows.Input;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Saml;
using Cirrious.CrossCore;

namespace ObvaTec.Common.ViewModels.Questions
{
	public class ZephyrViewModel : BaseDeviceViewModel<IZephyrDevice, ZephyrRecord>
	{
		public const float MinValue = 0.0f;
		public const float MaxValue = 5.0f;

		private ISyncDataService _syncDataService;
		private string _comment;

		public ZephyrViewModel
			(IAppSettings appSettings,
			 IMvxReachability reachability, 
			 ICareSamlLoginFactory careSamlLoginFactory,
			 ISyncDataService syncDataService,
			 IDeviceFinder<IZephyrDevice> zephyrDeviceFinder)
			: base(appSettings, reachability, careSamlLoginFactory, zephyrDeviceFinder)
		{
			_syncDataService = syncDataService;
		}

		/// <summary>
		/// The id is stored as a string and copied into each DeviceData built here.
		/// </summary>
		public void Init(int currentUserId)
		{
			FormTargetUserId = currentUserId.ToString();
		}

		public override string DeviceType { get { return "Vitalograph"; } }

		public override string Name
		{
			get { return "dv_spiro".Local(); }
		}

		public override string Title
		{
			get { return Name; }
		}

		public override string IconName
		{
			get
			{
				if (ContainerView.GetType() == typeof (CustomMeasurementViewModel))
				{
					return base.IconName;
				}

				return "list_zephyr_grey";
			}
		}

		public override string BackImageName
		{
			get { return "list_back_land_2"; }
		}

		public override bool IsPrevDone
		{
			// Indexes the container's step list by position, so it depends on the order of the
			// wizard's steps.
			get { return ContainerView.Steps[0].IsDone && IsDone; }
		}

		public override bool IsNextDone
		{
			get { return ContainerView.Steps[2].IsDone && IsDone; }
		}

		public override void SaveTo(WizardRecord record)
		{
			(record as COPDRecord).LungFunction = DeviceRecord.LungFunction;
		}

		public override void RetrieveDeviceData(List<DeviceData> deviceDatas)
		{
			deviceDatas.Add(GetDeviceData());
		}

		public override void LoadFrom(WizardRecord record)
		{
			// Assigns the loaded value to the current record rather than replacing the record.
			DeviceRecord.LungFunction = (record as COPDRecord).LungFunction;
		}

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

		public ICommand NudgeDown
		{
			get
			{
				return new MvxCommand(() =>
					{
						if (DeviceRecord.LungFunction > MinValue)
						{
							// Builds a new record instead of changing the current one, so the
							// DeviceRecord setter raises both DeviceRecord and IsDone. For
							// example, 1.0 becomes 1.1. At 0.0 the guard skips the change.
							DeviceRecord = new ZephyrRecord { LungFunction = Math.Max(MinValue, DeviceRecord.LungFunction - 0.1f) };
						}
					});
			}

		}

		public ICommand NudgeUp
		{
			get
			{
				return new MvxCommand(() =>
					{
						Cirrious.CrossCore.Mvx.Trace("nudgeup");
						if (DeviceRecord.LungFunction < MaxValue)
						{
							DeviceRecord = new ZephyrRecord { LungFunction = Math.Min(MaxValue, DeviceRecord.LungFunction + 0.1f) };
						}
					});
			}
		}

		public IMvxCommand SubmitCommand
		{
			get
			{
				return new MvxCommand(() =>
					{
						DoSubmit();
					});
			}
		}

		private DeviceData GetDeviceData()
		{
			return new DeviceData
				{
					Value = DeviceRecord.LungFunction,
					MeasurementDate = DateTime.Now,
					Device = "Unavailable",
					GroupId = null,
					RawUnit = "Liter",
					RawValue = DeviceRecord.LungFunction,
					RemoteId = null,
					Type = DeviceDataTypes.FEV1.ToString(),
					Unit = "Liter",
					Comment = Comment,
					FormTargetUserId = FormTargetUserId
				};
		}

		private void DoSubmit()
		{
			// A value of exactly zero, the default and the value after a successful submit, counts
			// as no data.
			if (DeviceRecord.LungFunction == 0.0f)
			{
				RaiseError(string.Empty, "noDataToSaveValidationMessage".Local(), () => {});
				return;
			}

			var devList = new List<DeviceData>();
			var dev = GetDeviceData();
			devList.Add(dev);

			IsSubmitting = true;
			Mvx.Trace("Requesting Auth");

			// The result arrives asynchronously in OnSubmitResult, which clears IsSubmitting.
			_syncDataService.PostBT(devList.ToArray(), OnSubmitResult);
		}

		private void OnSubmitResult(EnumSuccessNetwork result, string message)
		{
			Mvx.Trace("Submit Back: {0} {1}", result, message);
			IsSubmitting = false;

			// Success and failure messages are both shown through RaiseError. Only on success are
			// the value and comment cleared for the next entry; on failure they stay for another
			// attempt.
			if (result == EnumSuccessNetwork.Success)
			{
				RaiseError (string.Empty, message, () => { });
				DeviceRecord.LungFunction = 0f;
				Comment = string.Empty;
				return;
			}

			RaiseError("", message, () => { });
		}
	}
}
