/*
 * Local store for events, messages, to-do lists, alarms, audio descriptions, citizen baselines,
 * measurements and log reports. GetDatabase, SaveData, CommitTransaction and ResetDatabase act on
 * the store as a whole; the other members insert, update, remove or query one kind of record.
 * Pending uploads are listed by the NoSync queries and GetEventsChangedSinceLastSync.
 * MarkEventClean, MarkTodolistItemClean and CleanSyncData are their counterparts. Most inserts
 * come in both single and list forms.
 */
using System;
using System.Collections.Generic;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services.MP3;
using ObvaTec.Common.Model.EarlyDetection;

namespace ObvaTec.Common.Services.Repository
{
	public interface IEventRepository
	{
        /// <summary>
        /// Both this method and GetEventsWhichAreNotDoneFromNow take the same flag that
        /// IAppSettings.ShowAllEvents holds.
        /// </summary>
        List<Event> GetEventsWhichAreNotDone(bool showAllEvents);

        /// <summary>
        /// Returns a list for a single id, so callers must handle zero or several matches.
        /// </summary>
        List<Event> GetEventById(int eventId);

        void GetDatabase();

        void SaveData();

        /// <summary>
        /// Returns IEnumerable, unlike the List-returning queries in this interface.
        /// </summary>
        IEnumerable<Event> GetNextBatchOfUpcomingEvent();

        void MarkEventNotificationAsAcknowledged(Event e);

        List<Event> GetEventsWhichAreDueAndNotAcknowledgedOrDone(bool showEventsForAllDays);

        void InsertEvent(Event e);

        void InsertEvents(List<Event> events);

        void InsertMessage(Message m);

        void InsertMessages(List<Message> messages);

        void ResetDatabase();

        void RemoveEvent(Event e);

        void RemoveEvents(List<Event> events);

        void UpdateEvent(Event e);

        UserDefinedImage GetUserDefinedImage(string icon);

        void InsertUserDefinedImage(UserDefinedImage userDefinedImage);

        /// <summary>
        /// Only a type argument is passed, so T alone chooses what is committed.
        /// </summary>
        void CommitTransaction<T>();

        List<Event> GetEventsChangedSinceLastSync();

        List<TodoList> GetTodolistsForEvent(int eventId);

        List<TodoListItem> GetTodoListItemByTodoListId(int todolistId);

        void InsertEventTodoList(EventTodolist etdl);

        void InsertEventsTodoList(List<EventTodolist> eventTodoLists);

        void InsertTodoList(TodoList tdl);

        void InsertTodoLists(List<TodoList> todoLists);

        void InsertTodoListItem(TodoListItem tdli);

        void InsertTodoListItems(List<TodoListItem> todoListItems);

        void DeleteTodoListItem(TodoListItem tdli);

        List<TodoListItem> GetTodoListItemChanges();

        void MarkEventClean(Event uploadedEvent);

        void MarkTodolistItemClean(TodoListItem todolistItem);

        void PostponeEvent(Event e, TimeSpan timespan);

        /// <summary>
        /// Alarms go in as plain int ids through InsertAlarms and come back as Alarm records here.
        /// </summary>
        List<Alarm> GetAllSetAlarms();

        void ClearAllSetAlarms();

        void InsertAlarms(List<int> ids);

        List<AudioFileDescription> GetAudioFileDescriptions();

        /// <summary>
        /// Replaces the stored descriptions with the given list instead of adding to them.
        /// </summary>
        void ReplaceAudioFileDescriptions(List<AudioFileDescription> descriptions);

        List<Event> GetEventsWhichAreNotDoneFromNow(bool showAllEvents);

        List<Message> GetMessageNotNotified();

        List<Message> GetAllMessages();

        /// <summary>
        /// As with GetEventById, the result is a list even though one id is given.
        /// </summary>
        List<Message> GetMessageById(int messageId);

        void UpdateMessage(Message m);

        void MarkMessageNotificationAsAcknowledged(Message m);

        void RemoveMessage(Message m);

        /// <summary>
        /// INSERTS
        /// </summary>
        /// <param name="usersList"></param>

        void InsertUserData(UserBaseline usersList);

        /// <summary>
        /// Insert and update both take whole lists of UserBaseline.
        /// </summary>
        void InsertUsersData(List<UserBaseline> usersList);

        void UpdateUsersData(List<UserBaseline> usersList);

        List<UserBaseline> GetAllUsersData();

        /// <summary>
        /// Looks up by int id, whereas FillRedDots takes the user id as a string.
        /// </summary>
        UserBaseline GetUserBaseLine(int userId);

        /// <summary>
        /// With the default false the whole baseline set is targeted; passing true limits it to
        /// corrupted entries, as the parameter name states.
        /// </summary>
        void ClearUserBaseLine(bool onlyCorrupted = false);

        void InsertMeasureTobsData(TobsData tobs);

        void InsertMeasureSchemaData(ChangeSchemaData schema);

        void InsertMeasureChairTestData(ChairTestData testData);

        void InsertMeasureNutritionData(NutritionSchema schema);

        void InsertBMIData(BMIData bmiData);

        void InsertDepressionSchemaData(PostDepressionSchemaData schemaData);

        void InsertPainScaleData(PainScaleData schema);

        void InsertDeviceData(DeviceData deviceData);

        /// <summary>
        /// Array overload next to the single one, matching ISyncDataService.PostBT.
        /// </summary>
        void InsertDeviceData(DeviceData[] deviceData);

        void InsertCOPDData(COPDRecord copdRecord);

        void InsertPregnantData(PregnantRecord pregnantRecord);

        void InsertEarlySigns(EarlySignsSchemaData schemaData);

        void InsertFallRegistration(FallRegistration fallRegistration);

        /// <summary>
        /// Get Last 5 scales from manager patient
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        List<PainScaleData> FillRedDots(string userId);

        /// <summary>
        /// Deletes by int id rather than by object.
        /// </summary>
        void DeletePainScale(int id);

        /// <summary>
        /// The NoSync queries from here on each list one record kind still waiting for upload.
        /// </summary>
        List<TobsData> GetTobsDataNoSync();

        List<ChangeSchemaData> GetChangeSchemaDataNoSync();

        List<ChairTestData> GetChairTestDataNoSync();

        List<NutritionSchema> GetNutritionSchemaNoSync();

        List<BMIData> GetBMIDataNoSync();

        List<PostDepressionSchemaData> GetDepressionDataNoSync();

        List<PainScaleData> GetPainScaleDataNoSync();

        List<DeviceData> GetDeviceDataNoSync();

        List<COPDRecord> GetMeasuresNoSync();

        List<LogReport> GetLogReportNoSync();

        List<PregnantRecord> GetPregnantDataNoSync();

        List<EarlySignsSchemaData> GetEarlySignsNoSync();

        List<FallRegistration> GetFallRegistrationNoSync();

        /// <summary>
        /// Messages whose acknowledgement is still pending, the counterpart of
        /// ISyncDataService.MarkReadMessage.
        /// </summary>
        List<Message> GetMessagesToAcknowledgedNoSync();

        /// <summary>
        /// Clears the sync state behind the NoSync queries above.
        /// </summary>
        void CleanSyncData();

        void InsertLogReport(LogReport logReport);
    }
}
