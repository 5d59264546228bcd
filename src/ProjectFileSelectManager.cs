/*
 * Shows a panel listing project procedures grouped under folder headers, for picking one
 * procedure. CreateList destroys the old rows, then builds a ListItemHeader for each folder under
 * ListContentBase. Each procedure goes under the header whose GameObject name equals its
 * ParentFolder, or directly under ListContentBase for "root". Update polls the search field;
 * non-empty text puts the headers in search mode and shows only procedures whose names contain the
 * text. OpenPanelForSelect stores a callback, which selecting or canceling invokes with the
 * procedure or null before the panel closes.
 */
using SELVEVIK;
using SELVEVIK.Static;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELVEVIK.Managers.Panelmanager;

public class ProjectFileSelectManager : Panel
{
    public ProjectFileListItem ListItemPrefab;
    public GameObject GroupHeaderItemPrefab;
    public List<ProjectFileListItem> AllProcedures;
    public List<ListItemHeader> AllFolders;

    public Transform ListContentBase;

    public InputField SearchInput;
    public string LastSearchInput;
    public UnityEngine.Events.UnityEvent OnTextUpdate;

    public System.Delegate CurrentAction;

    public override void Start()
    {
        base.Start();
    }

    public void Update()
    {
        // The field is polled every frame, and each text change reruns the filter.
        if (LastSearchInput != SearchInput.text)
        {
            LastSearchInput = SearchInput.text;
            OnSearch();
        }
    }

    public void OnReset()
    {
        if (SearchInput)
        {
            SearchInput.text = "";
            OnSearch();
        }
    }

    public void OnSearch()
    {
        if (!SearchInput)
            return;

        // Clearing the search restores each folder's open state and shows each procedure whose
        // folder is open.
        if (SearchInput.text == "")
        {
            foreach (ListItemHeader I in AllFolders)
            {
                I.SetSearchState(false);
            }

            foreach (ProjectFileListItem I in AllProcedures)
            {
                ListItemHeader header = I.transform.parent.GetComponent<ListItemHeader>();
                // Each row's visibility comes from its parent header's IsOpen. Rows directly under
                // a parent with no header are shown.
                I.gameObject.SetActive(header ? header.IsOpen : true);
            }
        }
        else
        {
            foreach (ListItemHeader I in AllFolders)
            {
                // Headers go into search mode before the rows are filtered. Their own Update then
                // hides headers with too few visible rows.
                I.SetSearchState(true);
            }

            foreach (ProjectFileListItem I in AllProcedures)
            {
                // Matching is case-insensitive through ToLower, so "Pump" matches "pump check".
                if (I.ProcedureRef.ProcedureName.ToLower().Contains(SearchInput.text.ToLower()))
                {
                    I.gameObject.SetActive(true);
                }
                else
                {
                    I.gameObject.SetActive(false);
                }
            }
        }
        OnTextUpdate.Invoke();
        // Forces layout so the headers' height checks see the rows just shown or hidden.
        Canvas.ForceUpdateCanvases();
    }

    public void ClearAllInteractiveIoHeaders()
    {
        foreach (ListItemHeader I in AllFolders)
        {
            Destroy(I.gameObject);
        }
        AllFolders.Clear();
    }

    public void ClearAllInteractiveIoListItems()
    {
        foreach (ProjectFileListItem I in AllProcedures)
        {
            Destroy(I.gameObject);
        }
        AllProcedures.Clear();
    }

    public void CreateList()
    {
        ClearAllInteractiveIoHeaders();
        ClearAllInteractiveIoListItems();

        //Create folder headers, then the procedures in them
        CreateAllFolders();
        // Folders must exist first, because GetItemParent looks up parents in AllFolders. A
        // procedure whose folder is not found gets no row.
        CreateAllProcedures();
    }

    void CreateAllProcedures()
    {
        for (int i = 0; i < SELVEVIK.Static.ApplicationConfig.ProjectProcedures.Count; i++)
        {
            CreateNewItem(SELVEVIK.Static.ApplicationConfig.ProjectProcedures[i]);
        }
    }


    public void CreateNewItem(SELVEVIK.Data.Procedure item)
    {

        // Returns null when no folder matches, and the row is then skipped.
        Transform itemParent = GetItemParent(item.ParentFolder);

        if (!itemParent)
        {
            return;
        }

        GameObject g = Instantiate(ListItemPrefab.gameObject);
        g.name = item.ProcedureName;

        var mbListItem = g.GetComponent<ProjectFileListItem>();
        mbListItem.ProcedureRef = item;


        g.transform.parent = itemParent;
        g.transform.localScale = Vector3.one;

        AllProcedures.Add(mbListItem);
        // For the root folder the parent is ListContentBase, which may have no ListItemHeader;
        // its items are then shown and the header steps below are skipped.
        var parentHeader = g.transform.parent.GetComponent<ListItemHeader>();
        g.SetActive(!parentHeader || parentHeader.IsOpen);
        if (!parentHeader) return;

        // SetSearchState(true) overwrites this with IsOpen when a search starts.
        g.transform.parent.GetComponent<ListItemHeader>().PreSearchState = false;

        // A FullPath such as "a/b" splits into 2 parts and marks the header as root. "a/b/c"
        // splits into 3 parts and does not.
        if (item.FullPath.Split('/').Length <= 2)
            g.transform.parent.GetComponent<ListItemHeader>().IsRoot = true;
    }

    public Transform GetItemParent(string folderId)
    {
        if (folderId == "root")
        {
            return ListContentBase;
        }

        print(folderId);
        // Matches on the GameObject name, which CreateNewHeader set to the folder identifier.
        var res = AllFolders.Find(header => header.name == folderId);

        if (res)
        {
            return res.transform;
        }
        else
        {
            return null;
        }
    }

    public void CreateAllFolders()
    {
        foreach (SELVEVIK.Data.Folder f in ApplicationConfig.ProjectFolders)
        {
            GameObject header = CreateNewHeader(f.FolderIdentifier, f.FolderName, ListContentBase);
            AllFolders.Add(header.GetComponent<ListItemHeader>());
        }
    }

    public GameObject CreateNewHeader(string name, string textHeader, Transform parent)
    {
        GameObject g = Instantiate(GroupHeaderItemPrefab);
        g.name = name;
        g.transform.parent = parent;
        g.transform.localScale = Vector3.one;


        ListItemHeader listItem = g.GetComponent<ListItemHeader>();
        listItem.SetHeaderText(textHeader);

        AllFolders.Add(listItem);

        // Headers under a parent with no ListItemHeader start visible. Nested headers follow their
        // parent's open state.
        bool state = true;

        if (parent.GetComponent<ListItemHeader>())
        {
            state = parent.GetComponent<ListItemHeader>().IsOpen;
        }

        g.SetActive(state);
        return g;

    }



    public void OpenPanelForSelect(System.Action<SELVEVIK.Data.Procedure> selectedInteractiveIo)
    {
        CurrentAction = selectedInteractiveIo;
        OpenPanel();
    }

    public void OnItemSelected(SELVEVIK.Data.Procedure selectedItem)
    {
        // CurrentAction must have been set by OpenPanelForSelect before this runs.
        CurrentAction.DynamicInvoke(new System.Object[] { selectedItem });
        ClosePanel();
    }

    public void OnSelectCanceled()
    {
        // Passing null signals a cancel to the stored callback.
        CurrentAction.DynamicInvoke(new System.Object[] { null });
        ClosePanel();
    }
}
