/*
 * Recycling hierarchical list showing either a project's folders and procedures or a flat
 * favorites list. SetProjectList and SetFavoritesList rebuild the content from scratch, sorted by
 * name. Project rows are added under their parent folder, and SetProjectList can restore the
 * previous selection, expanded folders and scroll position. ConnectViewerEvents wires folder rows
 * to open and collapse, and item rows to toggle the shared static selection; the selected row's
 * send button raises OnSendData. Typing filters names ignoring case and spaces. Opening anything
 * during a search first clears the search and opens the path to that entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Data;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using Frontline.ScriptableData.Events;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using InnovationJam.UI.ScriptableData;
using static SELVEVIK.Tools.Functions;


public class ChatProjectList : RecycleHierarchyList<ChatProjectItemData, ChatProjectItemEvents>
{
    [SerializeField] private TMP_InputField searchInput;
    [SerializeField] private GameObject contentHolder;
    [SerializeField] private GameObject loadingIcon;
    [SerializeField] private ScriptableEventListener<bool> setChatKnowledgeBaseLoadingStateEvent;

    public event Action<ChatProjectItemData> OnSendData;

    /// <summary>
    /// Set by SetProjectList and copied into each item's ProjectName. SetFavoritesList resets it to
    /// empty.
    /// </summary>
    private string currentProject;
    
    protected override void Awake()
    {
        searchInput.onValueChanged.AddListener(OnSearch);
        searchInput.onSelect.AddListener(OnSearchSelected);
        // An external scriptable event switches between the content and the loading icon.
        setChatKnowledgeBaseLoadingStateEvent += SetIsLoading;
        base.Awake();
    }

    /// <summary>
    /// Reapplies a non-empty filter when the field is selected again.
    /// </summary>
    private void OnSearchSelected(string text)
    {
        if (!text.IsNullOrEmpty())
        {
            OnSearch(text);
        }
    }

    protected override void OnDestroy()
    {
        searchInput.onValueChanged.RemoveListener(OnSearch);
        searchInput.onSelect.RemoveListener(OnSearchSelected);
        setChatKnowledgeBaseLoadingStateEvent -= SetIsLoading;
        base.OnDestroy();
    }


    protected override void DrawViewer(Viewer<ChatProjectItemData, ChatProjectItemEvents> holder, ChatProjectItemData data)
    {
        holder.Draw(data);
    }

    protected override void ConnectViewerEvents(ChatProjectItemData data, ChatProjectItemEvents viewerEvents, RecyclableItemHolderEvents holderEvents)
    {
        // Folder rows expand and collapse and have no send action. Item rows toggle selection and
        // can send.
        if (data.IsFolder)
        {
            holderEvents.OnClick = val =>
            {
                ChatProjectItemData.SelectedItem = null;
                // A click opens the folder while searching or when it is collapsed. An expanded
                // folder is collapsed instead.
                if (IsSearching || data.IsCollapsed)
                {
                    OpenFolder(data);
                }
                else
                {
                    Collapse(data);
                }
            };

            holderEvents.OnOpen = val =>
            {
                OpenFolder(data);
            };

            holderEvents.OnCollapse = val =>
            {
                Collapse(data);
            };
            viewerEvents.OnSendClicked = null;
        }
        else
        {
            holderEvents.OnClick = val => { OpenItem(data); };
            viewerEvents.OnSendClicked = () =>
            {
                OnSendData?.Invoke(data);
                ChatProjectItemData.SelectedItem = null;
            };
        }
    }

    private void OpenItem(ChatProjectItemData item)
    {
        // Finds the list's own instance by Identifier. SelectedItem is set to that instance
        // because IsSelected compares references.
        var itemToRefresh = Find(visibleItem => visibleItem.Identifier == item.Identifier);
        
        if (IsSearching)
        {
            // Clears the filter, then expands the folders leading to the item.
            OnSearch("");
            OpenItemPath(itemToRefresh);
        }
        
        // Clicking the selected item deselects it. Any other item becomes the single selection.
        if (item.IsSelected)
        {
            ChatProjectItemData.SelectedItem = null;
        }
        else
        {
            ChatProjectItemData.SelectedItem = itemToRefresh;
        }
        Refresh(false, false);
    }

    private void OpenFolder(ChatProjectItemData folder, bool updateUi = true)
    {
        if (IsSearching)
        {
            OnSearch("");
            // After the search is cleared, the work waits one frame; then the folder's path is
            // expanded, the folder is opened and the list scrolls to it.
            Functions.Instance.CallInXFrames(() =>
            {
                OpenItemPath(folder);
                Open(folder, false, updateUi);
                ScrollToItem(folder);
            }, 1);
        }
        else
        {
            Open(folder, false, updateUi);
        }
    }

    public void SetFavoritesList(List<QuickAccessPanelItemData> favorites)
    {
        // Favorites are not tied to a project, so the project name is cleared and the placeholder
        // changed.
        currentProject = "";
        searchInput.placeholder.GetComponent<FrontlineText>().text = "Search in My Favorites";
        Clear();

        if (favorites != null && favorites.Count > 0)
        {
            var items = favorites.OrderBy(item => item.ProcedureName);
            foreach (var item in items)
            {
                var favoriteData = new ChatProjectItemData()
                {
                    Name = item.ProcedureName,
                    ProjectRef = item.ProjectRef,
                    ProjectName = item.ProcedureName,
                    Workspace = ApplicationConfig.ActiveDomain,
                    IsFolder = false,
                    ItemType = item.ProcedureType,
                    IsCollapsed = false,
                    Identifier = item.ProcedureIdentifier
                };
                Add(favoriteData);
            }
        }
        RefreshList();
    }

    public void SetProjectList(string currentProject, List<Folder> folders, List<Procedure> items, bool saveState = false)
    {
        // The scroll position and the selected Identifier are read before Clear throws away the
        // current rows.
        var previousVerticalNormalizedScroll = GetVirtualAbstractNormalizedScrollPosition();
        var lastSelected = ChatProjectItemData.SelectedItem == null ? "" : ChatProjectItemData.SelectedItem.Identifier;
        var allExpandedCollapsables = GetItems().Where(item => item.CanCollapsed && !item.IsCollapsed);
        
        searchInput.placeholder.GetComponent<FrontlineText>().text = $"Search in {currentProject}";
        // The old instance is dropped. When saveState is set, the selection is restored below by
        // Identifier on the new rows.
        ChatProjectItemData.SelectedItem = null;
        this.currentProject = currentProject;
        Clear();

        // Folders are added before items, and each group is sorted by name.
        if (folders != null && folders.Count > 0)
        {
            AddAllFolders(folders);
        }

        if (items != null && items.Count > 0)
        {
            AddAllItems(items);
        }

        if (saveState && lastSelected != "")
        {
            // Find may return null if the item is gone, which leaves nothing selected.
            ChatProjectItemData.SelectedItem = Find(vsItem => vsItem.Identifier == lastSelected);
        }
        
        if (saveState)
        {
            foreach (var visibleItem in allExpandedCollapsables)
            {
                OpenFolder(visibleItem, false);
            }
        }
        
        RefreshList();
        if (saveState)
        {
            // Jumps straight back to the saved normalized scroll position.
            SetVirtualAbstractNormalizedScrollPosition(previousVerticalNormalizedScroll, jumpToValue:true, out _);
        }
    }

    private void AddAllItems(List<Procedure> items)
    {
        var orderedItems = items.OrderBy(item => item.ProcedureName);
        foreach (var procedure in orderedItems)
        {
            AddItem(procedure);
        }
    }

    private void AddAllFolders(List<Folder> folders)
    {
        var orderedFolders = folders.OrderBy(folder => folder.FolderName);
        foreach (var folder in orderedFolders)
        {
            AddFolder(folder);
        }
    }

    private void AddItem(Procedure item)
    {
        // An empty parent or "root" means top level, passed as an empty parent id.
        var parentFolderGuid = item.ParentFolder.IsNullOrEmpty() || item.ParentFolder == "root" ? "" : item.ParentFolder;
        var itemData = new ChatProjectItemData()
        {
            Name = item.ProcedureName,
            ProjectRef = item.ProjectRef,
            ProjectName = currentProject,
            Workspace = ApplicationConfig.ActiveDomain,
            ItemType =  item.ProcedureType,
            IsCollapsed = false,
            IsFolder = false,
            Identifier = item.ProcedureIdentifier
        };
        Add(itemData, parentFolderGuid);
    }

    private void AddFolder(Folder folder)
    {
        var parentFolderGuid = folder.ParentFolder.IsNullOrEmpty() || folder.ParentFolder == "root" ? "" : folder.ParentFolder;
        var folderData = new ChatProjectItemData()
        {
            Name = folder.FolderName,
            ProjectRef = folder.ProjectRef,
            Workspace = ApplicationConfig.ActiveDomain,
            ItemType = null,
            IsCollapsed = true,
            IsFolder = true,
            Identifier = folder.FolderIdentifier
        };
        Add(folderData, parentFolderGuid);
    }

    private void OnSearch(string text)
    {
        // Spaces are removed and letters lowered, as in SearchFilter. For example, "P Check"
        // becomes "pcheck", which matches "Pump Check" as "pumpcheck".
        var searchText = text.Replace(" ", "").ToLower();
        // A non-empty query drops the selection. An empty query leaves it alone.
        if (!text.IsNullOrEmpty() && ChatProjectItemData.SelectedItem != null)
        {
            ChatProjectItemData.SelectedItem = null;
        }

        Search(searchText, SearchFilter);
    }

    private bool SearchFilter(string text, ChatProjectItemData data)
    {
        return data.Name.Replace(" ","").ToLower().Contains(text);
    }

    public void CancelSearch()
    {
        searchInput.text = "";
        // Disables the field; ChatKnowledgeBaseViewer.Draw enables it again through AllowSearch
        // one frame later.
        SetSearchState(false);
    }

    public void AllowSearch()
    {
        SetSearchState(true);
    }

    public void SetIsLoading(bool isLoading)
    {
        // Content and loading icon are always shown opposite to each other.
        contentHolder.SetActive(!isLoading);
        loadingIcon.SetActive(isLoading);
    }

    public void SetSearchState(bool isActive)
    {
        searchInput.interactable = isActive;
    }
}
