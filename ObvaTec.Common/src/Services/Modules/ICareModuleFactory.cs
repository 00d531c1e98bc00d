/*
 * Builds a CareModule from a CareModuleType, or from a CustomMeasurment for a custom measurement.
 */
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Services.Modules
{
    public interface ICareModuleFactory
    {
        CareModule Create(CareModuleType moduleType);

        CareModule CreateCustomCOPD(CustomMeasurment customCOPD);
    }
}
