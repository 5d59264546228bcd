/*
 * Manages StepInteractiveIoItem rows under ListHolder. PopulateInteractionList takes IDs, resolves
 * each one through InteractiveIoListManager and skips any that resolve to null.
 * SelectNewInteractiveIo opens that manager's picker and adds the IO it returns. ListId is kept
 * equal to each row's position in AllInteractiveIoItems.
 */
using System.Collections.Generic;
using UnityEngine;
using SELVEVIK.Data;
using UnityEngine.Events;

public class StepInteractiveIoList : MonoBehaviour
{
    public GameObject prefab;
    public Transform ListHolder;
    public List<StepInteractiveIoItem> AllInteractiveIoItems;

    public UnityEvent OnListChanged;
    public UnityEvent OnItemRemoved;


    /// <summary>
    /// Renumbers the rows before raising either event, so listeners see up-to-date ListIds.
    /// </summary>
    public void RemoveActionFromList(int iouRef)
    {
        Destroy(AllInteractiveIoItems[iouRef].gameObject);
        AllInteractiveIoItems.RemoveAt(iouRef);
        for (int i = 0; i < AllInteractiveIoItems.Count; i++)
        {
            AllInteractiveIoItems[i].ListId = i;
        }
        OnListChanged.Invoke();
        OnItemRemoved.Invoke();
    }


    public void Reset()
    {
        foreach (StepInteractiveIoItem iouItem in AllInteractiveIoItems)
        {
            Destroy(iouItem.gameObject);
        }
        AllInteractiveIoItems.Clear();
    }


    /// <summary>
    /// Raises no list events, whereas adding a row through selection raises OnListChanged.
    /// </summary>
    public void PopulateInteractionList(List<string> interactiveIoList)
    {
        Reset();
        foreach (var item in interactiveIoList)
        {
            var iou = InteractiveIoListManager.Instance.GetInteractiveIoById(item);
            if(iou!=null)
            CreateItem(iou);
        }
    }

    /// <summary>
    /// The new row's id is the current count, which is its index after Add; ListManager is assigned
    /// after Init.
    /// </summary>
    public void CreateItem(InteractiveIO itemInfo)
    {
        var go =Instantiate(prefab);
        go.transform.parent = ListHolder;
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
        var iou = go.GetComponent<StepInteractiveIoItem>();
        iou.Init(itemInfo, AllInteractiveIoItems.Count);
        iou.ListManager = this;
        AllInteractiveIoItems.Add(iou);


    }
    


    /// <summary>
    /// The row is added and OnListChanged raised only when the picker calls back with an IO.
    /// </summary>
    public void SelectNewInteractiveIo()
    {
        InteractiveIoListManager.Instance.OpenPanelForSelect(
        (io) => 
        {
            CreateItem(io);
            OnListChanged.Invoke();
        });
    }


}
