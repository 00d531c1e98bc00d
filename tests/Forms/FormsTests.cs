/*
 * Drives the staff forms end to end on a simulated device with a local server. Each test signs in
 * as the nurse and opens one form from a citizen's module menu the way the app does. It enters
 * values through the views, then checks the result dialog's text and colour and what the server
 * received. Helpers carry the shared steps: walking the sign-in screens, opening a module, reading
 * and closing the confirm dialog, and tapping an answer row. Other helpers fetch the server's last
 * upload of a kind and walk the view tree.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using Cirrious.CrossCore;
using Newtonsoft.Json.Linq;
using ObvaTec.Common.Services.Modules;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.ViewModels;
using ObvaTec.Droid;
using ObvaTec.Droid.Controls;
using ObvaTec.Droid.UI.EarlyDetection;
using ObvaTec.Droid.UI.Main;
using ObvaTec.Droid.Utils;
using Cirrious.CrossCore.UI;
using ObvaTec.Tests.Start;
using Xunit;

namespace ObvaTec.Tests.Forms
{
	/// <summary>Staff forms for one citizen (J29-J37): signed in as nurse, opened from anna's module menu as the app does.</summary>
	public class FormsTests
	{
		/// <summary>
		/// Starts the device and picks the first language. It waits until the domain list has
		/// entries before signing in and returns once the module menu is in front.
		/// </summary>
		static void SignedInAsNurse(Device device)
		{
			device.Start();
			Device.Pick("languageSpinner", 0);
			Device.Tap("btn_AppStart");
			Device.Settle(() => Device.View<AdapterView>("subdomainsListView")?.Adapter?.Count > 0);
			Device.SignIn("nurse", "nurse123");
			Device.Wait<ModuleMenuActivity>();
		}

		/// <summary>anna's module menu (her id, name and sex as the citizen list hands them on) runs the module's command.</summary>
		static T Open<T>(CareModuleType type) where T : Activity
		{
			// The view model is built by the IoC container, so it uses the registered services.
			// CommandOnResume runs before the module list is read, as when the menu comes to the
			// front.
			var menu = Mvx.IocConstruct<AttentionCitizenListViewModel>();
			menu.Init("101", "Anna Jensen", "female", null);
			menu.CommandOnResume.Execute(null);
			menu.FormSelectedCommand.Execute(menu.Modules.Single(m => m.Type == type));
			// Returns the activity that the chosen module opens, once it is in front.
			return Device.Wait<T>();
		}

		/// <summary>The result dialog's text, then it is closed.</summary>
		static string Result(out Android.Graphics.Color? color)
		{
			Device.Settle(() => ActivityHost.Dialogs.Any(d => d.IsShowing && d is ApolloConfirmDialog));
			var message = Device.View<TextView>("dialogMessage");
			// The colour is the message view's background when that is a plain ColorDrawable, and
			// null otherwise.
			color = (message.Background as Android.Graphics.Drawables.ColorDrawable)?.Color;
			var text = message.Text;
			// Tapping yes closes the dialog, so the next Result waits for a new one.
			Device.Tap("yes_button");
			return text;
		}

		static string Result()
		{
			Android.Graphics.Color? color;
			return Result(out color);
		}

		static JObject Uploaded(Device device, string kind)
		{
			// Only the latest upload of that kind is returned, cast to a JSON object.
			return (JObject)device.Server.State.UploadsOf(kind).Last().Data;
		}

		/// <summary>Taps answer row of the n-th question list of an auto-form.</summary>
		static void Answer(int question, int row)
		{
			// Lists are counted in view tree order among visible AdapterViews only. A hidden
			// follow-up question therefore does not take an index until it is shown, and the lists
			// after it shift by one once it appears.
			var list = Flat(ActivityHost.Top.Window.DecorView).OfType<AdapterView>().Where(v => v.Visibility == Android.Views.ViewStates.Visible).ElementAt(question);
			// The row index serves as both the position and the id of the click.
			list.PerformItemClick(list.GetChildAt(row), row, row);
			Device.Settle();
		}

		/// <summary>
		/// Yields the view itself and then every descendant, depth first and in child order.
		/// </summary>
		static IEnumerable<Android.Views.View> Flat(Android.Views.View v)
		{
			yield return v;
			if (v is Android.Views.ViewGroup g)
				for (var i = 0; i < g.ChildCount; i++)
					foreach (var c in Flat(g.GetChildAt(i)))
						yield return c;
		}

		[Fact]
		public void J29_BmiRefusesAHeightOutOfRangeThenSendsForTheCitizen_NewClears()
		{
			using (var device = new Device())
			{
				SignedInAsNurse(device);
				Open<EDBMIFormView>(CareModuleType.BMI);
				// a screen opened over the form and closed again leaves one answer to each Save
				ActivityHost.Launch(typeof(TimerActivity), new Android.Content.Intent(ActivityHost.Application, typeof(TimerActivity)));
				ActivityHost.Back();
				Device.Wait<EDBMIFormView>();
				// The form opens prefilled with a height of 165.
				Assert.Equal("165", Device.Text("txtHeight"));
				Device.Type("txtHeight", "400");
				Device.Tap("btnSave");
				// A height of 400 cm is refused: the dialog names the height field and nothing is
				// uploaded.
				Assert.Equal("Height (cm)", Result());
				Assert.Empty(device.Server.State.UploadsOf("saveBmi"));

				Device.Type("txtHeight", "170");
				Device.Tap("btnSave");
				Assert.Equal("The data was sent", Result());
				var sent = Uploaded(device, "saveBmi");
				// The upload carries the citizen's id 101 as for_user.
				Assert.Equal("101", (string)sent["for_user"]);
				Assert.Equal(170, (double)sent["height"]);
				// After a send, the button reads New and the field is locked. The next tap unlocks
				// the form, and the tap after that sends again, giving two uploads.
				Assert.Equal("New", Device.Text("btnSave"));
				Assert.False(Device.View<EditText>("txtHeight").Enabled);
				Device.Tap("btnSave");
				Assert.True(Device.View<EditText>("txtHeight").Enabled);
				Device.Tap("btnSave");
				Assert.Equal("The data was sent", Result());
				Assert.Equal(2, device.Server.State.UploadsOf("saveBmi").Count);
			}
		}

		[Fact]
		public void J30_ChairTestCountsDuringTheCountdownAndSendsTheCount()
		{
			using (var device = new Device())
			{
				SignedInAsNurse(device);
				Open<EDChairTestView>(CareModuleType.StoleGangTest);
				// Counting stays disabled until the countdown is started.
				Assert.False(Device.View<Button>("btn_plus_start").Enabled);
				Device.Tap("btn_AppStart");
				for (var i = 0; i < 13; i++)
					Device.Tap("btn_plus_start");
				Assert.Equal("13", Device.Text("lbl_Counter"));
				// Submit is enabled only when the countdown ends, and the wait allows up to 40
				// seconds.
				Assert.True(ActivityHost.WaitFor(() => Device.View<Button>("btn_Submit").Enabled, 40000));
				Assert.Equal("00", Device.Text("txt_SecondValue"));
				Device.Tap("btn_Submit");
				Android.Graphics.Color? color;
				// The result text carries the server's score and colour name, and the message
				// background has that colour.
				Assert.Contains("score 0, green", Result(out color));
				Assert.Equal(MvxColors.Green.ToAndroidColor(), color);
				Assert.Equal(13, (int)Uploaded(device, "saveStoletest")["counter"]);
			}
		}

		[Fact]
		public void J31_PainScalePlacesAPointWithItsLevelAndSendsIt()
		{
			using (var device = new Device())
			{
				SignedInAsNurse(device);
				Open<EDPainScaleView>(CareModuleType.PainScale);
				Assert.Equal(Android.Views.ViewStates.Visible, Device.View<Android.Views.View>("imageBodyGirl1").Visibility);
				// The pain point is dragged 100 px right and 200 px down on the 600x1200 px body.
				var locator = Device.View<Android.Views.View>("imvLocator");
				locator.DispatchTouchEvent(Android.Views.MotionEvent.Obtain(0, 0, Android.Views.MotionEventActions.Down, 0, 0, 0));
				locator.DispatchTouchEvent(Android.Views.MotionEvent.Obtain(0, 0, Android.Views.MotionEventActions.Move, 100, 200, 0));
				locator.DispatchTouchEvent(Android.Views.MotionEvent.Obtain(0, 0, Android.Views.MotionEventActions.Up, 100, 200, 0));
				// Releasing the locator brings up the prompt to confirm the position.
				Assert.Equal(Android.Views.ViewStates.Visible, Device.View<Android.Views.View>("painCorrectPosition").Visibility);
				Device.Tap("btnConfirmPainPosition");
				Device.Tap("buttonViewSeekBarPlusPain");
				Device.Tap("buttonViewSeekBarPlusPain");
				Assert.Equal("7", Device.Text("textViewValueSeekBarPain"));
				Device.Tap("btnSubmit");
				Result();
				var point = Uploaded(device, "savePainscale")["painpoints"][0];
				Assert.Equal(7, (int)point["level"]);
				Assert.Equal("front", (string)point["location"]);
				// The point is sent as 20 and 18, not as the raw drag of 100 and 200 px.
				Assert.Equal(20, (int)point["x"]);
				Assert.Equal(18, (int)point["y"]);

				// The point sent is a red dot on the body; touched, it can be moved or deleted.
				System.Func<Android.Views.View[]> dots = () => Flat(Device.View<Android.Views.View>("layoutBody")).Where(v => "Dot".Equals(v.Tag?.ToString())).ToArray();
				Assert.Single(dots());
				dots()[0].PerformClick();
				Device.Settle();
				Assert.Equal(Android.Views.ViewStates.Visible, Device.View<Android.Views.View>("editButtons").Visibility);
				Device.Tap("btnMove");
				Assert.Equal(Android.Views.ViewStates.Visible, Device.View<Android.Views.View>("painMove").Visibility);
				// Cancelling the move keeps the dot, which is then opened again and deleted.
				Device.Tap("btnCancelPainScaleDialog");
				dots()[0].PerformClick();
				Device.Settle();
				Device.Tap("btnDeletePain");
				Assert.Empty(dots());
			}
		}

		[Fact]
		public void J32_TobsRefusesEmptyAndOutOfRangeValues_TheServersScoreColoursTheResult_StopwatchRuns()
		{
			using (var device = new Device())
			{
				SignedInAsNurse(device);
				Open<EDTobsView>(CareModuleType.MainParameter);
				// The first start opens the timer dialog, and the dialog's own start button then
				// reads Stop.
				Device.Tap("btnStart");
				Assert.IsType<EDTimerDialog>(ActivityHost.Dialogs.Last(d => d.IsShowing));
				Device.Tap("btnStart");
				Assert.Equal("Stop", Device.Text("btnStart"));
				Device.Tap("closeButton");

				// With nothing typed, the submit is refused on the systolic pressure first.
				Device.Tap("btn_Submit");
				Assert.Equal("The systolic blood pressure must be between 50 and 250", Result());
				Device.Type("tobsview_txt_bloodpressure_high", "120");
				// A pulse of 250 is above the maximum of 200, so only the pulse is named and
				// nothing is uploaded.
				Device.Type("tobsview_txt_pulse", "250");
				Device.Type("tobsview_txt_temperature", "37.0");
				Device.Type("tobsview_txt_respiration", "16");
				Device.Tap("btn_Submit");
				Assert.Equal("The pulse must be above 0 and at most 200", Result());
				Assert.Empty(device.Server.State.UploadsOf("saveTobs"));

				Device.Type("tobsview_txt_pulse", "72");
				Android.Graphics.Color? color;
				Device.Tap("btn_Submit");
				Assert.Contains("score 0, green", Result(out color));
				Assert.Equal(MvxColors.Green.ToAndroidColor(), color);
				Device.Tap("btn_Submit"); // New
				// The second set of values draws a higher score from the server, which turns the
				// result red.
				Device.Type("tobsview_txt_bloodpressure_high", "95");
				Device.Type("tobsview_txt_pulse", "120");
				Device.Type("tobsview_txt_temperature", "39.5");
				Device.Type("tobsview_txt_respiration", "16");
				Device.Tap("btn_Submit");
				Assert.Contains("score 6, red", Result(out color));
				Assert.Equal(MvxColors.Red.ToAndroidColor(), color);
				// The latest saveTobs upload is the second send, with pulse 120.
				Assert.Equal(120, (int)Uploaded(device, "saveTobs")["pulse"]);
			}
		}

		[Fact]
		public void J34_DepressionScaleRefusesAMissingAnswer_TheServersScoreColoursTheResult_NewClears()
		{
			using (var device = new Device())
			{
				SignedInAsNurse(device);
				Open<EDDepressionView>(CareModuleType.DepressionScale);
				// With only the first question answered, the dialog names the next unanswered
				// question.
				Answer(0, 0);
				Device.Tap("btnSubmitForm");
				Assert.Equal("Do you often get bored?", Result());
				// Questions 1 and 2 get row 0, and questions 3 and 4 get row 1.
				for (var q = 1; q < 5; q++)
					Answer(q, q < 3 ? 0 : 1);
				Device.Tap("btnSubmitForm");
				Android.Graphics.Color? color;
				Assert.Contains("score 2, red", Result(out color));
				Assert.Equal(MvxColors.Red.ToAndroidColor(), color);
				var sent = Uploaded(device, "saveDepression");
				Assert.Equal("101", (string)sent["for_user"]);
				// The answers go up as strings.
				Assert.Equal("1", (string)sent["feel_helpless"]);
				Assert.Equal("New", Device.Text("btnSubmitForm"));
				// Tapping New turns the button back to Send.
				Device.Tap("btnSubmitForm");
				Assert.Equal("Send", Device.Text("btnSubmitForm"));
			}
		}

		[Fact]
		public void J33_ChangeSchemaShowsTheBaselineAndSendsTheAnswers_WorseAnswersColourItRed()
		{
			using (var device = new Device())
			{
				SignedInAsNurse(device);
				Open<EDChangeSchemaView>(CareModuleType.ChangeSchema);
				// anna's baseline mood "0" prefills -1, nothing chosen: refused as unanswered
				Device.Tap("btnSubmitForm");
				Assert.Equal("Mood", Result());
				// Yes on "Does the citizen manage the daily medication?" (22) shows its follow-up (23)
				for (var q = 0; q < 24; q++)
					if (q != 5)
						Answer(q, q < 5 ? 0 : q < 9 ? 2 : q == 23 ? 1 : 0);
				// The loop above skips question 5. It picks row 0 for questions 0 to 4, row 2 for
				// 6 to 8, row 1 for question 23 and row 0 for the rest, and the server scores this
				// 3, red.
				Device.Tap("btnSubmitForm");
				Android.Graphics.Color? color;
				var text = Result(out color);
				Assert.Contains("score 3, red", text);
				Assert.Equal(MvxColors.Red.ToAndroidColor(), color);
				Assert.Equal(3, (int)Uploaded(device, "saveChange")["physical_activity"]);
				// the follow-up questions left hidden go unanswered
				Assert.Null((int?)Uploaded(device, "saveChange")["does_citizen_take_alternative_medicine"]);
			}
		}

		[Fact]
		public void J35_EarlySignsSendTheSignsSeen()
		{
			using (var device = new Device())
			{
				SignedInAsNurse(device);
				Open<EDEarlySignsView>(CareModuleType.EarlySigns);
				// Row 0 of the first question and row 1 of the second give a yellow score of 1.
				Answer(0, 0);
				Answer(1, 1);
				Device.Tap("btnSubmitForm");
				Assert.Contains("score 1, yellow", Result());
				var sent = Uploaded(device, "saveEarlysigns");
				Assert.Equal("101", (string)sent["for_user"]);
				Assert.Equal("1", (string)sent["walking_unsteadily"]);
			}
		}

		[Fact]
		public void J36_FallRegistrationSendsWhereAndTheRisks()
		{
			using (var device = new Device())
			{
				SignedInAsNurse(device);
				Open<EDFallRegistrationView>(CareModuleType.FallRegistration);
				// Submitting with nothing answered names the first question.
				Device.Tap("btnSubmitForm");
				Assert.Equal("Where did the fall happen?", Result());
				for (var q = 0; q < 10; q++)
					Answer(q, q == 6 ? 1 : 0);
				// Row 1 on question 6 and row 0 on the other nine questions are scored 4, red.
				Device.Tap("btnSubmitForm");
				Android.Graphics.Color? color;
				Assert.Contains("score 4, red", Result(out color));
				Assert.Equal(MvxColors.Red.ToAndroidColor(), color);
				var sent = Uploaded(device, "createFallRegistration");
				Assert.Equal("101", (string)sent["for_user"]);
				// This answer goes up as the word no rather than as a number.
				Assert.Equal("no", (string)sent["do_the_patient_suffer_from_balance_problems"]);
			}
		}

		[Fact]
		public void J37_NutritionShowsTheFollowUpQuestionAndSendsTheAnswers()
		{
			using (var device = new Device())
			{
				SignedInAsNurse(device);
				Open<EDNutritionSchemaView>(CareModuleType.NutriEvalutation);
				Device.Tap("btnSubmitForm");
				Assert.Equal("How many main meals a day?", Result());
				Answer(0, 1);
				Answer(1, 0);
				Answer(2, 0);
				Answer(3, 1);
				// Here every AdapterView is counted, hidden or not, so index 4 is the follow-up
				// list itself, now visible.
				Assert.Equal(Android.Views.ViewStates.Visible, Flat(ActivityHost.Top.Window.DecorView).OfType<AdapterView>().ElementAt(4).Visibility);
				Answer(4, 0);
				// a screen opened over the form and closed again keeps the shown follow-up's answer
				ActivityHost.Launch(typeof(TimerActivity), new Android.Content.Intent(ActivityHost.Application, typeof(TimerActivity)));
				ActivityHost.Back();
				Device.Wait<EDNutritionSchemaView>();
				for (var q = 5; q < 8; q++)
					Answer(q, 0);
				Device.Tap("btnSubmitForm");
				Assert.Contains("score 2, yellow", Result());
				var sent = Uploaded(device, "saveNutrition");
				// Row 1 of the first question is sent as main_meals 2.
				Assert.Equal(2, (int)sent["main_meals"]);
				Assert.Equal(1, (int)sent["drink2"]);
			}
		}

		[Fact]
		public void OfflineEarlySignsAreKeptAndGoUpWithTheNextSync()
		{
			using (var device = new Device())
			{
				SignedInAsNurse(device);
				Open<EDEarlySignsView>(CareModuleType.EarlySigns);
				Answer(0, 0);
				// Clearing the active network type makes the device look offline. The finally
				// block restores Wifi even when an assert inside fails.
				Android.Net.ConnectivityManager.ActiveType = null;
				try
				{
					Device.Tap("btnSubmitForm");
					// Even offline, the dialog reports the data as sent.
					Assert.Equal("The data was sent", Result());
				}
				finally
				{
					Android.Net.ConnectivityManager.ActiveType = Android.Net.ConnectivityType.Wifi;
				}
				// Nothing has reached the server yet; the form is only kept on the device.
				Assert.Empty(device.Server.State.UploadsOf("saveEarlysigns"));

				// A manual sync uploads the kept form, and the wait allows up to 10 seconds.
				Mvx.Resolve<ISyncDataService>().SyncData();
				Assert.True(ActivityHost.WaitFor(() => device.Server.State.UploadsOf("saveEarlysigns").Any(), 10000));
				Assert.Equal("1", (string)Uploaded(device, "saveEarlysigns")["walking_unsteadily"]);
			}
		}

		[Fact]
		public void J38_WheelSliceShowsItsObservations_TickingMovesTheTriage_SubmitSendsNothing()
		{
			using (var device = new Device())
			{
				SignedInAsNurse(device);
				Open<EDWheelView>(CareModuleType.HoldWheel);
				// The grid lists the observations of the slice in front, and its first row changes
				// with each turn.
				Assert.Equal("Afføring", Device.Rows("gridView")[0]);
				// A finger swipes 200 px left above the wheel's hub; each swipe turns the wheel one slice.
				var wheel = Device.View<Android.Views.View>("wcMain");
				System.Action swipe = () =>
				{
					// The touch starts at mid width, a third of the way down. It moves 20 px left
					// ten times and lifts 200 px left of its start.
					float x = wheel.Width / 2, y = wheel.Height / 3;
					wheel.DispatchTouchEvent(Android.Views.MotionEvent.Obtain(0, 0, Android.Views.MotionEventActions.Down, x, y, 0));
					for (var step = 1; step <= 10; step++)
						wheel.DispatchTouchEvent(Android.Views.MotionEvent.Obtain(0, 0, Android.Views.MotionEventActions.Move, x - 20 * step, y, 0));
					wheel.DispatchTouchEvent(Android.Views.MotionEvent.Obtain(0, 0, Android.Views.MotionEventActions.Up, x - 200, y, 0));
					Device.Settle();
				};
				swipe();
				Assert.Equal("Passivitet", Device.Rows("gridView")[0]);
				swipe();
				Assert.Equal("Tager borgeren sin medicin", Device.Rows("gridView")[0]);

				var grid = Device.View<AdapterView>("gridView");
				// The tab checked is the second outlined layout in the grid's view tree.
				System.Func<Android.Graphics.Color> tab = () => Flat(grid).OfType<LinearLayoutOutlined>().ElementAt(1).BackColor;
				// Picking the same row twice steps its tab from yellow (245, 245, 0) to red.
				Device.Pick("gridView", 1);
				Assert.Equal(new MvxColor(245, 245, 0).ToAndroidColor(), tab());
				Device.Pick("gridView", 1);
				Assert.Equal(MvxColors.Red.ToAndroidColor(), tab());

				// what a form's submit sends goes to offline/...; the background's calendar, version and socket uploads don't count
				System.Func<int> formUploads = () => { lock (device.Server.State) return device.Server.State.Uploads.Count(u => u.Path.Contains("offline/")); };
				var uploads = formUploads();
				Device.Tap("btnSubmit");
				Assert.Equal("The data was sent", Result());
				// The submit reports the data as sent, yet adds no offline upload.
				Assert.Equal(uploads, formUploads());
			}
		}
	}
}
