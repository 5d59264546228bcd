using System.Collections.Generic;

/// <summary>
/// Look-ups in lists, as extension methods.
/// </summary>
public static class ListExtensionFuncs
{
    /// <summary>
    /// Finds the first place of the item in the list. False, with index -1, when it is not there.
    /// </summary>
    public static bool TryGetIndexOf<T>(this IList<T> list, T item, out int index)
    {
        index = list.IndexOf(item);
        return index >= 0;
    }
}
