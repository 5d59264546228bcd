using Com.TheFallenGames.OSA.Core;
using Com.TheFallenGames.OSA.CustomParams;
using Com.TheFallenGames.OSA.DataHelpers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Row model for one task in the recycling list.
/// </summary>
public class MyListItemModel
{
    public TaskData TaskDataRef;
}

public class MyListItemViewsHolder : BaseItemViewsHolder
{
    public Text ItemNameText;

    public override void CollectViews()
    {
        base.CollectViews();
    }
}

/// <summary>
/// Recycling list of tasks; only visible rows have views, which are rebound as they scroll.
/// </summary>
public class TaskListAdapter : OSA<BaseParamsWithPrefab, MyListItemViewsHolder>
{
    // Internal representation of the table
    public SimpleDataHelper<MyListItemModel> Data { get; private set; }

    public List<TaskData> AllTasks;

    #region OSA implementation
    protected override void Start()
    {
        // Created before base.Start so Data exists before the adapter begins querying items.
        if (Data == null)
            Data = new SimpleDataHelper<MyListItemModel>(this);
        base.Start();
    }

    /// <summary>
    /// Scrolls to the item index over 0.1 seconds.
    /// </summary>
    public void SmoothScroolTo(int id)
    {
        SmoothScrollTo(id, 0.1f);
    }
    public void SetData(List<TaskData> listStreams)
    {
        // Keeps the caller's list; later changes to it are not reflected until SetData is called
        // again.
        AllTasks = listStreams;
        // An empty list yields zero rows and clears the view.
        var rowModels = new MyListItemModel[AllTasks.Count];
        for (int i = 0; i < rowModels.Length; i++)
        {
            MyListItemModel model = new MyListItemModel();
            model.TaskDataRef = AllTasks[i];

            rowModels[i] = model;
        }
        OnDataRetrieved(rowModels);
    }

    // Here we create the views holder instances, as requested by the framework.
    // The number of calls to this method should be equal to the value you get
    // when you call GetItemsCount() + GetNumItemsPointedByRecyclableViewsHolders()
    protected override MyListItemViewsHolder CreateViewsHolder(int itemIndex)
    {
        var instance = new MyListItemViewsHolder();

        instance.Init(_Params.ItemPrefab, _Params.Content, itemIndex);

        return instance;
    }

    // This is called anytime a previously invisible item become visible, or after it's created, 
    // or when anything that requires a refresh happens
    // Here you bind the data from the model to the item's views
    // *For the method's full description check the base implementation
    protected override void UpdateViewsHolder(MyListItemViewsHolder newOrRecycled)
    {
        // The item prefab must carry a TaskListObjectController or this throws for every row.
        newOrRecycled.root.gameObject.GetComponent<TaskListObjectController>().SetData(Data[newOrRecycled.ItemIndex].TaskDataRef);
    }

    // *IMPORTANT*
    // This method is only relevant when using Snapping (eg. GetComponent<ListViewSnapper>())
    // Use it to keep references to different views in the base (SnapTarget) view holder
    protected override void OnBeforeRecycleOrDisableViewsHolder(MyListItemViewsHolder inRecycleBinOrVisible, int newItemIndex)
    {
        base.OnBeforeRecycleOrDisableViewsHolder(inRecycleBinOrVisible, newItemIndex);
        
        // You probably won't need to use it, but be aware that during snapping, this holder
        // could've been part of the layout. Now that it's not required anymore, it will be recycled or
        // disabled and you should clean any UI reference you're keeping here to avoid NullReferenceExceptions
    }
    #endregion

    #region data manipulation

    // Adding an element to the underlying data
    public void AddItemsAt(int index, IList<MyListItemModel> items)
    {
        Data.InsertItems(index, items);
    }

    // Removing an element from the underlying data
    public void RemoveItemsFrom(int index, int count)
    {
        Data.RemoveItems(index, count);
    }
    #endregion

    #region sizes and positions

    /// <summary>
    /// Rows that shift index after an insert or remove are rebound so they show the task now at
    /// their index.
    /// </summary>
    protected override void OnItemIndexChangedDueInsertOrRemove(MyListItemViewsHolder shiftedViewsHolder, int oldIndex, bool wasInsert, int removeOrInsertIndex)
    {
        base.OnItemIndexChangedDueInsertOrRemove(shiftedViewsHolder, oldIndex, wasInsert, removeOrInsertIndex);
        shiftedViewsHolder.root.gameObject.GetComponent<TaskListObjectController>().SetData(Data[shiftedViewsHolder.ItemIndex].TaskDataRef);
    }

    #endregion

    #region manipulating data at runtime

    public void SetItems(IList<MyListItemModel> items)
    {
        Data.ResetItems(items);
    }

    #endregion

    #region data retrieving
    /// <summary>
    /// Data may still be null if SetData is called before Start, so it is created here on demand.
    /// </summary>
    private void OnDataRetrieved(MyListItemModel[] newItems)
    {
        // This is the first data received, *not* additional items.
        if (Data == null)
        {
            Data = new SimpleDataHelper<MyListItemModel>(this);
        }
        // Replaces all rows rather than appending.
        Data.ResetItems(newItems);
    }
    #endregion
}
