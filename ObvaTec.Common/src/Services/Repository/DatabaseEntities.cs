/*
 * Holds one in-memory list per record type and loads or saves them all through CSVUtils, one
 * ".apx" file per type. Read must run before any other member, because the lists are only assigned
 * there; until then they are null. Save and Save<T> hand lists to CSVUtils.Write, which works in
 * the background, so both return before the files are written. ResetDatables empties every list
 * and then saves, leaving every file empty. A new table needs a property plus a line in Read,
 * Save, Save<T> and ResetDatables, or it will be skipped by whichever one lacks it.
 */
using System;
using Cirrious.MvvmCross.ViewModels;
using Newtonsoft.Json;
using Cirrious.MvvmCross.Plugins.File;
using Cirrious.CrossCore;
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Services.MP3;
using ObvaTec.Common.Model;
using System.Diagnostics;
using ObvaTec.Core.Utils;

namespace ObvaTec.Common.Services.Repository{
    /// <summary>
    /// Each list's element type also sets its file name, so the property name may differ from the
    /// type, as EarlySigns holds EarlySignsSchemaData records stored in "EarlySignsSchemaData.apx".
    /// </summary>
    public class DatabaseEntities {
        /// <summary>
        /// Setters are private: callers change the contents of a list, never the list itself, so
        /// Save writes whatever the list holds at that moment.
        /// </summary>
        public DbList<Event> Events{ get; private set; }
        public DbList<EventTodolist> EventTodoList{ get; private set; }
        public DbList<TodoList> TodoLists{ get; private set; }
        public DbList<TodoListItem> TodoListItems{ get; private set; }
        public DbList<Alarm> Alarms{ get; private set; }
        public DbList<AudioFileDescription> AudioFileDescriptions{ get; private set; }
        public DbList<Message> Messages { get; private set; }

        public DbList<UserBaseline> UserBaseLines { get; private set; }

        public DbList<TobsData> TobsData { get; private set; }

        public DbList<ChangeSchemaData> ChangeSchemaData { get; private set; }

        public DbList<ChairTestData> ChairTestData { get; private set; }

        public DbList<NutritionSchema> NutritionSchema { get; private set; }

        public DbList<BMIData> BMIData { get; private set; }

        public DbList<PostDepressionSchemaData> PostDepressionSchemaData { get; private set; }

        public DbList<PainScaleData> PainScaleData { get; private set; }

        public DbList<UserDefinedImage> UserDefinedImage { get; private set; }

        public DbList<DeviceData> DeviceData {get;private set;}

        public DbList<COPDRecord> COPDRecord {get;private set;}

        public DbList<PregnantRecord> PregnantRecord {get;private set;}

        public DbList<EarlySignsSchemaData> EarlySigns {get;private set;}

        public DbList<FallRegistration> FallRegistrations {get;private set;}

        public DbList<LogReport> LogReports{get;private set;}

