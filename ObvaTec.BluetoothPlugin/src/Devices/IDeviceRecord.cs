/*
 * A device reading that raises property-change notifications, reports whether it is valid and
 * renders itself as text.
 */
using System.ComponentModel;

namespace ObvaTec.BluetoothPlugin.Devices
{
    public interface IDeviceRecord : INotifyPropertyChanged
    {
        bool IsValid { get; }
        string AsText { get; }
        string FormTargetUserId { get; set; }
    }
}
