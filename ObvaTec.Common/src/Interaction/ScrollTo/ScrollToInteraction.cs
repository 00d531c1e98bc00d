/*
 * Passes an element name to Occurred subscribers in a ScrollToMessage. Raise fires nothing when no
 * handler is attached, because the event is invoked with the null-conditional operator.
 */
using System;
using Cirrious.CrossCore.Core;

namespace ObvaTec.Common.Interaction.ScrollTo
{
    public class ScrollToInteraction : IScrollToInteraction
    {
        public event EventHandler<MvxValueEventArgs<ScrollToMessage>> Occurred;

        public void Raise(string elementName)
        {
            Occurred?.Invoke(this, new MvxValueEventArgs<ScrollToMessage>(new ScrollToMessage(elementName)));
        }
    }

    public class ScrollToMessage
    {
        public ScrollToMessage(string elementName)
        {
            ElementName = elementName;
        }

        public string ElementName { get; set; }
    }
}
