/*
 * Shows notifications in an OSA virtualized list, filling each visible item from a
 * SimpleDataHelper of NotificationsListItemModel. Setup runs once through OnStart, which other
 * code may call before Unity's Start, and OnEnable refreshes only once that has happened.
 * Depending on newSystem, an item is drawn either by a card viewer or by an older item component.
 * The card's delete, read-toggle and press events go to the model's manager and to
 * NotificationsNetworkManager.
 */
using Frontline.Data;
using Com.TheFallenGames.OSA.Core;
using Com.TheFallenGames.OSA.CustomParams;
using Com.TheFallenGames.OSA.DataHelpers;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class NotificationsParams : BaseParamsWithPrefab
{
    [SerializeField]
    private RectTransform DesktopItemPrefab;
    [SerializeField]
    private RectTransform MobileItemPrefab;

    /// <summary>
    /// Sets the desktop prefab as the item prefab before the base init, which uses ItemPrefab.
    /// </summary>
    public override void InitIfNeeded(IOSA iAdapter)
    {
        ItemPrefab = DesktopItemPrefab;
        base.InitIfNeeded(iAdapter);
    }
}

public class NotificationsListAdapted : OSA<NotificationsParams, NotificationsListItemViewsHolder>
{
    public SimpleDataHelper<NotificationsListItemModel> Data { get; private set; }

    /// <summary>
    /// Picks which views-holder part UpdateViewsHolder fills: true uses viewer, false uses
    /// notificationItem.
    /// </summary>
    public bool newSystem = false;

    /// <summary>
    /// Set by OnStart so that base.Start runs only once, whether Start or an outside caller gets
    /// there first.
    /// </summary>
    private bool initialized = false;

    public void OnStart()
    {
        if (initialized)
        {
            return;
        }
        initialized = true;

        if (Data == null)
        {
            Data = new SimpleDataHelper<NotificationsListItemModel>(this);
        }

        // The helper must exist before base.Start, because OSA reads the item count from it while
        // initializing.
        base.Start();
    }

    protected override void Start()
    {
        OnStart();
    }

    /// <summary>
    /// Unity calls OnEnable before Start, so the first enable is skipped and only later re-enables
    /// refresh the list.
    /// </summary>
    protected override void OnEnable()
    {
        if (!initialized)
        {
            return;
        }

        base.OnEnable();
        Refresh();
    }

    #region OSA implementation

    protected override NotificationsListItemViewsHolder CreateViewsHolder(int itemIndex)
    {
        var instance = new NotificationsListItemViewsHolder();
        instance.Init(Parameters.ItemPrefab, Parameters.Content, itemIndex);
        return instance;
    }

    protected override void UpdateViewsHolder(NotificationsListItemViewsHolder newOrRecycled)
    {
        // In either branch, a holder whose chosen component is null is left undrawn.
        if (newSystem)
        {
            if (newOrRecycled.viewer != null)
            {
                newOrRecycled.viewer.Draw(Data[newOrRecycled.ItemIndex]);

                NotificationCardEvents events = newOrRecycled.viewer.GetEvents();
                // Handlers are assigned rather than added, so a recycled card replaces the
                // previous item's callbacks instead of stacking them. The local manager is updated
                // first, then the server call is sent.
                events.OnDeleteNotification = (dataModel) =>
                {
                    dataModel.manager.OnNotificationDeleted(dataModel.data._id);
                    NotificationsNetworkManager.Delete(dataModel.data._id);
                };

                events.OnToggleUnread = (dataModel, state) =>
                {
                    dataModel.manager.OnNotificationReadChanged(dataModel.data._id, state);
                    NotificationsNetworkManager.SetRead(dataModel.data._id, state);
                };

                events.OnNotificationPressed = (dataModel) =>
                {
                    dataModel.manager.OpenItem(dataModel.data);
                };

                // Card content can change the item's size, so OSA is asked for a twin visibility
                // pass to lay the items out again.
                ScheduleComputeVisibilityTwinPass();
            }
        }
        else
        {
            if (newOrRecycled.notificationItem != null)
            {
                newOrRecycled.notificationItem.Set(Data[newOrRecycled.ItemIndex]);
                ScheduleComputeVisibilityTwinPass();
            }
        }
    }

    #endregion

    #region data manipulation

    /// <summary>
    /// Replaces the whole list and works even before OnStart, because OnDataRetrieved creates the
    /// helper when it is missing.
    /// </summary>
    public void SetData(List<NotificationsListItemModel> data)
    {
        OnDataRetrieved(data.ToArray());
    }

    public void AddItem(int i, NotificationsListItemModel item)
    {
        // Needs Data to exist, so call it only after OnStart or SetData. The same holds for the
        // three methods below.
        Data.InsertOne(i, item);
    }

    // These are common data manipulation methods
    // The list didn't handle them on it's own because this is specific to this implementation 
    // (e.g. you might want to use a different DataStorage or data source)

    public void AddItemsAt(int index, IList<NotificationsListItemModel> items)
    {
        Data.InsertItems(index, items);
    }

    public void RemoveItemsFrom(int index, int count)
    {
        Data.RemoveItems(index, count);
    }

    public void SetItems(IList<NotificationsListItemModel> items)
    {
        Data.ResetItems(items);
    }

    #endregion

    #region Processing

    private void OnDataRetrieved(NotificationsListItemModel[] newItems)
    {
        if (Data == null)
        {
            Data = new SimpleDataHelper<NotificationsListItemModel>(this);
        }

        Data.ResetItems(newItems);
    }
    #endregion


}

/// <summary>
/// Model for one list item; manager receives the card's delete, read and open actions.
/// </summary>
public class NotificationsListItemModel
{
    public NotificationData data;
    public DateTime titleDate;
    public NotificationsManager manager;

    /// <summary>
    /// Builds a new model from the same three field values; this method clones none of them.
    /// </summary>
    public NotificationsListItemModel Copy() => new NotificationsListItemModel { data = data, 
                                                                                           titleDate = titleDate,
                                                                                           manager = manager};
}
