/*
 * Turns a JSON array of custom measurements into model objects with their ordered steps, then maps
 * those steps to step view models. DeserializeCustomMeasurements parses the array and passes each
 * object to DeserializeCustomMeasurement, which builds every step through
 * DeserializeCustomMeasurementStep. GetStepsViewModels then takes one parsed measurement and has
 * the IoC container construct a view model for each step, picked by the step's class name string.
 */
using ObvaTec.Common.Model;
using ObvaTec.Common.Services.Analytics;
using ObvaTec.Common.Utils;
using ObvaTec.Common.ViewModels.Health;
using ObvaTec.Common.ViewModels.Questions;
using Cirrious.CrossCore;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace ObvaTec.Common.Services.CustomMeasurements
{
    public class CustomMeasurementsService : ICustomMeasurementService
    {
        public List<CustomMeasurment> DeserializeCustomMeasurements(string customMeasurement, Action<string> callbackError)
        {
            var customMeasurementList = new List<CustomMeasurment>();
            try
            {
                // Any failure here or in the nested helpers, such as input that is not an array or
                // an element that is not an object, lands in the catch below.
                var customMeasurementArray = JArray.Parse(customMeasurement);
                foreach (var customMeasurementObject in customMeasurementArray)
                {
                    customMeasurementList.Add(DeserializeCustomMeasurement((JObject)customMeasurementObject));
                }
            }
            catch(Exception ex)
            {
                // On failure the raw input goes into the error report and to callbackError.
                // Measurements parsed before the failing element stay in the returned list, so a
                // three-item array that breaks on its second item yields one measurement.
                var data = new Dictionary<string, string>();
                data.Add(AnalyticsEventNames.BADJSON, customMeasurement);
                Mvx.GetSingleton<IInsightsService>().ReportError(ex, data);
                callbackError.Invoke(customMeasurement);
            }

            return customMeasurementList;
        }

        private CustomMeasurment DeserializeCustomMeasurement(JObject customMeasurementObject)
        {
            var customMeasurement = new CustomMeasurment();
            // An error raised while reading these fields or the steps propagates to the catch in
            // DeserializeCustomMeasurements. It drops this measurement and every later one.
            customMeasurement.Name = customMeasurementObject.SelectToken("name").Value<string>();
            customMeasurement.Icon = customMeasurementObject.SelectToken("icon").Value<string>();
            customMeasurement.Id = customMeasurementObject.SelectToken("id").Value<string>();

            var stepsJSON = (JArray)customMeasurementObject.SelectToken("steps");
            foreach (var stepObject in stepsJSON)
            {
                customMeasurement.Steps.Add(DeserializeCustomMeasurementStep((JObject)stepObject));
            }
           
            return customMeasurement;
        }

        private CustomMeasurementStep DeserializeCustomMeasurementStep(JObject customMeasurementStepObject)
        {
            // Name, icon and classname are read with Value<string>, and question and
            // devicedata_type use TryToString. Only the two yes/no step types read those last two
            // later.
            var customMeasurementStep = new CustomMeasurementStep
                {
                    Name = customMeasurementStepObject.SelectToken("name").Value<string>(),
                    Icon = customMeasurementStepObject.SelectToken("icon").Value<string>(),
                    ClassName = customMeasurementStepObject.SelectToken("classname").Value<string>(),
                    Question = customMeasurementStepObject.SelectToken("question").TryToString(),
                    DeviceDataType = customMeasurementStepObject.SelectToken("devicedata_type").TryToString()
                };

            return customMeasurementStep;
        }

         public List<BaseStepViewModel> GetStepsViewModels(CustomMeasurment customMeasurement)
        {
            var steps = new List<BaseStepViewModel>();

            // The returned list has one entry per step, in the same order as the steps in the
            // JSON.
            foreach(var step in customMeasurement.Steps)
            {
                BaseStepViewModel stepViewModel = null;
                // ClassName must exactly equal one of these fully qualified names. A step that
                // matches none leaves stepViewModel null, and that null is still added to the
                // list.
                if( step.ClassName == "ObvaTec.Common.ViewModels.Questions.NoninViewModel")
                {
                    stepViewModel = Mvx.IocConstruct<NoninViewModel>();
                }
                else if (step.ClassName == "ObvaTec.Common.ViewModels.Questions.ZephyrViewModel")
                {
                    stepViewModel = Mvx.IocConstruct<ZephyrViewModel>();
                }
                else if (step.ClassName == "ObvaTec.Common.ViewModels.Questions.TemperatureViewModel")
                {
                    stepViewModel = Mvx.IocConstruct<TemperatureViewModel>();
                }
                else if (step.ClassName == "ObvaTec.Common.ViewModels.Health.BloodPressureViewModel")
                {
                    stepViewModel = Mvx.IocConstruct<BloodPressureViewModel>();
                }
                else if (step.ClassName == "ObvaTec.Common.ViewModels.Health.WeightViewModel")
                {
                    stepViewModel = Mvx.IocConstruct<WeightViewModel>();
                }
                else if (step.ClassName == "ObvaTec.Common.ViewModels.Questions.YesNoViewModel")
                {
                    // Only the yes/no types receive the step's question and device data type. The
                    // other models get just a name and an icon.
                    stepViewModel = Mvx.IocConstruct<YesNoViewModel>();
                    (stepViewModel as YesNoViewModel).Question = step.Question;
                    (stepViewModel as YesNoViewModel).DeviceDataType = step.DeviceDataType;
                }
                else if (step.ClassName == "ObvaTec.Common.ViewModels.Questions.YesNoAndCommentViewModel")
                {
                    stepViewModel = Mvx.IocConstruct<YesNoAndCommentViewModel>();
                    (stepViewModel as YesNoAndCommentViewModel).Question = step.Question;
                    (stepViewModel as YesNoViewModel).DeviceDataType = step.DeviceDataType;
                }
                // This check keeps an unmatched step from failing here, and the step is added as
                // null below.
                if (stepViewModel != null)
                {
                    stepViewModel.Name = step.Name;
                    stepViewModel.IconName = step.Icon;
                }

                steps.Add(stepViewModel);
            }

            return steps;
        }
    }
}
