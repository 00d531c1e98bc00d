/*
 * Opens the blood pressure and FEV1 manual entry dialogs on the test host and types into their
 * fields. The OK button must be enabled only for values inside the bounds passed to the
 * constructor, and a click must hand the values to the callback. Each test starts from a container
 * and host reset by the constructor.
 */
using Android.App;
using Android.Widget;
using Cirrious.CrossCore.IoC;
using ObvaTec.Droid;
using ObvaTec.Droid.Controls;
using Xunit;

namespace ObvaTec.Tests.Droid
{
	// J21/J22: the manual entry dialogs of the spirometer and blood-pressure screens.
	public class ManualEntryDialogTests
	{
		public ManualEntryDialogTests()
		{
			MvxSimpleIoCContainer.Reset();
			ActivityHost.Reset();
		}

		[Fact]
		public void BloodPressureIsAcceptedOnlyWhenAllThreeValuesAreWithinBounds()
		{
			int[] accepted = null;
			// The last pair of bounds, 30 and 220, limits the pulse. A pulse of 221 keeps OK
			// disabled, and 70 enables it.
			var dialog = new BloodDialog(new Activity(), "Blood", "", "Ok", "Cancel", (s, d, p) => { accepted = new[] { s, d, p }; return true; },
				0, 0, 0, 20, 280, 20, 280, 30, 220);
			dialog.Show();
			var ok = dialog.FindViewById<Button>(Resource.Id.dialogButtonOK);
			Assert.False(ok.Enabled);

			dialog.FindViewById<EditText>(Resource.Id.bloodSysEditText).Text = "120";
			dialog.FindViewById<EditText>(Resource.Id.bloodDiaEditText).Text = "80";
			dialog.FindViewById<EditText>(Resource.Id.bloodPulseEditText).Text = "221";
			Assert.False(ok.Enabled);
			dialog.FindViewById<EditText>(Resource.Id.bloodPulseEditText).Text = "70";
			Assert.True(ok.Enabled);

			ok.PerformClick();
			Assert.Equal(new[] { 120, 80, 70 }, accepted);
			// With the callback returning true, the click also closes the dialog.
			Assert.False(dialog.IsShowing);
		}

		[Fact]
		public void Fev1TakesACommaAsDecimalPointAndKeepsToItsRange()
		{
			string accepted = null;
			// The last float, 5, is the upper bound. "5,1", read with a comma as decimal point,
			// exceeds it. "3,2" passes and reaches the callback exactly as typed.
			var dialog = new ApolloMeasurementFev1Dialog(new Activity(), "FEV1", "", "L", "Ok", "Cancel", r => { accepted = r; return true; }, 0f, 0f, 5f);
			dialog.Show();
			var reading = dialog.FindViewById<EditText>(Resource.Id.Reading);
			var ok = dialog.FindViewById<Button>(Resource.Id.dialogButtonOK);

			reading.Text = "5,1";
			Assert.False(ok.Enabled);
			reading.Text = "3,2";
			Assert.True(ok.Enabled);
			ok.PerformClick();
			Assert.Equal("3,2", accepted);
		}
	}
}
