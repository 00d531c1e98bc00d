/*
 * Feeds raw byte frames to the Nonin, Zephyr and MyGlucoHealth parsers and checks the records they
 * build. It covers frames split across calls, short, null and out-of-range input, and the round
 * trip of a MyGlucoHealth record through its text and byte forms.
 */
using System;
using System.Linq;
using ObvaTec.BluetoothPlugin.Devices.MyGlucoHealth;
using ObvaTec.BluetoothPlugin.Devices.Nonin;
using ObvaTec.BluetoothPlugin.Devices.Zephyr;
using Xunit;

namespace ObvaTec.Tests.BluetoothPlugin
{
	public class ResponseParserTests
	{
		[Fact]
		public void NoninFrameGivesPulseAndSaturation()
		{
			// A four-byte frame: a first byte, then pulse 72 and saturation 97.
			var record = new NoninResponseParser().ParseDeviceResponse(new byte[] { 0x80, 72, 97, 0 });

			Assert.Equal(72, record.HeartRate);
			Assert.Equal(97f, record.OxygenSaturation);
			Assert.True(record.IsValid);
			// AsText puts saturation first and pulse second, with two spaces between them.
			Assert.Equal("97% SpO2  72 s/m", record.AsText);
		}

		[Fact]
		public void NoninFrameOfWrongLengthOrImpossibleValuesIsNotValid()
		{
			var parser = new NoninResponseParser();

			// Three bytes are one short of a frame, so the record is not valid.
			Assert.False(parser.ParseDeviceResponse(new byte[] { 0x80, 72, 97 }).IsValid);
			// Null input gives a record that is not valid instead of an exception.
			Assert.False(parser.ParseDeviceResponse(null).IsValid);
			// pulse 511 and saturation 127 are outside what a body gives
			var impossible = parser.ParseDeviceResponse(new byte[] { 0x83, 0x7F, 0x7F, 0 });
			Assert.Equal(0, impossible.HeartRate);
			Assert.Equal(0f, impossible.OxygenSaturation);
			Assert.Equal("?% SpO2  ? s/m", impossible.AsText);
		}

		/// <summary>
		/// A message of spaces with the value's ASCII digits placed at valueIndex:
		/// ZephyrMessage(65, 29, "345") puts '3', '4' and '5' at indexes 29 to 31.
		/// </summary>
		private static byte[] ZephyrMessage(int length, int valueIndex, string value)
		{
			var message = Enumerable.Repeat((byte)' ', length).ToArray();
			for (int i = 0; i < value.Length; i++)
				message[valueIndex + i] = (byte)value[i];
			return message;
		}

		[Fact]
		public void ZephyrCollectsPartsUntilTheWholeMessageAndReadsFev1()
		{
			var parser = new ZephyrResponseParser();
			parser.InitializeForDeviceType(ZephyrDeviceType.Copd);
			// The COPD length is 65 bytes with the value at 29, and the lung length is 50 bytes
			// with the value at 14.
			var message = ZephyrMessage(65, 29, "345");

			// The parser keeps the first 40 bytes and only reads a value once the other 25 arrive.
			var first = parser.ParseDeviceResponse(message.Take(40).ToArray());
			var second = parser.ParseDeviceResponse(message.Skip(40).ToArray());

			Assert.False(first.IsValid);
			// The three digits are read as hundredths: "345" gives 3.45 and "250" gives 2.5.
			Assert.Equal(3.45f, second.LungFunction);

			parser.InitializeForDeviceType(ZephyrDeviceType.Lung);
			// Changing the device type also changes the expected length and value index for the
			// next message.
			Assert.Equal(2.5f, parser.ParseDeviceResponse(ZephyrMessage(50, 14, "250")).LungFunction);
		}

		[Fact]
		public void ZephyrMessageWithoutDigitsGivesNoValue()
		{
			var parser = new ZephyrResponseParser();
			parser.InitializeForDeviceType(ZephyrDeviceType.Lung);

			// Digits that can't be read give 0 rather than an exception.
			Assert.Equal(0f, parser.ParseDeviceResponse(ZephyrMessage(50, 14, "x1?")).LungFunction);
			// Only known device types are accepted, and 99 is not one of them.
			Assert.Throws<ArgumentOutOfRangeException>(() => parser.InitializeForDeviceType((ZephyrDeviceType)99));
		}

		[Fact]
		public void MyGlucoHealthRecordGivesDateAndBloodSugarInMmolPerLitre()
		{
			var parser = new MyGlucoHealthResponseParser();
			// five header bytes, then year 14 (2014), March 21st, 20 degrees, 180 mg/dl, 09:30, and two trailing bytes
			var frame = new byte[] { 0x80, 0, 0, 0, 0, 28, 117, 80, 180, 2, 94, 0, 0 };

			// The 13-byte frame arrives as 7 bytes, then 6; the first part completes no record.
			var waiting = parser.ParseDeviceResponse(frame.Take(7).ToArray());
			var record = parser.ParseDeviceResponse(frame.Skip(7).ToArray());

			// A record still waiting for bytes has DateTime.MinValue as its date.
			Assert.Equal(DateTime.MinValue, waiting.MeasurementDate);
			Assert.Equal(new DateTime(2014, 3, 21, 9, 30, 0), record.MeasurementDate);
			Assert.Equal(9.99f, record.BloodSugar);
		}

		[Fact]
		public void MyGlucoHealthLastSyncRoundTripsAndRejectsMalformedText()
		{
			// The arguments follow the order of the frame's fields in the test above: year, month,
			// day, temperature, sugar, one more field, hour, minute.
			var record = new MyGlucoHealthResponseParser.Record(14, 3, 21, 20, 180, 1, 9, 30);

			var parsed = MyGlucoHealthResponseParser.Record.ParseLastSync(record.ConvertToLastSync());

			// Passes only if Record compares equal by value, because parsed is a separate
			// instance.
			Assert.Equal(record, parsed);
			// The bytes are rebuilt from the bytes, read from offset 0.
			Assert.Equal(record.ToBytes(), new MyGlucoHealthResponseParser.Record(record.ToBytes(), 0).ToBytes());
			// A field that isn't a number gives null, as does empty text.
			Assert.Null(MyGlucoHealthResponseParser.Record.ParseLastSync("14-3-x"));
			Assert.Null(MyGlucoHealthResponseParser.Record.ParseLastSync(""));
		}
	}
}
