/*
 * Lets callers request system Bluetooth through a single call.
 */
namespace ObvaTec.BluetoothPlugin
{
    public interface IRequestBluetoothService
    {
        void RequestSystemBluetooth();
    }
}
