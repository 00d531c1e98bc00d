/*
 * Announces that a set of fields should be shown or hidden. Raise packs the field-name array,
 * anserName and the target state into a ChangeVisibilityMessage and hands it to Occurred
 * subscribers.
 */
using System;
using Cirrious.CrossCore.Core;

namespace ObvaTec.Common.Interaction.ChangeVisibility
{
    public class ChangeVisibilityInteraction : IChangeVisibilityInteraction
    {
        public event EventHandler<MvxValueEventArgs<ChangeVisibilityMessage>> Occurred;

        public void Raise(string[] fieldName, string anserName, bool visibilityState)
        {
            // anserName becomes the message's ActualField through the second constructor argument,
            // while the array goes to FieldName.
            Occurred?.Invoke(this, new MvxValueEventArgs<ChangeVisibilityMessage>(new ChangeVisibilityMessage(fieldName, anserName, visibilityState)));
        }
    }

    public class ChangeVisibilityMessage
    {
        public ChangeVisibilityMessage(string[] fieldName, string actualField, bool visibilityState)
        {
            FieldName = fieldName;
            VisibilityState = visibilityState;
            ActualField = actualField;
        }

        public string[] FieldName { get; set; }
        public string ActualField { get; set; }
        public bool VisibilityState { get; set; }
    }
}
