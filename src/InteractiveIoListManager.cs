/*
 * Selection panel listing every InteractiveIO fetched from InteractiveIONetworkManager, grouped
 * under headers built from each item's slash-separated InteractiveIOPath. Start registers the
 * static Instance and requests the list. When the list arrives, CreateList destroys the old
 * headers and items and rebuilds them. Update polls the search field and reruns OnSearch on any
 * change. OnSearch filters items by case-insensitive name and switches headers in or out of search
 * mode. Callers store a callback with OpenPanelForSelect. The panel calls it with the chosen item,
 * or with null on cancel, and then closes.
 */
using SELVEVIK;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELVEVIK.Managers.Panelmanager;

public class InteractiveIoListManager : Panel
{
    public List<InteractiveIO> AllInteractiveIos;

    public InteractiveIoListItem ListItemPrefab;
    public GameObject GroupHeaderItemPrefab;

    public List<InteractiveIoListItem> AllInteractiveIoListItems;
    public List<ListItemHeader> AllInteractiveIoHeaders;

    public Transform ListContentBase;

    public static InteractiveIoListManager Instance;

    public InputField SearchInput;
    public string LastSearchInput;

    public UnityEngine.Events.UnityEvent OnTextUpdate;

    /// <summary>
    /// This holds the Action&lt;InteractiveIO&gt; from OpenPanelForSelect and is called through
    /// DynamicInvoke. It is null until OpenPanelForSelect has run.
    /// </summary>
    public Delegate CurrentAction;

    public override void Start()
    {
        Instance = this;
        base.Start();
        UpdateInteractiveIOList();
    }

    public void Update()
    {
        // Polling each frame also catches text set from code, not only typing.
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
        if (!SearchInput) return;

        // For empty text only the headers leave search mode. Item visibility is not reset here.
        if (SearchInput.text == "")
        {
            foreach (var header in AllInteractiveIoHeaders)
            {
                header.SetSearchState(false);
            }
        }
        else
        {
            foreach (var header in AllInteractiveIoHeaders)
            {
                header.SetSearchState(true);
            }
            foreach (var item in AllInteractiveIoListItems)
            {
                // Both sides are lowercased, so "val" matches "Valve".
                if (item.ThisInteractiveIo.ActionName.ToLower().Contains(SearchInput.text.ToLower()))
                {
                    item.gameObject.SetActive(true);
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }
        }
        OnTextUpdate.Invoke();
        // Forces a layout rebuild so the new active states show in the same frame.
        Canvas.ForceUpdateCanvases();
    }

    public void UpdateInteractiveIOList()
    {
        InteractiveIONetworkManager.GetAllInteractiveIOs()
            .Then(l =>
            {
                Debug.Log("Found " + l.Count + " IOS");
                this.AllInteractiveIos = l;
                CreateList();
            });
    }

    public void ClearAllInteractiveIoHeaders()
    {
        foreach (var item in AllInteractiveIoHeaders)
        {
            Destroy(item.gameObject);
        }
        AllInteractiveIoHeaders.Clear();
    }
    public void ClearAllInteractiveIoListItems()
    {
        foreach (var item in AllInteractiveIoListItems)
        {
            Destroy(item.gameObject);
        }
        AllInteractiveIoListItems.Clear();
    }
    public void CreateList()
    {
        ClearAllInteractiveIoHeaders();
        ClearAllInteractiveIoListItems();

        for (int i = 0; i < AllInteractiveIos.Count; i++)
        {
            CreateNewItem(AllInteractiveIos[i]);
        }
    }

    public void CreateNewItem(InteractiveIO item)
    {
        GameObject newItem = Instantiate(ListItemPrefab.gameObject);
        newItem.name = item.ActionName;
        InteractiveIoListItem iOListItem = newItem.GetComponent<InteractiveIoListItem>();
        iOListItem.ThisInteractiveIo = item;
        // For "Tools/Valve", this finds or creates a Tools header under ListContentBase and a
        // Valve header under Tools, and the item is parented to Valve.
        newItem.transform.parent = GetItemParent(item.InteractiveIOPath);
        newItem.transform.localScale = Vector3.one;
        AllInteractiveIoListItems.Add(iOListItem);

        // A new item starts visible only if the header it sits under is open.
        bool isVisable = newItem.transform.parent.GetComponent<ListItemHeader>().IsOpen;
        newItem.SetActive(isVisable);

        newItem.transform.parent.GetComponent<ListItemHeader>().PreSearchState = false;


        // Paths with at most two segments, such as "Tools/Valve", also mark the item's direct
        // header as root, even though that header is nested.
        if (item.InteractiveIOPath.Split('/').Length <= 2)
        {
            newItem.transform.parent.GetComponent<ListItemHeader>().IsRoot = true;
        }


    }

    /// <summary>
    /// Finds or creates the header for each part of the path and returns the last one
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public Transform GetItemParent(string path)
    {
        string[] pathParts = path.Split('/');

        Transform parent = ListContentBase;
        for (int i = 0; i < pathParts.Length; i++)
        {
            // Segments come from splitting on '/', so Find only looks among direct children by
            // name. An existing header with that name is reused.
            if (parent.Find(pathParts[i]))
            {
                parent = parent.Find(pathParts[i]);
            }
            else
            {
                parent = CreateNewHeader(pathParts[i], parent).transform;
            }
        }


        return parent;
    }

    public GameObject CreateNewHeader(string name, Transform parent)
    {
        GameObject go = Instantiate(GroupHeaderItemPrefab);
        go.name = name;
        go.transform.parent = parent;
        go.transform.localScale = Vector3.one;
        ListItemHeader header = go.GetComponent<ListItemHeader>();
        header.SetHeaderText(name);
        AllInteractiveIoHeaders.Add(header);

        // Only top-level headers are marked root and activated here. Nested headers keep the
        // prefab's active state.
        if (parent == ListContentBase)
        {
            header.IsRoot = true;
            go.SetActive(true);
        }
        return go;
    }

    public void OpenPanelForSelect(Action<InteractiveIO> selectedInteractiveIo)
    {
        this.CurrentAction = selectedInteractiveIo;
        OpenPanel();
    }

    public void OnItemSelected(InteractiveIoListItem selectedItem)
    {
        CurrentAction.DynamicInvoke(selectedItem.ThisInteractiveIo);
        ClosePanel();
    }

    public void OnSelectCanceled()
    {
        // Wrapping null in an array passes one null argument. DynamicInvoke(null) would pass no
        // arguments and fail the one-parameter call.
        CurrentAction.DynamicInvoke(new object[] { null });
        ClosePanel();
    }

    public InteractiveIO GetInteractiveIoById(string id)
    {
        // Returns null when no item has this id.
        return AllInteractiveIos.Find(io => io.InteractiveStepID == id);
    }


}
