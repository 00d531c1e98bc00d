// Stand-in for Android.Bluetooth.BluetoothSocket and Mono.Android's Stream.IsDataAvailable(): the far end is a device stand-in
// that sends the bytes of its file and keeps what the app writes (BluetoothDevice.WrittenPath).
// In the file, "<pause>" ends a packet (one read never returns bytes of two packets) and "<write>" holds what follows
// until the app has written once more (a meter's answer to a request). At the end of the file the device drops the
// connection: reads fail with an IOException, as on Android when the link is lost.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace Android.Bluetooth
{
	public sealed class BluetoothSocket : Java.Lang.Object
	{
		private readonly BluetoothDevice _device;
		private DeviceLink _link;

		internal BluetoothSocket(BluetoothDevice device) { _device = device; }

		public BluetoothDevice RemoteDevice => _device;

		public bool IsConnected => _link != null && !_link.Closed;

		public Stream InputStream => _link == null ? null : new DeviceStream(_link, true);

		public Stream OutputStream => _link == null ? null : new DeviceStream(_link, false);

		public void Connect()
		{
			if (_link != null && _link.Closed)
				throw new Java.IO.IOException("socket closed");
			_link = _link ?? DeviceLink.Open(_device);
		}

		public void Close() => _link?.Close();
	}

	// The device's end of a connection (an RFCOMM socket or a health channel).
	internal sealed class DeviceLink
	{
		private static readonly byte[] Pause = Encoding.ASCII.GetBytes("<pause>"), AfterWrite = Encoding.ASCII.GetBytes("<write>");
		// Each packet with the number of app writes it waits for.
		private readonly List<(byte[] Bytes, int Writes)> _packets = new List<(byte[], int)>();
		private readonly string _writtenPath;
		private int _packet, _offset, _writes;

		private DeviceLink(byte[] data, string writtenPath)
		{
			_writtenPath = writtenPath;
			int start = 0, gates = 0;
			for (int i = 0; i <= data.Length; i++)
			{
				var marker = i == data.Length ? null : At(data, i, Pause) ? Pause : At(data, i, AfterWrite) ? AfterWrite : null;
				if (marker == null && i < data.Length)
					continue;
				_packets.Add((data[start..i], gates));
				if (marker == AfterWrite)
					gates++;
				if (marker != null)
					start = (i += marker.Length - 1) + 1;
			}
		}

		// A device whose file is gone is out of reach.
		internal static DeviceLink Open(BluetoothDevice device)
		{
			Thread.Sleep(BluetoothAdapter.ConnectTime);
			if (!File.Exists(device.FilePath))
				throw new Java.IO.IOException("read failed, socket might closed or timeout, read ret: -1");
			var written = BluetoothDevice.WrittenPath(device.Name);
			Directory.CreateDirectory(Path.GetDirectoryName(written));
			return new DeviceLink(File.ReadAllBytes(device.FilePath), written);
		}

		private static bool At(byte[] data, int i, byte[] marker)
		{
			if (i + marker.Length > data.Length)
				return false;
			for (int j = 0; j < marker.Length; j++)
				if (data[i + j] != marker[j])
					return false;
			return true;
		}

		internal bool Closed { get; private set; }

		// The packet that can be read now, or null.
		private byte[] Current()
		{
			for (; _packet < _packets.Count && _packets[_packet].Writes <= _writes; _packet++, _offset = 0)
				if (_offset < _packets[_packet].Bytes.Length)
					return _packets[_packet].Bytes;
			return null;
		}

		internal int Available { get { lock (this) return Closed || Current() == null ? 0 : Current().Length - _offset; } }

		internal int Read(byte[] buffer, int offset, int count)
		{
			lock (this)
				while (true)
				{
					if (Closed)
						throw new IOException("socket closed");
					var packet = Current();
					if (packet != null)
					{
						int n = Math.Min(count, packet.Length - _offset);
						Array.Copy(packet, _offset, buffer, offset, n);
						_offset += n;
						return n;
					}
					if (_packet >= _packets.Count)
						throw new IOException("bt socket closed, read return: -1");
					Monitor.Wait(this);
				}
		}

		internal void Write(byte[] buffer, int offset, int count)
		{
			lock (this)
			{
				if (Closed)
					throw new IOException("socket closed");
				using (var file = new FileStream(_writtenPath, FileMode.Append))
					file.Write(buffer, offset, count);
				_writes++;
				Monitor.PulseAll(this);
			}
		}

		internal void Close()
		{
			lock (this)
			{
				Closed = true;
				Monitor.PulseAll(this);
			}
		}
	}

	internal sealed class DeviceStream : Stream
	{
		private readonly DeviceLink _link;
		private readonly bool _input;

		internal DeviceStream(DeviceLink link, bool input) { _link = link; _input = input; }

		internal int Available => _link.Available;
		public override bool CanRead => _input;
		public override bool CanWrite => !_input;
		public override bool CanSeek => false;
		public override long Length => throw new NotSupportedException();
		public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public override int Read(byte[] buffer, int offset, int count) => _link.Read(buffer, offset, count);
		public override void Write(byte[] buffer, int offset, int count) => _link.Write(buffer, offset, count);
		public override void Flush() { }
		public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
		public override void SetLength(long value) => throw new NotSupportedException();
		// Closing either stream closes the connection, as on Android.
		protected override void Dispose(bool disposing) => _link.Close();
	}
}

namespace System.IO
{
	public static class StreamExtensions
	{
		// True when a read would not wait.
		public static bool IsDataAvailable(this Stream stream) =>
			stream is Android.Bluetooth.DeviceStream d ? d.Available > 0 : stream.CanSeek && stream.Position < stream.Length;
	}
}
