/*
 * Base view model for wizard steps that read measurements from a Bluetooth device. The finder
 * passed to the constructor locates and enables the device. DoStart, which the constructor calls
 * at once, subscribes to the device's state and reading events and starts it. Incoming readings
 * replace DeviceRecord, whose IsValid flag drives IsDone and the container's progress display.
 * StopDevice is the single teardown path: hiding the step, saving, or a failed or lost connection
 * all go through it. It clears Device so a later StartCommand can search again.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.BluetoothPlugin;
using ObvaTec.BluetoothPlugin.Devices;
using ObvaTec.Common.Interaction.ManualInput;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;
using Cirrious.MvvmCross.Plugins.Network.Reachability;

namespace ObvaTec.Common.ViewModels.Questions
{
	public abstract class BaseDeviceViewModel<TDevice, TRecord> : BaseStepViewModel, IVisibleAware where TDevice : class, IDevice<TRecord> where TRecord : class, IDeviceRecord,  new()
	{
		/// <summary>
		/// May be null; every method that uses it checks first and then does nothing.
		/// </summary>
		private readonly IDeviceFinder<TDevice> _deviceFinder;

		public abstract string DeviceType { get; }

		/// <summary>
		/// Set once a device has been found; nothing here clears it, so IsAvailable stays true
		/// after StopDevice.
		/// </summary>
		private bool _deviceFound;
		private bool _isSubmitting;

		private TDevice _device;
		private TRecord _deviceRecord;

		private string _status;

		private readonly ManualInputInteraction _manualInputInteraction = new ManualInputInteraction();
		protected BaseDeviceViewModel(
			IAppSettings appSettings, 
			IMvxReachability reachability, 
			ICareSamlLoginFactory careSamlLoginFactory,
			IDeviceFinder<TDevice> deviceFinder)
			: base(reachability, careSamlLoginFactory, appSettings)
		{
			_deviceFinder = deviceFinder;
			Status = string.Empty;
			// Gives DeviceRecord a non-null starting value and hooks its change notifications
			// before any reading arrives.
			DeviceRecord = new TRecord();
			DoStart();
		}

		public bool IsAvailable
		{
			get { return _deviceFinder != null && _deviceFound; }
		}

		public override bool IsSubmitting
		{
			get { return _isSubmitting; }
			set
			{
				_isSubmitting = value;
				RaisePropertyChanged(() => IsSubmitting);
			}
		}

		public IManualInputInteraction ManualInputInteraction { get { return _manualInputInteraction; } }

		public ICommand ManualInput
		{
			get
			{
				return new MvxCommand(() =>
				{
					_manualInputInteraction.Raise();
				});
			}
		}

		public override void Reset()
		{
			DeviceRecord = new TRecord();
			base.Reset();
		}

		public IMvxCommand StartCommand
		{
			get
			{
				return new MvxCommand(() => { DoStart(); });
			}
		}

		/// <summary>
		/// Does nothing if a device is already active, so repeated StartCommand presses do not
		/// subscribe twice.
		/// </summary>
		protected void DoStart()
		{
			if (Device != null)
			{
				return;
			}
			if (_deviceFinder == null)
			{
				return;
			}
			if (!_deviceFinder.EnsureEnabled())
			{
				// The localized message goes both into Status for display and into the raised
				// error.
				Status = "bt_not_enabled_leaving".Local();
				RaiseError("", Status);
				return;
			}
			Device = _deviceFinder.Find();
			if (Device == null)
			{
				Status = "bt_no_device_{0}".Local(DeviceType);
				RaiseError("", Status);
				return;
			}
			_deviceFound = true;

			// Subscribes before Start so that state changes or readings raised during start-up are
			// not missed.
			Device.StateChanged += DeviceOnStateChanged;
			Device.ReadingFound += DeviceOnReadingFound;

			Device.Start();
		}

		public IMvxCommand SaveCommand
		{
			get { return new MvxCommand(DoSave); }
		}

		/// <summary>
		/// Saving only stops the device; the last reading stays in DeviceRecord for the wizard to
		/// persist.
		/// </summary>
		protected void DoSave()
		{
			if (Device == null)
			{
				return;
			}
			StopDevice();
		}

		private void DeviceOnReadingFound(object sender, MvxValueEventArgs<TRecord> args)
		{
			var d = args.Value;
			// An invalid reading becomes an empty record, so a bad measurement clears any earlier
			// valid one and IsDone turns false.
			if (!d.IsValid)
			{
				d = new TRecord();
			}
			DeviceRecord = d;
		}

		public TDevice Device
		{
			get { return _device; }
			set
			{
				_device = value;
				RaisePropertyChanged(() => Device);
			}
		}

		public TRecord DeviceRecord
		{
			get { return _deviceRecord; }
			set
			{
				// Unhooks the old record before replacing it so that only the current record can
				// raise IsDone. The cast requires TRecord to implement INotifyPropertyChanged.
				if (_deviceRecord != null)
				{
					((INotifyPropertyChanged)_deviceRecord).PropertyChanged -= DeviceRecordOnPropertyChanged;
				}
				_deviceRecord = value;
				if (_deviceRecord != null)
				{
					((INotifyPropertyChanged)_deviceRecord).PropertyChanged += DeviceRecordOnPropertyChanged;
				}
				RaisePropertyChanged(() => DeviceRecord);
				// IsDone is derived from the record's IsValid, so a new record must notify it too.
				RaisePropertyChanged(() => IsDone);
			}
		}

		private void DeviceRecordOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			// Only IsValid affects completion, so other property changes on the record are
			// ignored.
			if (propertyChangedEventArgs.PropertyName == "IsValid")
			{
				RaisePropertyChanged(() => IsDone);
				if (ContainerView != null)
				{
					ContainerView.RedrawProgress();
				}
			}
		}

		public string Status
		{
			get { return _status; }
			set
			{
				_status = value;
				RaisePropertyChanged(() => Status);
			}
		}

		public override void IsVisible(bool isVisible)
		{
			base.IsVisible(isVisible);
			// Showing the step only prompts to enable Bluetooth and does not start the device;
			// hiding it disconnects.
			if (isVisible)
			{
				if (_deviceFinder != null)
				{
					_deviceFinder.EnsureEnabled();
				}
				return;
			}
			StopDevice();
		}

		public override bool IsDone
		{
			get { return DeviceRecord != null && DeviceRecord.IsValid; }
		}

		protected void StopDevice()
		{
			if (Device != null)
			{
				// Handlers are removed before Stop so that no further events reach this view model
				// once teardown begins.
				Device.ReadingFound -= DeviceOnReadingFound;
				Device.StateChanged -= DeviceOnStateChanged;
				Device.Stop();
				// Clearing Device lets a later DoStart search again.
				Device = null;
				Status = "title_not_connected".Local();
			}
		}

		private void DeviceOnStateChanged(object sender, MvxValueEventArgs<BluetoothServiceState> mvxValueEventArgs)
		{
			switch (mvxValueEventArgs.Value)
			{
				case BluetoothServiceState.None:
					break;
				case BluetoothServiceState.Connecting:
					Status = "title_connecting".Local();
					break;
				case BluetoothServiceState.Connected:
					Status = "title_connected_to".Local(Device.Name);
					break;
				case BluetoothServiceState.ConnectionFailed:
					// Device.Name is read before StopDevice, because StopDevice sets Device to
					// null.
					RaiseError("", "bt_connect_failed_{0}".Local(Device.Name));
					StopDevice();
					break;
				case BluetoothServiceState.ConnectionLost:
					RaiseError("", "bt_connect_lost_{0}".Local(Device.Name));
					StopDevice();
					break;
				default:
					// Any state value outside the listed cases throws.
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
