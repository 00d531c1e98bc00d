/*
 * Dictionary and sequence helpers: merging without overwriting, first-or-new lookup, per-pair
 * actions, and removal or presence checks against an array of values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTec.Common.Utils
{
    public static class ExtensionMethodsLinq
    {
        public static void AddRange<T, W>(this Dictionary<T, W> initDictionary, Dictionary<T, W> otherDictionary)
        {
            foreach (var kpv in otherDictionary)
            {
                // Keys already present keep their values; only missing keys are copied, so the
                // first dictionary wins on duplicates.
                if (!initDictionary.ContainsKey(kpv.Key))
                {
                    initDictionary.Add(kpv.Key, kpv.Value);
                }
            }
        }

        public static T FirstOrNew<T>(this IEnumerable<T> list) where T : new()
        {
            T item = list.FirstOrDefault<T>();
            // For value types item is never null, so the default such as 0 is returned rather than
            // new T().
            if (item != null)
                return item;

            return new T();
        }

        public static T FirstOrNew<T>(this IEnumerable<T> list, Func<T, bool> predicate) where T : new()
        {
            T item = list.FirstOrDefault(predicate);
            if (item != null)
                return item;

            return new T();
        }

        public static void ForEach<T, K>(this Dictionary<T, K> dictionary, Action<KeyValuePair<T, K>> action)
        {
            foreach (KeyValuePair<T, K> pair in dictionary)
            {
                action(pair);
            }
        }

        public static void RemoveAll<T>(this List<T> collection, T[] collectionToRemove)
        {
            foreach (T element in collectionToRemove)
            {
                // Every element equal to any array entry is removed, not just the first match; a
                // null list element makes Equals throw.
                collection.RemoveAll(x => x.Equals(element));
            }
        }

        public static bool Contains<T>(this IEnumerable<T> collection, T[] collectionToCheck)
        {
            foreach (T item in collectionToCheck)
            {
                // Returns true as soon as any one array item is present; an empty array gives
                // false.
                if (collection.Contains(item)) { return true; }
            }

            return false;
        }
    }
}
