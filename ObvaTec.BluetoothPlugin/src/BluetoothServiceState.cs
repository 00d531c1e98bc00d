/*
 * Connection states; ConnectionFailed and ConnectionLost are aliases holding the same values as
 * Failed and Lost.
 */
namespace ObvaTec.BluetoothPlugin
{
    public enum BluetoothServiceState
    {
        None,
        Connecting,
        Connected,
        Failed,
        Lost,
        ConnectionFailed = Failed,
        ConnectionLost = Lost
    }
}
