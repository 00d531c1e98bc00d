/*
 * Declares the shape of the Occurred event for interactions, either plain or carrying a typed
 * value in MvxValueEventArgs.
 */
using System;
using Cirrious.CrossCore.Core;

namespace ObvaTec.Common.Interaction
{
    public interface IInteractionEvent
    {
        event EventHandler Occurred;
    }

    public interface IInteractionEvent<T>
    {
        event EventHandler<MvxValueEventArgs<T>> Occurred;
    }
}
