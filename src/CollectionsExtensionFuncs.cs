/*
 * List helpers that add an item only when it is not already present, and that write to an index,
 * first padding the list with default values when the index lies past the end.
 */
using System.Collections.Generic;

public static class CollectionsExtensionFuncs
{
    public static void AddSingle<T>(this List<T> list, T item)
    {
        // Contains uses default equality and scans the whole list, so each add costs time in
        // proportion to the list's length.
        if (!list.Contains(item))
        {
            list.Add(item);
        }
    }
    public static void AddRangeSingle<T>(this List<T> list, List<T> toAdd)
    {
        if (toAdd != null && list != null)
        {
            foreach (var t in toAdd)
            {
                list.AddSingle(t);
            }
        }
    }
    
    public static void SetOrAdd<T>(this List<T> list, int index, T item)
    {
        // A negative index is ignored and the list is left unchanged.
        if (index < 0)
        {
            return;
        }

        // Expand the list to the appropriate size if needed
        if (index >= list.Count)
        {
            // Example: with Count 2 and index 5, missing is 3. The loop runs 4 times, making Count
            // 6, and then index 5 is overwritten.
            int missing = index - list.Count;
            for (int i = 0; i <= missing; i++)
            {
                list.Add(default(T));
            }
        }

        list[index] = item;
    }
}
