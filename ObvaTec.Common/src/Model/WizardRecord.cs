/*
 * Base class of PregnantRecord holding a name, reason, state, keyed yes/no answers, blood pressure
 * device readings, a comment and a target user id.
 */
using System.Collections.Generic;

namespace ObvaTec.Common.Model
{
    public class WizardRecord
    {
        private List<DeviceData> _bloodPressure;
        private string _comment;

        /// <summary>
        /// The constructor leaves the dictionary, the list, Comment and Reason non-null, while
        /// Name, State and FormTargetUserId start out null.
        /// </summary>
        public WizardRecord()
        {
            YesNoQuestions = new Dictionary<string, bool>();
            BloodPressure = new List<DeviceData>();
            Comment = string.Empty;
            Reason = string.Empty;
        }
        public string Name { get; set; }
        public string Reason { get; set; }
        public string State { get; set; }
        public Dictionary<string, bool> YesNoQuestions { get; set; }
        public List<DeviceData> BloodPressure 
        {
            get { return _bloodPressure; }
            set { _bloodPressure = value; }
        }
        public string Comment 
        {
            get { return _comment; } 
            set 
            {
                // A null assignment is ignored and keeps the previous value, so Comment stays
                // non-null after construction.
                if (value != null)
                    _comment = value;
            }
        }

        public string FormTargetUserId { get; set; }
    }
}
