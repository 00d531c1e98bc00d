/*
 * Base for scheduled local notifications, holding only the fire time; the subclass's runtime type
 * decides how an arriving notification is handled.
 */
using System;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Services.Sound;
using ObvaTec.Common.Messages;
using Cirrious.MvvmCross.Plugins.Messenger;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.Time;
using ObvaTec.Common.Utils;
using ObvaTec.Common.ViewModels;

namespace ObvaTec.Common.Services.Notifications
{
    public class LocalNotification
    {
        public DateTime When { get; set; }
    }
}
