/*
 * A connectable and closable socket whose input and output streams carry data.
 */
using System.IO;

namespace ObvaTec.BluetoothPlugin
{
    public interface IBluetoothSocket
    {
        void Connect();

        void Close();

        Stream InputStream { get; }

        Stream OutputStream { get; }
    }
}
