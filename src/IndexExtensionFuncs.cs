using System.Collections.Generic;
using SELVEVIK.FunctionalPatterns;

/// <summary>
/// Index helpers on lists and counters, as extension methods.
/// </summary>
public static class IndexExtensionFuncs
{
    /// <summary>
    /// The index wrapped into 0..count-1: -1 gives the last index, count gives 0.
    /// </summary>
    public static int CyclicMod(this int index, int count) => (index % count + count) % count;

    /// <summary>
    /// The index of the first item equal to item; none when the list holds no such item.
    /// </summary>
    public static Option<int> GetIndexOf<T>(this IList<T> list, T item)
    {
        int index = list.IndexOf(item);
        return index >= 0 ? Option.Some(index) : Option.None;
    }
}
