/*
 * Drives the knowledge base page, which moves between the workspace's project list, one project's
 * folders and items, and search results within that project. Projects, folders and items come from
 * sibling controllers as callback results, and are cached in dictionaries and in shared scriptable
 * variables that the draw methods read. `path` holds the current location as workspace marker
 * (null), project identifier, then folder identifiers; the page viewer and breadcrumbs are redrawn
 * from it. Loads run as one tracked coroutine at a time, which raises the fetching events and the
 * loading overlay. Navigation requests that arrive before the project list has loaded wait until
 * `IsProjectsLoaded` becomes true.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Frontline;
using Frontline.DigitalTwinEditor;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.ContextMenu;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Modules.Popups;
using SELVEVIK.NetworkManager;
using SELVEVIK.Tools;
using MaterialUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.Serialization;
using Option = SELVEVIK.FunctionalPatterns.Option;
using SELVEVIK.Static;

/// <summary>
/// Controller for Knowledge base (Quick access page)
/// </summary>
public class KnowledgeBaseController : FrontlineUIController
{
    [SerializeField, Header("Variables")]
    private ScriptableVariable<Project> activeProject;

    /// <summary>
    /// Folder identifier to folder for the open project; the whole dictionary is replaced on each
    /// load, and empty folders are removed after counting.
    /// </summary>
    [SerializeField] private ScriptableVariable<Dictionary<string, Folder>> allProjectFolders;

    /// <summary>
    /// Item identifier to item for the open project; search, navigation, context menus and drawing
    /// all resolve identifiers through it.
    /// </summary>
    [SerializeField] private ScriptableVariable<Dictionary<string, Procedure>> activeProjectItems;

    [SerializeField] private ScriptableVariable<bool> supportProceduresAndMedia;

    /// <summary>
    /// When true, items are fetched including unpublished data and the section titles get a
    /// trailing asterisk; changing it reloads through ToggleUnpublishedView.
    /// </summary>
    [SerializeField] private ScriptableVariable<bool> viewUnpublishedData;


    [SerializeField, Header("Services")]
    private DigitalTwinNetworkService digitalTwinNetworkService;

    [SerializeField] private PopupsService popupsService;


    [FormerlySerializedAs("OnFetchingStart"), SerializeField, Header("Events")]
    private ScriptableEventInvoker OnFetchingProjectStart;

    [FormerlySerializedAs("OnFetchingEnd"), SerializeField]
    private ScriptableEventInvoker OnFetchingProjectEnd;

    /// <summary>
    /// Raised from outside to reload whatever is shown, either the active project or the project
    /// list.
    /// </summary>
    [SerializeField] private ScriptableEventListener onRefreshKnowledgeBaseEvent;
    /// <summary>
    /// Raised with the identifier of an item after its deletion succeeds and the page has been
    /// asked to refresh.
    /// </summary>
    [SerializeField] private ScriptableEventInvoker<string> knowledgeBaseItemDeletedEvent;

    private Dictionary<string, Project> allProjects = new Dictionary<string, Project>();
    /// <summary>
    /// Parent folder identifier to the identifiers of its child folders; top-level folders sit
    /// under "" or "root".
    /// </summary>
    private readonly Dictionary<string, List<string>> foldersChildren = new Dictionary<string, List<string>>();
    /// <summary>
    /// Parent folder identifier to the identifiers of the items directly inside it, using the same
    /// "" or "root" keys for top level.
    /// </summary>
    private readonly Dictionary<string, List<string>> foldersItems = new Dictionary<string, List<string>>();

    /// <summary>
    /// Items whose type is Fusion; they are listed on the project's main page and again in every
    /// folder view.
    /// </summary>
    private Dictionary<string, Procedure> allDigitalTwins = new Dictionary<string, Procedure>();

    /// <summary>
    /// Looked up by name from the global registry in Awake rather than assigned in the inspector;
    /// it is null if the lookup fails.
    /// </summary>
    private ScriptableVariable<bool> wasLoggedInAsGuest;

    private ScriptableVariable<Workspace> activeWorkspace;

    private Viewer<BreadcrumbsData, BreadcrumbsEvents> breadcrumbsViewer;
    private Viewer<KnowledgeBasePageData, KnowledgeBaseItemEvents> pageViewer;

    private FavoritsAndRecentlyViewdController favoritesAndRecentlyViewedController;
    private TopBarController topBarController;

    /// <summary>
    /// Index 0 is the workspace (null), index 1 the project identifier, later entries are folder
    /// identifiers from the top down; a count of 1 or less means the project list, and 2 means the
    /// project's main page.
    /// </summary>
    private List<string> path = new List<string>();
    private string publishedDigitalTwinTitle = "Digital Twins";
    /// <summary>
    /// The asterisked titles are used while viewUnpublishedData is true.
    /// </summary>
    private string unpublishedDigitalTwinTitle = "Digital Twins*";
    private string publishedFlowTitle = "Interactive flows and Media";
    private string unpublishedFlowTitle = "Interactive flows and Media*";
    /// <summary>
    /// Non-null only while a load started by StartFetching is running; FetchingEnumerator sets it
    /// back to null when its routine ends.
    /// </summary>
    private Coroutine fetchingCoroutine;
    private KnowledgeBasePageData pageData;

    private bool isFetching => fetchingCoroutine != null;
    public bool IsProjectsLoaded { get; private set; }

    /// <summary>
    /// Returns a fresh list on each access, so changes to it do not affect allProjects.
    /// </summary>
    public List<Project> GetProjects => allProjects?.Values.ToList();
    
    private void Awake()
    {
        // These subscriptions are removed again in OnDestroy.
        viewUnpublishedData.OnValueChanged += ToggleUnpublishedView;

        onRefreshKnowledgeBaseEvent += OnRefreshKnowledgeBase;

        if (GlobalScriptableData.TryToGetScriptableVariable("Active Workspace", out activeWorkspace))
        {
            activeWorkspace.OnValueChanged += OnActiveWorkspaceChanged;
        }

        GlobalScriptableData.TryToGetScriptableVariable("Was Logged In As Guest", out wasLoggedInAsGuest);
    }

    private IEnumerator Start()
    {
        // Gives both shared variables fresh empty dictionaries before any project is opened, so
        // later Clear and lookup calls have a dictionary to work on.
        activeProjectItems.Value = new Dictionary<string, Procedure>();
        allProjectFolders.Value = new Dictionary<string, Folder>();
        
        // After a deep-link launch the active project, procedure and folder are kept, so
        // ShowContent below can open that project instead of the list.
        if (DeepLinkManager.Instance.wasThisApplicationOpenedWithDeeplink == false)
        {
            ResetActiveData();
        }
        
        // Waits one frame before looking up the viewers and controllers it subscribes to.
        yield return null;

        breadcrumbsViewer = GetViewer<BreadcrumbsViewer>();
        favoritesAndRecentlyViewedController = GetController<FavoritsAndRecentlyViewdController>();
        topBarController = GetController<TopBarController>();
        topBarController.OnSearch += OnSearch;

        if (breadcrumbsViewer) breadcrumbsViewer.GetEvents().OnPathSelected += OnBreadcrumbsSelected;

        pageViewer = GetViewer<KnowledgeBasePageViewer>();
        var events = pageViewer.GetEvents();
        events.OnItemChosen += OnItemChosen;
        events.OnContextMenu += OnItemContextMenu;
        events.OnPreviousFolderClicked += OnPreviousFolderPressed;
        events.OnReturnToProjectsClicked += ReturnToProjectsList;

        favoritesAndRecentlyViewedController.onItemClicked += OpenQuickAccessItem;
        favoritesAndRecentlyViewedController.onMoveToItemClicked += NavigateToItem;

        // Starts at the workspace level; ShowContent then picks the project list or the active
        // project.
        path = new List<string>() {null};
        
        ShowContent();
        
        // The deep-link flag stays set for five seconds after startup and is then cleared.
        yield return new WaitForSeconds(5f);
        
        DeepLinkManager.Instance.wasThisApplicationOpenedWithDeeplink = false;

        // If all overlay panels are closed while a load is still running, the loading popup is
        // opened again. OnEndFetching also calls CloseAllPanels, but FetchingEnumerator clears
        // fetchingCoroutine first, so that call does not reopen it.
        GetController<OverlayCanvasController>().OnCloseAllPanels +=
            (() =>
            {
                if(isFetching) ShowOverlayLoadingPanel();
            });
    }

    /// <summary>
    /// Reloads the active project with a new fetch, or reloads and draws the project list when
    /// there is none or it is empty.
    /// </summary>
    private void OnRefreshKnowledgeBase()
    {
        var project = activeProject.Value;
        if (project == null || project.IsEmpty())
        {
            DrawProjects();
        }
        else
        {
            OpenProject(project.ProjectIdentifier);
        }
    }
    
    /// <summary>
    /// Only the two identifiers are used; the item is opened once navigation into its project has
    /// finished.
    /// </summary>
    private void OpenQuickAccessItem(string itemIdentifier, string projectIdentifier, bool isFolder, bool isProcedure)
    {
        NavigateToItem(projectIdentifier, itemIdentifier, () => OpenItem(itemIdentifier));
    }
    
    #region BreadcrumbsAndSearch
    private string search;

    /// <summary>
    /// arr is the breadcrumb path up to the clicked entry, in the same layout as `path`.
    /// </summary>
    private void OnBreadcrumbsSelected(string[] arr)
    {
        // While a search is showing, any breadcrumb click just leaves the search and does not
        // change `path`.
        if (!string.IsNullOrEmpty(search))
        {
            OnSearch("");
            return;
        }

        path = arr.ToList();
        // A click on the workspace entry leaves the project: the active project is cleared along
        // with all cached folders and items, and ShowContent then draws the project list.
        if (path.Count <= 1)
        {
            ApplicationConfig.ActiveProject = null;
            SELVEVIK.Static.ApplicationConfig.ActiveProject = null;
            ClearLists();
            ShowContent();
        }
        else
        {
            DrawFoldersAndItems();
        }
    }

    /// <summary>
    /// Searches only within the folders and items of the open project; matching is done on the
    /// input with spaces removed and lowercased, for example "Pump Room" becomes "pumproom".
    /// </summary>
    private void OnSearch(string text)
    {
        var searchInput = text.Replace(" ", "").ToLower();

        // Nothing to do when no search is active and the input is empty.
        if (string.IsNullOrEmpty(search) && string.IsNullOrEmpty(searchInput)) return;
        
        if (string.IsNullOrEmpty(searchInput))
        {
            ShowContent();
            return;
        }

        // On entering search mode the breadcrumbs are drawn with empty data.
        if (string.IsNullOrEmpty(search) && !string.IsNullOrEmpty(searchInput))
        {
            breadcrumbsViewer.Draw(new BreadcrumbsData()
            {
            });
        }

        search = text;

        if (string.IsNullOrEmpty(searchInput)) return;

        // The results are items of every type, despite the local name.
        var projects = activeProjectItems.Value.Values.Where(item => item.SearchText.Contains(searchInput)).ToList();
        var folders = allProjectFolders.Value.Values
            .Where(folder => folder.SearchText.Contains(searchInput))
            .ToList();

        pageData.Projects = null;
        pageData.Folders = folders;

        // Newest LastUpdate first, and items with equal LastUpdate are ordered by name; the same
        // order is used in both folder views.
        pageData.Procedures = projects.OrderByDescending((procedure) => procedure.LastUpdate)
            .ThenBy(procedure => procedure.ProcedureName)
            .ToList();

        pageData.AllItemsTitle = viewUnpublishedData.Value ? unpublishedFlowTitle : publishedFlowTitle;
        pageData.CurrentFolderName =  "";
        pageData.DigitalTwinTitle =
            viewUnpublishedData.Value ? unpublishedDigitalTwinTitle : publishedDigitalTwinTitle;
        pageData.PreviousFolderName = "All Projects";
        pageViewer.Draw(pageData);
        
        topBarController.ShowSearch(search);
    }

    /// <summary>
    /// Rebuilds `path` from the folder's ancestry so a folder opened from search results gets a
    /// full breadcrumb trail. For folder C with parent B, B with parent A, and A with parent
    /// "root", `path` becomes [null, project, A, B]; OpenFolder then appends C. The folder itself
    /// is not added here.
    /// </summary>
    private void GetPath(string folderId)
    {
        path.Clear();
        path.Add(null);
        path.Add(SELVEVIK.Static.ApplicationConfig.ActiveProject.ProjectIdentifier);

        // An unknown folder leaves `path` at the project's main page.
        if (!allProjectFolders.Value.TryGetValue(folderId, out var folder)) return;
        folderId = folder.ParentFolder;

        while (!string.IsNullOrEmpty(folderId) && folderId != "root")
        {
            // Each ancestor goes in right after the project, so the top folder ends up first.
            path.Insert(2, folderId);
            if (!allProjectFolders.Value.TryGetValue(folderId, out folder)) break;
            folderId = folder.ParentFolder;
        }
    }

    /// <summary>
    /// Drops the deepest entry; going back from the main project page (count 2 to 1) returns to the
    /// project list.
    /// </summary>
    private void OnPreviousFolderPressed()
    {
        path.RemoveAt(path.Count - 1);

        if (path.Count <= 1)
        {
            ReturnToProjectsList();
        }
        else
        {
            DrawFoldersAndItems();
        }
    }

    #endregion

    /// <summary>
    /// Same steps as clicking the workspace breadcrumb: clear the active project and all cached
    /// data, then draw the project list.
    /// </summary>
    private void ReturnToProjectsList()
    {
        ApplicationConfig.ActiveProject = null;
        SELVEVIK.Static.ApplicationConfig.ActiveProject = null;
        ClearLists();
        ShowContent();
    }

    /// <summary>
    /// Clears the selection kept in ApplicationConfig, which ShowContent and OpenItem-related code
    /// read to decide what to show.
    /// </summary>
    private static void ResetActiveData()
    {
        ApplicationConfig.ActiveProject = null;
        ApplicationConfig.ActiveProcedure = null;
        ApplicationConfig.ActiveFolder = null;
    }

    public void NavigateToItemAndOpenIt(string projectIdentifier, string itemIdentifier)
    {
        NavigateToItem(projectIdentifier: projectIdentifier, itemIdentifier: itemIdentifier, () => OpenItem(itemIdentifier));
    }
    
    private void NavigateToItem(string projectIdentifier, string itemIdentifier)
    {
        NavigateToItem(projectIdentifier, itemIdentifier, null);
    } 
    /// <summary>
    /// Opens the item's project if it is not already open, moves `path` to the item's folder,
    /// highlights it and then runs callback.
    /// </summary>
    private void NavigateToItem(string projectIdentifier, string itemIdentifier, System.Action callback)
    {
        // Before the first project list has arrived the project cannot be looked up, so the
        // request is repeated once IsProjectsLoaded is true.
        if (!IsProjectsLoaded)
        {
            StartCoroutine(NavigateToItemAfterProjectsWasLoaded(projectIdentifier, itemIdentifier, callback));
            return;
        }
        
        if (ApplicationConfig.ActiveProject == null ||
            projectIdentifier != ApplicationConfig.ActiveProject.ProjectIdentifier)
        {
            // InitProject can finish twice, once with cached data and once with fetched data, so
            // OpenProject's completion and NavigateToItemInProject can run twice. This wrapper
            // makes sure callback itself runs at most once.
            System.Action callOnceWrapper = null;

            callOnceWrapper += callback;
            // When the wrapper is invoked, the invocation list is read before this handler removes
            // callback, so the first call still runs callback; later calls run only this removal
            // handler.
            callOnceWrapper += () => callOnceWrapper -= callback;
            
            OpenProject(projectIdentifier, () => NavigateToItemInProject(itemIdentifier, callOnceWrapper));
        }
        else
        {
            NavigateToItemInProject(itemIdentifier, callback);
        }
    }

    IEnumerator NavigateToItemAfterProjectsWasLoaded(string projectIdentifier, string itemIdentifier, System.Action callback)
    {
        yield return new WaitUntil(() => IsProjectsLoaded);
        
        NavigateToItem(projectIdentifier, itemIdentifier, callback);
    }
    
    /// <summary>
    /// Does nothing if the item is not in the open project.
    /// </summary>
    private void NavigateToItemInProject(string itemIdentifier, System.Action callback)
    {
        if (!activeProjectItems.Value.TryGetValue(itemIdentifier, out var procedure)) return;
        if (procedure == null) return;

        // Fusion items appear on the main page and in every folder view, so the current `path` is
        // kept.
        if (procedure.ProcedureType == ProcedureTypeEnum.Fusion)
        {
            ShowContent(itemIdentifier);
            callback?.Invoke();
            return;
        }

        var parentFolder = procedure.ParentFolder;

        // Walks up from the item's folder, putting each folder in front, until the parent is no
        // longer a known folder. For an item in C, with C under B and B under A, and A's parent
        // "root" not being a folder key, `path` becomes [null, project, A, B, C]. If the item's
        // folder is unknown, `path` is left as it was.
        if (allProjectFolders.Value.ContainsKey(parentFolder))
        {
            path.Clear();

            var folder = allProjectFolders.Value[parentFolder];

            while (allProjectFolders.Value.ContainsKey(folder.ParentFolder))
            {
                path.Insert(0, folder.FolderIdentifier);
                folder = allProjectFolders.Value[folder.ParentFolder];
            }

            // The walk stops on the topmost known folder without adding it, so it is added here.
            path.Insert(0, folder.FolderIdentifier);
            path.Insert(0, ApplicationConfig.ActiveProject.ProjectIdentifier);
            path.Insert(0, null);
        }

        ShowContent(itemIdentifier);
        callback?.Invoke();
    }

    /// <summary>
    /// Builds a favorites toggle for the item and, only for digital twins, a Delete entry whose
    /// visibility follows the move-or-delete permission.
    /// </summary>
    private void OnItemContextMenu(string identifier)
    {
        Procedure item = activeProjectItems.Value[identifier];

        if (item == null) return;

        ContextMenuItemData itemData;
        List<ContextMenuItemData> itemsData = new List<ContextMenuItemData>();
        if (favoritesAndRecentlyViewedController.IsFavorite(identifier))
        {
            itemData = new ContextMenuItemData()
            {
                Text = () => "Remove from favorites",
                Icon = AppIcons.Type.FavoriteSelected,
                IconColor = ContentColor.Secondary,
                Callback = () => favoritesAndRecentlyViewedController.RemoveFavorite(item),
            };
            itemsData.Add(itemData);
        }
        else
        {
            itemData = new ContextMenuItemData()
            {
                Text = () => "Add to favorites",
                Icon = AppIcons.Type.FavoriteUnselected,
                IconColor = ContentColor.Secondary,
                Callback = () => favoritesAndRecentlyViewedController.AddFavorite(item),
            };
            itemsData.Add(itemData);
        }

        if (item.IsDigitalTwin)
        {
            itemsData.Add(new ContextMenuItemData()
            {
                Text = () => "Delete",
                Icon = AppIcons.Type.Trash,
                IconColor = ContentColor.Danger,
                Callback = OnDeleteButtonClicked(identifier),
                IsVisible = PermissionsManager.CanMoveOrDeleteItems
            });
        }

        FrontlineContextMenuManager.OpenContextMenu(itemsData.ToArray());
    }

    /// <summary>
    /// Returns the handler for the Delete entry: it asks for confirmation, and only the "Delete"
    /// choice sends the request.
    /// </summary>
    private System.Action OnDeleteButtonClicked(string identifier) =>
        () =>
        {
            var popupOptions = new PopupOptionBase[]
            {
                new PopupOption("Cancel", null),
                new PopupOption("Delete", () =>
                {
                    Promise promise = null;
                    // The identifier is looked up in the digital twins first, then in all items;
                    // if neither has it, promise stays null and nothing happens.
                    if (allDigitalTwins.TryGetValue(identifier, out Procedure digitalTwin))
                    {
                        promise = digitalTwinNetworkService.DeleteItem(digitalTwin);
                    }
                    else if (activeProjectItems.Value.TryGetValue(identifier, out Procedure item))
                    {
                        promise = digitalTwinNetworkService.DeleteItem(item);
                    }

                    // On success the page reloads through OnRefreshKnowledgeBase before the
                    // deletion event is raised; on failure the error is logged and a toast is
                    // shown.
                    promise?.Then(() =>
                                 {
                                     ToastManager.ShowInstantly("Item deleted");
                                     OnRefreshKnowledgeBase();
                                     knowledgeBaseItemDeletedEvent.Invoke(identifier);
                                 })
                                 .Fail((e) =>
                                 {
                                     Debug.LogError(e);
                                     ToastManager.ShowInstantly("Failed to delete item");
                                 });
                })
            };
            popupsService.ShowMultiChoiceMessage("This is Permanent!",
                "Once deleted, this item cannot be restored. Do you want to delete it?", true, null, popupOptions);
        };


    /// <summary>
    /// Empties the shared folder and item dictionaries in place along with the local indexes, so
    /// anyone else holding these dictionaries also sees them empty.
    /// </summary>
    private void ClearLists()
    {
        activeProjectItems.Value.Clear();
        allProjectFolders.Value.Clear();
        allDigitalTwins.Clear();

        foldersChildren.Clear();
        foldersItems.Clear();
    }


    #region BrowserNavigation

    /// <summary>
    /// Projects take precedence over folders; anything else is treated as an item.
    /// </summary>
    private void OnItemChosen(string identifier, bool isFolder, bool isProject)
    {
        if (isProject)
        {
            OpenProject(identifier);
            return;
        }

        if (isFolder)
        {
            OpenFolder(identifier);
            return;
        }

        OpenItem(identifier);
    }

    /// <summary>
    /// Identifier of the item being fetched directly from the network; the IsLoading predicate
    /// built in DrawProjects compares against it, and it is reset to "" once the item opens.
    /// </summary>
    string loadingItemIdentifier = "";

    void OpenItem(string identifier)
    {
        // While a load is running the cached items may be replaced at any time, so the item is
        // fetched by identifier from the endpoint that matches viewUnpublishedData. The item is
        // opened only when the request resolves; there is no failure handler, so
        // loadingItemIdentifier keeps its value if it fails.
        if (isFetching)
        {
            loadingItemIdentifier = identifier;
            
            if (viewUnpublishedData.Value)
            {
                NetworkManager.GetUnpublishedProcedureById(identifier)
                              .Then(result =>
                              {
                                  GetController<KnowledgeBaseItemsController>()
                                         .OpenItem(identifier, result, activeProjectItems.Value);

                                  loadingItemIdentifier = "";
                              });
            }
            else
            {
                UserNetworkManager.GetProcedureById(identifier)
                                  .Then(result =>
                                  {
                                      GetController<KnowledgeBaseItemsController>()
                                         .OpenItem(identifier, result, activeProjectItems.Value);
                                      
                                      loadingItemIdentifier = "";
                                  });
            }
            return;
        }

        // Outside a load, unknown identifiers are ignored.
        if (!activeProjectItems.Value.TryGetValue(identifier, out Procedure procedure))
        {
            return;
        }

        GetController<KnowledgeBaseItemsController>().OpenItem(identifier, procedure, activeProjectItems.Value);
    }

    private void OpenFolder(string identifier)

    {
        // When the folder was picked from search results, `path` is first rebuilt from the
        // folder's ancestors.
        if (search != "")
        {
            GetPath(identifier);
        }

        // Keeps a folder from being appended twice, for example when GetPath has already placed it
        // or it is already the current folder.
        if (!path.Contains(identifier))
        {
            path.Add(identifier);
        }

        DrawFoldersAndItems();
    }

    #endregion

    #region FetchingProject

    /// <summary>
    /// Only one load is tracked: starting a new one stops the coroutine held in fetchingCoroutine
    /// and replaces it.
    /// </summary>
    private void StartFetching(IEnumerator routine, bool showOverlayLoading = true)
    {
        if (fetchingCoroutine != null) StopCoroutine(fetchingCoroutine);

        fetchingCoroutine = StartCoroutine(FetchingEnumerator(routine, showOverlayLoading));
    }

    private void StopFetching()
    {
        if (fetchingCoroutine != null) StopCoroutine(fetchingCoroutine);
        fetchingCoroutine = null;
        OnStartFetching(true);
    }

    /// <summary>
    /// Wraps a load routine: raises the start event (and the overlay if requested), waits for the
    /// routine to finish, then clears the handle before OnEndFetching so isFetching is already
    /// false when the panels close.
    /// </summary>
    private IEnumerator FetchingEnumerator(IEnumerator routine, bool showOverlayLoading = true)
    {
        OnStartFetching(showOverlayLoading);
        yield return routine;
        fetchingCoroutine = null;
        OnEndFetching();
    }

    private void ShowOverlayLoadingPanel()
    {
        GetController<OverlayCanvasController>().OpenFetchingPopup("Checking for updates");
    }

    private void OnStartFetching(bool showOverlayLoading = true)
    {
        OnFetchingProjectStart.Invoke();

        if (showOverlayLoading) ShowOverlayLoadingPanel();
    }

    /// <summary>
    /// Closes overlay panels only when the fetching popup is the current one, so a panel the user
    /// opened during the load stays open.
    /// </summary>
    private void OnEndFetching()
    {
        var overlayCanvasController = GetController<OverlayCanvasController>();

        // CloseAllPanels closes every panel, which is why it runs only when the fetching popup is
        // the current one.
        if (overlayCanvasController.CurrentPage == OverlayCanvasPanel.FetchingPopup)
        {
            overlayCanvasController.CloseAllPanels();
        }

        OnFetchingProjectEnd.Invoke();
    }

    #endregion

    /// <summary>
    /// When the lookup yields a project, it becomes the active project, fusion data is updated, and
    /// its folders and items are loaded; the content is drawn and callback is run each time
    /// InitProject completes. An unknown identifier does nothing.
    /// </summary>
    void OpenProject(string identifier, System.Action callback = null)
    {
        Option.Do(allProjects.LookUp(identifier), 
                  (project) =>
                  {
                      ApplicationConfig.ActiveProject = project;
                      Functions.UpdateFusionData();
                      StartFetching(InitProject(() =>
                      {
                          ShowContent();
                          callback?.Invoke();
                      }));
                  });
    }
    
    /// <summary>
    /// Change the active project through a deeplink, and return the old active project through the restoreCallback delegate
    /// </summary>
    /// <param name="newActiveProject"></param>
    /// <returns></returns>
    public void SetActiveProject(Project newActiveProject, out System.Action restoreCallback)
    {
        // Only the scriptable variable is swapped; the returned callback does not write the old
        // value back, it reopens the old project by identifier or reloads the project list when
        // there was none.
        var currentActiveProject = activeProject.Value;
        activeProject.Value = newActiveProject;

        restoreCallback = () =>
        {
            if (currentActiveProject == null || currentActiveProject.IsEmpty())
            {
                DrawProjects();
            }
            else
            {
                OpenProject(currentActiveProject.ProjectIdentifier);
            }
        };
    }

    /// <summary>
    /// selectedItem is passed on to the page data so the viewer can highlight that item; it is
    /// ignored on the project list.
    /// </summary>
    private void ShowContent(string selectedItem = "")
    {
        if (ApplicationConfig.ActiveProject == null || string.IsNullOrEmpty(ApplicationConfig.ActiveProject.ProjectIdentifier))
        {
            DrawProjects();
        }
        else
        {
            DrawFoldersAndItems(selectedItem);
        }
    }

    /// <summary>
    /// Draws either the project's main page or the folder named by the last entry of `path`, and
    /// always leaves search mode first. It reuses the page data created by DrawProjects and
    /// overwrites its fields.
    /// </summary>
    private void DrawFoldersAndItems(string selectedItem = "")
    {
        search = "";
        topBarController.ShowSearch(search);
        // Top-level folders and items may have "" or "root" as parent, so both keys are merged
        // here.
        if (path.Count <= 2 /*main project page*/)
        {
            var allIdentifiers = new List<string>();

            if (foldersChildren.ContainsKey(""))
                allIdentifiers.AddRange(foldersChildren[""]);
            if (foldersChildren.ContainsKey("root"))
                allIdentifiers.AddRange(foldersChildren["root"]);

            // A set, because a digital twin stored at top level is in both foldersItems and
            // allDigitalTwins and must be listed once.
            var allItems = new HashSet<string>();

            if (foldersItems.ContainsKey(""))
                foreach (var procedure in foldersItems[""])
                    allItems.Add(procedure);
            if (foldersItems.ContainsKey("root"))
                foreach (var procedure in foldersItems["root"])
                    allItems.Add(procedure);

            foreach (var procedure in allDigitalTwins)
                allItems.Add(procedure.Key);

            ApplicationConfig.ActiveFolder = "root";
            pageData.Projects = null;
            // Every identifier in foldersChildren is expected to be in allProjectFolders; empty
            // folders are removed from both together in PopulateItemsAndFolders.
            pageData.Folders = allIdentifiers.Select(id => allProjectFolders.Value[id]).ToList();
            
            pageData.Procedures = allItems.Select(id => activeProjectItems.Value[id])
                                          .OrderByDescending((procedure) => procedure.LastUpdate)
                                          .ThenBy(procedure => procedure.ProcedureName)
                                          .ToList();
            pageData.SelectedItem = selectedItem;
            pageData.AllItemsTitle = viewUnpublishedData.Value ? unpublishedFlowTitle : publishedFlowTitle;
            pageData.DigitalTwinTitle =
                viewUnpublishedData.Value ? unpublishedDigitalTwinTitle : publishedDigitalTwinTitle;
            pageData.CurrentFolderName = "";
            pageData.PreviousFolderName = "All Projects";
            pageData.ShowSearch = true;
            pageData.CurrentSearch = search;
            pageData.ShowContent = supportProceduresAndMedia.Value;
            pageViewer.Draw(pageData);

            // The breadcrumbs show the workspace name and the project name.
            var pathList = new List<(string, string)> {((string)null, activeWorkspace.Value.DisplayName),  (
                                                          ApplicationConfig.ActiveProject.ProjectIdentifier, ApplicationConfig.ActiveProject.ProjectName)};
            // Resets `path` to exactly the workspace and project, dropping any deeper folders.
            path = new List<string>() {null, ApplicationConfig.ActiveProject.ProjectIdentifier};

            if (breadcrumbsViewer) breadcrumbsViewer.Draw(new BreadcrumbsData() {path = pathList});
        }
        else
        {
            // The last `path` entry is the folder being shown and becomes the active folder.
            ApplicationConfig.ActiveFolder = path.Last();
            var parentFolderIdentifier = path.Last();

            var allIdentifiers = new List<string>();
            if (foldersChildren.ContainsKey(parentFolderIdentifier))
            {
                allIdentifiers.AddRange(foldersChildren[parentFolderIdentifier]);
            }

            var allProcedures = foldersItems.ContainsKey(parentFolderIdentifier)
                                    ? foldersItems[parentFolderIdentifier]
                                          .Select(identifier => activeProjectItems.Value[identifier]).ToList()
                                    : new List<Procedure>();


            // Digital twins are added to every folder's list, not only the folder they belong to.
            allProcedures.AddRange(allDigitalTwins.Values);

            // Removes the twins that already came from this folder's own item list.
            var procedures = allProcedures.Distinct();

            var currentFolderName = allProjectFolders.Value.ContainsKey(path.Last())
                                        ? allProjectFolders.Value[path.Last()].FolderName
                                        : "";
            var previousFolderName = "";
            
            // The back label shows the parent folder's name, or the project name when the parent
            // entry is the project identifier.
            if (path.Count > 1)
            {
                previousFolderName = allProjectFolders.Value.ContainsKey(path[path.Count - 2])
                                         ? allProjectFolders.Value[path[path.Count - 2]].FolderName
                                         : SELVEVIK.Static.ApplicationConfig.ActiveProject.ProjectName;
            }

            pageData.Projects = null;
            pageData.Folders = allIdentifiers.Select(id => allProjectFolders.Value[id]).ToList();
            pageData.Procedures = procedures.OrderByDescending((procedure) => procedure.LastUpdate)
                                            .ThenBy(procedure => procedure.ProcedureName)
                                            .ToList();
            pageData.SelectedItem = selectedItem;
            pageData.AllItemsTitle = viewUnpublishedData.Value ? unpublishedFlowTitle : publishedFlowTitle;
            pageData.DigitalTwinTitle =
                viewUnpublishedData.Value ? unpublishedDigitalTwinTitle : publishedDigitalTwinTitle;
            pageData.CurrentFolderName = currentFolderName;
            pageData.PreviousFolderName = previousFolderName;
            pageData.ShowSearch = true;
            pageData.CurrentSearch = search;
            pageViewer.Draw(pageData);

            var pathList = new List<(string, string)>();
            
            // Turns each `path` entry into an (identifier, label) pair: null is the workspace
            // name, folder ids get folder names, and project ids get project names. Identifiers
            // found in neither dictionary are left out of the breadcrumbs.
            foreach (var folderIdentifier in path)
            {
                if (folderIdentifier == null) {
                    pathList.Add(((string)null, activeWorkspace.Value.DisplayName));
                } else if (allProjectFolders.Value.ContainsKey(folderIdentifier))
                {
                    pathList.Add((folderIdentifier,
                                                allProjectFolders.Value[folderIdentifier].FolderName));
                }
                else
                {
                    if (allProjects.TryGetValue(folderIdentifier, out var project))
                    {
                        pathList.Add((folderIdentifier, project.ProjectName));
                    }
                }
            }

            if (breadcrumbsViewer) breadcrumbsViewer.Draw(new BreadcrumbsData() {path = pathList});
        }
    }

    /// <summary>
    /// Leaves any open project, reloads the project list, and draws it with search hidden and no
    /// breadcrumbs.
    /// </summary>
    private void DrawProjects()
    {
        StopFetching();
        activeProject.Value = null;

        StartFetching(GetAllProjects(() =>
        {
            if (allProjects != null)
            {
                ResetActiveData();
                
                // The only place page data is created; the folder and search views later overwrite
                // its fields on this same object.
                pageData = new KnowledgeBasePageData
                {
                    Projects = allProjects.Values.ToList(),
                    Folders = null,
                    Procedures = null,
                    IsLoading = (item => 
                                    isFetching && 
                                    item.Procedure != null && 
                                    item.Procedure.ProcedureIdentifier == loadingItemIdentifier)
                };
                pageViewer.Draw(pageData);
                topBarController.HideSearch(true);
                if (breadcrumbsViewer) breadcrumbsViewer.Draw(new BreadcrumbsData() {path = null});
                
            }
        }));
    }

    /// <summary>
    /// Asks the projects controller for the list and polls every frame until it arrives or about
    /// 120 seconds of frame time have passed. Callback runs even when nothing arrived, and
    /// IsProjectsLoaded is set only after the callback, so waiting navigation resumes after the
    /// list is drawn.
    /// </summary>
    private IEnumerator GetAllProjects(System.Action callback)
    {
        // Cleared first so navigation requests made during the reload wait in
        // NavigateToItemAfterProjectsWasLoaded.
        IsProjectsLoaded = false;
        var projectsController = GetController<KnowledgeBaseProjectsController>();
        List<Project> projects = null;
        projectsController.GetAllAvailableProjects(list => projects = list);

        var counter = 0f;

        // Waits up to about 120 seconds of frame time for the project list. If it is still null
        // after that, the previously loaded projects are kept.
        while (counter < 120f && projects == null)
        {
            counter += Time.deltaTime;
            yield return null;
        }

        if (projects != null)
        {
            projectsController.InitProjects(projects);

            allProjects.Clear();
            foreach (var project in projects) allProjects[project.ProjectIdentifier] = project;
        }
        callback?.Invoke();
        IsProjectsLoaded = true;
    }

    /// <summary>
    /// Loads the open project's data in two passes. Cached folders and items are used at once only
    /// if both results came back before the check below; then, if the device has a network
    /// connection, fresh data is requested and waited for up to about 120 seconds. Each pass that
    /// gets both lists repopulates the indexes and runs callback, so callback can run twice.
    /// </summary>
    private IEnumerator InitProject(System.Action callback)
    {
        // Waits one frame before the controllers are asked for data.
        yield return null;

        var foldersController = GetController<KnowledgeBaseFoldersController>();
        var itemsController = GetController<KnowledgeBaseItemsController>();

        List<Folder> folders = null;
        List<Procedure> items = null;
        foldersController.GetAllLocalFolders(list => folders = list);
        itemsController.GetAllLocalItems(list => items = list);

        // The check runs right after the requests, so data that arrives later than this is ignored
        // for the cached pass.
        if (folders != null && items != null)
        {
            PopulateItemsAndFolders(callback, folders, items, foldersController);
        }

        // When offline, only the cached data (if any) is shown.
        if(Application.internetReachability == NetworkReachability.NotReachable) yield break;
        
        folders = null;
        items = null;
        foldersController.GetAllFolders(list => folders = list);
        itemsController.GetAllItems(list => items = list, viewUnpublishedData.Value);

        var counter = 0f;

        while (counter < 120f && (folders == null || items == null))
        {
            counter += Time.deltaTime;
            yield return null;
        }

        // On timeout the cached data, if it was shown, stays in place and callback is not run
        // again.
        if (folders == null || items == null)
        {
            yield break;
        }

        PopulateItemsAndFolders(callback, folders, items, foldersController);
    }

    /// <summary>
    /// Rebuilds every index from the given lists: folders and items grouped by parent, Fusion items
    /// collected as digital twins, and new dictionaries put into the shared variables. A repeated
    /// identifier overwrites the earlier entry in the dictionaries but is listed again under its
    /// parent.
    /// </summary>
    private void PopulateItemsAndFolders(System.Action callback, List<Folder> folders, List<Procedure> items,
                                         KnowledgeBaseFoldersController foldersController)
    {
        ApplicationConfig.ProjectFolders = folders;
        SELVEVIK.Static.ApplicationConfig.ProjectProcedures = items;
        var currentFolders = new Dictionary<string, Folder>();
        // The previous dictionaries are emptied in place before new ones replace them, so code
        // still holding the old objects sees them empty.
        allProjectFolders.Value.Clear();
        foldersChildren.Clear();
        foreach (var folder in folders)
        {
            currentFolders[folder.FolderIdentifier] = folder;
            if (!foldersChildren.ContainsKey(folder.ParentFolder))
            {
                foldersChildren[folder.ParentFolder] = new List<string>();
            }

            foldersChildren[folder.ParentFolder].Add(folder.FolderIdentifier);
        }

        allProjectFolders.Value = currentFolders;

        var currentItems = new Dictionary<string, Procedure>();
        activeProjectItems.Value.Clear();
        foldersItems.Clear();
        allDigitalTwins.Clear();
        foreach (var item in items)
        {
            currentItems[item.ProcedureIdentifier] = item;
            // Fusion items are recorded both as digital twins and under their parent folder.
            if (item.ProcedureType == ProcedureTypeEnum.Fusion)
            {
                allDigitalTwins[item.ProcedureIdentifier] = item;
            }

            if (!foldersItems.ContainsKey(item.ParentFolder))
            {
                foldersItems[item.ParentFolder] = new List<string>();
            }

            foldersItems[item.ParentFolder].Add(item.ProcedureIdentifier);
        }

        activeProjectItems.Value = currentItems;

        // After InitFoldersList has run with the full lists, each folder's NumberOfItems is read
        // to drop empty ones.
        foldersController.InitFoldersList(folders, items);

        // Folders with NumberOfItems of zero or less are removed from allProjectFolders and from
        // every child list in foldersChildren; collecting them first avoids changing the
        // dictionary while it is being enumerated.
        var removeFolders = new List<string>();

        foreach (var folder in allProjectFolders.Value)
        {
            if (folder.Value.NumberOfItems <= 0)
            {
                removeFolders.Add(folder.Key);
            }
        }

        foreach (var folderIdentifier in removeFolders)
        {
            allProjectFolders.Value.Remove(folderIdentifier);

            foreach (var kv in foldersChildren)
            {
                if (kv.Value.Contains(folderIdentifier))
                {
                    kv.Value.Remove(folderIdentifier);
                }
            }
        }

        callback?.Invoke();
    }

    /// <summary>
    /// Looks only at the projects loaded by the last successful GetAllProjects.
    /// </summary>
    public bool HasProject(string projectIdentifier, out Project project)
    {
        return allProjects.TryGetValue(projectIdentifier, out project);
    }

    /// <summary>
    /// Reloads the project list without the overlay and then, if a project is active, reloads and
    /// redraws that project; otherwise it redraws whatever ShowContent picks.
    /// </summary>
    public void ToggleUnpublishedView(bool viewUnpublished)
    {
        StartFetching(GetAllProjects(() =>
        {
            if (ApplicationConfig.ActiveProject != null)
            {
                StartFetching(InitProject(() => ShowContent()));
            }
            else
            {
                ShowContent();
            }
        }), false);
    }

    /// <summary>
    /// Only guest sessions react to a workspace change, by leaving the active project and reloading
    /// the project list.
    /// </summary>
    private void OnActiveWorkspaceChanged(Workspace a)
    {
        if (!wasLoggedInAsGuest.Value) return;

        activeProject.Value = null;
        DrawProjects();
    }

    #region Cleanup
    
    /// <summary>
    /// Empties the shared folder and item dictionaries, drops this object's references to the
    /// variables and removes the handlers added in Awake.
    /// </summary>
    private void OnDestroy()
    {
        activeProject = null;
        allProjectFolders.Value.Clear();
        allProjectFolders = null;
        activeProjectItems.Value.Clear();
        activeProjectItems = null;
        viewUnpublishedData.OnValueChanged -= ToggleUnpublishedView;
        activeWorkspace.OnValueChanged -= OnActiveWorkspaceChanged;
        onRefreshKnowledgeBaseEvent -= OnRefreshKnowledgeBase;
    }
    
    #endregion
}
