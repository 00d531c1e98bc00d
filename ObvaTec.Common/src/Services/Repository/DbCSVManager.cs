/*
 * Exposes one in-memory DatabaseEntities object as an IEventRepository. The constructor creates
 * that object and calls Read, and resolves the clock through Mvx. Queries filter and sort the
 * entity collections with LINQ and return copies made with ToList. Writes go to collection methods
 * such as Insert, InsertOrReplace, Update and Delete. Events pass through
 * DbManagerUtils.RecalculateNotifyTime before most inserts and updates. Rows count as pending for
 * sync when their Dirty flag is set or their SyncDate is null, and CleanSyncData empties the
 * measurement tables after an upload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTec.Common.Utils;
using ObvaTec.Common.Model;
using Cirrious.CrossCore;
using ObvaTec.Common.Services.Time;
using ObvaTec.Common.Services.MP3;
using ObvaTec.Common.Model.EarlyDetection;

namespace ObvaTec.Common.Services.Repository
{
    public class DbCSVManager : IEventRepository
    {
        private DatabaseEntities _db;
        /// <summary>
        /// Assigned only in GetDatabase, so every time-based query relies on GetDatabase having run
        /// first; the constructor makes sure of that.
        /// </summary>
        private IClock _clock;
        /// <summary>
        /// Calls the generic Save&lt;T&gt;, whereas SaveData calls the parameterless Save on the
        /// whole DatabaseEntities.
        /// </summary>
        public void CommitTransaction<T>()
        {
            _db.Save<T>();
        }

        /// <summary>
        /// GetAllUsersData is the only method that takes this lock; the other UserBaseLines reads
        /// and writes run without it.
        /// </summary>
        private object _lockUsers = new object();

        #region Public

        public DbCSVManager()
        {
            GetDatabase();
        }

        /// <summary>
        /// Calling this again replaces _db with a newly created and read instance and resolves the
        /// clock again; anything held only in the previous instance can no longer be reached
        /// through this class.
        /// </summary>
        public void GetDatabase()
        {
            _db = new DatabaseEntities();
            _db.Read();
            
            _clock = Mvx.Resolve<IClock>();
        }

        public void SaveData()
        {
            _db.Save();
        }

        public List<Alarm> GetAllSetAlarms()
        {
            return _db.Alarms.ToList(secure: false);
        }
        public void ClearAllSetAlarms()
        {
            _db.Alarms.DeleteAll();
        }

        /// <summary>
        /// Each id becomes an Alarm with only Id set, so passing [3, 7] inserts two alarms whose
        /// other fields keep their defaults.
        /// </summary>
        public void InsertAlarms(List<int> ids)
        {
            _db.Alarms.InsertAll(ids.Select(x=>new Alarm() { Id = x }).ToList());
        }

        /// <summary>
        /// Keeps events whose Done is null. When showAllEvents is false, DbManagerUtils narrows
        /// them to today. The result is sorted by StartTime ascending.
        /// </summary>
        public List<Event> GetEventsWhichAreNotDone(bool showAllEvents)
        {
            var list = _db.Events.Where(x=> !x.Done.HasValue).ToList();

            if (!showAllEvents)
            {
                list = DbManagerUtils.GetTodaysEventsOnly(list);
            }

            return list.OrderBy(x => x.StartTime).ToList();
        }

        /// <summary>
        /// Differs from GetEventsWhichAreNotDone when showAllEvents is true: past days are still
        /// dropped, because it filters to today and future events instead of returning everything.
        /// </summary>
        public List<Event> GetEventsWhichAreNotDoneFromNow(bool showAllEvents)
        {
            var list = _db.Events.Where(x => !x.Done.HasValue).ToList();

            list = !showAllEvents? 
                DbManagerUtils.GetTodaysEventsOnly(list): 
                DbManagerUtils.GetTodaysAndFutureEventsOnly(list);

            return list.OrderBy(x => x.StartTime).ToList();
        }

        /// <summary>
        /// Returns a list rather than a single event, so a missing id gives an empty list.
        /// </summary>
        public List<Event> GetEventById(int eventId)
        {
            return _db.Events.Where(x => x.Id == eventId).ToList();
        }

        public List<Message> GetMessageById(int messageId)
        {
            return _db.Messages.Where(x => x.Id == messageId).ToList();
        }

        /// <summary>
        /// Reads the clock once so the filter and the trace use the same instant. It returns only
        /// events notified strictly after now that are not done, earliest NotifyTime first, capped
        /// at 20.
        /// </summary>
        public IEnumerable<Event> GetNextBatchOfUpcomingEvent()
        {
            DateTime now = _clock.Now;
            Mvx.Trace("Now:{0}", now);
            return _db.Events.Where(x => x.NotifyTime > now && 
                !x.Done.HasValue).OrderBy(x => x.NotifyTime).Take(20).ToList();
        }

        #region Events Acknowledgement actions

        /// <summary>
        /// Sets the flag on the caller's instance, then writes that same instance through Update.
        /// </summary>
        public void MarkEventNotificationAsAcknowledged(Event e)
        {
            e.AlarmAcknowledged = true;
            _db.Events.Update(e);
        }

        /// <summary>
        /// Acknowledged is numeric: 1 marks a message as notified, and GetMessageNotNotified looks
        /// for 0.
        /// </summary>
        public void MarkMessageNotificationAsAcknowledged(Message m)
        {
            m.Acknowledged = 1;
            _db.Messages.Update(m);
        }

        #endregion Messages Acknowledgement

        /// <summary>
        /// No ordering is applied before Take(20), so which 20 unacknowledged messages come back
        /// follows the collection's enumeration order.
        /// </summary>
        public List<Message> GetMessageNotNotified()
        {
            return _db.Messages.Where(x => x.Acknowledged == 0).Take(20).ToList();
        }

        /// <summary>
        /// Reading also prunes. It takes the 20 newest messages by Senttime, and when exactly 20
        /// exist it deletes every message strictly older than the 20th. With 25 messages of
        /// distinct times, the 5 oldest are removed. Messages that share the 20th message's
        /// Senttime survive because the comparison is strict. With 19 or fewer, nothing is deleted.
        /// </summary>
        public List<Message> GetAllMessages()
        {
            List<Message> messages = _db.Messages.OrderByDescending(x => x.Senttime).Take(20).ToList();

            if (messages.Count == 20)
            {
                Message message = messages.Last();
                
                this._db.Messages.DeleteAll(x => x.Senttime < message.Senttime);
            }
            
            return messages;
        }

        /// <summary>
        /// Selects events whose NotifyTime has passed (&lt;= now) and that are neither acknowledged
        /// nor done, newest StartTime first. They are then narrowed to today, or to today and later
        /// when showEventsForAllDays is true.
        /// </summary>
        public List<Event> GetEventsWhichAreDueAndNotAcknowledgedOrDone(bool showEventsForAllDays)
        {
            DateTime now = _clock.Now;
            var eventsWhichAreDueAndNotAcknowledged = _db.Events.Where(x => x.NotifyTime <= now && !x.AlarmAcknowledged && !x.Done.HasValue).OrderByDescending(x=>x.StartTime).ToList();

            eventsWhichAreDueAndNotAcknowledged = !showEventsForAllDays ?
                DbManagerUtils.GetTodaysEventsOnly(eventsWhichAreDueAndNotAcknowledged) :
                DbManagerUtils.GetTodaysAndFutureEventsOnly(eventsWhichAreDueAndNotAcknowledged);

            return eventsWhichAreDueAndNotAcknowledged;
        }

        /// <summary>
        /// Stores the value returned by RecalculateNotifyTime, so the notify time is derived from
        /// the event before it is stored, replacing any row the collection treats as the same.
        /// </summary>
        public void InsertEvent(Event e)
        {
            _db.Events.InsertOrReplace(DbManagerUtils.RecalculateNotifyTime(e));
        }

        public void InsertEvents(List<Event> events)
        {
            _db.Events.InsertOrReplaceAll(events.Select(e=>DbManagerUtils.RecalculateNotifyTime(e)));
        }

        /// <summary>
        /// Skips the insert when DbManagerUtils finds an equivalent message already stored;
        /// InsertMessages below does no such check.
        /// </summary>
        public void InsertMessage(Message m)
        {
            if (!DbManagerUtils.IsExistsSameMessage(m, _db.Messages))
            {
                _db.Messages.InsertOrReplace(m);
            }
        }

        public void InsertMessages(List<Message> messages)
        {
            _db.Messages.InsertOrReplaceAll(messages);
        }

        public void ResetDatabase()
        {
            _db.ResetDatables();
        }

        public void RemoveEvent(Event e)
        {
            _db.Events.Delete(e);
        }

        public void RemoveEvents(List<Event> events)
        {
            _db.Events.DeleteAll(events);
        }

        /// <summary>
        /// Notify time goes through DbManagerUtils.RecalculateNotifyTime first, as in InsertEvent.
        /// </summary>
        public void UpdateEvent(Event e)
        {
            DbManagerUtils.RecalculateNotifyTime(e);
            _db.Events.Update(e);
        }

        /// <summary>
        /// Looks the image up by Name, matched against the icon string.
        /// </summary>
        public UserDefinedImage GetUserDefinedImage(string icon)
        {
            return _db.UserDefinedImage.Find(x => x.Name == icon);
        }

        public void InsertUserDefinedImage(UserDefinedImage userDefinedImage)
        {
            _db.UserDefinedImage.Insert(userDefinedImage, false);
        }

        public void UpdateMessage(Message m)
        {
            _db.Messages.Update(m);
        }

        #region Synchronization

        /// <summary>
        /// Events flagged Dirty are the ones to upload, most recently modified first;
        /// MarkEventClean clears the flag afterwards.
        /// </summary>
        public List<Event> GetEventsChangedSinceLastSync()
        {
            return _db.Events.Where(x=>x.Dirty).OrderByDescending(x=>x.DateModified).ToList();
        }

        #region TodolistItem

        public List<TodoList> GetTodolistsForEvent(int eventId)
        {
            var todolists = _db.EventTodoList.Where(x => x.EventId == eventId);

            List<TodoList> todolistsToReturn = new List<TodoList>();
            foreach (var eventTodoList in todolists)
            {
                todolistsToReturn.AddRange(_db.TodoLists.Where(x => x.Id == eventTodoList.TodoListId));
            }

            return todolistsToReturn.Distinct().ToList();
        }

        public List<TodoListItem> GetTodoListItemByTodoListId(int todolistId)
        {
            return _db.TodoListItems.Where(x => x.TodolistId == todolistId).ToList();
        }

        public void InsertEventTodoList(EventTodolist etdl)
        {
            if (!DbManagerUtils.IsExistSameEventTodoList(etdl, _db.EventTodoList))
            {
                _db.EventTodoList.InsertOrReplace(etdl);
            }
        }

        /// <summary>
        /// Each incoming link is checked only against rows already stored, not against the other
        /// items in the same list.
        /// </summary>
        public void InsertEventsTodoList(List<EventTodolist> eventTodoLists)
        {
            _db.EventTodoList.InsertOrReplaceAll(eventTodoLists.Where(x => !DbManagerUtils.IsExistSameEventTodoList(x, _db.EventTodoList)).ToList());
        }

        public void InsertTodoList(TodoList tdl)
        {
            _db.TodoLists.InsertOrReplace(tdl);
        }

        public void InsertTodoLists(List<TodoList> todoLists)
        {
            _db.TodoLists.InsertOrReplaceAll(todoLists);
        }

        public void InsertTodoListItem(TodoListItem tdli)
        {
            _db.TodoListItems.InsertOrReplace(tdli);
        }

        public void InsertTodoListItems(List<TodoListItem> todoListItems)
        {
            _db.TodoListItems.InsertOrReplaceAll(todoListItems);
        }

        public void DeleteTodoListItem(TodoListItem tdli)
        {
            this._db.TodoListItems.Delete(tdli);
        }

        public List<TodoListItem> GetTodoListItemChanges()
        {
            return _db.TodoListItems.Where(x => x.Dirty).OrderByDescending(x => x.DateModified).ToList();
        }
        #endregion TodolistItem

        /// <summary>
        /// Clears Dirty so the event drops out of GetEventsChangedSinceLastSync. The notify time is
        /// recalculated, and false is passed as Update's second argument, as MarkTodolistItemClean
        /// does.
        /// </summary>
        public void MarkEventClean(Event uploadedEvent)
        {
            uploadedEvent.Dirty = false;
            _db.Events.Update(DbManagerUtils.RecalculateNotifyTime(uploadedEvent), false);
        }

        public void MarkTodolistItemClean(TodoListItem todolistItem)
        {
            todolistItem.Dirty = false;
            _db.TodoListItems.Update(todolistItem, false);
        }
        #endregion Synchronization

        /// <summary>
        /// The new notify time counts from now, not from the old notify time: with now at 10:00 and
        /// 15 minutes, NotifyTime becomes 10:15. Resetting AlarmAcknowledged lets the event match
        /// GetEventsWhichAreDueAndNotAcknowledgedOrDone again once 10:15 passes.
        /// RecalculateNotifyTime is not applied here.
        /// </summary>
        public void PostponeEvent(Event e, TimeSpan timespan)
        {
            e.NotifyTime = _clock.Now.Add(timespan);
            e.AlarmAcknowledged = false;
            e.PostponeUsed = true;
            _db.Events.Update(e);
        }

        #region MP3 Audio Descriptions
        public List<AudioFileDescription> GetAudioFileDescriptions()
        {
            return _db.AudioFileDescriptions.ToList(secure: false);
        }

        /// <summary>
        /// A null or empty list leaves the stored descriptions untouched. Otherwise all stored
        /// descriptions are deleted and the new set inserted, so the result is exactly the given
        /// list.
        /// </summary>
        public void ReplaceAudioFileDescriptions(List<AudioFileDescription> descriptions)
        {
            if (descriptions == null || descriptions.Count == 0)
                return;

            _db.AudioFileDescriptions.DeleteAll();
            _db.AudioFileDescriptions.InsertAll(descriptions);
        }
        #endregion MP


        /// <summary>
        /// Null or empty input is ignored; otherwise each baseline is inserted or replaces an
        /// existing one.
        /// </summary>
        public void InsertUsersData(List<ObvaTec.Common.Model.EarlyDetection.UserBaseline> usersList)
        {
            if (usersList == null || usersList.Count == 0)
                return;

            _db.UserBaseLines.InsertOrReplaceAll(usersList);
        }
        public void InsertUserData(ObvaTec.Common.Model.EarlyDetection.UserBaseline baseLine)
        {
            if (baseLine == null)
                return;
            _db.UserBaseLines.InsertOrReplace(baseLine);

        }
        public void UpdateUsersData(List<ObvaTec.Common.Model.EarlyDetection.UserBaseline> usersList)
        {
            if (usersList == null || usersList.Count == 0)
                return;

            _db.UserBaseLines.InsertOrReplaceAll(usersList);
        }

        /// <summary>
        /// With the default, every baseline is cleared. With onlyCorrupted set, only entries whose
        /// IsCorrupted() returns true are removed.
        /// </summary>
        public void ClearUserBaseLine(bool onlyCorrupted = false)
        {
            if (!onlyCorrupted)
            {
                _db.UserBaseLines.Clear();
            }
            else
            {
                _db.UserBaseLines.Remove(x=>x.IsCorrupted());
            }

        }

        public void RemoveMessage(Message m)
        {
            _db.Messages.Delete(m);
        }

        /// <summary>
        /// Entries whose IsNull() returns true are left out of the result.
        /// </summary>
        public List<ObvaTec.Common.Model.EarlyDetection.UserBaseline> GetAllUsersData()
        {

            List<UserBaseline> result = new List<UserBaseline>();
            lock (_lockUsers)
            {
                result = _db.UserBaseLines.Where(x => !x.IsNull()).ToList();
            }

            return result;


        }

        public UserBaseline GetUserBaseLine(int userId)
        {
            return _db.UserBaseLines.Find(x => x.Id == userId);
        }

        public void InsertMeasureTobsData(TobsData tobs)
        {
            _db.TobsData.Insert(tobs);
        }

        public void InsertMeasureSchemaData(ChangeSchemaData schema)
        {
            _db.ChangeSchemaData.Insert(schema);
        }

        public void InsertMeasureChairTestData(ChairTestData testData)
        {
            _db.ChairTestData.Insert(testData);
        }

        public void InsertMeasureNutritionData(NutritionSchema schema)
        {
            _db.NutritionSchema.Insert(schema);
        }

        public void InsertBMIData(BMIData bmiData)
        {
            _db.BMIData.Insert(bmiData);
        }

        public void InsertDepressionSchemaData(PostDepressionSchemaData schemaData)
        {
            _db.PostDepressionSchemaData.Insert(schemaData);
        }

        public void InsertPainScaleData(PainScaleData schema)
        {
            _db.PainScaleData.Insert(schema);
        }

        public void InsertDeviceData(DeviceData deviceData)
        {
            _db.DeviceData.Insert(deviceData);
        }

        public void InsertDeviceData(DeviceData[] deviceData)
        {
            _db.DeviceData.InsertAll(deviceData);
        }

        public void InsertCOPDData(COPDRecord copdRecord)
        {
            _db.COPDRecord.Insert(copdRecord);
        }

        public void InsertPregnantData(PregnantRecord pregnantRecord)
        {
            _db.PregnantRecord.Insert(pregnantRecord);
        }

        public void InsertEarlySigns(EarlySignsSchemaData schemaData)
        {
            _db.EarlySigns.Insert(schemaData);
        }

        public void InsertFallRegistration(FallRegistration fallRegistration)
        {
            _db.FallRegistrations.Insert(fallRegistration);
        }

        /// <summary>
        /// Returns every pain scale record whose FormTargetUserId equals the given string id, with
        /// no ordering.
        /// </summary>
        public List<PainScaleData> FillRedDots(string userId)
        {
            var q = _db.PainScaleData.Where(x => x.FormTargetUserId == userId);
            return q.ToList();
        }

        public void DeletePainScale(int id)
        {
            _db.PainScaleData.Delete(id);
        }

        /// <summary>
        /// In this group of NoSync getters, a record counts as not yet uploaded while its SyncDate
        /// is null.
        /// </summary>
        public List<ObvaTec.Common.Model.EarlyDetection.TobsData> GetTobsDataNoSync()
        {
            return _db.TobsData.Where(x => x.SyncDate == null).ToList();
        }

        public List<ObvaTec.Common.Model.EarlyDetection.ChangeSchemaData> GetChangeSchemaDataNoSync()
        {
            return _db.ChangeSchemaData.Where(x => x.SyncDate == null).ToList();
        }

        public List<ObvaTec.Common.Model.EarlyDetection.ChairTestData> GetChairTestDataNoSync()
        {
            return _db.ChairTestData.Where(x => x.SyncDate == null).ToList();
        }

        public List<ObvaTec.Common.Model.EarlyDetection.NutritionSchema> GetNutritionSchemaNoSync()
        {
            return _db.NutritionSchema.Where(x => x.SyncDate == null).ToList();
        }

        public List<ObvaTec.Common.Model.EarlyDetection.BMIData> GetBMIDataNoSync()
        {
            return _db.BMIData.Where(x => x.SyncDate == null).ToList();
        }

        public List<ObvaTec.Common.Model.EarlyDetection.PostDepressionSchemaData> GetDepressionDataNoSync()
        {
            return _db.PostDepressionSchemaData.Where(x => x.SyncDate == null).ToList();
        }

        public List<ObvaTec.Common.Model.EarlyDetection.PainScaleData> GetPainScaleDataNoSync()
        {
            return _db.PainScaleData.Where(x => x.SyncDate == null).ToList();
        }

        public List<ObvaTec.Common.Model.DeviceData> GetDeviceDataNoSync()
        {
            return _db.DeviceData.Where(x => x.SyncDate == null).ToList();
        }

        public List<ObvaTec.Common.Model.COPDRecord> GetMeasuresNoSync()
        {
            return _db.COPDRecord.Where(x => x.SyncDate == null).ToList();
        }

        public List<ObvaTec.Common.Model.LogReport> GetLogReportNoSync()
        {
            return _db.LogReports.Where(x => x.SyncDate==null).ToList();
        }

        public List<ObvaTec.Common.Model.PregnantRecord> GetPregnantDataNoSync()
        {
            return _db.PregnantRecord.Where(x => x.SyncDate == null).ToList();
        }

        public List<ObvaTec.Common.Model.EarlyDetection.EarlySignsSchemaData> GetEarlySignsNoSync()
        {
            return _db.EarlySigns.Where(x => x.SyncDate == null).ToList();
        }

        public List<ObvaTec.Common.Model.EarlyDetection.FallRegistration> GetFallRegistrationNoSync()
        {
            return _db.FallRegistrations.Where(x => x.SyncDate == null).ToList();
        }

        /// <summary>
        /// Messages track sync through the PendingToSync flag rather than a SyncDate; CleanSyncData
        /// resets it.
        /// </summary>
        public List<ObvaTec.Common.Model.Message> GetMessagesToAcknowledgedNoSync()
        {
            return _db.Messages.Where(x => x.PendingToSync==true).ToList();
        }

        public void CleanSyncData()
        {
            _db.TobsData.DeleteAll();
            _db.ChangeSchemaData.DeleteAll();
            _db.ChairTestData.DeleteAll();
            _db.NutritionSchema.DeleteAll();
            _db.BMIData.DeleteAll();
            _db.PostDepressionSchemaData.DeleteAll();
            _db.PainScaleData.DeleteAll();
            _db.DeviceData.DeleteAll();
            _db.COPDRecord.DeleteAll();
            _db.LogReports.DeleteAll();
            _db.PregnantRecord.DeleteAll();
            _db.EarlySigns.DeleteAll();
            _db.FallRegistrations.DeleteAll();

            // Clears PendingToSync on every message in memory, and UpdateAll then writes the whole
            // collection back.
            foreach (var message in _db.Messages)
            {
                message.PendingToSync = false;
            }

            _db.Messages.UpdateAll(_db.Messages);
        }


        /// <summary>
        /// Log reports are returned by GetLogReportNoSync while SyncDate is null and are removed by
        /// CleanSyncData.
        /// </summary>
        public void InsertLogReport(LogReport logReport)
        {
            _db.LogReports.Insert(logReport);
        }
        #endregion Public
    }
}
