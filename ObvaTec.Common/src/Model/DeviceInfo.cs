/*
 * Plain settable properties, filled from outside; ToString turns them into labelled text.
 */
namespace ObvaTec.Common.Model
{
    /// <summary>
    /// Device and app description for the usage stats and the log reports.
    /// </summary>
    public class DeviceInfo
    {
        public string SDK { get; set; }
        public string Device { get; set; }
        public string Model { get; set; }
        public string Product { get; set; }
        public string ApplicationVersion { get; set; }
        public float BatteryLevel { get; set; }
        public string Network { get; set; }
        public string Identifier { get; set; }

        public override string ToString()
        {
            // Writes seven properties as labelled lines joined by \n; Identifier is left out, and
            // BatteryLevel uses default float formatting.
            return string.Format("SDK: {0}\nDevice: {1}\nModel: {2}\nProduct: {3}\nApplication version: {4}\nBattery level: {5}\nNetwork: {6}",
                SDK, Device, Model, Product, ApplicationVersion, BatteryLevel, Network);
        }
    }
}
