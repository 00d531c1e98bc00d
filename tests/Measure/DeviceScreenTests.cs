/*
 * Drives each stand-alone measurement screen from the module menu through a MeasureDevice. A test
 * writes what a paired device sends into the device folder, opens the screen by its menu title,
 * waits for the reading to show, then replaces or adjusts it by hand and sends it. Checks run
 * against the screen labels, the message of the closing dialog and the readings the server stored.
 * The tests cover both the live device path and the typed-value path, which ends in an upload.
 */
using System.Linq;
using ObvaTec.Droid.UI.Health;
using ObvaTec.Droid.UI.Measure;
using ObvaTec.Droid.UI.MyGlucoHealth;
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
				// The connection-ended dialog has to be closed before the labels are read. The
				// values asserted next are those of the packet written after the pause.
				phone.Pair("Nonin 9560", new byte[] { 0x80, 72, 97, 0 }, "<pause>", new byte[] { 0x80, 80, 95, 0 });
				MeasureDevice.Open<NoninActivity>("Pulse and oxygen");
				Assert.Equal("The connection to Nonin 9560 ended", MeasureDevice.Answer());
				Assert.Equal("95", Device.Text("o2Label"));
				Assert.Equal("80", Device.Text("PulseLabel"));

				Device.Tap("pencil_manual_input");
				Device.Type("editTextPulse", "75");
				Device.Type("editTextPercentage", "96");
				Device.Tap("okButton");
				// These two taps move the typed 75 and 96 by one each, giving the 74 and 97
				// asserted below. The send then uses these adjusted values, not the typed ones.
				Device.Tap("button2");
				Device.Tap("imageButton1");
				Assert.Equal("97", Device.Text("o2Label"));
				Assert.Equal("74", Device.Text("PulseLabel"));
				Device.Type("txtMeasurePatientDetails", "after a walk");
				Device.Tap("noninSendButton");
				Assert.Equal("The data was sent", MeasureDevice.Answer());
				Assert.Equal(new[] { "Pulse:74", "OxygenSaturation:97" }, phone.Readings());
				// After a send the pulse label reads 0, so the screen is cleared for the next
				// reading.
				Assert.Equal("0", Device.Text("PulseLabel"));
			}
		}

		[Fact]
		public void J21_WithoutASpirometerTheStatusSaysSoAndTypedFev1IsSent_APairedCopd6GivesItsReading()
		{
			using (var phone = new MeasureDevice())
			{
				MeasureDevice.Open<ZephyrActivity>("Spirometry");
				// With no file in the device folder, the screen falls back to manual entry and
				// says so in its status label.
				Assert.Equal("No paired Vitalograph device was found. You can type the values in.", Device.Text("step2_lblstate"));
				Device.Tap("pencil_manual_input");
				// The comma decimal is accepted. One tap of button1 then lowers 2.8 by 0.1 to 2.7,
				// which is shown with a point and sent as FEV1.
				Device.Type("Reading", "2,8");
				Device.Tap("dialogButtonOK");
				Device.Tap("button1");
				Assert.Equal("2.7", Device.Text("step2_lblvalue"));
				Device.Tap("btn_submit");
				Assert.Equal("The data was sent", MeasureDevice.Answer());
				Assert.Equal("FEV1:2.7", phone.Readings().Single());

				Android.App.ActivityHost.Back();
				// The file now holds one 65-byte message, and the screen shows its digits "345" as
				// 3.45. Later, button2 raises that by 0.1 to 3.55.
				phone.Pair("Vitalograph COPD-6", MeasureDevice.Copd6("345"));
				MeasureDevice.Open<ZephyrActivity>("Spirometry");
				Assert.Equal("The connection to Vitalograph COPD-6 ended", MeasureDevice.Answer());
				Assert.Equal("3.45", Device.Text("step2_lblvalue"));
				Device.Tap("button2");
				Assert.Equal("3.55", Device.Text("step2_lblvalue"));

				// a packet that ends one reading and starts the next: the next reading shows
				Android.App.ActivityHost.Back();
				var two = MeasureDevice.Copd6("345") + MeasureDevice.Copd6("250");
				// The two messages fill characters 0–64 and 65–129. The middle chunk (40 to 104)
				// ends the first message and starts the second, and the screen must keep the later
				// one, "250" shown as 2.5.
				phone.Pair("Vitalograph COPD-6", two.Substring(0, 40), "<pause>", two.Substring(40, 65), "<pause>", two.Substring(105));
				MeasureDevice.Open<ZephyrActivity>("Spirometry");
				Assert.Equal("The connection to Vitalograph COPD-6 ended", MeasureDevice.Answer());
				Assert.Equal("2.5", Device.Text("step2_lblvalue"));
			}
		}

		[Fact]
		public void J22_MonitorReadingShowsThenTypedPressureIsSentWithTheComment()
		{
			using (var phone = new MeasureDevice())
			{
				phone.PairHealthDevice("UA-767PBT", 700, (1, new byte[] { 0, 3, 0, 6, 0, 135, 0, 85, 0, 100 }), (2, new byte[] { 0, 68 }));
				MeasureDevice.Open<BloodPressureActivity>("Blood pressure");
				// The reading arrives only after the association and report are read, so the test
				// waits for the pulse label instead of asserting at once.
				Device.Settle(() => Device.Text("bloodPulseLabel") == "68");
				Assert.Equal("135", Device.Text("bloodSysLabel"));
				Assert.Equal("85", Device.Text("bloodSysDiaLabel"));
				Assert.Equal("Write a comment if you like, then press Send.", Device.Text("beforeUseCommentBtn"));

				Device.Tap("pencil_manual_input");
				Device.Type("bloodSysEditText", "150");
				Device.Type("bloodDiaEditText", "90");
				Device.Tap("dialogButtonOK");
				Device.Type("beforeUseCommentInput", "after coffee");
				Device.Tap("beforeUseCommentSend");
				Assert.Equal("The data was sent", MeasureDevice.Answer());
				var sent = phone.Uploads("DeviceData");
				// The monitor's pulse of 68 is sent along with the typed 150/90, and every upload
				// carries the same comment.
				Assert.Equal(new[] { "BloodPressure_Dia:90", "BloodPressure_Sys:150", "Pulse:68" }, phone.Readings());
				Assert.All(sent, r => Assert.Equal("after coffee", (string)r["comment"]));
				// A "?" label after sending shows that the screen reset its values.
				Assert.Equal("?", Device.Text("bloodSysLabel"));
			}
		}

		[Fact]
		public void J23_ScaleReadingShowsThenATypedWeightIsSent()
		{
			using (var phone = new MeasureDevice())
			{
				phone.PairHealthDevice("UC-321PBT", 1500, (1, new byte[] { 0xFF, 0x00, 0x03, 0x2E }));
				MeasureDevice.Open<WeightActivity>("Weight");
				// Config 1500 makes the associating device a scale. The wait holds until its
				// reading is shown with the kg suffix.
				Device.Settle(() => Device.Text("txtWeight") == "81.4 kg");

				Device.Tap("pencil_manual_input");
				// The comma input 80,5 is shown and sent with a point, as 80.5.
				Device.Type("weightDialogEditText", "80,5");
				Device.Tap("dialogButtonOK");
				Assert.Equal("80.5 kg", Device.Text("txtWeight"));
				Device.Tap("beforeUseCommentSend");
				Assert.Equal("The data was sent", MeasureDevice.Answer());
				Assert.Equal("Weight:80.5", phone.Readings().Single());
			}
		}

		[Fact]
		public void J24_MeterRecordsComeInMmolPerLitreAndATypedValueIsSent()
		{
			using (var phone = new MeasureDevice())
			{
				var record = new byte[] { 0x80, 0x0A, 0xF5, 0x01, 0x00, 28, 117, 80, 180, 2, 94, 0, 0 };
				// The same record is queued twice, and the screen ends on the single value 9.99.
				phone.Pair("MyGlucoHealth 42", "<write>", new byte[] { 0x80, 0x02, 0xFD, 0x00, 1, 0, 0 }, "<write>", record, "<write>", record);
				MeasureDevice.Open<MyGlucoHealthActivity>("Blood sugar");
				Device.Settle(() => Device.Text("bloodSugarLabel") == "9.99");

				Device.Tap("pencil_manual_input");
				Device.Type("bloodSugarEditText", "6,2");
				Device.Tap("dialogButtonOK");
				Device.Type("editTextComment", "before breakfast");
				Device.Tap("btn_submit");
				Assert.Equal("The data was sent", MeasureDevice.Answer());
				Assert.Equal("Glucose:6.2", phone.Readings().Single());
				// The comment typed on the screen goes into the first DeviceData upload.
				Assert.Equal("before breakfast", (string)phone.Uploads("DeviceData")[0]["comment"]);
			}
		}
	}
}
