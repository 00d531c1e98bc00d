/*
 * Android BaseBluetoothService whose connection fibers each run on a DroidBluetoothThread.
 */
using Android.Bluetooth;

namespace ObvaTec.BluetoothPlugin.Droid
{
    public class DroidBluetoothService : BaseBluetoothService
    {
        public DroidBluetoothService(BluetoothAdapter adapter)
        {
        }

        protected override IBluetoothThread CreateThread(IFiber fiber)
        {
            return new DroidBluetoothThread(fiber);
        }
    }
}
