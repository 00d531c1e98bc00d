/*
 * These tests check two things. First, that baseline score strings become form answers and are
 * written back. Second, that decision trees read from the settings' TreesXml text are listed
 * without drafts, open by name through a navigation request, and that unreadable text is reported
 * instead of listed.
 */
using System;
using System.Linq;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using ObvaTec.Common.Interaction.Error;
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Utils;
using ObvaTec.Common.ViewModels;
using Xunit;

namespace ObvaTec.Tests.Common
{
	public class BaselineAndTreeTests : CommonTest
	{
		[Fact]
		public void BaselineScoresBecomeFormAnswersAndEmptyOrInvalidOnesStayUnanswered()
		{
			// The values cover a plain number, an empty string, non-numeric text, a negative
			// number, null and a number wrapped in spaces.
			var baseline = new UserBaseline { Appetite = "2", Mood = "", Memory = "n/a", Pain = "-1", Weight = null, Fall = " 0 ", HowDoesTheHomeLook = "1", HomeLook_Comment = "Dishes piled up" };

			var form = baseline.ToChangeSchema();

			Assert.Equal(2, form.Appetite);
			// " 0 " still reads as 0, but "", "n/a", "-1" and null all stay unanswered.
			Assert.Equal(0, form.Fall);
			Assert.Null(form.Mood);
			Assert.Null(form.Memory);
			Assert.Null(form.Pain);
			Assert.Null(form.Weight);
			Assert.Equal("Dishes piled up", form.HowDoesTheHomeLookComment);
			// Writing the form back turns answer 2 into the text "2" again.
			baseline.SetChangeSchemaBaseLine(form);
			Assert.Equal("2", baseline.Appetite);
		}

		/// <summary>
		/// The first tree is a published tree with a library and one question. The second is a
		/// draft with an icon, which must not be listed.
		/// </summary>
		private const string Trees = "{\"trees\":[" +
			"{\"name\":\"Fall\",\"draft\":0,\"library\":{\"zip\":\"fall.zip\"},\"decisionTree\":{\"question\":{\"text\":\"Hurt?\",\"title\":\"Fall\",\"answers\":[{\"name\":\"Yes\",\"color\":\"red\"}]}}}," +
			"{\"name\":\"Draft\",\"draft\":1,\"icon\":\"d.png\"}]}";

		[Fact]
		public void DownloadedTreesAreListedWithoutDraftsAndOpenByName()
		{
			var views = CommonKit.Boot();
			Mvx.RegisterSingleton<IDecisionTreeService>(new DecisionTreeService());
			var settings = Fake.Of<IAppSettings>();
			// Fake keys its answers by method name, so a property getter is named get_TreesXml.
			Fake.Of(settings).Returns["get_TreesXml"] = Trees;
			var list = new DecisionTreesListViewModel(null, null, settings, null, Fake.Of<ISyncDataService>());

			list.CommandOnResume.Execute();
			// Single shows the draft was left out. The icon is null because the Fall tree has
			// none.
			var fall = list.TreeList.Single();
			Assert.Equal("Fall", fall.name);
			Assert.Null(fall.icon);
			Assert.Equal("fall.zip", fall.library.zip);
			Assert.Equal("red", fall.decisionTree.question.answers.Single().color);

			list.ItemSelectedCommand.Execute(fall);
			var request = views.Requests.Single();
			// The request's parameter names must fill some Init of DecisionTreeInfoViewModel, and
			// that Init receives treeName here.
			CommonKit.AssertFillsInit(request);
			var info = new DecisionTreeInfoViewModel(null, null, settings);
			info.Init(request.ParameterValues["treeName"]);
			// Same shows that the info screen finds the very object the list holds.
			Assert.Same(fall, info.CurrentTree);
			info.Init("Unknown");
			Assert.Null(info.CurrentTree);
		}

		[Fact]
		public void BrokenTreeListIsReportedAndListsNothing()
		{
			CommonKit.Boot();
			Mvx.RegisterSingleton<IDecisionTreeService>(new DecisionTreeService());
			var settings = Fake.Of<IAppSettings>();
			// Truncated JSON that cannot be parsed.
			Fake.Of(settings).Returns["get_TreesXml"] = "{\"trees\":";
			var list = new DecisionTreesListViewModel(null, null, settings, null, Fake.Of<ISyncDataService>());
			ErrorMessage shown = null;
			list.ErrorInteraction.Occurred += (sender, e) => shown = e.Value;

			list.CommandOnResume.Execute();

			Assert.Empty(list.TreeList);
			// The error shows the raw text it failed on, and the fake insights service records one
			// call.
			Assert.Equal("{\"trees\":", shown.Contents);
			Assert.Single(Fake.Of(Mvx.Resolve<ObvaTec.Common.Services.Analytics.IInsightsService>()).Calls);
		}
	}
}
