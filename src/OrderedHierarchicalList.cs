/*
 * Keeps a tree as one flat list in depth-first order, where each item's Indent is its depth and a
 * parent's descendants are the run of following items with a larger indent. allData holds every
 * item, and visibleData holds those not hidden under a collapsed ancestor. Count, the indexer,
 * IndexOf, CopyTo and enumeration all work on visibleData, while TotalCount, Find and
 * GetFilteredData work on allData. dataMap finds items by Identifier. A child whose parent is not
 * yet known sits at root level and is queued in parentWaitingList, then moved under the parent
 * once that parent is added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Com.TheFallenGames.OSA.Core;
using JetBrains.Annotations;
using UnityEngine;

public interface ICollapsable
{
    string Identifier { get; }

    bool IsCollapsed { get; set; }
    bool CanCollapsed { get; set; }

    int Indent { get; set; }
    
    bool UseIndentation { get; set; }
}

[Serializable]
public class OrderedHierarchicalList<T> : IList<T> where T : ICollapsable
{
    private IOSA adapter;
    private Dictionary<string, T> dataMap = new Dictionary<string, T>();
    /// <summary>
    /// Keyed by the identifier of a parent not yet added; holds the children waiting for it.
    /// </summary>
    private Dictionary<string, List<T>> parentWaitingList = new Dictionary<string, List<T>>();

    private List<T> allData = new List<T>();
    private List<T> visibleData = new List<T>();

    public int TotalCount
    {
        get => allData.Count;
    }

    public void Add(T value, string parent)
    {
        Add(value, parent, true);
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException for an unknown identifier. With
    /// includeChildren, every descendant visible now is removed and each collapsible one is marked
    /// collapsed as well.
    /// </summary>
    public void CollapseItem(string identifier, bool includeChildren = false)
    {
        var item = dataMap[identifier];

        if (!item.CanCollapsed)
        {
            return;
        }

        item.IsCollapsed = true;

        foreach (var child in GetChildren(item, visibleData, includeChildren))
        {
            if (includeChildren)
            {
                child.IsCollapsed = child.CanCollapsed;
            }
            
            visibleData.Remove(child);
        }
    }

    public void OpenItem(string identifier, bool includeChildren = false)
    {
        if (!dataMap.TryGetValue(identifier, out var item) || !item.CanCollapsed)
        {
            return;
        }

        // Visible descendants are removed first so that re-inserting them from allData does not
        // duplicate them.
        foreach (var child in GetChildren(item, visibleData))
        {
            visibleData.Remove(child);
        }

        item.IsCollapsed = false;

        // Without includeChildren, GetChildren skips items under collapsed sub-items, so those
        // keep their state and stay hidden.
        var children = GetChildren(item, allData, includeChildren);
        var endIndex = visibleData.IndexOf(item) + 1;

        foreach (var child in children)
        {
            if (includeChildren)
            {
                child.IsCollapsed = false;
            }
            
            visibleData.Insert(endIndex, child);
            ++endIndex;
        }
    }

    public void OpenItemPath(string identifier)
    {
        if(!dataMap.TryGetValue(identifier, out var item))
        {
            return;
        }

        var indent = item.Indent;

        // Walks back through allData, and each earlier item with a smaller indent than the last
        // one found is an ancestor. With indents [0,1,2,1,2] and the item at index 4, it collects
        // index 3 (indent 1) and then index 0 (indent 0), and stops there.
        var startIndex = allData.IndexOf(item) - 1;

        var parentsChain = new List<T>();

        while (startIndex >= 0 && allData[startIndex].Indent >= 0)
        {
            if (allData[startIndex].Indent < indent)
            {
                parentsChain.Insert(0, allData[startIndex]);
                indent = allData[startIndex].Indent;
            }

            if (allData[startIndex].Indent == 0)
            {
                break;
            }

            --startIndex;
        }

        // The chain runs from the root down, so each ancestor is already visible when its child is
        // opened.
        foreach (var parent in parentsChain)
        {
            OpenItem(parent.Identifier);
        }
    }

    public T Find([NotNull][InstantHandle] Predicate<T> condition)
    {
        return allData.Find(condition);
    }

    // It should not be called often because it calls ToList() at the end so not lazy.
    public List<T> GetFilteredData(Func<T, bool> filter)
    {
        return allData.Where(filter).ToList();
    }

    #region IList<T>

    public int Count
    {
        get
        {
            return visibleData.Count;
        }
    }

    public bool IsReadOnly => false;

    public void Add(T item)
    {
        Add(item, "");
    }

    public void Clear()
    {
        visibleData.Clear();
        allData.Clear();
        dataMap.Clear();
        parentWaitingList.Clear();
    }

    /// <summary>
    /// Checks by Identifier against all items, so collapsed items count as contained.
    /// </summary>
    public bool Contains(T item)
    {
        return item != null && dataMap.ContainsKey(item.Identifier);
    }

    /// <summary>
    /// Copies only the visible items.
    /// </summary>
    public void CopyTo(T[] array, int arrayIndex)
    {
        visibleData.CopyTo(array, arrayIndex);
    }

    public bool Remove(T item)
    {
        if (item == null || !dataMap.ContainsKey(item.Identifier))
        {
            return false;
        }

        var i = allData.IndexOf(item);
        var indent = item.Indent;

        allData.Remove(item);
        visibleData.Remove(item);
        dataMap.Remove(item.Identifier);

        // After the removal, the item's old position holds its first descendant, so the loop
        // removes the following run with a deeper indent, which is the whole subtree. Waiting
        // lists are not touched.
        while (i < allData.Count && allData[i].Indent > indent)
        {
            visibleData.Remove(allData[i]);
            dataMap.Remove(allData[i].Identifier);
            allData.RemoveAt(i);
        }

        --i;

        if (i >= 0)
        {
            // The item before the removed subtree stays collapsible only if the next item is now
            // deeper than it.
            allData[i].CanCollapsed = i + 1 < allData.Count && allData[i + 1].Indent > allData[i].Indent;
        }

        return true;
    }

    public IEnumerator<T> GetEnumerator()
    {
        return visibleData.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return visibleData.GetEnumerator();
    }

    public int IndexOf(T item)
    {
        return visibleData.IndexOf(item);
    }

    public void Insert(int index, T item)
    {
        if (dataMap.ContainsKey(item.Identifier))
        {
            return;
        }

        // Index 0, or any index not below Count, makes a root item and puts it at the front of
        // allData. Otherwise the item becomes a child of the visible item at index - 1 and goes
        // straight after it in allData.
        item.Indent = 0;

        var allDataInsertIndex = 0;

        if (index > 0 && index < visibleData.Count)
        {
            var parentIdentifier = visibleData[index - 1].Identifier;

            var chosenParent = visibleData[index - 1];

            item.Indent = chosenParent.Indent + 1;
            item.CanCollapsed = false;
            allDataInsertIndex = allData.IndexOf(visibleData[index - 1]) + 1;
        }

        visibleData.Insert(index, item);
        allData.Insert(allDataInsertIndex, item);
        dataMap[item.Identifier] = item;
    }

    public void RemoveAt(int index)
    {
        if (index >= 0 && index < visibleData.Count)
        {
            Remove(visibleData[index]);
        }
    }

    public T this[int index]
    {
        get
        {
            return visibleData[index];
        }
        set
        {
            // The new value takes the old item's place in both lists and in dataMap, and takes its
            // Indent.
            var oldItem = visibleData[index];
            var i = allData.IndexOf(oldItem);

            visibleData[index] = value;
            allData[i] = value;
            dataMap.Remove(oldItem.Identifier);
            visibleData.Remove(oldItem);
            dataMap[value.Identifier] = value;

            value.Indent = oldItem.Indent;
        }
    }

    #endregion

    private void Add(T value, string parent, bool updateVisibleList)
    {
        // Registered before placement, so waiting children and later lookups can find it.
        dataMap[value.Identifier] = value;
        value.CanCollapsed = false;
        value.UseIndentation = true;

        bool hasParent = !string.IsNullOrEmpty(parent);

        if (hasParent && dataMap.TryGetValue(parent, out var parentValue))
        {
            parentValue.CanCollapsed = true;

            AddChildToParent(value, parentValue);
        }
        else
        {
            if (hasParent)
            {
                if (!parentWaitingList.ContainsKey(parent))
                {
                    parentWaitingList[parent] = new List<T>();
                }

                // Inserting at the front reverses arrival order, which MoveChildrenToParent then
                // undoes. If A then B arrive, the queue is [B, A]. Each is inserted right after
                // the parent, which gives [P, A, B].
                parentWaitingList[parent].Insert(0, value);
            }

            // A child with no known parent is shown at root level until its parent arrives.
            value.Indent = 0;

            allData.Add(value);
            visibleData.Add(value);

            HandleParentWaitingList(value);
        }
    }

    /// <summary>
    /// Returns the run of items after item with a deeper indent. With includeCollapsed false, items
    /// under a collapsed sub-item are skipped until the indent rises back to that sub-item's level.
    /// For indents P 0, A 1 (collapsed), A1 2, B 1, it returns A and B.
    /// </summary>
    private List<T> GetChildren(T item, List<T> list, bool includeCollapsed = false)
    {
        List<T> childrenItems = new List<T>();
        int itemIndex = list.IndexOf(item);
        var itemIndent = item.Indent;

        if (includeCollapsed)
        {
            var i = itemIndex + 1;

            while (i < list.Count && list[i].Indent > itemIndent)
            {
                childrenItems.Add(list[i]);
                ++i;
            }
        }
        else
        {
            var collapsedCollectionIndent = 0;
            bool inCollapsedCollection = false;
            var i = itemIndex + 1;

            while (i < list.Count && list[i].Indent > itemIndent)
            {
                if (!inCollapsedCollection || list[i].Indent <= collapsedCollectionIndent)
                {
                    collapsedCollectionIndent = list[i].Indent;
                    inCollapsedCollection = list[i].CanCollapsed && list[i].IsCollapsed;

                    childrenItems.Add(list[i]);
                }

                ++i;
            }
        }


        return childrenItems;
    }

    private void AddChildToParent(T child, T parent)
    {
        AddItemToData(child, parent, allData);

        // The child always joins allData, but joins visibleData only when the parent is open and
        // is itself visible.
        if (!parent.IsCollapsed && visibleData.Contains(parent))
        {
            AddItemToData(child, parent, visibleData);
        }

        HandleParentWaitingList(child);
    }

    /// <summary>
    /// Moves queued children under the newly added item in allData. They are removed from
    /// visibleData, where they sat at root level, and put back right after the item only if the
    /// item is open and visible.
    /// </summary>
    private void HandleParentWaitingList(T item)
    {
        if (parentWaitingList.TryGetValue(item.Identifier, out var waitingList))
        {
            item.CanCollapsed = true;
            MoveChildrenToParent(item, waitingList);

            var children = GetChildren(item, allData);

            foreach (var child in children)
            {
                visibleData.Remove(child);
            }

            if (!item.IsCollapsed && visibleData.Contains(item))
            {
                int index = visibleData.IndexOf(item) + 1;

                foreach (var child in children)
                {
                    visibleData.Insert(index, child);
                    ++index;
                }
            }

            parentWaitingList.Remove(item.Identifier);
        }
    }

    private void MoveChildrenToParent(T parent, List<T> children)
    {
        var parentIndent = parent.Indent;

        foreach (var child in children)
        {
            // The child's subtree keeps its relative depth. A child at indent 0 with a grandchild
            // at 1, placed under a parent at indent 2, shifts by 3 to 3 and 4.
            var indentDifference = (parentIndent + 1) - child.Indent;
            var childChildren = GetChildren(child, allData, true);
            
            foreach(var childChild in childChildren)
            {
                allData.Remove(childChild);
                childChild.Indent += indentDifference;
            }

            allData.Remove(child);
            child.Indent = parentIndent + 1;
            child.CanCollapsed = childChildren.Count > 0;

            int index = allData.IndexOf(parent) + 1;
            allData.Insert(index, child);
            ++index;

            foreach (var subChild in childChildren)
            {
                allData.Insert(index, subChild);
                ++index;
            }
        }
    }

    /// <summary>
    /// Skips past the parent's existing subtree, so the new child lands as the last of the parent's
    /// descendants.
    /// </summary>
    private void AddItemToData(T child, T parent, List<T> collection)
    {
        var index = collection.IndexOf(parent);
        var parentIndent = parent.Indent;
        var i = index + 1;

        while (i < collection.Count && collection[i].Indent > parentIndent)
        {
            ++i;
        }

        child.Indent = parentIndent + 1;
        collection.Insert(i, child);
    }
}
