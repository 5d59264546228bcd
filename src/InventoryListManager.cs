/*
 * A panel that builds one row per enabled inventory item from the UIDataUIManager singleton and
 * handles presses on those rows. CreateList destroys the old rows, and CreateItem gives each new
 * row the item's index in the source list. OnItemPressed uses that index to look the item up in
 * AllInventoryListItems. A press goes to the first enabled InteractionObject on this panel or its
 * parents, if there is one. Otherwise it goes to the item's own InteractionObject, and a disabled
 * one is logged as an error.
 */
using System.Collections.Generic;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Tools;
using SELVEVIK.UI;
using UnityEngine;
using TMPro;
using MaterialUI;

public class InventoryListManager : Panel
{
    public GameObject ItemPrefab;
    public Transform ItemPrefabHolder;
    /// <summary>
    /// Replaced in CreateList by the UI data list; the rows' Idx values index into it.
    /// </summary>
    public List<InventoryItemData> AllInventoryListItems;
    /// <summary>
    /// Rows made by CreateItem; all are destroyed and the list is cleared when CreateList runs.
    /// </summary>
    public List<GameObject> AllInventoryListItemsgGameObjects;
    public bool CloseOnSelect = true;

    public bool CreateListOnStart = true;

    public bool RefreshListOnOpen;

    public void OnItemPressed(int id)
    {
        // Items without an InteractionObject are not forwarded anywhere; the panel only closes if
        // CloseOnSelect is set.
        if (AllInventoryListItems[id].GetComponent<InteractionObject>())
        {
            var isInteractableWithParent = false;
            // Searches this object and its ancestors; the first enabled one takes the press
            // instead of the item.
            var parentInteractableObject = GetComponentsInParent<InteractionObject>();
            InteractionObject targetInteractableObject = null;
            if (parentInteractableObject.Length > 0)
                foreach (var item in parentInteractableObject)
                    if (item.IsEnabled)
                    {
                        isInteractableWithParent = true;
                        targetInteractableObject = item;
                        break;
                    }

            ;
            if (!isInteractableWithParent)
            {
                // An enabled item gets a simulated mouse press; the early return skips the close
                // at the end of the method.
                if (AllInventoryListItems[id].GetComponent<InteractionObject>().IsEnabled)
                {
                    AllInventoryListItems[id].GetComponent<InteractionObject>().OnMouseDown();
                    if (CloseOnSelect) ClosePanel();

                    return;
                }

                // With an active node, the wrong press is added to that node as an error sub-event
                // with a timestamp.
                if (ProcedureSessionRuntimeManager.ActiveNode != null)
                {
                    var _NewSubEvent = new NodeSubEvent();
                    _NewSubEvent.SubEventText = "Pressed on wrong Inventory Item \n " + AllInventoryListItems[id].ObjectName;
                    _NewSubEvent.SubEventTime = System.DateTime.Now;
                    _NewSubEvent.IsError = true;
                    ProcedureSessionRuntimeManager.ActiveNode.NodeSubEvents.Add(_NewSubEvent);
                }
                
                // The toast shows only when the active mod's feature flag asks for it.
                if (ProcedureModsManager.ActiveMod.Features.SHOW_WRONG_PRESS)
                {
                    ToastManager.Show(
                        "Pressed on wrong object, Try again",  //Text
                        1, // Time
                        Color.red, // Text color
                        Color.white, // Button Color
                        10, // Font size
                        null);
                }

               
            }
            else
            {
                targetInteractableObject.OnMouseDown();
            }
        }


        // Reached after a parent handled the press, after a wrong press, or for items without an
        // InteractionObject.
        if (CloseOnSelect) ClosePanel();
        
    }

    public void CreateList()
    {
        foreach (var itemObjects in AllInventoryListItemsgGameObjects) Destroy(itemObjects);

        AllInventoryListItemsgGameObjects.Clear();

        if (SingletonMonoBehavior<UIDataUIManager>.Instance &&
            SingletonMonoBehavior<UIDataUIManager>.Instance.UIData &&
            SingletonMonoBehavior<UIDataUIManager>.Instance.UIData.InventoryItems != null &&
            SingletonMonoBehavior<UIDataUIManager>.Instance.UIData.InventoryItems.Count > 0)
        {
            // The same list reference is stored, so index i here matches the row's Idx.
            AllInventoryListItems = SingletonMonoBehavior<UIDataUIManager>.Instance.UIData.InventoryItems;
            // Null or disabled entries get no row but keep their index; items [A, disabled B, C]
            // give rows with Idx 0 and 2.
            for (var i = 0; i < SingletonMonoBehavior<UIDataUIManager>.Instance.UIData.InventoryItems.Count; i++)
                if (SingletonMonoBehavior<UIDataUIManager>.Instance.UIData.InventoryItems[i] &&
                    SingletonMonoBehavior<UIDataUIManager>.Instance.UIData.InventoryItems[i].IsEnabled)
                    CreateItem(SingletonMonoBehavior<UIDataUIManager>.Instance.UIData.InventoryItems[i], i);
        }
    }

    public void CreateItem(InventoryItemData data, int idx)
    {
        // With no holder set, the clone goes under the template's own parent.
        var newItem = Instantiate(ItemPrefab, ItemPrefabHolder ? ItemPrefabHolder : ItemPrefab.transform.parent);
        // The clone is activated and its local transform reset, so it does not take the template's
        // active state or offsets.
        newItem.SetActive(true);
        newItem.transform.localPosition = Vector3.zero;
        newItem.transform.localEulerAngles = Vector3.zero;
        newItem.transform.localScale = Vector3.one;


        var InventoryItemRef = newItem.GetComponent<InventoryListItem>();

        InventoryItemRef.Init(data);
        InventoryItemRef.Idx = idx;
        InventoryItemRef.InventoryListManagerRef = this;

        AllInventoryListItemsgGameObjects.Add(newItem);
    }

    public override void OpenPanel()
    {
        base.OpenPanel();
        
        // The base open runs first, and the rows are then rebuilt from the current UI data.
        if (RefreshListOnOpen) CreateList();
    }


    public override void Start()
    {
        base.Start();

        if (CreateListOnStart) CreateList();
    }
}
