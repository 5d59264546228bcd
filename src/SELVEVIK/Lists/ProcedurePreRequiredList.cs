/*
 * Shows and edits the prerequisite procedures of the active procedure in ProcedureIOSceneManager.
 * The rows in AllPreRequiredItems act as the working copy. Each add or remove rebuilds the
 * procedure's PreRequiredProcedures from those rows in their current order and records an undo
 * point.
 */
using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Data;
using SELVEVIK.Lists.Project_Files;
using SELVEVIK.Managers;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SELVEVIK.Lists
{
    using Procedure = SELVEVIK.Data.Procedure;
    public class ProcedurePreRequiredList : MonoBehaviour
    {
        public GameObject PreabObject;

        public Transform             ListHolder;
        public List<ProcedurePreRequiredItem> AllPreRequiredItems;

        public UnityEvent OnItemRemoved;
        
        public ProjectFileSelectManager ProjectFileSelectManagerRef;

        public void CreateList()
        {
            Reset();

            // Ids that match no procedure in ApplicationConfig.ProjectProcedures get no row, so
            // the next write-back leaves them out of the list.
            foreach (string pr in ProcedureIOSceneManager.Instance.ActiveProcedure.PreRequiredProcedures)
            {
                Procedure foundProcedure = ApplicationConfig.ProjectProcedures.Find(procedure =>
                {
                    return procedure.ProcedureIdentifier == pr;
                });

                if(foundProcedure != null)
                    CreateItem(foundProcedure);
            }
        }

        public void RemovePreRequired(int preRef)
        {
            // preRef is a list index, and after RemoveAt the later rows shift down. RefreshListId
            // renumbers them; for example, removing index 1 from rows 0, 1, 2 turns the old row 2
            // into row 1.
            Destroy(AllPreRequiredItems[preRef].gameObject);

            AllPreRequiredItems.RemoveAt(preRef);

            OnItemRemoved.Invoke();
            RefreshListId();
            RefreshProcedurePreRequiredList("1");
            RedoUndoManager.Instance.AddHistoryPoint("Removed Pre Required");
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
            foreach (ProcedurePreRequiredItem t in AllPreRequiredItems) Destroy(t.gameObject);

            AllPreRequiredItems.Clear();
        }

        public void CreateItem(Procedure itemInfo)
        {
            GameObject  NewListItem    = Instantiate(PreabObject);

            NewListItem.transform.parent      = ListHolder;
            NewListItem.transform.localScale  = Vector3.one;

            NewListItem.SetActive(true);

            ProcedurePreRequiredItem item = NewListItem.GetComponent<ProcedurePreRequiredItem>();

            // The id is the count before adding, which equals the new row's index.
            item.Init(itemInfo.ProcedureName, AllPreRequiredItems.Count, itemInfo);
            item.ListManager = this;

            AllPreRequiredItems.Add(item);
        }

        public void SelectNewPreRequired()
        {
            ProjectFileSelectManagerRef.OpenPanelForSelect(io =>
            {
                // A null result means nothing was picked, so nothing changes.
                if (io != null)
                {
                    CreateItem(io);
                    RefreshProcedurePreRequiredList("0");
                    RedoUndoManager.Instance.AddHistoryPoint("Pre Required Selected");
                }
            });

        }

        public void RefreshProcedurePreRequiredList(string id)
        {
            Debug.Log("Refresh List" + id);
            List<string> outlist = new List<string>();
            foreach (var V in AllPreRequiredItems)
            {
                outlist.Add(V.ProcedureRef.ProcedureIdentifier);
            }
            
            // Replaces the whole list rather than editing it in place; the id argument is only
            // logged.
            ProcedureIOSceneManager.Instance.ActiveProcedure.PreRequiredProcedures = outlist;
        }
    }
}
