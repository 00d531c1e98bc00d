/*
 * Builds a new list holding each item's MemberwiseClone result in source order; an empty source
 * gives an empty list.
 */
using System.Collections.Generic;

namespace ObvaTec.Common.Utils
{
    public static class ExtensionMethodsCollections
    {
        public static List<T> Clone<T>(this IEnumerable<T> list) where T : new()
        {
            List<T> newList = new List<T>();
            foreach (T item in list)
            {
                newList.Add(item.MemberwiseClone());
            }

            return newList;
        }
    }
}
