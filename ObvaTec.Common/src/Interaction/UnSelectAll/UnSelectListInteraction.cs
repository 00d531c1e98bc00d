/*
 * Asks subscribers to clear selections in a named list. Raise packs the list name, the index of
 * the nothing option and an all-list flag, which is false by default, into an UnSelectListMessage
 * and fires Occurred.
 */
using System;
using Cirrious.CrossCore.Core;

namespace ObvaTec.Common.Interaction.UnSelectAll
{
    public class UnSelectListInteraction : IUnSelectListInteraction
    {
        public event EventHandler<MvxValueEventArgs<UnSelectListMessage>> Occurred;

        public void Raise(string listName, int nothingIndex, bool allList = false)
        {
            Occurred?.Invoke(this, new MvxValueEventArgs<UnSelectListMessage>(new UnSelectListMessage(listName, nothingIndex, allList)));
        }
    }

    public class UnSelectListMessage
    {
        public UnSelectListMessage(string listName, int nothingOptionIndex, bool allList = false)
        {
            ListName = listName;
            NothingOptionIndex = nothingOptionIndex;
            AllList = allList;
        }

        public string ListName { get; set; }
        /// <summary>
        /// Stored exactly as given; nothing here checks it against the size of the list.
        /// </summary>
        public int NothingOptionIndex { get; set; }
        public bool AllList { get; set; }
    }
}
