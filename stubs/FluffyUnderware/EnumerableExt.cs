// Stand-in for FluffyUnderware DevTools (the extension methods of the Curvy tool kit): the
// collection extensions the project calls.
using System;
using System.Collections.Generic;

namespace FluffyUnderware.DevTools.Extensions
{
    public static class EnumerableExt
    {
        /// <summary>Runs the action on each item in order.</summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }
    }
}
