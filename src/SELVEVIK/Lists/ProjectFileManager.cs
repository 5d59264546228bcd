/*
 * Builds and keeps up to date a Unity list UI of a project's procedures and folders for the open
 * folder, with search, sorting, multi-selection, drag-to-folder moves and a show-unpublished
 * setting. Data comes from ApplicationConfig's cached lists, from JSON files under the streaming
 * assets path, or from server requests, and every source ends in PopulateProcedureList or
 * PopulateFolderList, which destroy and re-instantiate list items from prefab templates.
 * AllProcedures and AllFolders are assigned together with ApplicationConfig.ProjectProcedures and
 * ProjectFolders, and ApplicationConfig.ActiveFolder decides which items are built. After each
 * rebuild OnSearch hides items that don't match and SortFiles reorders the rest. Before folders
 * are built, UpdateAllFolders counts work-instruction procedures per folder subtree, and folders
 * whose count is zero get no list item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Data;
using SELVEVIK.NetworkManager;
using System.IO;
using Newtonsoft.Json;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using MaterialUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;


namespace SELVEVIK.Lists
{
    using Procedure = SELVEVIK.Data.Procedure;
    /// <summary>
    /// A MonoBehaviour that owns the instantiated list items; its state is spread between its own
    /// lists and static ApplicationConfig fields shared with other components.
    /// </summary>
    public class ProjectFileManager : MonoBehaviour
    {
        /// <summary>
        /// PlayerPrefs key for the show-unpublished choice; it holds 1 for shown and 0 for hidden.
        /// </summary>
        private static string ShowUnpublishedPref = "SHOW_UNPUBLISHED_PROCEDURES";

        //Settings
        public SortFilesBy SortFilesByRef;
        /// <summary>
        /// When true, only procedures of type WorkInstruction get list items; UpdateAllFolders
        /// counts only that type whatever this flag says.
        /// </summary>
        public bool ShowOnlyProcedureType = true;

        //Procedures
        public ProcedureListItem PrefabItem;
        public ProcedureListItem PrefabItemMobile;
        /// <summary>
        /// Items built for the active folder only; cleared and rebuilt by every
        /// PopulateProcedureList call.
        /// </summary>
        public List<ProcedureListItem> ProcedureList;
        /// <summary>
        /// Every procedure of the project in any folder; items are built from its filtered entries.
        /// </summary>
        public List<Procedure> AllProcedures;
        /// <summary>
        /// When true, InitProcedureList schedules RefreshData one second after the list first
        /// loads.
        /// </summary>
        public bool ForceUpdateOnStart = false;

        //Drag Drop Objects
        public bool IsDraggingListItem = false;

        public Toggle ShowUnpublishedToggle;
        public Toggle ShowUnpublishedToggleVR;

        /// <summary>
        /// Floating panel shown during a drag with the selected-item count and the first item's
        /// name.
        /// </summary>
        public DragObjectUi DragObjectUi;

        public UnityEvent OnProcedureSelectedEvent;

        /// <summary>
        /// Full-size loading indicator, used only while no procedures are loaded yet; smallLoading
        /// and refreshBtn below are swapped for later reloads.
        /// </summary>
        public GameObject Loading;

        public GameObject smallLoading, refreshBtn;

        [SerializeField] private VerticalLayoutGroup proceduresAndFoldersLayout;

        public Image PanelBackground;
        public InputField SearchInputField, SearchInputFieldMobile;
        [SerializeField] private GameObject headerMobile;
        [SerializeField] private GameObject closeBtn;
        [SerializeField] private GameObject sortBy;
        [SerializeField]private Button searchOpenBtn;
        [SerializeField] private GameObject searchBar;

        //Folders
        public FolderListItem FolderPrefabItem;
        public FolderListItem FolderPrefabItemMobile;
        public List<FolderListItem> FolderList;
        public List<Folder> AllFolders;

        /// <summary>
        /// Items picked by click or shift-click; the Delete key and drag-and-drop act on every
        /// entry here.
        /// </summary>
        public List<ListItemBase> SelectedItems = new List<ListItemBase>();

        /// <summary>
        /// The single item set by SetActiveItem; it is also added to SelectedItems.
        /// </summary>
        public ListItemBase ActiveItem;

        public bool IsDraggingItems = false;

        public UnityEvent OnFolderChange;
        [SerializeField] private GameObject LargeRefresh;

        //Context Menu
        public List<ContextMenuOption> MultiSelectContextMenuOptions;


        /// <summary>
        /// Sent to the server with procedure requests to include unpublished procedures; set only
        /// through SetShowUnpublished.
        /// </summary>
        public bool ShowUnpublished;

        /// <summary>
        /// Row for going up one folder; hidden at "root" and kept at sibling index 0 by the sort
        /// methods.
        /// </summary>
        public GameObject FolderUpGridGO;
        /// <summary>
        /// Set to Application.streamingAssetsPath in InitProcedureList; procedure and folder JSON
        /// is saved and read there under the project key plus "Procedures" or "Folders".
        /// </summary>
        public string PathToOfflineProjectData;
        

        /// <summary>
        /// On small mobile screens, swaps the desktop templates for mobile ones before the first
        /// build, since items are created under the template's parent.
        /// </summary>
        private void Start()
        {
            if (ApplicationConfig.IsSmallMobile())
            {
                
                if (proceduresAndFoldersLayout != null) proceduresAndFoldersLayout.spacing = 5;
                // Hides the desktop container and makes the mobile template the one
                // PopulateProcedureList instantiates from.
                if (PrefabItemMobile != null)
                {
                    PrefabItem.transform.parent.gameObject.SetActive(false);
                    PrefabItem = PrefabItemMobile;
                    PrefabItemMobile.transform.parent.gameObject.SetActive(true);
                }
                if (FolderPrefabItemMobile != null)
                {
                    FolderPrefabItem.transform.parent.gameObject.SetActive(false);
                    FolderPrefabItem = FolderPrefabItemMobile;
                    FolderPrefabItem.transform.parent.gameObject.SetActive(true);
                }
                if (headerMobile != null)
                {
                    headerMobile.SetActive(true);
                }

                
                sortBy.SetActive(false);
                closeBtn.SetActive(false);

                // OnSearch reads SearchInputField, so after this reassignment searching uses the
                // mobile field.
                SearchInputField.gameObject.SetActive(false);
                SearchInputField = SearchInputFieldMobile;
               
                // The search button only shows or hides the search bar; filtering still runs
                // through OnSearch.
                searchOpenBtn.onClick.AddListener(() =>
                {
                    searchBar.SetActive(!searchBar.activeSelf);
                });

                if (LargeRefresh)
                {
                    LargeRefresh.SetActive(false);
                }
            }

            // Runs after the mobile swap so the first items are built from the right templates.
            InitProcedureList();
        }

        /// <summary>
        /// The up row is shown in every folder but "root".
        /// </summary>
        public void SetFolderUpState()
        {
            if (FolderUpGridGO)
            {
                FolderUpGridGO.SetActive(ApplicationConfig.ActiveFolder != "root");
            }
        }

        /// <summary>
        /// Moves to the parent of ActiveFolderRef; this needs ActiveFolderRef to be set, which
        /// OpenFolder does for every folder id found in AllFolders.
        /// </summary>
        public void FolderUp()
        {
            Folder tempFolder = AllFolders.Find(delegate(Folder folder) { return folder.FolderIdentifier == ApplicationConfig.ActiveFolderRef.ParentFolder; });
            if(tempFolder != null)
            {
                ApplicationConfig.ActiveFolderRef = tempFolder;
                OpenFolder(tempFolder.FolderIdentifier);
            }
            else
            {
                OpenFolder(ApplicationConfig.ActiveFolderRef.ParentFolder);
            }
        }
        

        /// <summary>
        /// Loads from the fastest source at hand: ApplicationConfig's lists if already filled,
        /// otherwise the JSON files saved by earlier server responses; a missing file leaves that
        /// list unchanged.
        /// </summary>
        public void InitProcedureList()
        {
            PathToOfflineProjectData = Application.streamingAssetsPath;
            if(ApplicationConfig.ProjectProcedures != null && ApplicationConfig.ProjectProcedures.Count > 0)
            {
                AllProcedures = ApplicationConfig.ProjectProcedures;
                PopulateProcedureList();
            }else
            {
                LoadLocalProcedureData();
            }
            if(ApplicationConfig.ProjectFolders != null && ApplicationConfig.ProjectFolders.Count > 0)
            {
                AllFolders = ApplicationConfig.ProjectFolders;
                // Passing true clears and recounts folders before building their items.
                PopulateFolderList(true);
            }else
            {
                LoadLocalFolderData();
            }
            

            InitUnpublishedCheckbox();
            
            if (ForceUpdateOnStart) Functions.instance.CallInXSecs(1, RefreshData);
        }

        /// <summary>
        /// Polled each frame; the Delete key acts only while at least one item is selected.
        /// </summary>
        public void Update()
        {
            if (SelectedItems.Count > 0)
            {
                if (Input.GetKeyUp(KeyCode.Delete))
                {
                    PromotDeleteSelected();
                }
            }
        }

        /// <summary>
        /// On confirm, sends "OnDelete" to each selected item's GameObject; DontRequireReceiver
        /// skips objects without that method without an error. The selection is cleared afterwards,
        /// and Cancel changes nothing.
        /// </summary>
        public void PromotDeleteSelected()
        {
            DialogManager.ShowAlert("Are you sure you wish to delete these Files?", () =>
            {
                foreach (ListItemBase Item in SelectedItems)
                {
                    Item.gameObject.SendMessage("OnDelete", SendMessageOptions.DontRequireReceiver);
                }

                SelectedItems.Clear();
            }, "Delete", "Delete Conformation", MaterialIconHelper.GetRandomIcon(), () => { }, "Cancel");
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not shift entries still to be checked; the list is then
        /// rebuilt from AllProcedures.
        /// </summary>
        public void RemoveProcedureItem(ProcedureListItem item)
        {
            for (int i = ProcedureList.Count - 1; i >= 0; i--)
            {
                if (ProcedureList[i] == item)
                {
                    Destroy(item.gameObject);
                    ProcedureList.RemoveAt(i);
                    PopulateProcedureList();
                }
            }
        }

        /// <summary>
        /// Matching is a case-insensitive substring test on procedure name or tags and on folder
        /// name; an empty filter, or no search field, shows everything. For example the filter
        /// "pump" keeps a procedure named "Pump Check" and one tagged "PUMP".
        /// </summary>
        public void OnSearch()
        {
            string filter = SearchInputField ? SearchInputField.text.ToLower() : "";

            foreach (ProcedureListItem ProcedureItem in ProcedureList)
            {
                if (string.IsNullOrEmpty(filter) || ProcedureItem.ThisProcedure.ProcedureName.ToLower().Contains(filter) || ProcedureItem.ThisProcedure.ProcedureTags.ToLower().Contains(filter))
                {
                    ProcedureItem.gameObject.SetActive(true);
                }
                else
                {
                    ProcedureItem.gameObject.SetActive(false);
                }
            }

            foreach (FolderListItem folderItem in FolderList)
            {
                if (string.IsNullOrEmpty(filter) || folderItem.ThisFolder.FolderName.ToLower().Contains(filter))
                {
                    folderItem.gameObject.SetActive(true);
                }
                else
                {
                    folderItem.gameObject.SetActive(false);
                }
            }

            // Reorders after filtering so visible items follow the chosen sort.
            SortFiles();
        }

        /// <summary>
        /// Same checks as RefreshData, but loads only the procedures and folders linked to
        /// ApplicationConfig.DigitalTwinIdentifier instead of the whole project.
        /// </summary>
        public void RefreshModelRelatedData()
        {
            if (SingletonMonoBehavior<UIDataUIManager>.Instance == null || SingletonMonoBehavior<UIDataUIManager>.Instance.UIData.MenuData.IsProcedureButtonOn == false)
                return;

            if (string.IsNullOrEmpty(ApplicationConfig.ActiveWorkspace))
            {
                Debug.LogError("ActiveDomain is empty");
                return;
            }
            if (string.IsNullOrEmpty(ApplicationConfig.ProjectKey))
            {
                Debug.LogError("ProjectIdentifier is empty");
                return;
            }
            // Locked until the request ends; SendRequest and the model-related request turn it
            // back on in both success and failure.
            if (ShowUnpublishedToggle)
                ShowUnpublishedToggle.interactable = false;

            if (PanelBackground != null)
                SetCoverPhoto();

            // An empty project name means ActiveProject is a placeholder, so the full project is
            // fetched; the fetch runs asynchronously and the refresh does not wait for it.
            if (ApplicationConfig.ActiveProject != null && ApplicationConfig.ActiveProject.ProjectName == "")
            {
                ProjectNetworkManager.GetProject(ApplicationConfig.ProjectKey).Then(project =>
                {
                    ApplicationConfig.ActiveProject = project;
                });
            }

            RefreshModelRelatedProcedureList();
            RefreshCustomInteractionList();
        }

        /// <summary>
        /// Reloads all procedures, folders and the loaded procedure's custom interactions from the
        /// server; it does nothing while the menu's procedure button is off or workspace or project
        /// key is empty.
        /// </summary>
        public void RefreshData()
        {
            if (!SingletonMonoBehavior<UIData>.Instance.MenuData.IsProcedureButtonOn)
                return;

            if (string.IsNullOrEmpty(ApplicationConfig.ActiveWorkspace))
            {
                Debug.LogError("ActiveDomain is empty");
                return;
            }
            if (string.IsNullOrEmpty(ApplicationConfig.ProjectKey))
            {
                Debug.LogError("ProjectIdentifier is empty");
                return;
            }
            if (ShowUnpublishedToggle)
                ShowUnpublishedToggle.interactable = false;

            if (PanelBackground != null)
                SetCoverPhoto();

            if (ApplicationConfig.ActiveProject != null && ApplicationConfig.ActiveProject.ProjectName == "")
            {
                ProjectNetworkManager.GetProject(ApplicationConfig.ProjectKey).Then(project =>
                {
                    ApplicationConfig.ActiveProject = project;
                });
            }

            RefreshProcedureList();
            RefreshFolderList();
            RefreshCustomInteractionList();
        }

        /// <summary>
        /// A cover sprite set in the menu data wins; otherwise the project is fetched and its full
        /// cover image is used, or the thumbnail if only that exists. With neither, the background
        /// stays as it is.
        /// </summary>
        private void SetCoverPhoto()
        {
            if (ApplicationConfig.isHPBuild) return;

            // Check if a custom cover image was set in the project settings
            if (SingletonMonoBehavior<UIDataUIManager>.Instance.UIData.MenuData.ProcedurePanelCover != null)
            {
                PanelBackground.sprite = SingletonMonoBehavior<UIDataUIManager>.Instance.UIData.MenuData.ProcedurePanelCover;
                return;
            }

            ProjectNetworkManager.GetProject(ApplicationConfig.ProjectKey).Then(project =>
            {
                if (!string.IsNullOrEmpty(project.ProjectCoverImage))
                {
                    DownloadCoverPhoto(project.ProjectCoverImage);
                }
                else if (!string.IsNullOrEmpty(project.ProjectCoverImageThumb))
                {
                    DownloadCoverPhoto(project.ProjectCoverImageThumb);
                }
            });
        }

        /// <summary>
        /// The null checks matter because the download finishes later, when the panel may already
        /// be destroyed; Unity destroyed objects compare equal to null.
        /// </summary>
        private void DownloadCoverPhoto(string path)
        {
            NetworkManager.NetworkManager.GetFileFromServerUWR(path, this)
            .Then(img =>
            {
                if (PanelBackground == null || img == null)
                    return;

                PanelBackground.sprite = NetworkManager.NetworkManager.CreateSprite(img, 512);
            });
        }
        /// <summary>
        /// The int comes from UI and is cast straight to SortFilesBy; a value matching none of
        /// Name, DateModified or DateCreated makes SortFiles throw ArgumentOutOfRangeException.
        /// </summary>
        public void SetSortState(int id)
        {
            SortFilesByRef = (SortFilesBy)id;
            SortFiles();
        }



        /// <summary>
        /// Each sort sets sibling indices, so the order holds only until the next rebuild, and
        /// OnSearch calls this again after every rebuild.
        /// </summary>
        public void SortFiles()
        {
            switch (SortFilesByRef)
            {
                case SortFilesBy.Name:
                    SortbyName();
                    break;
                case SortFilesBy.DateModified:
                    SortbyDateUpdated();
                    break;
                case SortFilesBy.DateCreated:
                    SortbyDateCreated();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Setting indices 0, 1, 2... in sorted order leaves the items in that order at the front
        /// of their parent; folders start at 1 while the up row is active so it stays first.
        /// </summary>
        private void SortbyName()
        {
            List<FolderListItem> sortedFolders = FolderList.OrderBy(item => item.ThisFolder.FolderName).ToList();
            int indexOffset = 0;
            if (FolderUpGridGO && FolderUpGridGO.activeInHierarchy)
            {
                indexOffset = 1;
            }

            for (int i = 0; i < sortedFolders.Count; i++)
            {
                sortedFolders[i].transform.SetSiblingIndex(i + indexOffset);
            }

            // OrderBy is stable, so procedures with equal names keep their order from
            // AllProcedures.
            List<ProcedureListItem> sortedProcedures = ProcedureList.OrderBy(item => item.ThisProcedure.ProcedureName).ToList();
            for (int i = 0; i < sortedProcedures.Count; i++)
            {
                sortedProcedures[i].transform.SetSiblingIndex(i);
            }
            // Moved last here, so the up row ends at index 0 whether or not it was counted above.
            if (FolderUpGridGO)
            {
                FolderUpGridGO.transform.SetSiblingIndex(0);
            }
        }
        
        /// <summary>
        /// Same pattern as SortbyName keyed on DateCreated, with the up row moved to index 0 before
        /// the folders are placed.
        /// </summary>
        private void SortbyDateCreated()
        {
            List<FolderListItem> sortedFolders = FolderList.OrderBy(item => item.ThisFolder.DateCreated).ToList();
            
            int indexOffset = 0;
            if (FolderUpGridGO && FolderUpGridGO.activeInHierarchy)
            {
                indexOffset = 1;
                FolderUpGridGO.transform.SetSiblingIndex(0);
            }

            for (int i = 0; i < sortedFolders.Count; i++)
            {
                sortedFolders[i].transform.SetSiblingIndex(i + indexOffset);
            }

            List<ProcedureListItem> sortedProcedures = ProcedureList.OrderBy(item => item.ThisProcedure.DateCreated).ToList();
            for (int i = 0; i < sortedProcedures.Count; i++)
            {
                sortedProcedures[i].transform.SetSiblingIndex(i);
            }
        }

        /// <summary>
        /// Same pattern keyed on LastUpdate; UpdateAllFolders may have set a top-level folder's
        /// LastUpdate to "0", which affects this ordering.
        /// </summary>
        private void SortbyDateUpdated()
        {
            List<FolderListItem> sortedFolders = FolderList.OrderBy(item => item.ThisFolder.LastUpdate).ToList();
            int indexOffset = 0;
            if (FolderUpGridGO && FolderUpGridGO.activeInHierarchy)
            {
                indexOffset = 1;
                FolderUpGridGO.transform.SetSiblingIndex(0);
            }
            for (int i = 0; i < sortedFolders.Count; i++)
            {
                sortedFolders[i].transform.SetSiblingIndex(i + indexOffset);
            }
           
            List<ProcedureListItem> sortedProcedures = ProcedureList.OrderBy(item => item.ThisProcedure.LastUpdate).ToList();
            for (int i = 0; i < sortedProcedures.Count; i++)
            {
                sortedProcedures[i].transform.SetSiblingIndex(i);
            }
        }

        /// <summary>
        /// The loading indicator is switched on before validation, and the request's Finally
        /// switches it off.
        /// </summary>
        public void RefreshModelRelatedProcedureList()
        {
            SetLoadingState(true);

            if (string.IsNullOrEmpty(ApplicationConfig.ActiveWorkspace))
            {
                Debug.LogError("ActiveDomain is empty");
                return;
            }

            if (string.IsNullOrEmpty(ApplicationConfig.ProjectKey))
            {
                Debug.LogError("ProjectIdentifier is empty");
                return;
            }

            SendGetModelRelatedProceduresAndFoldersRequest();
        }

        /// <summary>
        /// Starts the full procedure request; folders are loaded separately by RefreshFolderList.
        /// </summary>
        public void RefreshProcedureList()
        {
            SetLoadingState(true);

            if (string.IsNullOrEmpty(ApplicationConfig.ActiveWorkspace))
            {
                Debug.LogError("ActiveDomain is empty");
                return;
            }

            if (string.IsNullOrEmpty(ApplicationConfig.ProjectKey))
            {
                Debug.LogError("ProjectIdentifier is empty");
                return;
            }

            SendRequest();
        }

        /// <summary>
        /// Only acts when a procedure is loaded; the server call runs every time, even when
        /// interactions are already set.
        /// </summary>
        private void RefreshCustomInteractionList()
        {
            if (ApplicationConfig.LoadedProcedure != null)
            {
                if (ApplicationConfig.LoadedProcedure.customInteractionsData == null)
                {
                    // Cached interactions of this procedure are applied first. The server response
                    // below then replaces them and refreshes the cache.
                    LocalCache.Load<List<CustomInteractionData>>("customInteractions")
                        .Select(list => list.FindAll(data => data.ProcedureRef == ApplicationConfig.LoadedProcedure.ProcedureIdentifier))
                        .Do(SetCustomInteractionsData);
                }
                CustomInteractionsNetworkManager.GetAllProcedureInteractions(ApplicationConfig.LoadedProcedure.ProcedureIdentifier, ApplicationConfig.LoadedProcedure.ProjectRef,
                    (customInteractionsData) =>
                {
                    LocalCache.Save("customInteractions", customInteractionsData);
                    SetCustomInteractionsData(customInteractionsData);
                });
            }
        }

        /// <summary>
        /// Re-keys the list by InteractiveStepID, so a duplicate step id keeps the last entry. A
        /// null or empty list leaves the procedure's current interactions as they were.
        /// </summary>
        private void SetCustomInteractionsData(List<CustomInteractionData> customInteractionsData)
        {
            if (customInteractionsData != null && customInteractionsData.Count > 0)
            {
                var customInteractions = new Dictionary<string, CustomInteractionData>();
                foreach (var data in customInteractionsData)
                {
                    customInteractions[data.InteractiveStepID] = data;
                }

                ApplicationConfig.LoadedProcedure.customInteractionsData = customInteractions;
            }
        }

        /// <summary>
        /// Restores the saved choice without saving it again and without starting RefreshData;
        /// nothing happens if the preference was never stored.
        /// </summary>
        private void SetUnpublishedStateFromSave()
        {
            if (ShowUnpublishedToggle != null && PlayerPrefs.HasKey(ShowUnpublishedPref))
            {
                bool state = PlayerPrefs.GetInt(ShowUnpublishedPref) == 1;
                SetShowUnpublished(state, false, false);
            }
        }

        /// <summary>
        /// Entry point for UI toggles: saves the choice and reloads data.
        /// </summary>
        public void SetShowUnpublished(bool state)
        {
            SetShowUnpublished(state, true, true);
        }

        /// <summary>
        /// Both toggles are set to the same state so desktop and VR stay in step.
        /// </summary>
        public void SetShowUnpublished(bool state, bool save, bool refreshData = true)
        {
            if (save) PlayerPrefs.SetInt(ShowUnpublishedPref, state ? 1 : 0);
            ShowUnpublished = state;

            if (ShowUnpublishedToggle != null)
                ShowUnpublishedToggle.isOn = state;

            if (ShowUnpublishedToggleVR != null)
                ShowUnpublishedToggleVR.isOn = state;

            if (refreshData) RefreshData();
        }

        /// <summary>
        /// Also runs from the Inspector context menu through the ContextMenu attribute.
        /// </summary>
        [UnityEngine.ContextMenu("InitUnpublishedCheckbox")]
        private void InitUnpublishedCheckbox()
        {
            // Hidden unless a signed-in user may see unpublished items and the screen is not small
            // mobile; only then is the saved preference applied.
            ShowUnpublishedToggle?.gameObject.SetActive(false);
            if (ApplicationConfig.ActiveUser != null && PermissionsManager.CanSeeUnpublishedItems() && !ApplicationConfig.IsSmallMobile())
            {
                ShowUnpublishedToggle?.gameObject.SetActive(true);
                SetUnpublishedStateFromSave();
            }
        }

        //Send request for all procedures
        private void SendRequest()
        {
            // A null ActiveProject passes a null project id to the request.
            UserNetworkManager.GetAllProcedures_UWR(ApplicationConfig.ActiveProject?.ProjectIdentifier, ShowUnpublished)
            .Then(serverProcedures =>
            {
                // PopulateProcedureList stores the response in
                // ApplicationConfig.ProjectProcedures, and that list is what gets written below.
                PopulateProcedureList(serverProcedures);
                SetLoadingState(false);
                if (SingletonScriptableObject<FusionInfo>.Instance && SingletonScriptableObject<FusionInfo>.Instance.AllowLocalDataSave)
                {
                    try
                    {
                        // Written to the same path LoadLocalProcedureData reads, so the next start
                        // without cached lists shows this data at once; a write error is only
                        // logged.
                        File.WriteAllText(Path.Combine(PathToOfflineProjectData,ApplicationConfig.ProjectKey + "Procedures"),JsonConvert.SerializeObject(ApplicationConfig.ProjectProcedures));
                    }
                    catch (Exception e)
                    {
                        Debug.Log(e);
                    }
                }
                
                if (ShowUnpublishedToggle != null)
                    ShowUnpublishedToggle.interactable = true;
            })
            .Fail(response =>
            {
                Debug.LogError("Failed to update procedures!!");

                SetLoadingState(false);

                if (ShowUnpublishedToggle != null)
                    ShowUnpublishedToggle.interactable = true;
            });
        }

        //Send request for the procedures and folders related to the model
        private void SendGetModelRelatedProceduresAndFoldersRequest()
        {
            // The false argument asks for published procedures only, whatever ShowUnpublished is.
            UserNetworkManager.GetModelRelatedProceduresAndFolders(ApplicationConfig.ActiveProject?.ProjectIdentifier, ApplicationConfig.DigitalTwinIdentifier, false)
            .Then(modelProceduresAdnFolders =>
            {
                ApplicationConfig.ProjectProcedures = modelProceduresAdnFolders.publishedProcedures;
                AllProcedures = modelProceduresAdnFolders.publishedProcedures;

                ApplicationConfig.ProjectFolders = modelProceduresAdnFolders.folders;
                AllFolders = modelProceduresAdnFolders.folders;
                // Folders are rebuilt before procedures; PopulateProcedureList rebuilds folders
                // again at its end.
                PopulateFolderList(true);
                PopulateProcedureList();
            })
            .Fail(response =>
            {
                Debug.LogError("Failed to update procedures!!");
            })
            .Finally(() =>
            {
                SetLoadingState(false);

                if (ShowUnpublishedToggle != null)
                    ShowUnpublishedToggle.interactable = true;
            });
        }

        /// <summary>
        /// Turning on shows the large indicator only when no procedures are loaded; otherwise the
        /// small one replaces the refresh button. Turning off hides both indicators and shows the
        /// refresh button.
        /// </summary>
        private void SetLoadingState(bool state)
        {
            if(state)
            {
                if(ApplicationConfig.ProjectProcedures == null || ApplicationConfig.ProjectProcedures.Count == 0)
                {
                    if (Loading != null) Loading.SetActive(true);
                }
                else
                {
                    if(smallLoading != null) smallLoading.SetActive(true);
                    if(refreshBtn != null) refreshBtn.SetActive(false);
                }
            }
            else
            {

                if (Loading != null) Loading.SetActive(false);
                if(smallLoading != null) smallLoading.SetActive(false);
                if(refreshBtn != null) refreshBtn.SetActive(true);
            }
        }

        /// <summary>
        /// Rebuilds procedure items for ApplicationConfig.ActiveFolder, then filters and sorts them
        /// through OnSearch and rebuilds the folder items.
        /// </summary>
        public void PopulateProcedureList()
        {
            ClearAllProcedureList();
            for (int i = 0; i < AllProcedures.Count; i++)
            {
                Procedure CurrentProcedure = AllProcedures[i];
                if (!ShowOnlyProcedureType || CurrentProcedure.ProcedureType == ProcedureType.WorkInstruction)
                    if (CurrentProcedure.ParentFolder == ApplicationConfig.ActiveFolder)
                    {
                        ProcedureListItem NewListItem = Instantiate(PrefabItem);
                        NewListItem.ThisProcedure = CurrentProcedure;
                        // ID is the index in AllProcedures, not the position among the visible
                        // items.
                        NewListItem.ID = i;
                        NewListItem.transform.localScale = Vector3.one;
                        NewListItem.Filename.text = NewListItem.ThisProcedure.ProcedureName;
                        NewListItem.ProcedureTags.text = NewListItem.ThisProcedure.ProcedureTags;
                        NewListItem.OnItemNameEvent?.Invoke(NewListItem.ThisProcedure.ProcedureName);
                        NewListItem.gameObject.SetActive(true);
                        // The false argument keeps the local transform values set above when the
                        // item joins the template's container.
                        NewListItem.transform.SetParent(PrefabItem.transform.parent, false);

                        // Thumbnails are loaded only off small mobile; a locally stored image is
                        // tried first, then the server.
                        if (!string.IsNullOrEmpty(CurrentProcedure.coverImg) && !ApplicationConfig.IsSmallMobile()) //Desktop browser and hololens
                        {
                            // Takes 10 characters starting 14 from the end, so the path must have
                            // at least 14 characters; for a 40-character path this is indices 26
                            // to 35. The result names the local copy.
                            string fileName = CurrentProcedure.coverImg.Substring(CurrentProcedure.coverImg.Length - 14, 10);
                            bool IsLocalCopy = false;

                            if (Functions.ES3FileExsits != null)
                            {
                                // IsLocalCopy changes only if this callback runs before the check
                                // below; otherwise the server path is used.
                                Functions.ES3FileExsits((fileName), (fileExists) =>
                                {
                                    IsLocalCopy = fileExists;
                                });
                            }

                            // Any exception while reading the local image sets IsLocalCopy to
                            // false, so the image is downloaded instead.
                            try
                            {
                                if (IsLocalCopy)
                                {
                                    Functions.ES3GetTexture((fileName), (img) =>
                                        {
                                            NewListItem.ThumbnailImage.sprite = Functions.ToSprite(img);
                                        }
                                    );
                                }
                            }
                            catch
                            {
                                IsLocalCopy = false;
                            }

                            if (!IsLocalCopy)
                            {
                                // The downloaded sprite is also stored under fileName so later
                                // rebuilds can use the local copy.
                                NetworkManager.NetworkManager.GetFileFromServerUWR(CurrentProcedure.coverImg, this)
                                .Then(img =>
                                {
                                    if (NewListItem.ThumbnailImage == null || img == null)
                                        return;

                                    NewListItem.ThumbnailImage.sprite = NetworkManager.NetworkManager.CreateSprite(img, 256);

                                    if (Functions.ES3SetTexture != null)
                                    {
                                        Functions.ES3SetTexture((fileName), NewListItem.ThumbnailImage.sprite.texture);
                                    }
                                });
                            }
                        }
                        ProcedureList.Add(NewListItem);
                    }
            }
            // OnSearch also sorts; PopulateFolderList then rebuilds folders, whose counts depend
            // on AllProcedures.
            OnSearch();
            PopulateFolderList(true);
        }


        /// <summary>
        /// Makes the server list both the cached project list and the working list before
        /// rebuilding.
        /// </summary>
        public void PopulateProcedureList(List<Procedure> serverProcedures)
        {
            ApplicationConfig.ProjectProcedures = serverProcedures;
            AllProcedures = serverProcedures;
            PopulateProcedureList();            
        }

        /// <summary>
        /// The truth test skips entries whose GameObject is already destroyed.
        /// </summary>
        public void ClearAllProcedureList()
        {
            foreach (ProcedureListItem Item in ProcedureList)
            {
                if (Item)
                {
                    Destroy(Item.gameObject);
                }
            }
            
            ProcedureList.Clear();
        }

        /// <summary>
        /// ActiveProcedure is set before the event fires, so listeners can read it.
        /// </summary>
        public void onProcedureSelected(ProcedureListItem item)
        {
            SELVEVIK.Static.ApplicationConfig.ActiveProcedure = item.ThisProcedure;
            OnProcedureSelectedEvent.Invoke();
        }

        //Used as a custom drag link between Folder UI and ProcedureUI
        public void SetFolderItemsState(bool state)
        {
            foreach (FolderListItem ListItem in FolderList)
            {
                ListItem.gameObject.SetActive(state);
            }
        }

        /// <summary>
        /// Reads the JSON written by SendRequest; if no file exists the list stays as it was.
        /// </summary>
        public void LoadLocalProcedureData()
        {
            if (File.Exists(Path.Combine(PathToOfflineProjectData,ApplicationConfig.ProjectKey + "Procedures")))
            {
                AllProcedures = JsonConvert.DeserializeObject<List<Procedure>>(File.ReadAllText(Path.Combine(PathToOfflineProjectData,ApplicationConfig.ProjectKey + "Procedures")));
                ApplicationConfig.ProjectProcedures = AllProcedures;
                PopulateProcedureList();
            }
        }

        /// <summary>
        /// Reads the JSON written by RefreshFolderList and rebuilds folders with counts recomputed.
        /// </summary>
        public void LoadLocalFolderData()
        {
            if (File.Exists(Path.Combine(PathToOfflineProjectData,ApplicationConfig.ProjectKey + "Folders")))
            {
                AllFolders = JsonConvert.DeserializeObject<List<Folder>>(File.ReadAllText(Path.Combine(PathToOfflineProjectData,ApplicationConfig.ProjectKey + "Folders")));
                ApplicationConfig.ProjectFolders = AllFolders;
                PopulateFolderList();
            }
        }

        /// <summary>
        /// The folder request is asynchronous; the up row's state is updated right away, before the
        /// response.
        /// </summary>
        public void RefreshFolderList()
        {
            
            ProjectNetworkManager.GetAllFolders()
            .Then(serverFolders =>
            {
                AllFolders = serverFolders;
                ApplicationConfig.ProjectFolders = serverFolders;
                // Saving follows the same AllowLocalDataSave setting as procedures, and a write
                // error is only logged.
                if (SingletonScriptableObject<FusionInfo>.Instance && SingletonScriptableObject<FusionInfo>.Instance.AllowLocalDataSave)
                {
                    try
                    {
                        File.WriteAllText(Path.Combine(PathToOfflineProjectData,ApplicationConfig.ProjectKey + "Folders"),JsonConvert.SerializeObject(ApplicationConfig.ProjectFolders));
                    }
                    catch (Exception e)
                    {
                        Debug.Log(e);
                    }
                }
                PopulateFolderList();
            });
            SetFolderUpState();
        }

        /// <summary>
        /// Computes NumberOfItems for each folder as the count of work-instruction procedures in it
        /// and all its descendants. Needs unique FolderIdentifier values, since Dictionary.Add
        /// throws on a duplicate.
        /// </summary>
        public void UpdateAllFolders()
        {
            if (AllFolders == null)
                return;
            if (AllFolders.Count == 0)
                return;

            foreach (Folder allFolder in AllFolders)
            {
                allFolder.NumberOfItems = 0;
            }

            Dictionary<string, FolderLevel> FoldersTreeData = new Dictionary<string, FolderLevel>();
            foreach (Folder allFolder in AllFolders)
            {
                FolderLevel newFolderLeve = new FolderLevel();
                newFolderLeve.FOlderRef = allFolder;
                FoldersTreeData.Add(allFolder.FolderIdentifier, newFolderLeve);
            }

            // Only direct children are counted here; procedures in "root" or in an unknown folder
            // are not counted.
            foreach (Procedure Procedure in AllProcedures)
            {
                if (Procedure.ParentFolder != "root" && FoldersTreeData.ContainsKey(Procedure.ParentFolder) && Procedure.ProcedureType == ProcedureType.WorkInstruction)
                {
                    FoldersTreeData[Procedure.ParentFolder].FOlderRef.NumberOfItems++;
                }
            }

            // Gives each folder a Depth and a ParentLevel link; the loop treats a Depth of -1 as
            // not yet resolved.
            foreach (KeyValuePair<string, FolderLevel> pair in FoldersTreeData)
            {
                FolderLevel fa = FoldersTreeData[pair.Value.FOlderRef.FolderIdentifier];
                int foundLevel = 0;
                List<FolderLevel> ListOFNoneLevelFolders = new List<FolderLevel>();
                if (fa.Depth == -1)
                {
                    // Folders with no parent, a "root" parent or a parent missing from AllFolders
                    // are top level.
                    if (pair.Value.FOlderRef.ParentFolder == "" || pair.Value.FOlderRef.ParentFolder == "root" ||
                        !FoldersTreeData.ContainsKey(fa.FOlderRef.ParentFolder))
                    {
                        fa.Depth = 0;
                    }
                    else
                    {
                        // A folder whose parent id is not in AllFolders is treated as top-level
                        // above, so this lookup always finds the parent. Ancestors further up are
                        // checked with ContainsKey below.
                        FolderLevel Parent = FoldersTreeData[fa.FOlderRef.ParentFolder];
                        pair.Value.ParentLevel = Parent;
                        ListOFNoneLevelFolders.Add(fa);
                        // Walks up, collecting unresolved ancestors, until it reaches a resolved
                        // folder, a top-level one or a parent missing from the map.
                        while (Parent.Depth == -1)
                        {
                            if (Parent.FOlderRef.ParentFolder == "" || Parent.FOlderRef.ParentFolder == "root")
                            {
                                Parent.Depth = 0;
                                Parent.FOlderRef.LastUpdate = "0"; // The root folders "LastUpdate" is used to store the most recent date found in a lineage
                                break;
                            }

                            ListOFNoneLevelFolders.Add(Parent);

                            if (!FoldersTreeData.ContainsKey(Parent.FOlderRef.ParentFolder))
                                break;

                            Parent.ParentLevel = FoldersTreeData[Parent.FOlderRef.ParentFolder];

                            Parent = FoldersTreeData[Parent.FOlderRef.ParentFolder];
                        }


                        // If the walk stopped at a folder whose parent is missing, that folder is
                        // still -1, so counting starts from -1 and it ends at depth 0.
                        foundLevel = Parent.Depth;

                        // Depths count down from the nearest resolved ancestor. For chain A (root)
                        // ← B ← C ← D processed at D, the list is [D, C, B] and A becomes 0, so B
                        // = 0+3-2 = 1, C = 2, D = 3.
                        for (int i = ListOFNoneLevelFolders.Count - 1; i >= 0; i--)
                        {
                            ListOFNoneLevelFolders[i].Depth = foundLevel + ListOFNoneLevelFolders.Count - i;
                        }
                    }
                }
            }

            // Deepest folders first, so each count already holds its subtree before it is added to
            // the parent. With D (depth 3) holding 2, C 1 and B 0, C becomes 3, B 3, and A gains
            // 3.
            foreach (KeyValuePair<string, FolderLevel> pair in FoldersTreeData.OrderByDescending(pair => pair.Value.Depth).ToList())
            {
                if (pair.Value.Depth != 0)
                {
                    if(pair.Value.ParentLevel != null)
                    {
                        pair.Value.ParentLevel.FOlderRef.NumberOfItems += pair.Value.FOlderRef.NumberOfItems;
                    }
                }
            }
        }

        /// <summary>
        /// With false, existing items are kept and new ones are added, so only the default true
        /// avoids duplicates.
        /// </summary>
        public void PopulateFolderList(bool FolderChanged = true)
        {
            if (FolderChanged)
            {
                ClearAllFolderList();
                UpdateAllFolders();
            }

            for (int i = 0; i < AllFolders.Count; i++)
            {
                Folder CurrentFolder = AllFolders[i];
                // Only children of the active folder with at least one work instruction in their
                // subtree get an item.
                if (CurrentFolder.ParentFolder == ApplicationConfig.ActiveFolder && CurrentFolder.NumberOfItems > 0)
                {
                    CreateFolderItem(CurrentFolder, i);
                }
            }
            OnSearch();
        }

        /// <summary>
        /// Same setup as procedure items, parented to the folder template's container; ID is the
        /// index in AllFolders.
        /// </summary>
        private void CreateFolderItem(Folder Folder, int i)
        {
            FolderListItem newListItem = Instantiate(FolderPrefabItem);
            newListItem.ThisFolder = Folder;
            newListItem.ID = i;
            newListItem.transform.localScale = Vector3.one;
            newListItem.Filename.text = newListItem.ThisFolder.FolderName;
            newListItem.OnItemNameEvent?.Invoke(newListItem.ThisFolder.FolderName);
            newListItem.gameObject.SetActive(true);
            newListItem.transform.SetParent(FolderPrefabItem.transform.parent, false);

            FolderList.Add(newListItem);
        }


        public void ClearAllFolderList()
        {
            foreach (FolderListItem Item in FolderList)
            {
                Destroy(Item.gameObject);
            }
            FolderList.Clear();
        }


        /// <summary>
        /// Toggles membership: a second click on a selected item deselects it.
        /// </summary>
        public void OnItemSelect(ListItemBase Item)
        {
            if (!SelectedItems.Contains(Item))
            {
                Item.OnSelcted();
                SelectedItems.Add(Item);
            }
            else
            {
                Item.OnDeselect();
                SelectedItems.Remove(Item);
            }
        }

        public void OnItemDeSelect(ListItemBase Item)
        {
            SelectedItems.Remove(Item);
            Item.OnDeselect();
        }

        /// <summary>
        /// Clears the whole selection, then makes newItem the active and selected item; passing
        /// null just clears.
        /// </summary>
        public void SetActiveItem(ListItemBase newItem)
        {
            DeselectAllItems();
            if (newItem)
            {
                if (newItem != ActiveItem)
                    if (ActiveItem)
                        ActiveItem.OnDeselect();

                ActiveItem = newItem;
                ActiveItem.OnSelcted();
                OnItemSelect(newItem);
            }
            else
            {
                if (ActiveItem)
                {
                    ActiveItem.OnDeselect();
                    ActiveItem = null;
                }
            }
        }

        /// <summary>
        /// Backwards because OnItemDeSelect removes each item from SelectedItems.
        /// </summary>
        public void DeselectAllItems()
        {
            for (int i = SelectedItems.Count - 1; i >= 0; i--)
            {
                ListItemBase Item = SelectedItems[i];
                OnItemDeSelect(Item);
                Item.OnDeselect();
            }
            ActiveItem = null;
        }

        /// <summary>
        /// Holding either Shift key keeps the selection so more items can be added.
        /// </summary>
        public void OnBackgroundPressed()
        {
            if (!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift))
            {
                DeselectAllItems();
            }
        }

        /// <summary>
        /// Needs at least one selected item, since the preview reads SelectedItems[0]; further
        /// calls are ignored until OnItemsDrop.
        /// </summary>
        public void OnItemsDrag()
        {
            if (IsDraggingItems)
            {
                return;
            }

            IsDraggingItems = true;
            Debug.Log("Start Drag " + name);
            // Cleared at start so a drop moves items only when something sets a target folder
            // during this drag.
            ApplicationConfig.NewFolderTarget = "";
            IsDraggingListItem = true;
            DragObjectUi.gameObject.SetActive(true);

            DragObjectUi.Counter.text = SelectedItems.Count.ToString();
            DragObjectUi.FileName.text = SelectedItems[0].Filename.text;

            // Dragged items stop taking input until the drop.
            SetSelectedInteractiveState(false);
        }

        public void SetSelectedInteractiveState(bool state)
        {
            foreach (ListItemBase Item in SelectedItems)
            {
                Item.SetInteractibleState(state);
            }
        }
        

        /// <summary>
        /// Moves every selected item only when a target folder was set; otherwise the drag ends
        /// with nothing moved.
        /// </summary>
        public void OnItemsDrop()
        {
            IsDraggingListItem = false;

            if (DragObjectUi)
                DragObjectUi.gameObject.SetActive(false);

            if (ApplicationConfig.NewFolderTarget != "") // If we have actually targeted a folder
            {
                foreach (ListItemBase Item in SelectedItems)
                {
                    Item.OnChangeFolder(ApplicationConfig.NewFolderTarget);
                }
                Debug.Log("End Drag " + name);
                ApplicationConfig.NewFolderTarget = "";
            }

            SetSelectedInteractiveState(true);

            IsDraggingItems = false;
        }

        /// <summary>
        /// Builds folders and procedures for folderId, then resolves ActiveFolderRef; it is null
        /// for "root" or any id not in AllFolders.
        /// </summary>
        public void OpenFolder(string folderId)
        {

            ApplicationConfig.ActiveFolder = folderId;
            PopulateFolderList();
            PopulateProcedureList();
            OnFolderChange.Invoke();
            ApplicationConfig.ActiveFolderRef = AllFolders.Find(delegate(Folder folder) { return folder.FolderIdentifier == folderId; });
            SetFolderUpState();
        }

        public void OnRightClick()
        {
            Debug.LogError("Context menu Not Implemented here .... this is an old ui, just delete it");
        }
    }
}
