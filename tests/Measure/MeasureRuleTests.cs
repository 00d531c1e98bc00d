/*
 * Checks the manual-entry rules of the measurement dialogs and what happens to a send made without
 * a connection. The first test builds oximeter, weight and blood sugar dialogs directly on a bare
 * Activity and reads whether their OK button is enabled for given texts. The second goes through
 * the oximeter screen with the connection switched off and then looks in the local event
 * repository.
 */
using System.Linq;
using Android.App;
using Android.Widget;
using Cirrious.CrossCore;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Droid;
using ObvaTec.Droid.Controls;
using ObvaTec.Droid.UI.Health;
using ObvaTec.Tests.Start;
using Xunit;

namespace ObvaTec.Tests.Measure
{
	public class MeasureRuleTests
	{
		/// <summary>
		/// Writes each text into its field and reports whether the dialog's OK button is enabled.
		/// Fields not named keep their text from an earlier call, so successive calls on one dialog
		/// build on each other. The oximeter dialog uses its own okButton id.
		/// </summary>
		static bool Accepts(Dialog dialog, params (int field, string text)[] entries)
		{
			foreach (var (field, text) in entries)
				dialog.FindViewById<EditText>(field).Text = text;
			return dialog.FindViewById<Button>(dialog is NoninDialog ? Resource.Id.okButton : Resource.Id.dialogButtonOK).Enabled;
		}

		[Fact]
		public void OximeterWeightAndBloodSugarEntriesAreTakenOnlyWithinTheirBounds()
		{
			ObvaTec.Tests.Common.CommonKit.Boot();
			ActivityHost.Reset();
			var activity = new Activity();
			(int, float)? nonin = null;
			var oximeter = new NoninDialog(activity, "", "", "Ok", "Cancel", (p, o) => { nonin = (p, o); return true; }, 0, 0f, 30, 220, 0, 100);
			oximeter.Show();
			// Pulse is bounded 30 to 220 and oxygen 0 to 100. In turn: 29 is refused, 221 is
			// refused while 95 stays, then 220 with 101 fails on the oxygen alone.
			Assert.False(Accepts(oximeter, (Resource.Id.editTextPulse, "29"), (Resource.Id.editTextPercentage, "95")));
			Assert.False(Accepts(oximeter, (Resource.Id.editTextPulse, "221")));
			Assert.False(Accepts(oximeter, (Resource.Id.editTextPulse, "220"), (Resource.Id.editTextPercentage, "101")));
			Assert.True(Accepts(oximeter, (Resource.Id.editTextPercentage, "100")));
			oximeter.FindViewById<Button>(Resource.Id.okButton).PerformClick();
			// The callback receives the parsed pulse and oxygen, 220 and 100.
			Assert.Equal((220, 100f), nonin);
			// a reading the dialogs open with is taken as it is
			var filled = new NoninDialog(activity, "", "", "Ok", "Cancel", (p, o) => true, 80, 95f, 30, 220, 0, 100);
			filled.Show();
			// Dialogs opened with a reading (80/95 here, 81.4 below) enable OK with nothing typed.
			Assert.True(Accepts(filled));
			var weighed = new WeightDialog(activity, "", "", "Ok", "Cancel", w => true, 81.4f, 0.1f, 400f);
			weighed.Show();
			Assert.True(Accepts(weighed));

			string weight = null;
			var scale = new WeightDialog(activity, "", "", "Ok", "Cancel", w => { weight = w; return true; }, 0f, 0.1f, 400f);
			scale.Show();
			Assert.False(Accepts(scale, (Resource.Id.weightDialogEditText, "0,09")));
			Assert.False(Accepts(scale, (Resource.Id.weightDialogEditText, "400.1")));
			Assert.False(Accepts(scale, (Resource.Id.weightDialogEditText, "")));
			Assert.True(Accepts(scale, (Resource.Id.weightDialogEditText, "72,5")));
			scale.FindViewById<Button>(Resource.Id.dialogButtonOK).PerformClick();
			// The weight callback receives the raw text, comma included, not a parsed number.
			Assert.Equal("72,5", weight);

			var sugar = new BloodSugarDialog(activity, "", "", "Ok", "Cancel", s => true, 0f, 0.1f, 400);
			sugar.Show();
			// Blood sugar takes 0.1 to 400: 0 and 401 are refused, and 0,1 is accepted.
			Assert.False(Accepts(sugar, (Resource.Id.bloodSugarEditText, "0")));
			Assert.False(Accepts(sugar, (Resource.Id.bloodSugarEditText, "401")));
			Assert.True(Accepts(sugar, (Resource.Id.bloodSugarEditText, "0,1")));
			ObvaTec.Tests.Common.CommonKit.ForgetTexts();
		}

		[Fact]
		public void ReadingsSentWhileTheSiteIsOutOfReachAreStoredForTheBackgroundUpload()
		{
			using (var phone = new MeasureDevice())
			{
				MeasureDevice.Open<NoninActivity>("Pulse and oxygen");
				Device.Tap("pencil_manual_input");
				Device.Type("editTextPulse", "66");
				Device.Type("editTextPercentage", "94");
				Device.Tap("okButton");
				// A null active type means no connection. The finally block restores Wifi because
				// this setting is static and later tests rely on it.
				Android.Net.ConnectivityManager.ActiveType = null;
				try
				{
					Device.Tap("noninSendButton");
					Assert.Equal("The data was sent", MeasureDevice.Answer());
				}
				finally
				{
					Android.Net.ConnectivityManager.ActiveType = Android.Net.ConnectivityType.Wifi;
				}
				// The screen still reports a send, but nothing reached the server. Both readings
				// wait in the repository's unsynced device data for the background upload.
				Assert.Empty(phone.Readings());
				var stored = Mvx.Resolve<IEventRepository>().GetDeviceDataNoSync();
				Assert.Equal(new[] { "Pulse:66", "OxygenSaturation:94" }, stored.Select(d => d.Type + ":" + d.Value));
			}
		}
	}
}
