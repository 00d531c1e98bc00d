/*
 * Builds IEEE 11073-20601 byte streams for a blood pressure cuff and a weight scale and pairs them
 * as device files. It then checks that the services the plugin's factory creates turn those
 * streams into readings and write the expected answers back. W, Apdu, Observation and ScanReport
 * nest big-endian, length-prefixed fields: observations go into a scan list, the list into a
 * report, the report into invoke data, and the data into an APDU. The cuff is read and stopped
 * before the scale is created, and both feed the same collection of readings.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using Cirrious.CrossCore;
using ObvaTec.BluetoothPlugin;
using Xunit;

namespace ObvaTec.Tests.BluetoothDroid
{
	// The devices speak IEEE 11073-20601 in their standard configurations (blood pressure 700, weight scale 1500).
	public class HealthServiceTests : DeviceFolder
	{
		/// <summary>
		/// The release request the device sends after its report; the service's answer to it is the
		/// six bytes checked at offset 70.
		/// </summary>
		private static readonly byte[] Release = { 0xE4, 0, 0, 2, 0, 0 };

		/// <summary>
		/// Big-endian, low 16 bits only: W(0x1234) gives { 0x12, 0x34 }, and W(700) gives { 0x02,
		/// 0xBC }.
		/// </summary>
		private static byte[] W(int value) => new[] { (byte)(value >> 8), (byte)value };

		/// <summary>
		/// An APDU is its type and then its body length, both as two bytes, followed by the parts
		/// joined in order.
		/// </summary>
		private static byte[] Apdu(int type, params byte[][] parts)
		{
			var body = parts.SelectMany(p => p).ToArray();
			// For example, Apdu(0xE400, new byte[] { 0, 0 }) gives E4 00 00 02 00 00, the shape of
			// Release.
			return W(type).Concat(W(body.Length)).Concat(body).ToArray();
		}

		private static byte[] Association(int configId) => Apdu(0xE200, new byte[]
		{
			0x80, 0, 0, 0, 0, 1, 0, 0x2A, 0x50, 0x79, 0, 0x26, 0x80, 0, 0, 0, 0x80, 0, 0x80, 0, 0, 0, 0, 0, 0, 0,
			0, 0x80, 0, 0, 0, 8, 1, 2, 3, 4, 5, 6, 7, 8
		}, W(configId), new byte[8]);

		// An observation: its handle, then its value and a time stamp.
		private static byte[] Observation(int handle, params byte[] value) =>
			W(handle).Concat(W(value.Length + 8)).Concat(value).Concat(new byte[8]).ToArray();

		// A confirmed event report of fixed-format observations.
		private static byte[] ScanReport(int invokeId, params byte[][] observations)
		{
			// Each observation is its handle, its length (value plus eight) and its value;
			// Observation(2, 0, 72) gives 00 02 00 0A 00 48 and eight zeros.
			var all = observations.SelectMany(o => o).ToArray();
			// The count and total byte length of the observations go ahead of them, so the parser
			// can step through the list.
			var info = W(0xF000).Concat(W(0)).Concat(W(observations.Length)).Concat(W(all.Length)).Concat(all).ToArray();
			var report = W(0).Concat(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }).Concat(W(0x0D1D)).Concat(W(info.Length)).Concat(info).ToArray();
			// The invoke id leads the data, so the confirmation the service writes must echo it
			// (0x12, 0x34 for 0x1234).
			var data = W(invokeId).Concat(W(0x0101)).Concat(W(report.Length)).Concat(report).ToArray();
			// The data length is written a second time inside the APDU body, ahead of the data
			// itself.
			return Apdu(0xE700, W(data.Length), data);
		}

		[Fact]
		public void BloodPressureAndWeightReachTheCallerThroughTheServiceTheFactoryMakes()
		{
			// 120/80 mmHg (mean 93) and pulse 72; 72.5 kg (mantissa 725, exponent -1)
			Pair("UA-767PBT", Association(700), "<write>",
				ScanReport(0x1234, Observation(1, 0, 3, 0, 6, 0, 120, 0, 80, 0, 93), Observation(2, 0, 72)), "<write>", Release);
			// Here the value bytes are a single 32-bit float: an exponent byte, then a three-byte
			// mantissa.
			Pair("UC-321PBT", Association(1500), "<write>", ScanReport(7, Observation(1, 0xFF, 0x00, 0x02, 0xD5)), "<write>", Release);
			var factory = Mvx.Resolve<IBluetoothHealthServiceFactory>();
			var readings = new BlockingCollection<BluetoothHealthReading>();

			// Factory checks run against the paired files in Folder, which the base constructor
			// set before the plugin was loaded.
			Assert.True(factory.CheckEnabled());
			var cuff = factory.Create(HealthService.BloodPressure);
			cuff.ReadingAvailable += (s, e) => readings.Add(e.Value);
			Assert.True(cuff.Connected);
			// ToDictionary throws on a repeated name, so the three readings must carry three
			// different names, in any order.
			var pressure = new[] { Next(readings), Next(readings), Next(readings) }.ToDictionary(r => r.Name, r => r.Value);
			Assert.Equal(120, pressure[BluetoothHealthReading.ReadingName.Sys]);
			Assert.Equal(80, pressure[BluetoothHealthReading.ReadingName.Dia]);
			Assert.Equal(72, pressure[BluetoothHealthReading.ReadingName.Pulse]);
			// the association was accepted, the report confirmed with its invoke id, and the release answered
			Assert.True(SpinWait.SpinUntil(() => Written("UA-767PBT").Length == 48 + 22 + 6, Timeout));
			var written = Written("UA-767PBT");
			Assert.Equal(new byte[] { 0xE3, 0, 0, 0x2C, 0, 0 }, written.Take(6));
			// The confirmation starts at byte 48, right after the 48-byte association response.
			Assert.Equal(new byte[] { 0xE7, 0, 0, 0x12, 0, 0x10, 0x12, 0x34, 2, 1 }, written.Skip(48).Take(10));
			Assert.Equal(new byte[] { 0xE5, 0, 0, 2, 0, 0 }, written.Skip(70));
			var changes = 0;
			// Subscribed only after the connection is up, so the count below sees just the change
			// that Stop causes.
			cuff.ConnectionChanged += (s, e) => changes++;
			cuff.Stop();
			Assert.False(cuff.Connected);
			Assert.Equal(1, changes);
			// No reading beyond the three taken above arrived before the stop.
			Assert.Empty(readings);

			var scale = factory.Create(HealthService.WeightScaleService);
			scale.ReadingAvailable += (s, e) => readings.Add(e.Value);
			// The scale's only observation must be the first reading in the shared collection,
			// since the cuff's readings were all taken.
			var weight = Next(readings);
			Assert.Equal(BluetoothHealthReading.ReadingName.kWeightMeasurement, weight.Name);
			Assert.Equal(7250, weight.Value);
			scale.Stop();
		}
	}
}
