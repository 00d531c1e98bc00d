/*
 * Groups integer codes and string keys shared by the Android views: two type codes, four reminder
 * keys, five request codes and two further keys.
 */
namespace ObvaTec.Droid.UI.Utils
{
    class Constants
    {
        public const int TYPE_EVENT = 1;
        public const int TYPE_DOWNLOAD = 2;

        public const string REMINDER_TYPE = "reminder_type";
        public const string REMINDER_EVENT_UID = "reminder_event_uid";
        public const string REMINDER_EVENT_SUMMARY = "reminder_event_summary";
        public const string REMINDER_EVENT_DECSCRIPTION = "reminder_event_description";

        /// <summary>
        /// The request codes are distinct, consecutive integers from 100 to 104, so a comparison
        /// can tell each one apart.
        /// </summary>
        public const int WEB_REQUEST = 100;
        public const int REMINDER_REQUEST = 101;
        public const int POSTPONE_REQUEST = 102;
        public const int SETTING_REQUEST = 103;
        public const int MEASURE_REQUEST = 104;

        public const string POSTPONE = "postpone";

        public const string WIZARD_SELECTEDITEM = "wizard_selecteditem";
    }
}
