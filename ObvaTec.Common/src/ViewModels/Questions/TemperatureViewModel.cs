/*
 * A wizard step that records a body temperature entered with up and down nudge buttons, limited to
 * 35.0 to 41.9 in steps of 0.1. The step counts as done only after the value has been set since
 * the last Reset. An untouched default of 37.0 is therefore saved as null, while
 * RetrieveDeviceData always emits the current value in Celsius.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;
using Cirrious.MvvmCross.Plugins.Network.Reachability;

namespace ObvaTec.Common.ViewModels.Questions
{
	public class TemperatureViewModel : BaseStepViewModel
	{
		public const float MinValue = 35.0f;
		public const float MaxValue = 41.9f;

		private bool _changedSinceReset;

		/// <summary>
		/// The initializer does not go through the setter, so a new instance starts with IsDone
		/// false.
		/// </summary>
		private float _temperature = 37.0f;

		public TemperatureViewModel
			(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings)
			: base(reachability, careSamlLoginFactory, appSettings)
		{
		}

		public override void Reset()
		{
			Temperature = 37.0f;
			// Must come after the Temperature assignment, because the setter marks the value as
			// changed.
			_changedSinceReset = false;
			base.Reset();
		}

		public float Temperature
		{
			get { return _temperature; }
			set
			{
				_temperature = value;
				RaisePropertyChanged(() => Temperature);
				_changedSinceReset = true;
				RaisePropertyChanged(() => IsDone);
				// Runs on every set, including Reset and LoadFrom, so ContainerView must already
				// be assigned.
				ContainerView.RedrawProgress();
			}
		}

		public ICommand NudgeDown
		{
			// Rounding to one decimal stops float error from building up. For example, 37.0
			// becomes 36.9 rather than 36.89999. At 35.0 the guard skips the change, and Math.Max
			// stops it going lower.
			get { return new MvxCommand(() => { if (Temperature > MinValue) { Temperature = Math.Max(MinValue, (float)Math.Round(Temperature - 0.1f, 1)); } }); }
		}

		public ICommand NudgeUp
		{
			get { return new MvxCommand(() => { if (Temperature < MaxValue) { Temperature = Math.Min(MaxValue, (float)Math.Round(Temperature + 0.1f, 1)); } }); }
		}

		public override bool IsDone
		{
			get { return _changedSinceReset; }
		}

		public override string Name
		{
			get { return "temperature".Local(); }
		}

		public override string IconName
		{
			get
			{
				// Exact type comparison, so a subclass of CustomMeasurementViewModel gets the grey
				// icon.
				if (ContainerView.GetType() == typeof (CustomMeasurementViewModel))
				{
					return base.IconName;
				}

				return "list_temperature_grey";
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
			get { return ContainerView.Steps[1].IsDone && IsDone; }
		}

		public override bool IsNextDone
		{
			get { return ContainerView.Steps[3].IsDone && IsDone; }
		}

		public override void SaveTo(WizardRecord record)
		{
			if (_changedSinceReset)
			{
				(record as COPDRecord).Temperature = Temperature;
			}
			else
			{
				(record as COPDRecord).Temperature = null;
			}
		}

		public override void RetrieveDeviceData(List<DeviceData> deviceDatas)
		{
			deviceDatas.Add(new DeviceData()
				{
					Value = Math.Round(Temperature, 1),
					MeasurementDate = DateTime.Now,
					Device = "Unavailable",
					GroupId = null,
					RawUnit = "Celsius",
					RawValue = Math.Round(Temperature, 1),
					RemoteId = null,
					Type = DeviceDataTypes.Temperature.ToString(),
					Unit = "Celsius",
					Comment = string.Empty,
					FormTargetUserId = FormTargetUserId
				});
		}

		public override void LoadFrom(WizardRecord record)
		{
			// Loading goes through the setter, so a loaded temperature marks the step as done.
			if ((record as COPDRecord).Temperature.HasValue)
			{
				Temperature = (record as COPDRecord).Temperature.Value;
			}
		}
	}
}
