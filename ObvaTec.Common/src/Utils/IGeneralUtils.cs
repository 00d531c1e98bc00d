/*
 * Closes the app and returns DeviceInfo, the type that IGitLabService.FormatDescription takes.
 */
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Utils
{
    public interface IGeneralUtils
    {
        void CloseApp();

        DeviceInfo GetDeviceInfo();
    }
}
