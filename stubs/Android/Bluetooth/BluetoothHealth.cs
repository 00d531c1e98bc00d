// Stand-in for Android.Bluetooth's health profile (HDP: BluetoothHealth, its callback and app configuration) and the
// Android.OS.ParcelFileDescriptor of a health channel: a sink's channel to a paired device carries the bytes of the
// device's file, with the same markers and drop at its end as a BluetoothSocket, and keeps what the app writes.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.OS;
using Android.Runtime;

namespace Android.Bluetooth
{
	public enum ProfileType { Headset = 1, A2dp = 2, Health = 3 }

	public enum ProfileState { Disconnected = 0, Connecting = 1, Connected = 2, Disconnecting = 3 }

	public interface IBluetoothProfile : IJavaObject { }

	public interface IBluetoothProfileServiceListener : IJavaObject
	{
		void OnServiceConnected(ProfileType profile, IBluetoothProfile proxy);
		void OnServiceDisconnected(ProfileType profile);
	}

	public sealed class BluetoothHealthAppConfiguration : Java.Lang.Object
	{
		internal BluetoothHealthAppConfiguration(string name, int dataType, BluetoothHealthCallback callback)
		{
			Name = name;
			DataType = dataType;
			Callback = callback;
		}

		public string Name { get; }
		public int DataType { get; }
		public int Role => BluetoothHealth.SinkRole;
		internal BluetoothHealthCallback Callback { get; }
	}

	public abstract class BluetoothHealthCallback : Java.Lang.Object
	{
		public virtual void OnHealthAppConfigurationStatusChange(BluetoothHealthAppConfiguration config, int status) { }

		public virtual void OnHealthChannelStateChange(BluetoothHealthAppConfiguration config, BluetoothDevice device,
			ProfileState prevState, ProfileState newState, ParcelFileDescriptor fd, int channelId) { }
	}

	public sealed class BluetoothHealth : Java.Lang.Object, IBluetoothProfile
	{
		public const int SourceRole = 1, SinkRole = 2;
		public const int AppConfigRegistrationSuccess = 0, AppConfigRegistrationFailure = 1,
			AppConfigUnregistrationSuccess = 2, AppConfigUnregistrationFailure = 3;

		private static int _nextChannel;
		private readonly List<(BluetoothHealthAppConfiguration Config, BluetoothDevice Device, ParcelFileDescriptor Fd, int Id)> _channels =
			new List<(BluetoothHealthAppConfiguration, BluetoothDevice, ParcelFileDescriptor, int)>();
		private readonly List<BluetoothHealthAppConfiguration> _configs = new List<BluetoothHealthAppConfiguration>();

		internal BluetoothHealth() { }

		public bool RegisterSinkAppConfiguration(string name, int dataType, BluetoothHealthCallback callback)
		{
			var config = new BluetoothHealthAppConfiguration(name, dataType, callback);
			lock (_configs)
				_configs.Add(config);
			// The callback runs before this method returns, on the caller's thread; Android
			// reports registration later from another thread.
			callback.OnHealthAppConfigurationStatusChange(config, AppConfigRegistrationSuccess);
			return true;
		}

		public bool UnregisterAppConfiguration(BluetoothHealthAppConfiguration config)
		{
			lock (_configs)
				if (!_configs.Remove(config))
					return false;
			foreach (var channel in Channels(c => c.Config == config))
				DisconnectChannel(channel.Device, config, channel.Id);
			// Unregistration is reported at once too, after each of the configuration's channels
			// has been disconnected and reported.
			config.Callback.OnHealthAppConfigurationStatusChange(config, AppConfigUnregistrationSuccess);
			return true;
		}

		// The channel comes up on another thread, as Android reports it from its binder threads.
		public bool ConnectChannelToSource(BluetoothDevice device, BluetoothHealthAppConfiguration config)
		{
			lock (_configs)
				if (!_configs.Contains(config))
					return false;
			new Thread(() =>
			{
				DeviceLink link;
				try
				{
					link = DeviceLink.Open(device);
				}
				catch (Java.IO.IOException)
				{
					config.Callback.OnHealthChannelStateChange(config, device, ProfileState.Connecting, ProfileState.Disconnected, null, 0);
					return;
				}
				var channel = (config, device, new ParcelFileDescriptor(link), Interlocked.Increment(ref _nextChannel));
				lock (_channels)
					_channels.Add(channel);
				config.Callback.OnHealthChannelStateChange(config, device, ProfileState.Disconnected, ProfileState.Connected, channel.Item3, channel.Item4);
			}) { IsBackground = true }.Start();
			return true;
		}

		public bool DisconnectChannel(BluetoothDevice device, BluetoothHealthAppConfiguration config, int channelId)
		{
			var channels = Channels(c => c.Id == channelId);
			if (channels.Count == 0)
				return false;
			lock (_channels)
				_channels.Remove(channels[0]);
			channels[0].Fd.Close();
			// The disconnection is reported at once on the caller's thread, before this method
			// returns.
			config.Callback.OnHealthChannelStateChange(config, device, ProfileState.Connected, ProfileState.Disconnected, null, channelId);
			return true;
		}

		internal void Close()
		{
			foreach (var channel in Channels(c => true))
				channel.Fd.Close();
		}

		private List<(BluetoothHealthAppConfiguration Config, BluetoothDevice Device, ParcelFileDescriptor Fd, int Id)> Channels(
			Predicate<(BluetoothHealthAppConfiguration Config, BluetoothDevice Device, ParcelFileDescriptor Fd, int Id)> match)
		{
			lock (_channels)
				return _channels.FindAll(match);
		}
	}
}

namespace Android.OS
{
	public class ParcelFileDescriptor : Java.Lang.Object
	{
		private readonly Bluetooth.DeviceLink _link;

		internal ParcelFileDescriptor(Bluetooth.DeviceLink link) { _link = link; }

		public virtual void Close() => _link.Close();

		public class AutoCloseInputStream : Java.IO.InputStream
		{
			private readonly ParcelFileDescriptor _fd;

			public AutoCloseInputStream(ParcelFileDescriptor fd) { _fd = fd; }

			// Blocks until the device sends; throws when the channel is closed or dropped.
			public virtual int Read(byte[] b, int off, int len)
			{
				try
				{
					return _fd._link.Read(b, off, len);
				}
				catch (System.IO.IOException e)
				{
					throw new Java.IO.IOException(e.Message);
				}
			}

			public virtual int Available() => _fd._link.Available;

			public virtual void Close() => _fd.Close();
		}

		public class AutoCloseOutputStream : Java.IO.OutputStream
		{
			private readonly ParcelFileDescriptor _fd;

			public AutoCloseOutputStream(ParcelFileDescriptor fd) { _fd = fd; }

			public virtual void Write(byte[] b) => Write(b, 0, b.Length);

			public virtual void Write(byte[] b, int off, int len)
			{
				try
				{
					_fd._link.Write(b, off, len);
				}
				catch (System.IO.IOException e)
				{
					throw new Java.IO.IOException(e.Message);
				}
			}

			public virtual void Flush() { }

			public virtual void Close() => _fd.Close();
		}
	}
}
