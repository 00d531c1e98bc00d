/*
 * Signs in as the staff user and drives the decision tree screens: the tree list, a tree's start
 * screen, the question walk, the unpacked information library and the list of causes. The helpers
 * read and click the pull-to-refresh list's inner ListView directly, because its first row is the
 * pull header. Pull plays a touch drag to refresh that list. The server's trees are changed under
 * its state lock before a pull, so the next fetch sees them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Cirrious.CrossCore;
using Android.Content;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Views;
using Diabetes.Droid;
using Newtonsoft.Json.Linq;
using ObvaTec.Common.ViewModels;
using ObvaTec.Droid;
using ObvaTec.Droid.UI.Main;
using ObvaTec.Tests.Start;
using Xunit;

namespace ObvaTec.Tests.Trees
{
	/// <summary>Decision trees from the module menu: the list, a tree's start, the walk, its library, the cause list.</summary>
	public class TreeTests
	{
		/// <summary>
		/// Same steps as PortalKit.SignedIn, fixed to the nurse account.
		/// </summary>
		static void SignedIn(Device device)
		{
			device.Start();
			Device.Pick("languageSpinner", 0);
			Device.Tap("btn_AppStart");
			Device.Settle(() => ActivityHost.Top is ObvaTec.Droid.UI.Setting.ChooseDomainActivity && Device.View<AdapterView>("subdomainsListView").Adapter.Count > 0);
			Device.SignIn("nurse", "nurse123");
			Device.Wait<ModuleMenuActivity>();
		}

		static void OpenTrees()
		{
			// Finds the row by its title, since menus differ from user to user.
			Device.Pick("modulemenuList", Array.IndexOf(Device.Rows("modulemenuList"), "Decision trees"));
			Device.Wait<DecisionTreesListView>();
		}

		// The pull-to-refresh list: its adapter holds the trees, and its first row is the pull header.
		static ListView TreeList => (ListView)Device.View<BindablePullToRefreshListView>("treeList").RefreshableView;

		static string[] Trees()
		{
			var list = TreeList;
			// Reads each adapter row's cell_title text.
			return Enumerable.Range(0, list.Adapter.Count).Select(i => ((TextView)list.Adapter.GetView(i, null, list).FindViewById(ObvaTec.Droid.Resource.Id.cell_title)).Text).ToArray();
		}

		static void PickTree(string name)
		{
			var list = TreeList;
			var index = Array.IndexOf(Trees(), name);
			// The clicked position is index + 1 because the header takes the list's first row,
			// while the adapter index stays unchanged.
			list.PerformItemClick(list.Adapter.GetView(index, null, list), index + 1, 0);
			Device.Wait<DecisionTreeMainElementView>();
		}

		static void Pull()
		{
			var view = Device.View<BindablePullToRefreshListView>("treeList");
			// Down at y 0, Move to 150, then Up at 150: a 150-pixel drag down at x 10, which the
			// tests rely on to start a refresh.
			foreach (var (action, y) in new[] { (MotionEventActions.Down, 0f), (MotionEventActions.Move, 150f), (MotionEventActions.Up, 150f) })
				view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, action, 10, y, 0));
			Device.Settle();
		}

		static string Page(string idName) => Device.View<WebView>(idName).Url;

		/// <summary>The question's text that the detail screen loaded into its web view.</summary>
		static string Question() => Device.View<WebView>("desc_web").Data;

		/// <summary>
		/// Looks in the top activity only, not in a showing dialog as Device.View does.
		/// </summary>
		static bool Shown(string idName) => ActivityHost.Top.FindViewById((int)typeof(ObvaTec.Droid.Resource.Id).GetField(idName).GetValue(null)).Visibility == ViewStates.Visible;

		[Fact]
		public void J39_TheWalkGoesFromATreesStartToItsRecommendation_BackStepsBack_ABrokenTreeShowsTheParseError()
		{
			using (var device = new Device())
			{
				SignedIn(device);
				OpenTrees();
				// Drafts are hidden by default.
				Assert.Equal(new[] { "Falls", "Breathing" }, Trees());

				PickTree("Breathing");
				// Breathing offers no info button, while Falls does.
				Assert.False(Shown("buttonGoInfo"));
				ActivityHost.Back();
				Device.Wait<DecisionTreesListView>();

				PickTree("Falls");
				Assert.True(Shown("buttonGoInfo"));
				Device.Tap("buttonGoAcute");
				Device.Wait<TreeDetailView>();
				// Question returns the web view's loaded data, so only its end is compared.
				Assert.EndsWith("Is the citizen hurt?", Question());
				Assert.Equal("Yes", Device.Text("ButtonYes"));
				Device.Tap("ButtonNo");
				Assert.EndsWith("Help the citizen up and note the fall.", Question());
				// A recommendation hides the answer buttons.
				Assert.False(Shown("linearLayoutButtons"));
				// Back steps to the previous question rather than leaving the walk.
				ActivityHost.Back();
				Device.Settle();
				Assert.EndsWith("Is the citizen hurt?", Question());
				Device.Tap("ButtonYes");
				Assert.EndsWith("Call the nurse on duty.", Question());
				Device.Tap("btn_close");
				Device.Wait<DecisionTreeMainElementView>();

				// Drafts show only when the setting allows them.
				ActivityHost.Back();
				Device.Wait<DecisionTreesListView>();
				// The setting is read when the list opens, so the list is closed and opened again
				// after the change.
				device.Settings.AllowDraftDecissionTree = true;
				ActivityHost.Back();
				OpenTrees();
				Assert.Equal(new[] { "Falls", "Breathing", "Wounds" }, Trees());

				// A pull fetches the trees again; one the service can't parse shows the parse error in place of the list.
				lock (device.Server.State)
					device.Server.State.Trees.Add(new JObject { ["name"] = "Broken" });
				// The pull fetches the list with the unparsable tree added, and the parse error
				// replaces the list.
				Pull();
				Device.Settle(() => Shown("WebParseError"));
				Assert.Equal("The decision trees could not be read", Device.Text("dialogMessage"));
				Device.Tap("yes_button");
				Assert.False(Shown("treeList"));
				Assert.Contains("\"Broken\"", Device.View<WebView>("WebParseError").Data);
			}
		}

		[Fact]
		public void J40_TheLibraryIsUnpackedAndItsIndexShown_LinksAndBackMoveThroughIt_ATreeWithoutOneSaysSo()
		{
			using (var device = new Device())
			{
				SignedIn(device);
				OpenTrees();
				PickTree("Falls");
				Device.Tap("buttonGoInfo");
				Device.Wait<DecisionTreeInfoView>();
				// The library is unpacked under external storage in decisiontree/Falls/tempFolder,
				// and its index page opens.
				var folder = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "decisiontree", "Falls");
				Assert.True(File.Exists(Path.Combine(folder, "tempFolder", "after.html")));
				Assert.EndsWith("/decisiontree/Falls/tempFolder/index.html", Page("webview"));
				Assert.Equal("Falls", Device.View<WebView>("webview").Title);

				// After a link to after.html, the first back tap returns to the index and the
				// second leaves the library.
				Device.View<WebView>("webview").Navigate("file://" + Path.Combine(folder, "tempFolder", "after.html"));
				Device.Tap("backbutton1");
				Assert.EndsWith("/index.html", Page("webview"));
				Device.Tap("backbutton1");
				Device.Wait<DecisionTreeMainElementView>();

				// A pull on the list clears the unpacked libraries.
				ActivityHost.Back();
				Device.Wait<DecisionTreesListView>();
				// A pull on the list deletes the unpacked folder.
				Pull();
				Device.Settle(() => !Directory.Exists(folder));

				// Nothing in the app opens the library of a tree without one; asked for, it says there is none.
				Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(new MvxViewModelRequest(typeof(DecisionTreeInfoViewModel),
					new MvxBundle(new Dictionary<string, string> { { "treeName", "Breathing" } }), null, MvxRequestedBy.Unknown));
				Device.Wait<DecisionTreeInfoView>();
				Device.Settle(() => ActivityHost.Dialogs.Any(d => d.IsShowing));
				var dialog = (AlertDialog)ActivityHost.Dialogs.Last(d => d.IsShowing);
				Assert.Equal("This tree has no information library.", dialog.Message);
				// The positive button leaves the library and returns to the tree list.
				dialog.Press(DialogButtonType.Positive);
				Device.Wait<DecisionTreesListView>();
			}
		}

		[Fact]
		public void J41_PickingACauseShowsItsText_BackReturnsToTheList()
		{
			using (var device = new Device())
			{
				SignedIn(device);
				// The cause list is launched directly.
				ActivityHost.Launch(typeof(DecisionTreeListView));
				Device.Wait<DecisionTreeListView>();
				// The list has 15 causes, and row 2 is the one then picked.
				Assert.Equal(15, Device.Rows("mvx_MvxListView1").Length);
				Assert.Equal("Blodsukkertal", Device.Rows("mvx_MvxListView1")[2]);

				Device.Pick("mvx_MvxListView1", 2);
				Device.Wait<DecisionTreeListDetailView>();
				Assert.StartsWith("Blodsukkeret er lavest", Device.Text("detail"));
				Device.Tap("backButton");
				Device.Wait<DecisionTreeListView>();
			}
		}
	}
}
