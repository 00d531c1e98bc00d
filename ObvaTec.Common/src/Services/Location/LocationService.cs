/*
 * Wraps an MvvmCross location watcher. It starts the watcher at fine accuracy on demand, keeps the
 * latest fix in Location, and publishes every fix as a LocationMessage on the messenger. Errors
 * are only traced, so Location keeps its previous value, or null before the first fix.
 */
using ObvaTec.Common.Messages;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Location;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace ObvaTec.Common.Services.Location
{
	public class LocationService : ILocationService
	{

		IMvxLocationWatcher _locationWatcher;
		readonly IMvxMessenger _messenger;
		MvxGeoLocation _location;

		public LocationService(IMvxMessenger messenger, IMvxLocationWatcher locationWatcher)
		{
			_messenger = messenger;
			_locationWatcher = locationWatcher;
		}

		public void EnsureStarted()
		{
			Mvx.Trace("{0} - EnsureStarted",
				GetType().Name);
			// Calling this repeatedly is harmless. A started watcher is left alone, and with no
			// watcher injected nothing happens.
			if (_locationWatcher != null && !_locationWatcher.Started)
			{
				_locationWatcher.Start(new MvxLocationOptions { Accuracy = MvxLocationAccuracy.Fine }, OnLocation,
					OnLocationError);
			}
		}

		public MvxGeoLocation Location { get { return _location; } }

		private void OnLocation(MvxGeoLocation location)
		{
            // A fix without coordinates is still stored and published, so subscribers and Location
            // readers must handle null Coordinates.
            if (location.Coordinates==null)
            {
				Mvx.Trace("{0} - Null Location received",
					GetType().Name);
            }
            else
            {
				Mvx.Trace("{0} - Location received with {1:0.00},{2:0.00}",
					GetType().Name,
					location.Coordinates.Latitude,
					location.Coordinates.Longitude
				);
            }

			_location = location;

            var message = new LocationMessage(this,location);
			_messenger.Publish (message);
		}

		private void OnLocationError(MvxLocationError error)
		{
			Mvx.Trace("{0} - Location error seen {1}",
				GetType().Name,
				error.Code);
		}
	}
}
