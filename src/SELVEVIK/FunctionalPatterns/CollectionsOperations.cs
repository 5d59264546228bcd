namespace SELVEVIK.FunctionalPatterns
{
    using System;
    using System.Collections.Generic;

    public static class CollectionsOperations
    {
        /// <summary>
        /// The value stored under key, or None when the key is missing or null.
        /// </summary>
        public static Option<TValue> LookUp<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            if (key == null || !dictionary.TryGetValue(key, out TValue value))
            {
                return Option.None;
            }

            return value;
        }

        /// <summary>
        /// The element at index, or None when the index is out of range.
        /// </summary>
        public static Option<T> LookUp<T>(this IList<T> list, int index)
        {
            if (index < 0 || index >= list.Count)
            {
                return Option.None;
            }

            return list[index];
        }

        /// <summary>
        /// The first element that satisfies the predicate, or None when none does.
        /// </summary>
        public static Option<T> LookUp<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            foreach (T element in source)
            {
                if (predicate(element))
                {
                    return element;
                }
            }

            return Option.None;
        }

        /// <summary>
        /// Runs the action on each element in order, for sequences that have no ForEach of their own.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T element in source)
            {
                action(element);
            }
        }

        /// <summary>
        /// Also hands each element's position: the first element gets 0.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T, int> action)
        {
            int index = 0;
            foreach (T element in source)
            {
                action(element, index++);
            }
        }
    }
}
