/*
 * Extracts the device push token and registers it. ShouldSendToken decides whether a registration
 * id needs sending, and RegisterPushService reports failures as exceptions.
 */
using System;
namespace ObvaTec.Common.Services.Notifications
{
    public interface IPushNotificationRegister
    {
        void ExtractTokenAndRegister();

        bool ShouldSendToken(string registrationId);

        void RegisterPushService(int userId, string registrationId, Action<string> callbackOK, Action<Exception> callbackError);
    }
}
