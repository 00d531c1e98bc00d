namespace ObvaTec.BluetoothPlugin
{
    public class BluetoothHealthReading
    {
        public enum ReadingName
        {
            BP_Sys = 2,
            BP_Dia = 1,
            BP_Pulse = 3,
            Weight = 101,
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
