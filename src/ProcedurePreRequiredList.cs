/*
 * Keeps the list of prerequisite procedure rows under ListHolder. New rows are chosen through
 * ProjectFileSelectManager's selection panel, and each row gets its index in AllPreRequiredItems
 * as its ListId. Removing a row destroys it, removes it by index and renumbers the rest.
 * RefreshProcedurePreRequiredList collects the identifiers into a local list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ProcedurePreRequiredList : MonoBehaviour
{

    public GameObject PreabObject;
    public Transform ListHolder;
    public List<ProcedurePreRequiredItem> AllPreRequiredItems;

    public UnityEvent OnItemRemoved;

    public ProjectFileSelectManager ProjectFileSelectManagerRef;

    public void CreateList()
    {
        Reset();
    }

    public void RemovePreRequired(int preRef)
    {
        // preRef is a list position. For example, removing 1 from rows 0, 1 and 2 leaves the old
        // row 2 at index 1, and RefreshListId then sets its ListId to 1.
        Destroy(AllPreRequiredItems[preRef].gameObject);
        AllPreRequiredItems.RemoveAt(preRef);
        OnItemRemoved.Invoke();

        RefreshListId();
        RefreshProcedurePreRequiredList("1");
    }

    public void RefreshListId()
    {
        for (int i = 0; i < AllPreRequiredItems.Count; i++)
        {
            AllPreRequiredItems[i].ListId = i;
        }
    }

    public void Reset()
    {
        foreach (ProcedurePreRequiredItem PRI in AllPreRequiredItems)
        {
            Destroy(PRI.gameObject);
        }
        AllPreRequiredItems.Clear();
    }

    public void CreateItem(SELVEVIK.Data.Procedure itemInfo)
    {
        GameObject g = Instantiate(PreabObject);
        // Setting the parent keeps the world transform, so the scale is reset to one afterwards.
        g.transform.parent = ListHolder;
        g.transform.localScale = Vector3.one;
        g.SetActive(true);
        ProcedurePreRequiredItem item = g.GetComponent<ProcedurePreRequiredItem>();
        // Count read before Add is the index the new row will have.
        item.Init(itemInfo.ProcedureName, AllPreRequiredItems.Count, itemInfo);
        item.ListManager = this;
        AllPreRequiredItems.Add(item);
    }

    public void SelectNewPreRequired()
    {
        ProjectFileSelectManagerRef.OpenPanelForSelect(
            (SELVEVIK.Data.Procedure io) =>
            {

                // A null procedure means the selection was canceled, so nothing is added.
                if (io != null)
                {
                    CreateItem(io);
                    RefreshProcedurePreRequiredList("0");
                }
            }
           );
    }

    public void RefreshProcedurePreRequiredList(string id)
    {
        Debug.Log("Refresh List" + id);
        List<string> preRequiredList = new List<string>();

        foreach (ProcedurePreRequiredItem PRI in AllPreRequiredItems)
        {
            preRequiredList.Add(PRI.ProcedureRef.ProcedureIdentifier);
        }
    }
}