        /// <summary>
        /// Loads all 22 tables one after another on the calling thread, creating empty files for
        /// any that do not exist yet. Calling it again replaces every list with a new one read from
        /// disk, so unsaved changes in the old lists are dropped.
        /// </summary>
        public void Read(){
            // Each Get waits for any pending background Write of the same type, since both take
            // that type's lock.
            Events = Common.Services.Repository.CSVUtils.Get<Event>();
            EventTodoList = Common.Services.Repository.CSVUtils.Get<EventTodolist>();
            TodoLists = Common.Services.Repository.CSVUtils.Get<TodoList>();
            TodoListItems = Common.Services.Repository.CSVUtils.Get<TodoListItem>();
            Alarms = Common.Services.Repository.CSVUtils.Get<Alarm>();
            AudioFileDescriptions = Common.Services.Repository.CSVUtils.Get<AudioFileDescription>();
            Messages = Common.Services.Repository.CSVUtils.Get<Message>();
            UserBaseLines = Common.Services.Repository.CSVUtils.Get<UserBaseline>();
            TobsData = Common.Services.Repository.CSVUtils.Get<TobsData>();
            ChangeSchemaData = Common.Services.Repository.CSVUtils.Get<ChangeSchemaData>();
            ChairTestData = Common.Services.Repository.CSVUtils.Get<ChairTestData>();
            NutritionSchema = Common.Services.Repository.CSVUtils.Get<NutritionSchema>();
            BMIData = Common.Services.Repository.CSVUtils.Get<BMIData>();
            PostDepressionSchemaData = Common.Services.Repository.CSVUtils.Get<PostDepressionSchemaData>();
            PainScaleData = Common.Services.Repository.CSVUtils.Get<PainScaleData>();
            UserDefinedImage = Common.Services.Repository.CSVUtils.Get<UserDefinedImage>();
            DeviceData = Common.Services.Repository.CSVUtils.Get<DeviceData>();
            COPDRecord = Common.Services.Repository.CSVUtils.Get<COPDRecord>();
            PregnantRecord = Common.Services.Repository.CSVUtils.Get<PregnantRecord>();
            EarlySigns = Common.Services.Repository.CSVUtils.Get<EarlySignsSchemaData>();
            FallRegistrations = Common.Services.Repository.CSVUtils.Get<FallRegistration>();
            LogReports = Common.Services.Repository.CSVUtils.Get<LogReport>();
        }

        /// <summary>
        /// Starts 22 background writes without waiting; each type has its own lock, so these writes
        /// may run in parallel, and a Read straight after may still see older files.
        /// </summary>
        public void Save(){
            // Passes the list itself, so changes made to it before the task runs may end up in the
            // file.
            Common.Services.Repository.CSVUtils.Write(Events);
            Common.Services.Repository.CSVUtils.Write(EventTodoList);
            Common.Services.Repository.CSVUtils.Write(TodoLists);
            Common.Services.Repository.CSVUtils.Write(TodoListItems);
            Common.Services.Repository.CSVUtils.Write(Alarms);
            Common.Services.Repository.CSVUtils.Write(AudioFileDescriptions);
            Common.Services.Repository.CSVUtils.Write (Messages);
            Common.Services.Repository.CSVUtils.Write (UserBaseLines);
            Common.Services.Repository.CSVUtils.Write (TobsData);
            Common.Services.Repository.CSVUtils.Write (ChangeSchemaData);
            Common.Services.Repository.CSVUtils.Write (ChairTestData);
            Common.Services.Repository.CSVUtils.Write (NutritionSchema);
            Common.Services.Repository.CSVUtils.Write (BMIData);
            Common.Services.Repository.CSVUtils.Write (PostDepressionSchemaData);
            Common.Services.Repository.CSVUtils.Write (PainScaleData);
            Common.Services.Repository.CSVUtils.Write (UserDefinedImage);
            Common.Services.Repository.CSVUtils.Write (DeviceData);
            Common.Services.Repository.CSVUtils.Write (COPDRecord);
            Common.Services.Repository.CSVUtils.Write (PregnantRecord);
            Common.Services.Repository.CSVUtils.Write(EarlySigns);
            Common.Services.Repository.CSVUtils.Write(FallRegistrations);
            Common.Services.Repository.CSVUtils.Write(LogReports);
        }

