/*
 * Runs the multi-step measurement wizards from the menu: COPD, pregnancy, and a daily check that
 * comes from the site. Steps are filled by paired devices, by hand, or by Yes/No answers; the user
 * moves through them with the next button and sends with the send button. Done reads the list's
 * per-step marks so each test can follow progress. The COPD test also covers the draft that is
 * kept between openings and cleared by a submit.
 */
using System.Linq;
using Android.App;
using Cirrious.CrossCore;
using ObvaTec.Common.Services;
using ObvaTec.Droid;
using ObvaTec.Droid.UI.Measure;
using ObvaTec.Tests.Start;
using Xunit;

namespace ObvaTec.Tests.Measure
{
	/// <summary>The measurement wizards from anna's menu: steps, draft, submit.</summary>
	public class WizardTests
	{
		/// <summary>The steps' done marks as the list shows them.</summary>
		static string Done()
		{
			// Builds one character per row of treeList: x where the row's item1 mark is visible, -
			// otherwise. So "xx----" means the first two of six steps are done.
			var list = Device.View<Android.Widget.AdapterView>("treeList");
			return string.Concat(Enumerable.Range(0, list.Adapter.Count)
				.Select(i => list.Adapter.GetView(i, null, list).FindViewById(Resource.Id.item1).Visibility == Android.Views.ViewStates.Visible ? "x" : "-"));
		}

		[Fact]
		public void J17_CopdStepsFillFromTheDevicesAndByHand_ADraftIsKeptOnLeavingAndClearedBySubmit()
		{
			using (var phone = new MeasureDevice())
			{
				phone.Pair("Nonin 9560", new byte[] { 0x80, 72, 97, 0 }, "<pause>", new byte[] { 0x80, 80, 95, 0 });
				phone.Pair("Vitalograph COPD-6", MeasureDevice.Copd6("345"));
				MeasureDevice.Open<MeasureWizard>("COPD measurement");
				// The oximeter and spirometer files fill the first two steps without any input,
				// and the wait covers both device reads.
				Device.Settle(() => Done() == "xx----");
				Assert.Equal("95", Device.Text("o2Label"));
				// There is no back button on the first step.
				Assert.False(Device.View<Android.Views.View>("backButton").Visibility == Android.Views.ViewStates.Visible);
				Device.Tap("measure_btn_next");
				Assert.Equal("3.45", Device.Text("step2_lblvalue"));
				Device.Tap("measure_btn_next");
				Device.Tap("temperature_increment_button_plus");
				Assert.Equal("37.1", Device.Text("step3_lblvalue"));
				Device.Tap("measure_btn_next");
				// Answering Yes on the fourth step marks it done without pressing next.
				Device.Tap("ButtonYes");
				Assert.Equal("xxxx--", Done());
				// Closing mid-way keeps the draft. The reopen below must show the same four marks,
				// the same 37.1 and the same Yes.
				Device.Tap("closeButton");
				Device.Wait<ModuleMenuActivity>();

				// the next open restores the draft
				MeasureDevice.Open<MeasureWizard>("COPD measurement");
				Assert.Equal("xxxx--", Done());
				Device.Tap("measure_btn_next");
				Device.Tap("measure_btn_next");
				Assert.Equal("37.1", Device.Text("step3_lblvalue"));
				Device.Tap("measure_btn_next");
				Assert.True(Device.View<Android.Widget.RadioButton>("ButtonYes").Checked);
				Assert.False(Device.View<Android.Widget.RadioButton>("ButtonNo").Checked);
				Device.Tap("measure_btn_next");
				Device.Tap("ButtonNo");
				Device.Tap("measure_btn_next");
				// On the last step the next button is hidden, which leaves only send.
				Assert.True(Device.View<Android.Views.View>("measure_btn_next").Visibility != Android.Views.ViewStates.Visible);

				// a step left open: the app asks first
				Device.Tap("measure_btn_send");
				Assert.Equal("Not all steps have completed. Do you want to send anyway?", Device.Text("dialogMessage"));
				// Confirming sends with the sixth step still open, and the answer dialog names the
				// patient.
				Device.Tap("yes_button");
				Assert.Equal("Saved for Anna Jensen", MeasureDevice.Answer());
				var record = phone.Uploads("COPDMeasurement").Single();
				// The record holds the device readings 80, 95 and 3.45, the adjusted 37.1, Yes as
				// 1, No as 0, and anna's user id 101.
				Assert.Equal("80 95 3.45 37.1 1 0 101", string.Join(" ", new[] { "pulse", "oxygenSaturation", "lungFunction", "temperature", "difficultyBreating", "inceasedCough", "for_user" }.Select(k => (string)record[k])));
				Assert.Equal("------", Done());
				// Submitting clears the marks and the stored COPD draft, whose pulse now reads 0.
				Assert.Equal(0, Mvx.Resolve<ObvaTec.Common.Services.COPD.ICOPDPersistence>().COPDRecord.Pulse);

				// the temperature stops at its top
				Device.Pick("treeList", 2);
				for (var i = 0; i < 60; i++)
					Device.Tap("temperature_increment_button_plus");
				// Sixty taps on step three leave the label at 41.9, so the value is capped there
				// rather than rising with each tap.
				Assert.Equal("41.9", Device.Text("step3_lblvalue"));
			}
		}

