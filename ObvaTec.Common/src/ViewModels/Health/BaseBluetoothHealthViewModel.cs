/*
 * Abstract base for wizard steps that take measurements from a Bluetooth health service. The step
 * holds at most one service, which is created from the factory when the step starts or becomes
 * visible and is stopped and released when the step is hidden. While the service is held, its
 * connection events update Connected, which also sets the localized Status text. Its readings go
 * to the abstract ReadingAvailable that each subclass implements. A ManualInput command lets the
 * view offer manual entry through a shared interaction object.
 */
using Cirrious.CrossCore.Core;
using ObvaTec.BluetoothPlugin;
using ObvaTec.Common.Interaction.ManualInput;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.ViewModels.Questions;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;

namespace ObvaTec.Common.ViewModels.Health
{
    public abstract class BaseBluetoothHealthViewModel : BaseStepViewModel
    {
        private readonly IBluetoothHealthServiceFactory _factory;
        /// <summary>
        /// Non-null exactly while the step wants a service; EnsureHealthService is the only place
        /// that sets or clears it.
        /// </summary>
        private IBluetoothHealthService _service;
        private bool _connected;
        private string _status;
        /// <summary>
        /// Single interaction instance: the ManualInput command raises it, and views subscribe to
        /// it through the ManualInputInteraction property.
        /// </summary>
        private readonly ManualInputInteraction _manualInputInteraction = new ManualInputInteraction();

        protected BaseBluetoothHealthViewModel(
            IMvxReachability reachability,
            ICareSamlLoginFactory careSamlLoginFactory,
            IAppSettings appSettings,
            IBluetoothHealthServiceFactory factory,
            HealthService whichHealthService) : base(reachability, careSamlLoginFactory, appSettings)
        {
            _factory = factory;
            // The enabled check runs once at construction, before any service exists, and is
            // skipped when no factory is given.
            _factory?.CheckEnabled();
            WhichHealthService = whichHealthService;
        }

        public IManualInputInteraction ManualInputInteraction => _manualInputInteraction;

        public ICommand ManualInput
        {
            get
            {
                // Each read of the property builds a new command, but every one of them raises the
                // same interaction.
                return new MvxCommand(() => _manualInputInteraction.Raise());
            }
        }

        public override void Start()
        {
            base.Start();
            // Start always asks for a service, so the step listens for readings even before any
            // IsVisible call.
            EnsureHealthService(true);
        }

        public override void IsVisible(bool isVisible)
        {
            base.IsVisible(isVisible);
            // Showing the step creates a fresh service and hiding it releases the current one;
            // repeated calls with the same value change nothing.
            EnsureHealthService(isVisible);
        }

        private void EnsureHealthService(bool isAvailable)
        {
            // Returns when the wanted state already holds, either a service is wanted and one
            // exists or none is wanted and none exists, so handlers are never attached twice.
            if (isAvailable == (_service != null))
            {
                return;
            }
            if (isAvailable)
            {
                _service = _factory.Create(WhichHealthService);
                // The current state is copied before subscribing so the UI shows it even if
                // ConnectionChanged never fires.
                Connected = _service.Connected;
                _service.ConnectionChanged += ServiceOnConnectionChanged;
                _service.ReadingAvailable += ReadingAvailable;
            }
            else
            {
                // Stops the service and detaches both handlers before dropping the reference, so a
                // released service no longer reaches this view model.
                _service.Stop();
                Connected = false;
                _service.ConnectionChanged -= ServiceOnConnectionChanged;
                _service.ReadingAvailable -= ReadingAvailable;
                _service = null;
            }
        }

        private void ServiceOnConnectionChanged(object sender, System.EventArgs eventArgs)
        {
            // Ignores connection events that arrive once the service has been released.
            if (_service != null)
            {
                Connected = _service.Connected;
            }
        }

        /// <summary>
        /// Called by the service for each reading; subclasses decide which property the reading
        /// fills.
        /// </summary>
        protected abstract void ReadingAvailable(object sender, MvxValueEventArgs<BluetoothHealthReading> reading);

        public HealthService WhichHealthService { get; private set; }

        public bool Connected
        {
            get { return _connected; }
            set
            {
                // Every set rewrites Status and raises a change, even when the value is unchanged.
                if (value)
                {
                    Status = "bt_enabled".Local();
                }
                else
                {
                    Status = "bt_not_enabled_leaving".Local();
                }
                _connected = value;
                RaisePropertyChanged(() => Connected);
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
    }
}
