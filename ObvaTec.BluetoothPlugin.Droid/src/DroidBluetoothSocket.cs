/*
 * Wraps an Android Bluetooth socket behind IBluetoothSocket, forwarding Connect and Close and
 * exposing its input and output streams.
 */
using System.IO;

namespace ObvaTec.BluetoothPlugin.Droid
{
    public class DroidBluetoothSocket : IBluetoothSocket
    {
        private readonly Android.Bluetooth.BluetoothSocket _socket;

        public DroidBluetoothSocket(Android.Bluetooth.BluetoothSocket socket)
        {
            _socket = socket;
        }

        #region IBluetoothSocket Members

        public void Connect()
        {
            _socket.Connect();
        }

        public void Close()
        {
            _socket.Close();
        }

        /// <summary>
        /// The meter fiber takes these streams only after Connect succeeds, and its Cancel disposes
        /// both before closing the socket.
        /// </summary>
        public Stream InputStream
        {
            get
            {
                return _socket.InputStream;
            }
        }

        public Stream OutputStream
        {
            get
            {
                return _socket.OutputStream;
            }
        }

        #endregion
    }
}
