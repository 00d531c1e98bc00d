/*
 * These tests check navigation from the citizen and help screens. Each call records an MvvmCross
 * request in the ViewRecorder that CommonKit.Boot installs, and each request must carry parameter
 * names matching some Init of its target view model.
 */
using System.Linq;
using Cirrious.CrossCore;
using ObvaTec.Common;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Modules;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.ViewModels;
using Xunit;

namespace ObvaTec.Tests.Common
{
	public class NavigationTests : CommonTest
	{
		[Fact]
		public void CitizenModulesOpenTheirScreensWithTheCitizensId()
		{
			var views = CommonKit.Boot();
			Mvx.RegisterSingleton(Fake.Of<IApplicationService>());
			Mvx.RegisterSingleton(Fake.Of<IPictureService>());
			Mvx.RegisterSingleton(Fake.Of<IWebCareService>());
			var vm = new AttentionCitizenListViewModel(null, null, Fake.Of<IAppSettings>(), Fake.Of<IEventRepository>(), null, null);
			// The citizen's id "7" must reach every request, and "F" must arrive as the pain
			// scale's sex parameter.
			vm.Init("7", "Ann", "F", null);

			var types = new[] { CareModuleType.Measurement, CareModuleType.PregnantMeasure, CareModuleType.HeartOxygen, CareModuleType.BloodPressure,
				CareModuleType.BloodSugar, CareModuleType.Weight, CareModuleType.Spirometer, CareModuleType.ChangeSchema, CareModuleType.DepressionScale,
				CareModuleType.BMI, CareModuleType.StoleGangTest, CareModuleType.MainParameter, CareModuleType.NutriEvalutation, CareModuleType.PainScale,
				CareModuleType.HoldWheel, CareModuleType.CustomMeasurement, CareModuleType.EarlySigns, CareModuleType.FallRegistration };
			// Each module type is selected once with the same module id "m1".
			foreach (var type in types)
				vm.FormSelectedCommand.Execute(new CareModule { Type = type, Id = "m1" });
			vm.CommandDetailCitizen.Execute();

			// One request per module type plus one for the details command, so 19 in all.
			Assert.Equal(types.Length + 1, views.Requests.Count);
			foreach (var request in views.Requests)
			{
				CommonKit.AssertFillsInit(request);
				Assert.Contains("7", request.ParameterValues.Values);
			}
			// The custom measurement screen is the one that receives the module's own id.
			Assert.Equal("m1", views.Requests.Single(r => r.ViewModelType.Name == "CustomMeasurementViewModel").ParameterValues["measurementId"]);
			Assert.Equal("F", views.Requests.Single(r => r.ViewModelType.Name == "EDPainScaleViewModel").ParameterValues["sex"]);
		}

		[Fact]
		public void HelpItemOpensItsDocument()
		{
			var views = CommonKit.Boot();
			Mvx.RegisterSingleton(Fake.Of<IHelpService>());
			var vm = new HelpViewModel(null, null, null);

			// A web document help item must open a screen whose Init its request can fill.
			vm.CommandItemSelected.Execute(new HelpModule { HelpModuleType = HelpModuleType.DocumentWeb });

			CommonKit.AssertFillsInit(views.Requests.Single());
		}
	}
}
