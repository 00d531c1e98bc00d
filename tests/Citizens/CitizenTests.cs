using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using CareSite;
using Cirrious.MvvmCross.Droid.Views;
using Newtonsoft.Json.Linq;
using ObvaTec.Common.Model.VideoMeeting;
using ObvaTec.Common.ViewModels;
using ObvaTec.Droid;
using ObvaTec.Droid.Service.VideoMeeting;
using ObvaTec.Droid.UI.EarlyDetection;
using ObvaTec.Droid.UI.Setting;
using ObvaTec.Droid.VideoMeeting;
using ObvaTec.Services.VideoMeeting;
using ObvaTec.Common.Services.VideoMeeting;
using ObvaTec.Droid.UI.Web;
using ObvaTec.Tests.Start;
using Xunit;

namespace ObvaTec.Tests.Citizens
{
	/// <summary>Staff (nurse) find a citizen and act for them: the citizen list, one citizen's modules, baseline, profile photo.</summary>
	public class CitizenTests
	{
		/// <summary>Signs in as the nurse and opens Citizens from the menu.</summary>
		static void OpenCitizens(Device device)
		{
			device.Start();
			Device.Pick("languageSpinner", 0);
			Device.Tap("btn_AppStart");
			Device.Wait<ChooseDomainActivity>();
			Device.Settle(() => Device.View<AdapterView>("subdomainsListView").Adapter.Count > 0);
			Device.SignIn("nurse", "nurse123");
			Device.Wait<ModuleMenuActivity>();
			Device.Pick("modulemenuList", Array.IndexOf(Device.Rows("modulemenuList"), "Citizens"));
			Device.Wait<EarlyDetectionActivity>();
			Device.Settle(() => Device.Rows("ed_userlist").Length > 0);
		}

		/// <summary>The views with that id name in each row of a list, in row order.</summary>
		static T[] InRows<T>(string listIdName, string idName) where T : View
		{
			var list = Device.View<AdapterView>(listIdName);
			var id = (int)typeof(ObvaTec.Droid.Resource.Id).GetField(idName).GetValue(null);
			return Enumerable.Range(0, list.Adapter.Count).Select(i => (T)list.Adapter.GetView(i, null, list).FindViewById(id)).ToArray();
		}

		static Bitmap Shown(ImageView view)
		{
			return (view.Drawable as BitmapDrawable)?.Bitmap;
		}

		static void PickModule(string title)
		{
			Device.Pick("ed_modulelist", Array.IndexOf(Device.Rows("ed_modulelist"), title));
		}

		static object ViewModelOfTop()
		{
			return ((MvxActivity)ActivityHost.Top).ViewModel;
		}

		[Fact]
		public void J25_TheSitesCitizensShowWhoIsOnline_TheListIsKeptForTheNextOpen_APullReloadsIt()
		{
			using (var device = new Device())
			{
				// Anna is signed in on her own device.
				var anna = new VideoMeetingService().InstanceManager(device.Server.BaseUrl, new ManagerOptions()).Socket("/call_signalling");
				anna.On(SocketMessages.EVENT_CONNECT, () => anna.Emit("subscribe", JObject.FromObject(new Subscribe { Username = "anna", UserId = "101", Fullname = "Anna Jensen", Consent = 1 })));
				anna.Open();
				try
				{
					OpenCitizens(device);
					Assert.Equal(new[] { "Anna Jensen", "Bent Nielsen" }, Device.Rows("ed_userlist"));
					Assert.Equal(new[] { "010150-1234", "230342-4321" }, InRows<TextView>("ed_userlist", "textView1").Select(t => t.Text));
					Assert.True(Device.Settle() != null && ActivityHost.WaitFor(() => InRows<TextView>("ed_userlist", "statusTextView")[0].Text == "Online"));
					Assert.Equal("Offline", InRows<TextView>("ed_userlist", "statusTextView")[1].Text);
					Device.Settle(() => InRows<ImageView>("ed_userlist", "listImageViewPatient").All(image => Shown(image) != null));

					// The site renames Bent: the list opens again from the device's store, and a pull fetches it anew.
					lock (device.Server.State) device.Server.State.Users.First(u => u.Id == 102).Baseline["fullname"] = "Bent Holm";
					ActivityHost.Back();
					Device.Wait<ModuleMenuActivity>();
					Device.Pick("modulemenuList", Array.IndexOf(Device.Rows("modulemenuList"), "Citizens"));
					Device.Wait<EarlyDetectionActivity>();
					Assert.Equal(new[] { "Anna Jensen", "Bent Nielsen" }, Device.Rows("ed_userlist"));

					var pull = Device.View<SwipeRefreshLayout>("swipeContainer");
					pull.PullToRefresh();
					Device.Settle(() => Device.Rows("ed_userlist").Contains("Bent Holm") && !pull.Refreshing);

					// Bent comes online while the list shows: his Call button turns on and calls him.
					var call = (Button)Device.View<AdapterView>("ed_userlist").GetChildAt(1).FindViewById(ObvaTec.Droid.Resource.Id.button1);
					Assert.False(call.Enabled);
					device.Server.PartyAct("bent", "online");
					Device.Settle(() => InRows<TextView>("ed_userlist", "statusTextView")[1].Text == "Online");
					Assert.True(call.Enabled);
					call.PerformClick();
					Device.Settle(() => ActivityHost.Dialogs.Any(d => d.IsShowing) && Device.Text("dialogMessage") == "Calling Bent Holm");
				}
				finally
				{
					anna.Close();
				}
			}
		}

