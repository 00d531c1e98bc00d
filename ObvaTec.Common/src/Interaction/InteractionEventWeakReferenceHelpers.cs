/*
 * Subscribes weakly to an interaction's Occurred event, so the interaction does not keep the
 * subscriber alive. The event is found by name through reflection on the object's runtime type, so
 * the implementing class must declare an event named exactly Occurred.
 */
using System;
using System.Reflection;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.WeakSubscription;

namespace ObvaTec.Common.Interaction
{
    public static class InteractionEventWeakReferenceHelpers
    {
        public static MvxGeneralEventSubscription WeakSubscribe(this IInteractionEvent interactionEvent, EventHandler<EventArgs> action)
        {
            return interactionEvent.GetType().GetRuntimeEvent("Occurred").WeakSubscribe(interactionEvent, action);
        }

        public static MvxValueEventSubscription<T> WeakSubscribe<T>(this IInteractionEvent<T> interactionEvent, EventHandler<MvxValueEventArgs<T>> action)
        {
            return interactionEvent.GetType().GetRuntimeEvent("Occurred").WeakSubscribe(interactionEvent, action);
        }
    }
}
