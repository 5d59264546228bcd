/*
 * Builds and keeps a list of StepConnectionItem rows from ConnectionData by cloning a template
 * prefab next to itself. PopulateList clears the existing rows and creates one per entry while
 * IsPopulatingList is set. Each row's ListId has to equal its index in AllConnectionsData, and
 * removal renumbers the rows to keep that true.
 */
using System.Collections.Generic;
using UnityEngine;
using SELVEVIK.Data;
using UnityEngine.Events;
using UnityEngine.UI;

public class StepConnectionList : MonoBehaviour
{
    public GameObject prefab;
   
    public List<StepConnectionItem> AllConnectionsData;

    public UnityEvent OnListChanged;
    public UnityEvent OnItemRemoved;

    public bool IsPopulatingList=false;


    /// <summary>
    /// Example: removing index 1 from rows 0, 1, 2 leaves two rows with ids 0 and 1. OnListChanged
    /// listeners run before the renumbering; OnItemRemoved listeners run after it.
    /// </summary>
    public void RemoveConnectionFromList(int iouRef)
    {
        Destroy(AllConnectionsData[iouRef].gameObject);
        AllConnectionsData.RemoveAt(iouRef);
        OnListChanged.Invoke();
        for (int i = 0; i < AllConnectionsData.Count; i++)
        {
            AllConnectionsData[i].ListId = i;
        }
        OnItemRemoved.Invoke();
    }


    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, but the list itself is empty at once.
    /// </summary>
    public void Reset()
    {
        foreach (StepConnectionItem connection in AllConnectionsData)
        {
            Destroy(connection.gameObject);
        }
        AllConnectionsData.Clear();
    }


    public void PopulateList(List<ConnectionData> connectionsData)
    {
        Reset();
        IsPopulatingList = true;
        foreach (var item in connectionsData)
        {
            CreateItem(item);
        }
        IsPopulatingList = false;
    }


    /// <summary>
    /// The clone takes the prefab's parent, so the template sits inside the list container. Its id
    /// is the count before Add, which is its index after Add.
    /// </summary>
    public void CreateItem(ConnectionData itemInfo)
    {
        var go = Instantiate(prefab);
        go.transform.parent = prefab.transform.parent;
        go.transform.localScale = Vector3.one;
        var connection = go.GetComponent<StepConnectionItem>();
        connection.Init(itemInfo, AllConnectionsData.Count);
        AllConnectionsData.Add(connection);
        go.SetActive(true);
    }

}
