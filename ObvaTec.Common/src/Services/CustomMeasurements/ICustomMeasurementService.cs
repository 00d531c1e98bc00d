/*
 * Parses a custom-measurement string into CustomMeasurment objects and reports failures to an
 * error callback. It then builds the step view models for one chosen measurement.
 */
using System;
using System.Collections.Generic;
using ObvaTec.Common.Model;
using ObvaTec.Common.ViewModels.Questions;

namespace ObvaTec.Common.Services.CustomMeasurements
{
    public interface ICustomMeasurementService
    {
        List<CustomMeasurment> DeserializeCustomMeasurements(string customMeasurement, Action<string> callbackError);

        List<BaseStepViewModel> GetStepsViewModels(CustomMeasurment customMeasurement);
    }
}
