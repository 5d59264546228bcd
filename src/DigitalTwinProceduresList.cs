/*
 * Shows a project's folders and regular procedures as a collapsible, searchable tree on top of
 * RecycleHierarchyList. SetProceduresList rebuilds the whole tree from flat folder and procedure
 * lists, linking each entry to its parent by identifier, then reopens folders by identifier and
 * restores the scroll position. Typing in searchInput filters entries by name, ignoring spaces and
 * case. Opening a folder while a search is active clears the search first and then reveals that
 * folder. Clicking a procedure raises OnProcedureSelected with its identifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using TMPro;
using UnityEngine;

public class DigitalTwinProceduresList : RecycleHierarchyList<DigitalTwinProcedureItemData, NoEvents>
{
    [SerializeField] private TMP_InputField searchInput;

    public event Action<string> OnProcedureSelected;

    #region Init

    public void SetProceduresList(List<Folder> folders, List<Procedure> items)
    {
        // Read before Clear so the scroll offset survives the rebuild; on a call made before the
        // list is initialized, nothing is saved or restored.
        var previousNormalizedScrollPosition = IsInitialized ? GetVirtualAbstractNormalizedScrollPosition() : 0;

        var expandedFolders = GetItems()
            .Where(item => item.CanCollapsed && !item.IsCollapsed);

        Clear();

        // A null or empty list adds nothing; folders are added before procedures.
        if (folders != null && folders.Count > 0)
        {
            AddAllFolders(folders);
        }

        if (items != null && items.Count > 0)
        {
            AddAllItems(items);
        }


        foreach (var oldFolder in expandedFolders)
        {
            // Rebuilt entries are new DigitalTwinProcedureItemData objects, so each old folder is
            // matched to its replacement by Identifier. The updateUi argument is false so that
            // RefreshList below redraws the list once.
            var folder = Find(item => item.Identifier == oldFolder.Identifier);
            if (folder != null)
            {
                OpenFolder(folder, false);
            }
        }


        RefreshList();

        if (IsInitialized)
        {
            SetVirtualAbstractNormalizedScrollPosition(previousNormalizedScrollPosition, true, out _, false);
        }
    }

    #endregion

    #region Lifecycle

    protected override void Awake()
    {
        searchInput.onValueChanged.AddListener(OnSearch);
        searchInput.onSelect.AddListener(OnSearchSelected);

        base.Awake();
    }

    protected override void DrawViewer(
        Viewer<DigitalTwinProcedureItemData, NoEvents> holder,
        DigitalTwinProcedureItemData data)
    {
        holder.Draw(data);
    }

    #endregion

    #region OnClickCallbacks

    protected override void ConnectViewerEvents(
        DigitalTwinProcedureItemData data,
        NoEvents viewerEvents,
        RecyclableItemHolderEvents holderEvents)
    {
        if (data.IsFolder)
        {
            holderEvents.OnCollapse = (val) => Collapse(data);
            holderEvents.OnOpen = (val) => OpenFolder(data);
            // While searching, a click always opens the folder, which also clears the search;
            // otherwise it toggles between open and collapsed.
            holderEvents.OnClick = (val) =>
            {
                if (IsSearching || data.IsCollapsed)
                {
                    OpenFolder(data);
                }
                else
                {
                    Collapse(data);
                }
            };
        }
        else
        {
            holderEvents.OnClick = (val) => OnProcedureSelected?.Invoke(data.Identifier);
        }
    }

    #endregion

    #region ItemListController

    private void OpenFolder(DigitalTwinProcedureItemData folder, bool updateUi = true)
    {
        if (IsSearching)
        {
            OnSearch("");
            // One frame after the search has been cleared, the folder's ancestors are opened, the
            // folder is expanded and it is scrolled into view.
            Functions.instance.CallInXFrames(() =>
            {
                OpenItemPath(folder);
                Open(folder, false, updateUi);
                ScrollToItem(folder);
            }, 1);
        }
        else
        {
            Open(folder, HotkeyManager.IsKey(HotKey.Control), updateUi);
        }
    }

    private void OpenItem(DigitalTwinProcedureItemData data)
    {
        var visibleItem = Find((visibleItem) => visibleItem.Identifier == data.Identifier);

        if (IsSearching)
        {
            OnSearch("");
            OpenItemPath(visibleItem);
        }
        else
        {
            OnProcedureSelected?.Invoke(data.Identifier);
            OnSearch("");
        }
    }

    #region Search

    private void OnSearch(string text)
    {
        // Spaces are removed and letters lowercased, the same way SearchFilter treats names:
        // typing "Pump S" gives "pumps", which is found in "Pump Start" normalized to "pumpstart".
        var searchText = text.Replace(" ", "").ToLower();
        Search(searchText, SearchFilter);
    }

    private void OnSearchSelected(string text)
    {
        // Reapplies the existing query when the field regains focus; an empty field leaves the
        // current list as it is.
        if (!text.IsNullOrEmpty())
        {
            OnSearch(text);
        }
    }

    private bool SearchFilter(
        string text,
        DigitalTwinProcedureItemData data)
    {
        // An empty query is contained in every name, so clearing the search with OnSearch("")
        // matches all entries.
        return data.Name.Replace(" ", "").ToLower().Contains(text);
    }

    #endregion

    #endregion

    #region ItemListConstructors

    private void AddAllFolders(List<Folder> folders)
    {
        // Folders whose NumberOfItems is zero are left out; the rest are added in order of
        // FolderName.
        var foldersWithItems = folders
            .Where(folder => folder.NumberOfItems > 0)
            .OrderBy(folder => folder.FolderName);

        foreach (var folder in foldersWithItems)
        {
            AddFolder(folder);
        }
    }

    private void AddFolder(Folder folder)
    {
        // A missing parent or the literal "root" is mapped to an empty parent identifier.
        var parentIdentifier = folder.ParentFolder.IsNullOrEmpty() ||
                               folder.ParentFolder == "root"
            ? ""
            : folder.ParentFolder;

        var data = new DigitalTwinProcedureItemData
        {
            Name = folder.FolderName,
            IsFolder = true,
            IsCollapsed = true,
            Identifier = folder.FolderIdentifier
        };

        Add(data, parentIdentifier, false);
    }

    private void AddAllItems(List<Procedure> items)
    {
        // Only REGULAR procedures are listed, in order of ProcedureName.
        var procedures = items
            .Where(item => item.ProcedureType == ProcedureTypeEnum.REGULAR)
            .OrderBy(item => item.ProcedureName);

        foreach (var item in procedures)
        {
            AddItem(item);
        }
    }

    private void AddItem(Procedure item)
    {
        var parentIdentifier = item.ParentFolder.IsNullOrEmpty() ||
                               item.ParentFolder == "root"
            ? ""
            : item.ParentFolder;

        var data = new DigitalTwinProcedureItemData
        {
            Name = item.ProcedureName,
            IsFolder = false,
            IsCollapsed = true,
            Identifier = item.ProcedureIdentifier
        };

        Add(data, parentIdentifier, false);
    }

    #endregion

    public TMP_InputField GetSearchInputField()
    {
        return searchInput;
    }
}
