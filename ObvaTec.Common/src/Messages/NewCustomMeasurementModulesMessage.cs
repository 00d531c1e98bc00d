/*
 * Messenger message that carries a list of CustomMeasurment modules from a sender to messenger
 * subscribers; the list is handed over as a reference.
 */
using System.Collections.Generic;
using Cirrious.MvvmCross.Plugins.Messenger;
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Messages
{
    public class NewCustomMeasurementModulesMessage : MvxMessage
    {
        public List<CustomMeasurment> CustomMeasurements { get; set; }

        public NewCustomMeasurementModulesMessage(object sender, List<CustomMeasurment> customMeasurements) : base(sender)
        {
            CustomMeasurements = customMeasurements;
        }
    }
}
