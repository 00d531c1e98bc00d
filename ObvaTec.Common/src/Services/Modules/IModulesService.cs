/*
 * Lists the patient's care modules and turns custom measurements into further CareModule entries.
 */
using System.Collections.Generic;
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Services.Modules
{
    public interface IModulesService
    {
        IEnumerable<CareModule> PatientCareModules();

        IEnumerable<CareModule> RetrieveCustomMeasurements(List<CustomMeasurment> customMeasurements);
    }
}