		[Fact]
		public void TheSearchNarrowsTheListByNameOrCpr()
		{
			using (var device = new Device())
			{
				OpenCitizens(device);
				Device.Type("editText1", "bent");
				Assert.Equal(new[] { "Bent Nielsen" }, Device.Rows("ed_userlist"));
				Device.Type("editText1", "010150");
				Assert.Equal(new[] { "Anna Jensen" }, Device.Rows("ed_userlist"));
				Device.Type("editText1", "4321");
				Assert.Equal(new[] { "Bent Nielsen" }, Device.Rows("ed_userlist"));
				Device.Type("editText1", "Nobody");
				Assert.Empty(Device.Rows("ed_userlist"));
				Device.Type("editText1", "");
				Assert.Equal(new[] { "Anna Jensen", "Bent Nielsen" }, Device.Rows("ed_userlist"));
			}
		}

		[Fact]
		public void J26_J27_ACitizensModulesOpenTheirScreensForThatCitizen_DetailsShowTheBaseline()
		{
			using (var device = new Device())
			{
				OpenCitizens(device);
				Device.Pick("ed_userlist", 1);
				Device.Wait<AttentionCitizenListView>();
				Assert.Equal("Bent Nielsen", Device.Text("textViewTitle"));
				Assert.Equal(new Color(255, 230, 128), ((ColorDrawable)Device.View<View>("header").Background).Color);
				Assert.Equal(new[]
				{
					"BMI", "Chair-stand test", "Depression scale", "Early signs of illness", "Fall registration", "Functional change",
					"My activities", "Nutrition screening", "Observation wheel", "Pain scale", "Results", "Take profile photo", "Vital signs (TOBS)"
				}, Device.Rows("ed_modulelist"));

				// J27: the baseline from the device's store.
				Device.Tap("moreButton");
				var detail = Device.Wait<EDCitizenDetailView>();
				var texts = Texts(detail.Window.DecorView);
				Assert.Contains("230342-4321", texts);
				Assert.Contains("Skovvej 7", texts);
				Assert.Contains("178", texts);
				Assert.Contains("yellow", texts);
				ActivityHost.Back();
				Device.Wait<AttentionCitizenListView>();

				// A form opens for Bent: the BMI form starts from his baseline height.
				PickModule("BMI");
				Device.Wait<EDBMIFormView>();
				Assert.Equal(178f, Assert.IsType<EDBMIFormViewModel>(ViewModelOfTop()).Height);
				ActivityHost.Back();
				Device.Wait<AttentionCitizenListView>();

				// Results: Bent's results page on the site, signed in through the web path.
				PickModule("Results");
				Device.Wait<WebViewActivity>();
				var url = Assert.IsType<WebViewModel>(ViewModelOfTop()).Url;
				Assert.StartsWith(device.Server.BaseUrl + "site/autologin?", url);
				Assert.Contains("contextUserId=102&module=results", url);
				ActivityHost.Back();
				Device.Wait<AttentionCitizenListView>();

				// My activities: Bent's activities page, by the same path.
				PickModule("My activities");
				Device.Settle(() => ActivityHost.Top is WebViewActivity && ((WebViewModel)ViewModelOfTop()).Url.Contains("contextUserId=102"));
			}
		}

		[Fact]
		public void J28_TheCameraPictureIsCroppedUploadedForTheCitizenAndItsSmallCopyShowsInTheList()
		{
			using (var device = new Device())
			{
				OpenCitizens(device);
				Device.Settle(() => Shown(InRows<ImageView>("ed_userlist", "listImageViewPatient")[0])?.Width == 1);
				Device.Pick("ed_userlist", 0);
				Device.Wait<AttentionCitizenListView>();
				PickModule("Take profile photo");

				// Discarded: nothing goes up, and the next photo opens the crop screen again.
				Device.Wait<ObvaTec.Droid.CropImage>();
				Device.Tap("discard");
				Device.Wait<AttentionCitizenListView>();
				PickModule("Take profile photo");

				// The camera answers with its picture (grey, a blue square in the middle); the crop screen keeps the middle.
				Device.Wait<ObvaTec.Droid.CropImage>();
				Assert.Null(device.Server.State.Users.First(u => u.Id == 101).ProfileImage);
				Device.Tap("save");
				Device.Settle(() => device.Server.State.Users.First(u => u.Id == 101).ProfileImage != null);
				var uploaded = device.Server.State.Users.First(u => u.Id == 101).ProfileImage;
				var picture = BitmapFactory.DecodeByteArray(uploaded, 0, uploaded.Length);
				Assert.Equal(80, picture.Width);
				// the middle 480x480 of 640x480: the blue square fills the middle half of the 80x80 copy
				Assert.Equal((int)Color.Blue, picture.GetPixel(21, 40));
				Assert.Equal((int)Color.Blue, picture.GetPixel(58, 40));
				Assert.Equal((int)Color.Gray, picture.GetPixel(18, 40));
				Assert.Null(device.Server.State.Users.First(u => u.Id == 102).ProfileImage);

				ActivityHost.Back();
				Device.Wait<EarlyDetectionActivity>();
				Device.Settle(() => Shown(InRows<ImageView>("ed_userlist", "listImageViewPatient")[0])?.Width == 40);
				Assert.Equal(1, Shown(InRows<ImageView>("ed_userlist", "listImageViewPatient")[1]).Width);
			}
		}

		static string[] Texts(View view)
		{
			var own = view is TextView t && !string.IsNullOrEmpty(t.Text) ? new[] { t.Text } : new string[0];
			var group = view as ViewGroup;
			return group == null ? own : own.Concat(Enumerable.Range(0, group.ChildCount).SelectMany(i => Texts(group.GetChildAt(i)))).ToArray();
		}
	}
}
