/*
 * Health services keyed by numeric code; WeightScaleService is an alias for BodyWeight's value.
 */
namespace ObvaTec.BluetoothPlugin
{
    public enum HealthService
    {
        BloodPressure = 0x1007,
        BodyWeight = 0x100F,
        WeightScaleService = BodyWeight
    }
}
