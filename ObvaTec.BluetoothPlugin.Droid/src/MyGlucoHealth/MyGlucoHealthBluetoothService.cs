/*
 * Android MyGlucoHealth service that stops any running discovery on the adapter when it is
 * constructed and runs each connection fiber on a DroidBluetoothThread.
 */
using Android.Bluetooth;

namespace ObvaTec.BluetoothPlugin.Droid.MyGlucoHealth
{
    public class MyGlucoHealthBluetoothService : BaseMyGlucoHealthBluetoothService
    {
        private BluetoothAdapter _adapter;

        public MyGlucoHealthBluetoothService(BluetoothAdapter adapter)
        {
            _adapter = adapter;

            _adapter.CancelDiscovery();
        }

        protected override IBluetoothThread CreateThread(IFiber fiber)
        {
            return new DroidBluetoothThread(fiber);
        }
    }
}
