// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Plugins.Location): the location watcher contract and its data. Own code written from the callers.
using System;
using Cirrious.CrossCore.Exceptions;

namespace Cirrious.MvvmCross.Plugins.Location
{
	public enum MvxLocationAccuracy
	{
		Fine,
		Coarse
	}

	public class MvxLocationOptions
	{
		public MvxLocationAccuracy Accuracy { get; set; }
	}

	public class MvxCoordinates
	{
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public double? Altitude { get; set; }
		public double? Accuracy { get; set; }
	}

	public class MvxGeoLocation
	{
		public MvxCoordinates Coordinates { get; set; }
		public DateTimeOffset Timestamp { get; set; }
	}

	public enum MvxLocationErrorCode
	{
		ServiceUnavailable,
		PermissionDenied,
		PositionUnavailable,
		Timeout
	}

	public class MvxLocationError
	{
		public MvxLocationError(MvxLocationErrorCode code)
		{
			Code = code;
		}

		public MvxLocationErrorCode Code { get; private set; }
	}

	/// <summary>Callbacks arrive repeatedly between Start and Stop.</summary>
	public interface IMvxLocationWatcher
	{
		void Start(MvxLocationOptions options, Action<MvxGeoLocation> success, Action<MvxLocationError> error);
		void Stop();
		bool Started { get; }
	}

	/// <summary>Base of platform watchers: keeps the callbacks and the started state.</summary>
	public abstract class MvxLocationWatcher : IMvxLocationWatcher
	{
		private Action<MvxGeoLocation> _success;
		private Action<MvxLocationError> _error;

		public bool Started { get; private set; }

		public void Start(MvxLocationOptions options, Action<MvxGeoLocation> success, Action<MvxLocationError> error)
		{
			if (Started)
				throw new MvxException("Location watcher already started");
			_success = success;
			_error = error;
			PlatformSpecificStart(options ?? new MvxLocationOptions());
			Started = true;
		}

		/// <summary>
		/// Stop leaves the callbacks in place, so a later SendLocation or SendError still reaches
		/// them. MvvmCross's watcher replaces them with empty actions when stopping and locks
		/// around Start and Stop.
		/// </summary>
		public void Stop()
		{
			if (!Started)
				return;
			PlatformSpecificStop();
			Started = false;
		}

		protected abstract void PlatformSpecificStart(MvxLocationOptions options);
		protected abstract void PlatformSpecificStop();

		protected void SendLocation(MvxGeoLocation location)
		{
			var success = _success;
			if (success != null)
				success(location);
		}

		protected void SendError(MvxLocationErrorCode code)
		{
			var error = _error;
			if (error != null)
				error(new MvxLocationError(code));
		}
	}
}
