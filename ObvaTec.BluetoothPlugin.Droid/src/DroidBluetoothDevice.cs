/*
 * Wraps an Android Bluetooth device behind IBluetoothDevice. Name and Address pass straight
 * through, and each RFCOMM socket request returns a new DroidBluetoothSocket around the Android
 * socket, built after turning the Guid into a Java UUID through its text form.
 */
using System;

namespace ObvaTec.BluetoothPlugin.Droid
{
    public class DroidBluetoothDevice : IBluetoothDevice
    {
        private readonly Android.Bluetooth.BluetoothDevice _bluetoothDevice;

        public DroidBluetoothDevice(Android.Bluetooth.BluetoothDevice bluetoothDevice)
        {
            _bluetoothDevice = bluetoothDevice;
        }

        #region IBluetoothDevice Members

        public string Name
        {
            get
            {
                return _bluetoothDevice.Name;
            }
        }

        public string Address
        {
            get
            {
                return _bluetoothDevice.Address;
            }
        }

        public IBluetoothSocket CreateRfcommSocketToServiceRecord(Guid myUuid)
        {
            // The "D" format gives the hyphenated 8-4-4-4-12 digits that Java's UUID.FromString
            // parses. The insecure method below differs only in the Android call it makes.
            return
                new DroidBluetoothSocket(
                    _bluetoothDevice.CreateRfcommSocketToServiceRecord(Java.Util.UUID.FromString(myUuid.ToString("D"))));
        }

        public IBluetoothSocket CreateInsecureRfcommSocketToServiceRecord(Guid myUuid)
        {
            return
                new DroidBluetoothSocket(
                    _bluetoothDevice.CreateInsecureRfcommSocketToServiceRecord(
                        Java.Util.UUID.FromString(myUuid.ToString("D"))));
        }

        #endregion

        public override string ToString()
        {
            return string.Format("{0} ({1})", Name, _bluetoothDevice.Address);
        }
    }
}
