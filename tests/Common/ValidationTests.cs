/*
 * Checks the validation that guards sending vital signs, BMI and a nutrition form. The two view
 * model tests fill in values, run the submit or save command and read ValidationMessage. That
 * message names the field that failed and is empty once all values pass. The ISyncDataService fake
 * records whether anything was posted. The bounds are probed at their edges: pulse 0 and
 * temperature 45.5 are refused, while 45 and a systolic pressure of 50 pass. Weight 301 is refused
 * while 300 passes. The last test calls ValidationService directly, where the list argument names
 * fields that may stay unanswered.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Utils.Validation;
using ObvaTec.Common.ViewModels;
using Xunit;

namespace ObvaTec.Tests.Common
{
	public class ValidationTests : CommonTest
	{
		[Fact]
		public void TobsIsSentOnlyWhenTheVitalSignsAreInRange()
		{
			CommonKit.Boot();
			var sync = Fake.Of<ISyncDataService>();
			// Pulse 0 is the only value out of range here, so it alone must be named.
			var vm = new TOBSViewModel(null, null, Fake.Of<IAppSettings>(), null, sync) { BloodPressure = 120, Pulse = 0, Temperature = 37.5f, Respiration = 16 };

			vm.SubmitCommand.Execute(null);
			Assert.Equal("Pulse_Correctly".Local(), vm.ValidationMessage);
			vm.Pulse = 70;
			vm.Temperature = 45.5f;
			vm.SubmitCommand.Execute(null);
			Assert.Equal("Temperature_Correctly".Local(), vm.ValidationMessage);
			// Neither refused submit reached the sync service.
			Assert.Empty(Fake.Of(sync).Calls);

			vm.Temperature = 45;
			vm.BloodPressure = 50;
			vm.SubmitCommand.Execute(null);
			Assert.Equal("", vm.ValidationMessage);
			var sent = (TobsData)Fake.Of(sync).Call("PostTobsData")[0];
			Assert.Equal(50, sent.SystolicBloodPressure);
			Assert.Equal(70, sent.Pulse);
		}

		[Fact]
		public void BmiIsSentOnlyWithAPlausibleHeightAndWeight()
		{
			CommonKit.Boot();
			var sync = Fake.Of<ISyncDataService>();
			var vm = new EDBMIFormViewModel(null, null, Fake.Of<IAppSettings>(), Fake.Of<IEventRepository>(), sync);
			vm.Init(null);

			// With no height entered yet, the first save is refused on the height.
			vm.CommandSave.Execute();
			Assert.Equal("Height".Local(), vm.ValidationMessage);
			vm.Height = 180;
			vm.Weight = 301;
			vm.CommandSave.Execute();
			Assert.Equal("Weight".Local(), vm.ValidationMessage);
			Assert.Empty(Fake.Of(sync).Calls);

			vm.Weight = 300;
			vm.CommandSave.Execute();
			Assert.Equal("", vm.ValidationMessage);
			Assert.Equal(300f, ((BMIData)Fake.Of(sync).Call("PostBMIData")[0]).Weight);
		}

		[Fact]
		public void FormAnswersAreRequiredUnlessOptional()
		{
			CommonKit.Boot();
			// ProblemSufficient is left unset, making it the only missing answer.
			var form = new NutritionSchema { MainMeals = 0, Food1 = 1, Food2 = 0, Drink1 = 0, Drink2 = 1, Appetite = 0, DecreaseWeight = 0 };

			var errors = new ValidationService().Validate(form, new List<string>());
			Assert.Equal(new[] { "ProblemSufficient" }, errors.Select(e => e.FieldName));
			Assert.Equal("ProblemSufficient".Local(), errors[0].ToString());

			// Naming ProblemSufficient as optional removes the last error.
			Assert.Empty(new ValidationService().Validate(form, new List<string> { "ProblemSufficient" }));
		}
	}
}
