/*
 * Lists the kinds of device measurement data. Members get implicit values 0 to 14 in declaration
 * order, so reordering them changes any stored numbers.
 */
namespace ObvaTec.Common.Model
{
    public enum DeviceDataTypes
    {
        Anticoagulation,
        BloodPressure_Dia,
        BloodPressure_Sys,
        Glucose,
        OxygenSaturation,
        PEF,
        Pulse,
        RespirationRate,
        FEV1,
        FEV1OverFEV6,
        FEV1OverFVC,
        FEV6,
        FVC,
        Temperature,
        Weight
    }
}
