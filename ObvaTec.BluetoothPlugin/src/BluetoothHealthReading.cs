/*
 * Immutable pair of a reading kind and an integer value.
 */
namespace ObvaTec.BluetoothPlugin
{
    public class BluetoothHealthReading
    {
        /// <summary>
        /// The aliases share values with the other names (Sys is 2; Weight and kWeightMeasurement
        /// are 101), so Enum.ToString on such a value may return either name.
        /// </summary>
        public enum ReadingName
        {
            BP_Sys = 2,
            BP_Dia = 1,
            BP_Pulse = 3,
            Weight = 101,
            Sys = BP_Sys,
            Dia = BP_Dia,
            Pulse = BP_Pulse,
            kWeightMeasurement = Weight,
        }

        public BluetoothHealthReading(ReadingName name, int value)
        {
            Value = value;
            Name = name;
        }

        public ReadingName Name { get; private set; }
        public int Value { get; private set; }
    }
}
