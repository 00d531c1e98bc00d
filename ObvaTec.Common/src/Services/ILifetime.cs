/*
 * Raises app lifecycle events for launch, activation and deactivation, plus an event that carries
 * each arriving LocalNotification wrapped in MvxValueEventArgs.
 */
using System;
using ObvaTec.Common.Services.Notifications;
using Cirrious.CrossCore.Core;

namespace ObvaTec.Common.Services
{
    public interface ILifetime
    {
        event EventHandler Launched;

        event EventHandler Activated;

        event EventHandler Deactivated;

        event EventHandler<MvxValueEventArgs<LocalNotification>> NotificationArrived;
    }
}
