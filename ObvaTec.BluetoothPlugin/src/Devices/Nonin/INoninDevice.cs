/*
 * Device contract for its own record type; adds nothing to IDevice.
 */
namespace ObvaTec.BluetoothPlugin.Devices.Nonin
{
    public interface INoninDevice : IDevice<NoninRecord>
    {
    }
}
