/*
 * Raise takes a title plus an optional hide flag, progress (default 0) and cancel action.
 */
using System;

namespace ObvaTec.Common.Interaction.Progress
{
    public interface IProgressInteraction : IInteractionEvent<ProgressMessage>
    {
        void Raise(string title, bool hide = false, int progress = 0, Action cancelAction = null);
    }
}