		[Fact]
		public void J18_PregnancyCheckTakesTheMonitorsPulseAPressureByHandAndFourAnswers()
		{
			using (var phone = new MeasureDevice())
			{
				phone.PairHealthDevice("UA-767PBT", 700, (1, new byte[] { 0, 3, 0, 6, 0, 135, 0, 85, 0, 100 }), (2, new byte[] { 0, 68 }));
				MeasureDevice.Open<PregnantMeasurementView>("Pregnancy check");
				// The monitor supplies the pulse of 68 and the pressure is then typed over.
				// Sending waits for the later steps, so the comment prompt says Next.
				Device.Settle(() => Device.Text("bloodPulseLabel") == "68");
				Assert.Equal("Write a comment if you like, then press Next.", Device.Text("beforeUseCommentBtn"));
				Device.Tap("pencil_manual_input");
				Device.Type("bloodSysEditText", "128");
				Device.Type("bloodDiaEditText", "84");
				Device.Tap("dialogButtonOK");
				Assert.Equal("128", Device.Text("bloodSysLabel"));
				// Each pass moves to the next step and answers it. No, No, Yes, Yes become 0, 0,
				// 1, 1 in the record.
				foreach (var answer in new[] { "ButtonNo", "ButtonNo", "ButtonYes", "ButtonYes" })
				{
					Device.Tap("measure_btn_next");
					Device.Tap(answer);
				}
				Assert.Equal("xxxxx", Done());
				Device.Tap("measure_btn_send");
				Assert.Equal("Saved for Anna Jensen", MeasureDevice.Answer());
				var record = phone.Uploads("PregnancyMeasurement").Single();
				Assert.Equal("128 84 68 0 0 1 1", string.Join(" ", new[] { "systolic", "diastolic", "pulse", "headache", "flicker", "abdominal_pains", "do_you_feel_life" }.Select(k => (string)record[k])));
			}
		}

		[Fact]
		public void J19_TheSitesDailyCheckIsInTheMenuAndItsStepsAreSentAsReadings()
		{
			using (var phone = new MeasureDevice())
			{
				phone.Pair("Nonin 9560", new byte[] { 0x80, 72, 97, 0 }, "<pause>", new byte[] { 0x80, 80, 95, 0 });
				// The daily check is a wizard defined on the site, so its menu row appears only
				// once the menu has loaded it.
				Device.Settle(() => Device.Rows("modulemenuList").Contains("Daily check"));
				MeasureDevice.Open<CustomMeasurementView>("Daily check");
				Assert.Equal("Daily check", Device.Text("title"));
				Device.Settle(() => Device.Text("o2Label") == "95");
				Device.Tap("measure_btn_next");
				Assert.Equal("Are you more short of breath than yesterday?", Device.Text("textViewTitle"));
				Device.Tap("ButtonYes");
				Device.Tap("measure_btn_send");
				Assert.Equal("The data was sent", MeasureDevice.Answer());
				// Each step is sent as its own reading, with the Yes answer sent as
				// ShortOfBreath:1.
				Assert.Equal(new[] { "Pulse:80", "OxygenSaturation:95", "ShortOfBreath:1" }, phone.Readings());

				// the question left open: sent anyway, without a reading for it
				phone.Pair("Nonin 9560", new byte[] { 0x80, 72, 97, 0 });
				// The file is rewritten with one packet, and the start button reads it again,
				// giving 97.
				Device.Tap("step1_btnstart");
				Device.Settle(() => Device.Text("o2Label") == "97");
				Device.Tap("measure_btn_next");
				Device.Tap("measure_btn_send");
				// The first Answer confirms the send-anyway question, and the second closes the
				// result.
				Assert.Equal("Not all steps have completed. Do you want to send anyway?", MeasureDevice.Answer());
				Assert.Equal("The data was sent", MeasureDevice.Answer());
				// Skip(3) passes over the first send's readings, and the unanswered question adds
				// none.
				Assert.Equal(new[] { "Pulse:72", "OxygenSaturation:97" }, phone.Readings().Skip(3));

				// back on the menu, the wizard stays listed
				ActivityHost.Back();
				Device.Wait<ModuleMenuActivity>();
				Assert.Contains("Daily check", Device.Rows("modulemenuList"));
			}
		}
	}
}
