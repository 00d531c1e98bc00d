/*
 * Holds the settings shared across the app. It stores the selected domain and its URLs, the
 * signed-in user's identity and cookie header, sync times and intervals, module and fall-alarm
 * options, sound choices and feature switches. Most members are read-write properties. A few web
 * addresses are get-only or are methods that take a user id. ClearData, the backup pair and the
 * video-call backup pair act on the stored values rather than on a single setting.
 */
using System;
using System.Collections.Generic;
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Services
{
    public interface IAppSettings
    {
        string DomainName { get; set; }

        string DomainUrl { get; set; }

        string UserName { get; set; }

        string FullName { get; set; }

        int UserId { get; set; }

        string UserSex { get; set; }

        bool IsAdmin { get; set; }

        int Consent { get; set; }

        string CookieHeader { get; set; }

        bool LanguageSet { get; set; }

        string Language { get; set; }

        string Password { get; set; }

        string SyncUrl { get; set; }

        bool AlarmEnabled { get; set; }

        bool ShowAllEvents { get; set; }

        bool AudioIncomingMessage { get; set; }

        bool RequireReloadFromServer { get; set; }

        int BadgeCount { get; set; }

        /// <summary>
        /// The server sync time is kept as a string, while MobileClientLastSyncDateTime is a
        /// DateTime, so convert one of them before comparing the two.
        /// </summary>
        string ServerLastSyncDateTimeString { get; set; }

        TimeSpan UpdateInterval { get; set; }

        DateTime MobileClientLastSyncDateTime { get; set; }

        DateTime UpdateDate { get; set; }

        DateTime NextScheduledIcalDownloadDateTime { get; set; }

        bool DomainSet { get; set; }

        IList<string> ModulesAvailable { get; set; }

        string FallUrl { get; set; }

        string DeviceDataUrl { get; set; }

        /// <summary>
        /// Both durations are whole seconds, as the int type and the InSecs suffix show.
        /// </summary>
        int FallModuleButtonPressedForInSecs { get; set; }

        int FallModuleAlarmToSoundForInSecs { get; set; }

        bool FallModuleIncludeGpsPosition { get; set; }

        IList<string> FallModuleAlarmReceivers { get; set; }

        /// <summary>
        /// Keeps a full list of Message objects inside settings, not just their ids.
        /// </summary>
        List<Message> MessagesUnnotified { get; set; }

        TimeSpan MobileRefreshInterval { get; set; }

        string MobileDefaultModule { get; set; }

        /// <summary>
        /// WebHomePage and MyActivitiesWeb can be read but not assigned.
        /// </summary>
        string WebHomePage { get; }

        string MyActivitiesWeb { get; }

        /// <summary>
        /// This method and ResultsWeb take a user id as a string, unlike the get-only address
        /// properties above.
        /// </summary>
        string MyActivitiesWebForUser(string userId);

        string ResultsWeb(string userId);

        string WebViewUserAgent { get; }

        string TreesXml { get; set; }

        bool AllowDraftDecissionTree { get; set; }

        bool DisableMedicine { get; set; }

        bool WebSocketsEnabled { get; set; }

        string RegistrationId { get; set; }

        bool CitizensChange { get; set; }

        string MessageReceivedSound { get; set; }

        string MessageReceivedSoundName { get; set; }

        string CalendarSound { get; set; }

        string CalendarSoundName { get; set; }

        string CallSound { get; set; }

        string CallSoundName { get; set; }

        string UserMail { get; set; }

        string CustomMeasurements { get; set; }

        bool FirstRequestChromeInstall { get; set; }

        bool OldVersionWhatCitizenCanDo { get; set; }

        bool VideoCallEnable { get; set; }

        bool ResetUser { get; set; }

        /// <summary>
        /// Stored as a long, unlike the DateTime sync fields above.
        /// </summary>
        long MobileAppStatsLastSyncTime { get; set; }

        void ClearData();

        /// <summary>
        /// LocalBackup writes to a caller-supplied path and ReadBackup reads from one, so a restore
        /// must be given the same path as its backup.
        /// </summary>
        void LocalBackup(string savePath);

        void ReadBackup(string loadPath);

        /// <summary>
        /// Paired with RestoreVideoCallSetting below.
        /// </summary>
        void BackupVideoCallSetting();

        void RestoreVideoCallSetting();
    }
}
