using System.Linq;
using ObvaTec.Droid.UI.Health;
using ObvaTec.Tests.Start;
using Xunit;

namespace ObvaTec.Tests.Measure
{
	/// <summary>The stand-alone device screens from anna's menu, with the paired devices as files.</summary>
	public class DeviceScreenTests
	{
		[Fact]
		public void J20_OximeterReadingsShowLiveThenTypedValuesAndNudgesAreSent()
		{
			using (var phone = new MeasureDevice())
			{
				phone.Pair("Nonin 9560", new byte[] { 0x80, 72, 97, 0 }, "<pause>", new byte[] { 0x80, 80, 95, 0 });
				MeasureDevice.Open<NoninActivity>("Pulse and oxygen");
				Assert.Equal("The connection to Nonin 9560 ended", MeasureDevice.Answer());
				Assert.Equal("95", Device.Text("o2Label"));
				Assert.Equal("80", Device.Text("PulseLabel"));

				Device.Tap("pencil_manual_input");
				Device.Type("editTextPulse", "250");
				Assert.False(Device.View<Android.Widget.Button>("okButton").Enabled);
				Device.Type("editTextPulse", "75");
				Device.Type("editTextPercentage", "96");
				Device.Tap("okButton");
				Device.Tap("button2");
				Device.Tap("imageButton1");
				Assert.Equal("97", Device.Text("o2Label"));
				Assert.Equal("74", Device.Text("PulseLabel"));
				Device.Type("txtMeasurePatientDetails", "after a walk");
				Device.Tap("noninSendButton");
				Assert.Equal("The data was sent", MeasureDevice.Answer());
				var sent = phone.Uploads("DeviceData");
				Assert.Equal(new[] { "Pulse:74", "OxygenSaturation:97" }, sent.Select(r => r["type"] + ":" + r["value"]));
				Assert.Equal("0", Device.Text("PulseLabel"));
			}
		}
	}
}