        /// <summary>
        /// Saves only the table whose element type is exactly T, compared by type equality, so a
        /// subclass of a listed type matches no branch.
        /// </summary>
        public void Save<T>(){
            // Covers the same 22 types as Save; T is the record type, not the property type, so
            // Save<EarlySignsSchemaData> writes EarlySigns.
            if(typeof(T) == typeof(Event))
                 Common.Services.Repository.CSVUtils.Write(Events); 
            else if(typeof(T) == typeof(EventTodolist))
                Common.Services.Repository.CSVUtils.Write(EventTodoList);
            else if(typeof(T) == typeof(TodoList))
                Common.Services.Repository.CSVUtils.Write(TodoLists);
            else if(typeof(T) == typeof(TodoListItem))
                Common.Services.Repository.CSVUtils.Write(TodoListItems);
            else if(typeof(T) == typeof(Alarm))
                Common.Services.Repository.CSVUtils.Write(Alarms);
            else if(typeof(T) == typeof(AudioFileDescription))
                Common.Services.Repository.CSVUtils.Write(AudioFileDescriptions);
            else if(typeof(T) == typeof(Message))
                Common.Services.Repository.CSVUtils.Write(Messages);
            else if(typeof(T) == typeof(UserBaseline))
                Common.Services.Repository.CSVUtils.Write(UserBaseLines);
            else if(typeof(T) == typeof(TobsData))
                Common.Services.Repository.CSVUtils.Write(TobsData);
            else if(typeof(T) == typeof(ChangeSchemaData))
                Common.Services.Repository.CSVUtils.Write(ChangeSchemaData);
            else if(typeof(T) == typeof(ChairTestData))
                Common.Services.Repository.CSVUtils.Write(ChairTestData);
            else if(typeof(T) == typeof(NutritionSchema))
                Common.Services.Repository.CSVUtils.Write(NutritionSchema);
            else if(typeof(T) == typeof(BMIData))
                Common.Services.Repository.CSVUtils.Write(BMIData);
            else if(typeof(T) == typeof(PostDepressionSchemaData))
                Common.Services.Repository.CSVUtils.Write(PostDepressionSchemaData);
            else if(typeof(T) == typeof(PainScaleData))
                Common.Services.Repository.CSVUtils.Write(PainScaleData);
            else if(typeof(T) == typeof(UserDefinedImage))
                Common.Services.Repository.CSVUtils.Write(UserDefinedImage);
            else if(typeof(T) == typeof(DeviceData))
                Common.Services.Repository.CSVUtils.Write(DeviceData);
            else if(typeof(T) == typeof(COPDRecord))
                 Common.Services.Repository.CSVUtils.Write(COPDRecord);
            else if(typeof(T) == typeof(PregnantRecord))
                 Common.Services.Repository.CSVUtils.Write(PregnantRecord);
            else if(typeof(T) == typeof(LogReport))
                 Common.Services.Repository.CSVUtils.Write(LogReports);
            else if(typeof(T) == typeof(FallRegistration))
                 Common.Services.Repository.CSVUtils.Write(FallRegistrations);
            else if(typeof(T) == typeof(EarlySignsSchemaData))
                 Common.Services.Repository.CSVUtils.Write(EarlySigns);
            else
                Mvx.Trace ("Type not recognized {0}", typeof(T).ToString ());
        }

        /// <summary>
        /// Clears the contents of all 22 lists, keeping the same list objects, then calls Save, so
        /// every file is rewritten with no lines. Because Save runs in the background, the files
        /// may still hold old records for a short time after this returns.
        /// </summary>
        public void ResetDatables(){
            // Throws if Read has not run yet, since the list is still null.
            Events.DeleteAll();
            EventTodoList.DeleteAll();
            TodoLists.DeleteAll();
            TodoListItems.DeleteAll();
            Alarms.DeleteAll();
            AudioFileDescriptions.DeleteAll();
            Messages.DeleteAll ();
            UserBaseLines.DeleteAll ();
            TobsData.DeleteAll ();
            ChangeSchemaData.DeleteAll ();
            ChairTestData.DeleteAll ();
            NutritionSchema.DeleteAll();
            BMIData.DeleteAll ();
            PostDepressionSchemaData.DeleteAll ();
            PainScaleData.DeleteAll();
            UserDefinedImage.DeleteAll();
            DeviceData.DeleteAll();
            COPDRecord.DeleteAll();
            PregnantRecord.DeleteAll();
            LogReports.DeleteAll();
            EarlySigns.DeleteAll();
            FallRegistrations.DeleteAll();
            // Without this call only the in-memory lists would be empty, and the next Read would
            // bring back every record.
            Save();
        }
    }
}
