/*
 * Backs the reminder screen for one calendar event. It loads the event and its to-do lists from
 * the event repository, either through Init or when a reminder-notification message arrives on the
 * main thread. It exposes commands that answer, postpone, cancel or open more detail. Answering or
 * postponing acknowledges the notification through the scheduler, writes the event back through
 * UpdateEvent or the repository, asks the displayer for the next pending notification and closes
 * the view. The view picks a postpone interval through an interaction object and returns the
 * chosen TimeSpan in a callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction.PostponeInterval;
using ObvaTec.Common.Interaction.ReminderNotification;
using ObvaTec.Common.Messages;
using ReminderNotificationMessage = ObvaTec.Common.Messages.ReminderNotificationMessage;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services.Notifications;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.Services.Time;
using ObvaTec.Common.Utils;

namespace ObvaTec.Common.ViewModels
{
	public class ReminderViewModel : BaseViewModel
	{
		private readonly IEventRepository _dbManager;
		private readonly INotificationScheduler _notificationScheduler;
		private readonly INotificationDisplayer _notificationDisplayer;
		private readonly IClock _clock;
		private readonly IMvxMessenger _messenger;
		private readonly IDisposable _subscription;
		/// <summary>
		/// Index into PostponeOptions: 3 selects the "1 hour" entry (0 is 5 minutes, 1 is 15, 2 is
		/// 30).
		/// </summary>
		public const int DefaultPostponeOptionIndex = 3;
		
		private Event _event;
		private List<TodoListHolder> _todoLists;

		private readonly ReminderNotificationInteraction _reminderNotificationInteraction = new ReminderNotificationInteraction();
		private readonly PostponeIntervalInteraction _postponeIntervalInteraction = new PostponeIntervalInteraction();
		private bool _hasMoreDetail;
		private string _moreDataUrl;
		
		public ReminderViewModel(
			IEventRepository dbManager, 
			INotificationScheduler notificationScheduler, 
			IMvxReachability reachability,
			IClock clock, INotificationDisplayer notificationDisplayer, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings, IMvxMessenger messenger)
			: base(reachability, careSamlLoginFactory, appSettings)
		{
			_dbManager = dbManager;
			_notificationScheduler = notificationScheduler;
			_clock = clock;
			_notificationDisplayer = notificationDisplayer;
			_messenger = messenger;
			
			if (null == _subscription)
			{
				// Holding the returned token keeps the subscription alive, since the MvvmCross
				// messenger drops subscriptions whose token is collected.
				_subscription = _messenger.SubscribeOnMainThread<ReminderNotificationMessage>(OnReminderNotification);
			}
		}
		
		private void OnReminderNotification(ReminderNotificationMessage message)
		{
			LoadEvent(message.Id);
			_reminderNotificationInteraction.Raise(message.Id);
		}

		public void Init(int id)
        {
			LoadEvent (id);
        }

		/// <summary>
		/// Labels come out in the same order as PostponeOptions, so a selected position maps back
		/// to the matching TimeSpan.
		/// </summary>
		public List<string> PostponeOptionLabels
		{
			get {
				return PostponeOptions.Select (x => x.Key).ToList ();
			}
		}
		private void LoadEvent(int id)
		{
			if (_dbManager.GetEventById(id) != null) {
				Event = _dbManager.GetEventById(id).First ();
				List<TodoList> todolists = _dbManager.GetTodolistsForEvent (Event.Id);
				TodoLists = todolists.Select (x => new TodoListHolder (x, _dbManager,_clock)).ToList ();
			}
		}

		public IReminderNotificationInteraction ReminderNotificationInteraction
		{
			get { return _reminderNotificationInteraction; }
		}
		
		public IPostponeIntervalInteraction PostponeIntervalInteraction
		{
			get { return _postponeIntervalInteraction; }
		}

		public Event Event
		{
			get { return _event; }
			set
			{ 
				_event = value; 
				RaisePropertyChanged(() => Event);
			}
		}

		public List<TodoListHolder> TodoLists
		{
			get { return _todoLists; }
			set
			{ 
				_todoLists = value; 
				RaisePropertyChanged(() => TodoLists);
			}
		}

		/// <summary>
		/// The getter recomputes the value from Event.HasMoreData on each read and is true only
		/// when that value equals 1. Event must already be loaded.
		/// </summary>
		public bool HasMoreDetail {
			get{
                                _hasMoreDetail = Event.HasMoreData == 1;
				return _hasMoreDetail;
			}
			set{ 
				_hasMoreDetail = value; 
				RaisePropertyChanged(() => HasMoreDetail);
			}
		}

		/// <summary>
		/// The getter returns the event id as text; for example, id 42 gives "42".
		/// </summary>
		public string MoreDataUrl {
			get{ 
				_moreDataUrl = string.Format ("{0}", Event.Id);
				return _moreDataUrl;
			}
			set{ 
				_moreDataUrl = value; 
				RaisePropertyChanged(() => MoreDataUrl);
			}
		}

		bool HaveNetworkConnection()
		{
			return CheckReachability(AppSettings.DomainUrl);
		}

		/// <summary>
		/// Each read builds a new command. Before NotifyTime the screen closes without touching the
		/// notification. Once the event is due, it is acknowledged and the alarm sound is stopped
		/// before closing.
		/// </summary>
		public override IMvxCommand CancelCommand {
			get {
				return new MvxCommand (() => {
					if (_clock.Now >= Event.NotifyTime)
					{
						_notificationScheduler.MarkEventNotificationAsAcknowledged(Event);
						_notificationDisplayer.ClearAlarmSound();
					}
                    Close(this);
				}
				);
			}
		}

		public IMvxCommand YesCommand {
			get {
				return new MvxCommand(()=>MarkEventAsDone(true));
			}
		}
		
		public IMvxCommand NoCommand {
			get {
				return new MvxCommand(()=>MarkEventAsDone(false));
			}
		}

		/// <summary>
		/// The web view passes whether the change must be marked dirty; YesCommand and NoCommand
		/// use the default of true.
		/// </summary>
		public IMvxCommand YesTriggeredFromWebViewCommand {
			get {
				return new MvxCommand<bool>( (bool isDirty)=> MarkEventAsDone(true, isDirty));
			}
		}
		
		public IMvxCommand NoTriggeredFromWebViewCommand {
			get {
				return new MvxCommand<bool>( (bool isDirty) => MarkEventAsDone(false, isDirty));
			}
		}

		public IMvxCommand RefreshButtonStateCommand {
			get { 
				return new MvxCommand(RaiseButtonStatesChanged);
			}
		}

		/// <summary>
		/// Acknowledges the notification and clears the alarm, then stamps Done as 1 or 0 and
		/// DoneDate with the current time. It then persists through UpdateEvent, which sets
		/// AlarmAcknowledged only if the event is already due.
		/// </summary>
		private void MarkEventAsDone(bool isDone, bool isDirty = true)
		{
			_notificationScheduler.MarkEventNotificationAsAcknowledged(Event);
			_notificationScheduler.ClearAnyAlarmForEvent(Event);
			
			Event.Done = isDone ? 1 : 0;
			Event.DoneDate = _clock.Now;

			UpdateEvent(isDirty);

			TryShowNextAndClose();
		}

		/// <summary>
		/// Example with NotifyTime at 10:00: at 9:50 AllowPostpone is false and AllowBack is true.
		/// At 10:05 with AlarmAcknowledged false, postponing is allowed and back is not. The view
		/// re-reads both only when RaiseButtonStatesChanged fires.
		/// </summary>
		public bool AllowPostpone {
			get{ return Event.NotifyTime <= _clock.Now; }
		}

		public bool AllowBack {
			get{ return (Event.NotifyTime > _clock.Now || Event.AlarmAcknowledged); }
		}

		/// <summary>
		/// Shared by all instances; the labels pass through Local() once, when the type is
		/// initialised.
		/// </summary>
		public static readonly List<KeyValuePair<string, TimeSpan>> PostponeOptions = new List<KeyValuePair<string, TimeSpan>>
		{
			new KeyValuePair<string, TimeSpan>("5 minutes".Local(), TimeSpan.FromMinutes(5)),
			new KeyValuePair<string, TimeSpan>("15 minutes".Local(), TimeSpan.FromMinutes(15)),
			new KeyValuePair<string, TimeSpan>("30 minutes".Local(), TimeSpan.FromMinutes(30)),
			new KeyValuePair<string, TimeSpan>("1 hour".Local(), TimeSpan.FromHours(1)),
			new KeyValuePair<string, TimeSpan>("3 hours".Local(), TimeSpan.FromHours(3)),
			new KeyValuePair<string, TimeSpan>("6 hours".Local(), TimeSpan.FromHours(6)),
			new KeyValuePair<string, TimeSpan>("12 hours".Local(), TimeSpan.FromHours(12)),
			new KeyValuePair<string, TimeSpan>("1 day".Local(), TimeSpan.FromHours(24))
		};

		public IMvxCommand PostponeCommand
		{
			get { return new MvxCommand(DoPostpone); }
		}

		/// <summary>
		/// Nothing is postponed or closed until the interaction invokes the callback with a
		/// TimeSpan. The repository shifts the event first, then the scheduler rebuilds its next
		/// batch of notifications.
		/// </summary>
		private void DoPostpone()
		{
			_postponeIntervalInteraction.Raise( timespan =>
			{
				_dbManager.PostponeEvent(Event, timespan);
				_notificationScheduler.SetupNextBatchOfEventNotification();
                TryShowNextAndClose();
			});
		}
		
		/// <summary>
		/// Asks the displayer for the next queued notification before closing this view.
		/// </summary>
		private void TryShowNextAndClose()
		{
			_notificationDisplayer.ShowNextNotification();
			
			Close(this);
		}
		
		public IMvxCommand UpdateCommand
		{
			get { return new MvxCommand<bool>(UpdateEvent); }
		}

		/// <summary>
		/// Persists the in-memory Event with DateModified set to now. isDirty false stores Dirty as
		/// false.
		/// </summary>
		private void UpdateEvent(bool isDirty = true)
		{
			if (_clock.Now >= Event.NotifyTime) {
				Event.AlarmAcknowledged = true;
			}
			Event.DateModified = _clock.Now;
			Event.Dirty = isDirty;
			_dbManager.UpdateEvent(Event);
			
		}

		public IMvxCommand HasMoreDataCommand {
			get { 
				return new MvxCommand (() => {
                    var authHelper = Mvx.GetSingleton<IAuthHelper>();
                    // Each ##...## placeholder is replaced with, in turn, the domain URL, the auth
                    // token, the session id and an RFC 3986-encoded target pointing at this
                    // event's calendar view.
                    const string webUrlTemplate = "##DOMAIN##site/autologin?##AUTH_TOKEN##&##PHPSESSID##&targetUrl=##DOMAIN_ENCODED##";
				    string webUrl =
				        webUrlTemplate.Replace("##DOMAIN##", AppSettings.DomainUrl)
				                      .Replace("##AUTH_TOKEN##", authHelper.GetAuthToken())
				                      .Replace("##PHPSESSID##", authHelper.GetPhpSessionId())
				                      .Replace("##DOMAIN_ENCODED##", string.Format("{0}#/calendar/view/{1}", AppSettings.DomainUrl, Event.Id).EncodeRFC3986());
					// The web page is opened on the main thread, with the event summary as its
					// title.
					InvokeOnMainThread(() =>
					                   Mvx.GetSingleton<IWebCareService>().ShowWebPage(webUrl, Event.Summary));
				});
			}
		}

        private void RaiseButtonStatesChanged()
        {
            RaisePropertyChanged(() => AllowPostpone);
            RaisePropertyChanged(() => AllowBack);
        }
	}
}
