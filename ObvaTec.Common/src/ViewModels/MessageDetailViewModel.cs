/*
 * Shows a single message loaded by id and handles the user's answer to it. Navigation supplies the
 * id through Init. A ReminderNotificationMessage published while this view model exists reloads
 * the given message and raises ReminderNotificationInteraction so the view can react. Loading a
 * message sets its Acknowledged to 2 and saves it through the repository. The Yes and No commands
 * instead pass the message to the notification scheduler, set Acknowledged to 1 or 0, ask the
 * displayer for the next notification, and close this view model.
 */
using System;
using System.Linq;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using ObvaTec.Common.Messages;
using ReminderNotificationMessage = ObvaTec.Common.Messages.ReminderNotificationMessage;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Notifications;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.Model;
using ObvaTec.Common.Interaction.ReminderNotification;

namespace ObvaTec.Common.ViewModels
{
    public class MessageDetailViewModel : BaseViewModel
    {
        private readonly IEventRepository _dbManager;
        private readonly INotificationScheduler _notificationScheduler;
        private readonly INotificationDisplayer _notificationDisplayer;
        private readonly IMvxMessenger _messenger;
        private readonly IDisposable _subscription;
        private readonly ReminderNotificationInteraction _reminderNotificationInteraction = new ReminderNotificationInteraction();

        public MessageDetailViewModel(IEventRepository dbManager,
            INotificationScheduler notificationScheduler,
            IMvxReachability reachability,
            INotificationDisplayer notificationDisplayer,
            ICareSamlLoginFactory careSamlLoginFactory,
            IAppSettings appSettings,
            IMvxMessenger messenger)
            : base(reachability, careSamlLoginFactory, appSettings)
        {
            _dbManager = dbManager;
            _notificationScheduler = notificationScheduler;
            _notificationDisplayer = notificationDisplayer;
            _messenger = messenger;

            if (_subscription == null)
            {
                // Handlers run on the UI thread. The MvvmCross messenger keeps a subscription only
                // while its returned token is referenced, so the token is stored in a field.
                _subscription = _messenger.SubscribeOnMainThread<ReminderNotificationMessage>(OnReminderNotification);
            }
        }

        private void OnReminderNotification(ReminderNotificationMessage message)
        {
            LoadMessage(message.Id);

            // The message is loaded first so that Message is already current when the view handles
            // the raised interaction.
            _reminderNotificationInteraction.Raise(message.Id);
        }

        public IReminderNotificationInteraction ReminderNotificationInteraction
        {
            get { return _reminderNotificationInteraction; }
        }

        public void Init(int id)
        {
            LoadMessage(id);
        }

        private void LoadMessage(int id)
        {
            var messages = _dbManager.GetMessageById(id);
            // If nothing matches the id, Message keeps its previous value (null on the first
            // load), and MarkMessageAsRead then does nothing.
            if (messages != null && messages.Count > 0)
                {
                Message = _dbManager.GetMessageById(id).First();
                }

            // This runs on every load, including reloads triggered by reminder notifications, so
            // any loaded message gets Acknowledged 2 and is saved.
            MarkMessageAsRead();
        }

        private Message _message;

        public Message Message
        {
            get { return _message; }
            set
            {
                _message = value;
                RaisePropertyChanged(() => Message);
            }
        }

        private string _moreDataUrl;

        public string MoreDataUrl
        {
            get {
                // The value is recomputed on each read while a Message exists: a message with Id
                // 42 yields "42" and replaces anything assigned through the setter. A value
                // assigned through the setter is returned only while Message is null.
                if (Message != null)
                {
                    _moreDataUrl = string.Format("{0}", Message.Id);
                }
                return _moreDataUrl;
            }
            set {
                _moreDataUrl = value;
                RaisePropertyChanged(() => MoreDataUrl);
            }
        }

        private bool HaveNetworkConnection()
        {
            return CheckReachability(AppSettings.DomainUrl);
        }

        public IMvxCommand YesCommand
        {
            get { return new MvxCommand(() => MarkMessageAsNotified(isDone: true)); }
        }

        public IMvxCommand NoCommand
        {
            get { return new MvxCommand(() => MarkMessageAsNotified(isDone: false));}
        }

        public IMvxCommand RefreshButtonStateCommand
        {
            get
            {
                return new MvxCommand( () => RaiseRefreshButtonStateEvent());
            }
        }

        private void MarkMessageAsNotified(bool isDone)
        {
            // This requires a loaded Message. The scheduler is told first, then Acknowledged
            // becomes 1 for Yes or 0 for No before the next notification is shown and the view
            // closes.
            _notificationScheduler.MarkMessageNotificationAsAcknowledged(Message);

            Message.Acknowledged = isDone ? 1 : 0;
            TryShowNextAndClose();
            }
        
        public bool AllowBack
        {
            get
            {
                // Hard code it so the button always shows
                return true;
            }
        }

        /// <summary>
        /// Announces AllowBack again so the view re-reads the back button state.
        /// </summary>
        private void RaiseRefreshButtonStateEvent()
        {
            RaisePropertyChanged(() => AllowBack);
        }

        private void TryShowNextAndClose()
        {
            _notificationDisplayer.ShowNextNotification();
            this.Close(this);
        }

        public IMvxCommand OpenWebViewToRepond
        {
            get
            {
                return new MvxCommand(() =>
                                      {
                    // The properties of the anonymous object become navigation parameters for
                    // MessageResponseViewModel. A Message must be loaded, because its Id and
                    // SenderId are read when the command runs.
                    ShowViewModel<MessageResponseViewModel>(new
                                                            {
                        domainUrl = AppSettings.DomainUrl,
                        messageId = Message.Id,
                        senderId = Message.SenderId
                    });
                });
            }
        }

        public IMvxCommand UpdateCommand
        {
            get
            {
                // Lets the view apply the read marker to the current message again on demand.
                return new MvxCommand(MarkMessageAsRead);
            }
        }

        private void MarkMessageAsRead()
        {
            if (Message != null)
            {
                Message.Acknowledged = 2;
                _dbManager.UpdateMessage(Message);
            }
        }
    }
}
