/*
 * An abstract OSA recycling scroll view that shows an OrderedHierarchicalList, with subclasses
 * drawing each Viewer and wiring its events. A scroll index maps to the collection's visible
 * items, or to searchedItems while a search is active. Every change goes to the collection first
 * and then to ResetItems with the matching count and Refresh, so OSA rebuilds its views to fit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Com.TheFallenGames.OSA.Core;
using JetBrains.Annotations;
using SELVEVIK.Tools;
using RuntimeInspectorNamespace;
using UnityEngine;
using UnityEngine.UI;

public abstract class RecycleHierarchyList<TData, TEvents> : OSA<Com.TheFallenGames.OSA.CustomParams.BaseParamsWithPrefab, RecycleViewerHolder<TData, TEvents>> where TData : ICollapsable where TEvents : new()
{
    private OrderedHierarchicalList<TData> DataCollection = new OrderedHierarchicalList<TData>();
    private TEvents events = new TEvents();

    [SerializeField] private Viewer<TData, TEvents> viewerPrefab;

    /// <summary>
    /// Not null only while a search is active; holds the filtered items shown in place of the tree.
    /// </summary>
    private List<TData> searchedItems;

    protected abstract void DrawViewer(Viewer<TData, TEvents> holder, TData data);

    protected abstract void ConnectViewerEvents(TData data, TEvents viewerEvents, RecyclableItemHolderEvents holderEvents);

    protected bool IsSearching => (searchedItems != null);

    private int GetVisibleCount()
    {
        return IsSearching ? searchedItems.Count : DataCollection.Count;
    }

    /// <summary>
    /// Builds the holder, which places or instantiates the Viewer, then draws it and connects the
    /// subclass's events for this index's data.
    /// </summary>
    protected override RecycleViewerHolder<TData, TEvents> CreateViewsHolder(int itemIndex)
    {
        var newHolder = new RecycleViewerHolder<TData, TEvents>();

        var data = GetData(itemIndex);

        newHolder.Init(_Params.ItemPrefab, _Params.Content, itemIndex, viewerPrefab);

        var viewer = newHolder.viewer;

        DrawViewer(viewer, data);

        ConnectViewerEvents(data, viewer.GetEvents(), newHolder.viewerHolder.GetEvents());
        
        newHolder.viewerHolder.Draw(data);

        return newHolder;
    }

    /// <summary>
    /// Recycled holders can show different data, so events are reconnected on every update as well
    /// as on creation.
    /// </summary>
    protected override void UpdateViewsHolder(RecycleViewerHolder<TData, TEvents> newOrRecycled)
    {
        var data = GetData(newOrRecycled.ItemIndex);

        DrawViewer(newOrRecycled.viewer, data);

        ConnectViewerEvents(data, newOrRecycled.viewer.GetEvents(), newOrRecycled.viewerHolder.GetEvents());

        newOrRecycled.viewerHolder.Draw(data);
    }

    public void RefreshList()
    {
        // The reset and Refresh are handed to ExecuteByCondition together with an IsInitialized
        // check, while the other mutators reset directly.
        Functions.instance.ExecuteByCondition(() => IsInitialized, () =>
        {
            ResetItems(GetVisibleCount());
            Refresh();
        });
    }

    /// <summary>
    /// Holds the visible tree items only, ignoring any search results.
    /// </summary>
    public TData[] GetItems()
    {
        TData[] items = new TData[DataCollection.Count];
        DataCollection.CopyTo(items, 0);
        return items;
    }
    
    public void Add(TData data, string parentID = "", bool refresh = true)
    {
        DataCollection.Add(data, parentID);

        // Passing false lets a caller batch several adds and refresh once.
        if (!refresh)
        {
            return;
        }
        
        ResetItems(GetVisibleCount());
        Refresh();
    }

    public void AddRange(IEnumerable<TData> data, string parentID)
    {
        foreach (var item in data)
        {
            DataCollection.Add(item, parentID);
        }

        ResetItems(GetVisibleCount());
        Refresh();
    }

    public void Remove(TData data)
    {
        DataCollection.Remove(data);
        // Also dropped from the search results, so the displayed count matches after the reset.
        searchedItems?.Remove(data);

        ResetItems(GetVisibleCount());
        Refresh();
    }

    public void RemoveRange(IEnumerable<TData> data)
    {
        foreach (var item in data)
        {
            DataCollection.Remove(item);
            searchedItems?.Remove(item);
        }

        ResetItems(GetVisibleCount());
        Refresh();
    }

    public TData Find(Predicate<TData> match)
    {
        return DataCollection.Find(match);
    }

    public void Collapse(TData data, bool includeChildren = false)
    {
        DataCollection.CollapseItem(data.Identifier, includeChildren);

        ResetItems(GetVisibleCount());
        Refresh();
    }

    public void Open(TData data, bool includeChildren = false, bool updateUi = true)
    {
        DataCollection.OpenItem(data.Identifier, includeChildren);

        if (!updateUi)
        {
            return;
        }
        
        ResetItems(GetVisibleCount());
        Refresh();
    }

    public void OpenItemPath(TData data)
    {
        DataCollection.OpenItemPath(data.Identifier);
        
        ResetItems(GetVisibleCount());
        Refresh();
        
        ScrollToItem(data);
    }
    
    public void Clear() {
        DataCollection.Clear();
        searchedItems?.Clear();
        RefreshList();
    }

    public void Search(string text, Func<string, TData, bool> filter)
    {
        if (text.IsNullOrEmpty())
        {
            // Indentation is turned back on for the previous results before they are discarded.
            SetSearchItemsIndentationState(true);
            searchedItems = null;
            ResetItems(DataCollection.Count);
            return;
        }

        // The old results get indentation back first, since they may not appear in the new set.
        // Filtering runs over all items, collapsed ones included, and the matches are then shown
        // without indentation as a flat list.
        SetSearchItemsIndentationState(true);
        searchedItems = DataCollection.GetFilteredData((item) => filter(text, item));
        SetSearchItemsIndentationState(false);

        ResetItems(searchedItems.Count);
    }

    public void ScrollToItem(TData item)
    {
        // Looks up the index in whichever list is currently displayed. An item not shown there
        // gives -1 and no scroll.
        var i = (IsSearching) ? searchedItems.IndexOf(item) : DataCollection.IndexOf(item);
        
        if (i == -1)
        {
            return;
        }
        
        ScrollTo(i);
    }

    private void SetSearchItemsIndentationState(bool enableIndentation)
    {
        if (searchedItems != null)
        {
            foreach (var item in searchedItems)
            {
                item.UseIndentation = enableIndentation;
            }
        }
    }

    private TData GetData(int index)
    {
        // A search index past the end of the results falls through to the tree's visible items.
        if (searchedItems != null && index < searchedItems.Count)
        {
            return searchedItems[index];
        }

        return DataCollection[index];
    }
}
