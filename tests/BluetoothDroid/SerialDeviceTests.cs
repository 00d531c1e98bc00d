/*
 * Pairs serial devices as files in the device folder, resolves their finders from the container
 * loaded by the base class, and follows what each device reports. Watch subscribes to a device's
 * state and record events before Start, and Next takes the resulting events one at a time with a
 * timeout. The tests check the order of states, the parsed records and the bytes the device
 * received.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using Cirrious.CrossCore;
using ObvaTec.BluetoothPlugin;
using ObvaTec.BluetoothPlugin.Devices;
using ObvaTec.BluetoothPlugin.Devices.MyGlucoHealth;
using ObvaTec.BluetoothPlugin.Devices.Nonin;
using ObvaTec.BluetoothPlugin.Devices.Zephyr;
using Xunit;

namespace ObvaTec.Tests.BluetoothDroid
{
	public class SerialDeviceTests : DeviceFolder
	{
		/// <summary>
		/// Must run before Start: an event raised before the subscription would be lost, and Next
		/// would then time out.
		/// </summary>
		private static (BlockingCollection<BluetoothServiceState>, BlockingCollection<TRecord>) Watch<TRecord>(IDevice<TRecord> device)
			where TRecord : class, IDeviceRecord
		{
			var states = new BlockingCollection<BluetoothServiceState>();
			var records = new BlockingCollection<TRecord>();
			device.StateChanged += (s, e) => states.Add(e.Value);
			device.ReadingFound += (s, e) => records.Add(e.Value);
			return (states, records);
		}

		[Fact]
		public void PairedNoninIsFoundConnectedInitialisedAndItsFramesBecomeRecordsUntilTheLinkDrops()
		{
			// Two four-byte frames with a pause between them; when the bytes run out the link
			// drops.
			Pair("Nonin 9560 #1", new byte[] { 0x80, 72, 97, 0 }, "<pause>", new byte[] { 0x80, 80, 95, 0 });
			Pair("ZEPHYR COPD-6", new byte[] { 0 });
			Pair("A phone", new byte[] { 0 });

			// Finders choose by name among all the paired files: the Zephyr file matches here and
			// the one named "A phone" matches no finder.
			Assert.Equal("ZEPHYR COPD-6", Mvx.Resolve<IDeviceFinder<IZephyrDevice>>().Find().Name);
			var device = Mvx.Resolve<IDeviceFinder<INoninDevice>>().Find();
			var (states, records) = Watch(device);
			device.Start();

			Assert.Equal("Nonin 9560 #1", device.Name);
			Assert.Equal(BluetoothServiceState.Connecting, Next(states));
			Assert.Equal(BluetoothServiceState.Connected, Next(states));
			// The two Next calls take two different records: the first frame gives pulse 72 and
			// the second gives saturation 95.
			Assert.Equal(72, Next(records).HeartRate);
			Assert.Equal(95f, Next(records).OxygenSaturation);
			// ConnectionLost comes only after both records have arrived, once the file has no more
			// bytes.
			Assert.Equal(BluetoothServiceState.ConnectionLost, Next(states));
			// the initializer's command D8 reached the oximeter
			Assert.Equal(BitConverter.GetBytes(DataFormatConfig.CommandD8), Written("Nonin 9560 #1"));
			device.Stop();
		}

		[Fact]
		public void MyGlucoHealthMeterAnswersEachRequestAndTheServiceStopsAtTheRepeatedRecord()
		{
			// The same record bytes that the parser test reads as 2014-03-21 09:30 and 9.99.
			var record = new byte[] { 0x80, 0x0A, 0xF5, 0x01, 0x00, 28, 117, 80, 180, 2, 94, 0, 0 };
			// Each reply is held back until the service has written a request, and the last record
			// is sent twice.
			Pair("MyGlucoHealth 42", "<write>", new byte[] { 0x80, 0x02, 0xFD, 0x00, 1, 0, 0 }, "<write>", record, "<write>", record);

			var device = Mvx.Resolve<IDeviceFinder<IMyGlucoHealthDevice>>().Find();
			var (states, records) = Watch(device);
			device.Start();

			Assert.Equal(BluetoothServiceState.Connecting, Next(states));
			Assert.Equal(BluetoothServiceState.Connected, Next(states));
			var first = Next(records);
			Assert.Equal(new DateTime(2014, 3, 21, 9, 30, 0), first.MeasurementDate);
			Assert.Equal(9.99f, first.BloodSugar);
			Assert.Equal(9.99f, Next(records).BloodSugar);
			// The service returns to None once the repeated record has arrived.
			Assert.Equal(BluetoothServiceState.None, Next(states));
			// the record-count request, then the request for the latest record, twice
			var written = Written("MyGlucoHealth 42");
			// The whole write log is 20 bytes: a six-byte count request, then two seven-byte
			// requests.
			Assert.Equal(new byte[] { 0x80, 0x01, 0xFE, 0x00, 0x81, 0xFE }, written.Take(6));
			Assert.Equal(6 + 7 + 7, written.Length);
			// Byte 9 is the fourth byte of the first seven-byte request (6 + 3).
			Assert.Equal(0x01, written[9]);
		}

		[Fact]
		public void DeviceOutOfReachFailsToConnectAndAKindNotPairedIsNotFound()
		{
			// The MyGlucoHealth finder sees only this Nonin file, so it finds nothing.
			Pair("Nonin 9560", new byte[] { 0x80, 72, 97, 0 });

			Assert.Null(Mvx.Resolve<IDeviceFinder<IMyGlucoHealthDevice>>().Find());
			var device = Mvx.Resolve<IDeviceFinder<INoninDevice>>().Find();
			var (states, records) = Watch(device);
			// The file is deleted after Find, so the device is known but can't be reached when it
			// connects.
			File.Delete(Path.Combine(Folder, "Nonin 9560"));
			device.Start();

			Assert.Equal(BluetoothServiceState.Connecting, Next(states));
			// A failed connection gives ConnectionFailed rather than ConnectionLost.
			Assert.Equal(BluetoothServiceState.ConnectionFailed, Next(states));
			Assert.Empty(records);
		}
	}
}
