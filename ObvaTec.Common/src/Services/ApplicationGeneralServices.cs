/*
 * Builds a new MobileStats snapshot on each call. The app version, OS, SDK and identifier come
 * from the device info, and the server name and user id come from the app settings.
 */
using Cirrious.CrossCore;
using ObvaTec.Common.Model;
using ObvaTec.Common.Utils;

namespace ObvaTec.Common.Services
{
    public class ApplicationGeneralServices : IApplicationGeneralServices
    {
        public MobileStats GetMobileStats()
        {
            var appSettings = Mvx.GetSingleton<IAppSettings>();
            var infoDevice = Mvx.GetSingleton<IGeneralUtils>().GetDeviceInfo();

            var ms = new MobileStats
            {
                MobileVersion = infoDevice.ApplicationVersion,
                OS = infoDevice.Device,
                OSVersion = infoDevice.SDK,
                ServerName = appSettings.DomainName,
                UserId = appSettings.UserId,
                Identifier = infoDevice.Identifier
            };
            return ms;
        }
    }
}
