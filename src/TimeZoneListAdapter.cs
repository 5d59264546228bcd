using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Com.TheFallenGames.OSA.Core;
using Com.TheFallenGames.OSA.CustomParams;
using Com.TheFallenGames.OSA.DataHelpers;
using SELVEVIK.UI;

/// <summary>
/// Row model holding one time zone option.
/// </summary>
public class SimpleStringModel
{
    public SupportRoomSchedualeSetup.TimeZoneOption TimeZoneOption;
}

public class SimpleStringViewsHolder : BaseItemViewsHolder
{
    public Text ItemNameText;

    public override void CollectViews()
    {
        base.CollectViews();
    }
}

/// <summary>
/// Recycling list of time zone options shown as buttons.
/// </summary>
public class TimeZoneListAdapter : OSA<BaseParamsWithPrefab, SimpleStringViewsHolder>
{

    // Internal representation of the table
    public SimpleDataHelper<SimpleStringModel> Data { get; private set; }

    public List<SupportRoomSchedualeSetup.TimeZoneOption> AllTimeZoneOptions;

    #region OSA implementation
    protected override void Start()
    {
        // Created before base.Start so Data exists before the adapter begins querying items.
        if (Data == null)
            Data = new SimpleDataHelper<SimpleStringModel>(this);
        base.Start();
    }

    /// <summary>
    /// Scrolls to the item index over 0.1 seconds.
    /// </summary>
    public void SmoothScroolTo(int id)
    {
        SmoothScrollTo(id, 0.1f);
    }
    public void SetData(List<SupportRoomSchedualeSetup.TimeZoneOption> listStreams)
    {
        // Keeps the caller's list; later changes to it are not reflected until SetData is called
        // again.
        AllTimeZoneOptions = listStreams;
        // An empty list yields zero rows and clears the view.
        var rowModels = new SimpleStringModel[AllTimeZoneOptions.Count];
        for (int i = 0; i < rowModels.Length; i++)
        {
            SimpleStringModel model = new SimpleStringModel();
            model.TimeZoneOption = AllTimeZoneOptions[i];

            rowModels[i] = model;
        }
        OnDataRetrieved(rowModels);
    }

    // Here we create the views holder instances, as requested by the framework.
    // The number of calls to this method should be equal to the value you get
    // when you call GetItemsCount() + GetNumItemsPointedByRecyclableViewsHolders()
    protected override SimpleStringViewsHolder CreateViewsHolder(int itemIndex)
    {
        var instance = new SimpleStringViewsHolder();

        instance.Init(_Params.ItemPrefab, _Params.Content, itemIndex);

        return instance;
    }

    // This is called anytime a previously invisible item become visible, or after it's created, 
    // or when anything that requires a refresh happens
    // Here you bind the data from the model to the item's views
    // *For the method's full description check the base implementation
    protected override void UpdateViewsHolder(SimpleStringViewsHolder newOrRecycled)
    {
        // The item prefab must carry a UIButton.
        newOrRecycled.root.gameObject.GetComponent<UIButton>().ButtonHeader.text = Data[newOrRecycled.ItemIndex].TimeZoneOption.text;
        // The button id is the row index, so it is only valid for the current data order.
        newOrRecycled.root.gameObject.GetComponent<UIButton>().Id = newOrRecycled.ItemIndex;
    }

    // *IMPORTANT*
    // This method is only relevant when using Snapping (eg. GetComponent<ListViewSnapper>())
    // Use it to keep references to different views in the base (SnapTarget) view holder
    protected override void OnBeforeRecycleOrDisableViewsHolder(SimpleStringViewsHolder inRecycleBinOrVisible, int newItemIndex)
    {
        base.OnBeforeRecycleOrDisableViewsHolder(inRecycleBinOrVisible, newItemIndex);
        // You probably won't need to use it, but be aware that during snapping, this holder
        // could've been part of the layout. Now that it's not required anymore, it will be recycled or
        // disabled and you should clean any UI reference you're keeping here to avoid NullReferenceExceptions
    }
    #endregion

    #region data manipulation

    // Adding an element to the underlying data
    public void AddItemsAt(int index, IList<SimpleStringModel> items)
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
    /// Shifted rows get their text and id rebound, keeping each id equal to the row's new index.
    /// </summary>
    protected override void OnItemIndexChangedDueInsertOrRemove(SimpleStringViewsHolder shiftedViewsHolder, int oldIndex, bool wasInsert, int removeOrInsertIndex)
    {
        base.OnItemIndexChangedDueInsertOrRemove(shiftedViewsHolder, oldIndex, wasInsert, removeOrInsertIndex);
        shiftedViewsHolder.root.gameObject.GetComponent<UIButton>().ButtonHeader.text = Data[shiftedViewsHolder.ItemIndex].TimeZoneOption.text;
        shiftedViewsHolder.root.gameObject.GetComponent<UIButton>().Id = shiftedViewsHolder.ItemIndex;
    }
    
    #endregion

    #region manipulating data at runtime

    public void SetItems(IList<SimpleStringModel> items)
    {
        Data.ResetItems(items);
    }
    #endregion

    #region data retrieving
    /// <summary>
    /// Data may still be null if SetData is called before Start, so it is created here on demand.
    /// </summary>
    private void OnDataRetrieved(SimpleStringModel[] newItems)
    {
        // This is the first data received, *not* additional items.
        if (Data == null)
        {
            Data = new SimpleDataHelper<SimpleStringModel>(this);
        }
        // Replaces all rows rather than appending.
        Data.ResetItems(newItems);
    }
    #endregion
}
