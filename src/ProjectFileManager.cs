/*
 * Runs a project's browser of procedures and folders. It loads both lists from the network, falls
 * back to local JSON caches, and builds on-screen items for the active folder. Procedure items are
 * pooled and hidden for reuse, while folder items are destroyed and made again on each rebuild.
 * UpdateAllFolders counts procedures per folder, including those in nested folders, and
 * PopulateFolderList shows only folders with a non-zero count. Search, type filters, selection and
 * drag-and-drop act on these items through the static ApplicationConfig state. A static map, kept
 * in a JSON file, links each procedure to its last saved file.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using SELVEVIK.Data;
using System;
using SELVEVIK.Lists;
using TMPro;
using UnityEngine.UI;
using SELVEVIK.Static;
using System.Linq;
using System.IO;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using MaterialUI;
using SELVEVIK.NetworkManager;

public class ProjectFileManager : MonoBehaviour
{
    public TextMeshProUGUI ProjectName;

    /// <summary>
    /// PopulateProcedureList and CreateFolderItem pick the grid prefab when
    /// ApplicationConfig.IsBigLayout is set and the list prefab otherwise, and each new item is
    /// parented under that prefab's parent.
    /// </summary>
    public ProcedureListItem PrefabItem;
    public ProcedureListItem PrefabItemGrid;

    /// <summary>
    /// Pool of procedure items. PopulateProcedureList hides items and reuses them instead of
    /// destroying them; only RemoveProcedureItem destroys one.
    /// </summary>
    public List<ProcedureListItem> ProcedureList = new List<ProcedureListItem>();
    /// <summary>
    /// Items toggled by OnItemSelect. Delete and drag-and-drop act on every item in this list.
    /// </summary>
    public List<ListItemBase> SelectedItems = new List<ListItemBase>();
    /// <summary>
    /// Holds only the items filled by the latest PopulateProcedureList pass. A non-empty search
    /// filters these, not the whole pool.
    /// </summary>
    private readonly List<ProcedureListItem> shownProcedureItems = new List<ProcedureListItem>();

    /// <summary>
    /// Replaced wholesale by the network result, the offline cache or
    /// ApplicationConfig.ProjectProcedures. It must be set before UpdateAllFolders or
    /// PopulateProcedureList runs.
    /// </summary>
    public List<Procedure> AllProcedures;
    public bool ForceUpdateOnStart;

    public bool IsDraggingListItem;

    public UnityEventProcedure OnProcedureSelectedEvent;
    public UnityEvent OnNewProcedureEvent;

    public GameObject[] FolderUpGO;
    public GameObject FolderUpGridGO;

    /// <summary>
    /// In PopulateProcedureList a null or empty list lets every type through. In SetItemsState only
    /// null means no filter, and an empty non-null list matches no item there.
    /// </summary>
    public List<ProcedureTypeEnum> procedureFilter;
    public List<ProcedureFilterOption> procedureFilterOptions = new List<ProcedureFilterOption>();

    public MainAppBar appBar;
    public GameObject LoadingDataUI;

    public Toggle ViewUnpublished;
    [SerializeField] private ScriptableVariable<bool> isSaveProcedureLocallyEnabled;
    [SerializeField] private ScriptableEventInvoker closeProcedureEvent;
    [SerializeField] private ScriptableEventInvoker<Procedure> openProcedureEvent;
    /// <summary>
    /// id indexes procedureFilterOptions, so a value outside its range throws before the list is
    /// rebuilt.
    /// </summary>
    public void SetActiveList(int id)
    {
        procedureFilter = procedureFilterOptions[id].Filter;
        PopulateProcedureList();
    }

    /// <summary>
    /// The digital twin map path is built from the project identifier followed by the user id, e.g.
    /// "P1" and "7" give "P17FrontlineDigitalTwinMap". It must be set before
    /// GetFrontlineDigitalTwinMap reads it.
    /// </summary>
    private void Start()
    {
        if (ForceUpdateOnStart)
            Invoke(nameof(RefreshData), 1);

        ApplicationConfig.on3DClose += () => { ApplicationConfig.ActiveProcedure = null; };

        FrontlineDigitalTwinMapPath = $"{ApplicationConfig.ActiveProject.ProjectIdentifier}" +
                                      $"{ApplicationConfig.ActiveUser.id}FrontlineDigitalTwinMap";
        GetFrontlineDigitalTwinMap();

        // The unpublished toggle is shown only to users with the "view_unpublished" permission.
        if (ViewUnpublished)
        {
            ViewUnpublished.gameObject.SetActive(ApplicationConfig.ActiveUser.HavePermission("view_unpublished"));
        }
    }

    /// <summary>
    /// Loads the static map from its file when that file exists; otherwise the current static list
    /// stays as it is. It then drops entries whose last file id no longer exists as a file.
    /// </summary>
    private void GetFrontlineDigitalTwinMap()
    {
        if (UnifiedIO.File.Exists(FrontlineDigitalTwinMapPath))
            AllFrontlineDigitalTwinMap =
                JsonConvert.DeserializeObject<List<FrontlineDigitalTwinMap>>(
                    UnifiedIO.File.ReadText(FrontlineDigitalTwinMapPath));

        if (AllFrontlineDigitalTwinMap.Count > 0)
        {
            bool needToSave = false;
            // Walking from the end keeps the remaining indexes valid while entries are removed.
            for (int i = AllFrontlineDigitalTwinMap.Count - 1; i >= 0; i--)
            {
                FrontlineDigitalTwinMap map = AllFrontlineDigitalTwinMap[i];

                if (!UnifiedIO.File.Exists(map.LastFileId._id))
                {
                    AllFrontlineDigitalTwinMap.Remove(map);
                    needToSave = true;
                }
            }

            // The file is rewritten only when an entry was dropped.
            if (needToSave)
                SaveFrontlineDigitalTwinMap();
        }
    }

    /// <summary>
    /// Static, so every instance shares this map. Its file path stays empty until a Start has run.
    /// </summary>
    public static List<FrontlineDigitalTwinMap> AllFrontlineDigitalTwinMap = new List<FrontlineDigitalTwinMap>();
    public static string FrontlineDigitalTwinMapPath = "";

    /// <summary>
    /// Looks up the entry by the procedure's identifier and updates it, or appends a new one, then
    /// writes the whole map to disk. If LastUpdate does not parse, TryParse leaves the timestamp at
    /// DateTime.MinValue.
    /// </summary>
    public static void OnFileSaved(Procedure ProcedureId, FileSchema f)
    {
        if (AllFrontlineDigitalTwinMap.Exists(map => map.ProcedureId == ProcedureId.ProcedureIdentifier))
        {
            var ProcedureMap = AllFrontlineDigitalTwinMap.Find(map => map.ProcedureId == ProcedureId.ProcedureIdentifier);
            ProcedureMap.LastFileId = f;
            DateTime.TryParse(ProcedureId.LastUpdate, out ProcedureMap.LastFileTimeStamp);
            SaveFrontlineDigitalTwinMap();
        }
        else
        {
            FrontlineDigitalTwinMap ProcedureMap = new FrontlineDigitalTwinMap();
            ProcedureMap.ProcedureId = ProcedureId.ProcedureIdentifier;
            ProcedureMap.LastFileId = f;
            DateTime.TryParse(ProcedureId.LastUpdate, out ProcedureMap.LastFileTimeStamp);
            AllFrontlineDigitalTwinMap.Add(ProcedureMap);
            SaveFrontlineDigitalTwinMap();
        }
    }

    /// <summary>
    /// Serializes the whole list each time, so the file holds exactly what is in memory.
    /// </summary>
    public static void SaveFrontlineDigitalTwinMap()
    {
        UnifiedIO.File.WriteText(FrontlineDigitalTwinMapPath,
            JsonConvert.SerializeObject(AllFrontlineDigitalTwinMap));
    }

    /// <summary>
    /// On confirm, each selected item's GameObject is sent "OnDelete". DontRequireReceiver keeps
    /// objects without such a handler from logging an error. Cancel does nothing.
    /// </summary>
    public void PromotDeleteSelected()
    {
        MaterialUI.DialogManager.ShowAlert("Are you sure you wish to delete these Files?", () =>
            {
                foreach (var i in SelectedItems)
                {
                    i.gameObject.SendMessage("OnDelete", SendMessageOptions.DontRequireReceiver);
                }

                SelectedItems.Clear();
            },
            "Delete", "Delete Conformation",
            MaterialIconHelper.GetRandomIcon(), () => { }, "Cancel");
    }

    /// <summary>
    /// Walking backwards keeps indexes valid after RemoveAt. The list is rebuilt right after the
    /// destroyed item leaves the pool.
    /// </summary>
    public void RemoveProcedureItem(ProcedureListItem item)
    {
        for (int i = (ProcedureList.Count - 1); i >= 0; i--)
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
    /// Matching is case-insensitive by lowercasing both sides. For example "pump" matches a
    /// procedure named "Main Pump", or one whose tags contain "pump". Empty text goes to
    /// SetItemsState(true) instead, which reshows items across the whole pool. Both paths end by
    /// reordering siblings by name.
    /// </summary>
    public void OnSearch()
    {
        var filter = SearchInputField.text.ToLower();
        if (string.IsNullOrEmpty(filter))
        {
            SetItemsState(true);
        }
        else
        {
            foreach (var item in shownProcedureItems)
            {
                if (item.ThisProcedure.ProcedureName.ToLower().Contains(filter) || item.ThisProcedure.ProcedureTags.ToLower().Contains(filter))
                {
                    item.gameObject.SetActive(true);
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }
        }
        SortbyName();
    }

    /// <summary>
    /// Changes only items whose procedure sits in the active folder and project, is in
    /// AllProcedures and passes the type filter; every other item keeps its current state. The
    /// Unity bool check skips pooled items that were destroyed.
    /// </summary>
    public void SetItemsState(bool state)
    {
        foreach (var item in ProcedureList)
        {
            if (item)
            {
                if (procedureFilter == null)
                {
                    if (item.ThisProcedure.ParentFolder == ApplicationConfig.ActiveFolder &&
                        item.ThisProcedure.ProjectRef == ApplicationConfig.ActiveProject.ProjectIdentifier &&
                        AllProcedures.Contains(item.ThisProcedure))
                    {
                        item.gameObject.SetActive(state);
                    }
                }
                else if (item.ThisProcedure.ParentFolder == ApplicationConfig.ActiveFolder &&
                         item.ThisProcedure.ProjectRef == ApplicationConfig.ActiveProject.ProjectIdentifier &&
                         AllProcedures.Contains(item.ThisProcedure) &&
                         procedureFilter.Contains(item.ThisProcedure.ProcedureType))
                {
                    item.gameObject.SetActive(state);
                }

            }
        }
    }

    /// <summary>
    /// Nothing is refreshed until a project with a name is active. Procedures are loaded before
    /// folders.
    /// </summary>
    public void RefreshData()
    {
        if (string.IsNullOrEmpty(ApplicationConfig.ActiveProject.ProjectName)) return;

        if (ProjectName)
        {
            ProjectName.text = ApplicationConfig.ActiveProject.ProjectName;
        }

        RefreshProcedureList();
        RefreshFolderList();
    }

    public void RefreshProcedureList()
    {
        Debug.Log("refreshing procedure list ");
         // Unlike the folder cache, this path is not combined with Application.persistentDataPath.
         string pathToOfflineProcedures = $"{ApplicationConfig.ActiveProject.ProjectIdentifier}" +
                                        $"{ApplicationConfig.ActiveUser.id}Procedures";
        if (LoadingDataUI)
        {
            LoadingDataUI.gameObject.SetActive(true);
        }

        // When the toggle is on, the unpublished list is fetched, otherwise the published one.
        // Both paths write the offline cache.
        if (ViewUnpublished && ViewUnpublished.isOn)
        {
            GetAllProcedures(pathToOfflineProcedures);
        }
        else
        {
            GetAllPublished(pathToOfflineProcedures);
        }

        // The cache is read right after the request starts. If the network callback runs later,
        // the list first shows the cached copy and is rebuilt when the server answers.
        if (UnifiedIO.File.Exists(pathToOfflineProcedures))
        {
            string localProcedureString = UnifiedIO.File.ReadText(pathToOfflineProcedures);
            AllProcedures = JsonConvert.DeserializeObject<List<Procedure>>(localProcedureString);
            PopulateProcedureList();
        }


        // Publishes whatever AllProcedures holds at this point, which may still be the cached
        // list.
        SELVEVIK.Static.ApplicationConfig.ProjectProcedures = AllProcedures;
    }

    /// <summary>
    /// On success the server list replaces both the global and local lists. Folder counts are then
    /// redone, because they depend on the procedures, before the list is rebuilt and the cache
    /// overwritten. Failure shows a toast and hides the loading panel, and Finally hides it again
    /// either way.
    /// </summary>
    private void GetAllPublished(string pathToOfflineProcedures)
    {
        NetworkManager.GetAllPublishProcedures(ApplicationConfig.ActiveProject.ProjectIdentifier).Then(
            serverProcedures =>
            {
                SELVEVIK.Static.ApplicationConfig.ProjectProcedures  = serverProcedures;

                AllProcedures = serverProcedures;
                Debug.Log("Found " + serverProcedures.Count);
                // Logs the first procedure's fields at error level.
                if (serverProcedures.Count > 0)
                {
                    Debug.LogError("Procedure ==>" + ".ProcedureName: " + serverProcedures[0].ProcedureName + "id: " +
                                   serverProcedures[0].ProcedureIdentifier + $"ProcedureType: {serverProcedures[0].ProcedureType}" +
                                   "projectRef: " + serverProcedures[0].ProjectRef + "link: " +
                                   serverProcedures[0].ProcedureLink);
                }
                UpdateAllFolders();
                PopulateProcedureList();

                var allProceduresJson = JsonConvert.SerializeObject(SELVEVIK.Static.ApplicationConfig.ProjectProcedures);
                UnifiedIO.File.WriteText(pathToOfflineProcedures, allProceduresJson);
            }).Fail(o =>
        {
            ToastManager.Show("Procedure refresh failed");
            if (LoadingDataUI)
            {
                LoadingDataUI.gameObject.SetActive(false);
            }
        }).Finally(() =>
        {
            if (LoadingDataUI)
            {
                LoadingDataUI.gameObject.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Same flow as GetAllPublished, using the full procedure list request.
    /// </summary>
    private void GetAllProcedures(string pathToOfflineProcedures)
    {
        NetworkManager.GetAllProcedures(ApplicationConfig.ActiveProject.ProjectIdentifier).Then(
            serverProcedures =>
            {
                SELVEVIK.Static.ApplicationConfig.ProjectProcedures = serverProcedures;
                AllProcedures = serverProcedures;
                Debug.Log("Found " + serverProcedures.Count);
                UpdateAllFolders();
                PopulateProcedureList();

                var allProceduresJson = JsonConvert.SerializeObject(SELVEVIK.Static.ApplicationConfig.ProjectProcedures);
                UnifiedIO.File.WriteText(pathToOfflineProcedures, allProceduresJson);
            }).Fail(o =>
        {
            ToastManager.Show("Procedure refresh failed");
            if (LoadingDataUI)
            {
                LoadingDataUI.gameObject.SetActive(false);
            }
        }).Finally(() =>
        {
            if (LoadingDataUI)
            {
                LoadingDataUI.gameObject.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Folders are ordered by name and placed from index 1 when the grid up-button is visible,
    /// leaving slot 0 for it. Procedures, including hidden pooled ones, are then placed from index
    /// 0. Each SetSiblingIndex shifts the other children of the same parent, and the up-button is
    /// moved to index 0 last so it ends first.
    /// </summary>
    private void SortbyName()
    {
        List<FolderListItem> S = FolderList.OrderBy(item => item.ThisFolder.FolderName).ToList();
        int i = 0;

        if (FolderUpGridGO && FolderUpGridGO.activeInHierarchy)
        {
            i = 1;
        }

        for (int j = 0; j < S.Count; j++)
        {
            S[j].transform.SetSiblingIndex(j + i);
        }

        List<ProcedureListItem> LP = ProcedureList.OrderBy(item => item.ThisProcedure.ProcedureName).ToList();

        for (int j = 0; j < LP.Count; j++)
        {
            LP[j].transform.SetSiblingIndex(j);
        }

        if (FolderUpGridGO) FolderUpGridGO.transform.SetSiblingIndex(0);
    }

    /// <summary>
    /// Hides the whole pool, then fills one item for each procedure in the active folder that
    /// passes the type filter. It ends with OnSearch so the current search text and name ordering
    /// apply to the new items.
    /// </summary>
    public void PopulateProcedureList()
    {
        ClearAllProcedureList();
        int ContentCounter = 0;
        ProcedureListItem Prefab = ApplicationConfig.IsBigLayout ? PrefabItemGrid : PrefabItem;

        foreach (ProcedureListItem p in ProcedureList)
        {
            if (p.gameObject.activeInHierarchy)
            {
                if ((AllProcedures.FindAll(
                         listItem => listItem.id == p.ThisProcedure.id)).Count == 0)
                {
                    p.gameObject.SetActive(false);
                }
                else if (procedureFilter != null && procedureFilter.Count > 0 &&
                         !procedureFilter.Contains(p.ThisProcedure.ProcedureType))
                {
                    p.gameObject.SetActive(false);
                }
            }
        }

        // listItem.ID is the procedure's index in AllProcedures. The text shown in the item's "ID"
        // child is a separate 1-based counter of the items shown.
        for (int i = 0; i < AllProcedures.Count; i++)
        {
            Procedure Procedure = AllProcedures[i];
            bool passDualTypeFilter = true;
            if (procedureFilter != null && procedureFilter.Count > 0 &&
                !procedureFilter.Contains(Procedure.ProcedureType))
            {
                passDualTypeFilter = false;
            }

            if (Procedure.ParentFolder == ApplicationConfig.ActiveFolder & passDualTypeFilter)
            {
                ProcedureListItem listItem = null;
                // The first hidden pooled item is reused, and a new instance is created only when
                // none is hidden.
                if (ProcedureList.Count > 0)
                    listItem = ProcedureList.Find(listItem => !listItem.gameObject.activeSelf);

                bool isNewInstance = false; 
                if (listItem == null)
                {
                    listItem = Instantiate(Prefab);
                    ProcedureList.Add(listItem);
                    isNewInstance = true;
                }

                listItem.ThisProcedure = Procedure;
                listItem.ID = i;

                listItem.transform.localScale = Vector3.one;
                listItem.Filename.text = listItem.ThisProcedure.ProcedureName;

                // Types with no case here, and MEDIA files with an unlisted extension, leave the
                // tag text as it already was.
                switch (listItem.ThisProcedure.ProcedureType)
                {
                    case ProcedureTypeEnum.REGULAR:
                        listItem.ProcedureTags.text = "Standard";
                        break;
                    case ProcedureTypeEnum.THREE_D:
                    case ProcedureTypeEnum.Standard360:
                        listItem.ProcedureTags.text = "3D";
                        break;
                    case ProcedureTypeEnum.VirtualClassRoom:
                        listItem.ProcedureTags.text = "Immersive Room";
                        break;
                    case ProcedureTypeEnum.SITE_PREP:
                        listItem.ProcedureTags.text = "Site Prep";
                        break;
                    case ProcedureTypeEnum.LINK:
                        listItem.ProcedureTags.text = "Link";
                        break;
                    case ProcedureTypeEnum.MEDIA:
                        if (listItem.ThisProcedure!=null && listItem.ThisProcedure.MediaProcedureFile!=null && !string.IsNullOrEmpty(listItem.ThisProcedure.MediaProcedureFile.FileExtension))
                        {
                            // The extension is lowercased and its dots removed, so ".MP4" becomes
                            // "mp4" and gives "Video".
                            switch (listItem.ThisProcedure.MediaProcedureFile.FileExtension.ToLower().Replace(".",""))
                            {
                                case "jpg":
                                case "png":
                                case "gif":
                                    listItem.ProcedureTags.text = "Image";
                                    break;
                                case "mp4":
                                case "mov":
                                case "avi":
                                    listItem.ProcedureTags.text = "Video";
                                    break;
                                case "pdf":
                                    listItem.ProcedureTags.text = "PDF";
                                    break;
                                case "doc":
                                case "docx":
                                case "ppt":
                                    // This is the enum name, so these files show "MEDIA".
                                    listItem.ProcedureTags.text = listItem.ThisProcedure.ProcedureType.ToString();
                                    break;
                            }
                        }
                        else
                        {
                            listItem.ProcedureTags.text = "Media";
                        }
                        break;
                }


                listItem.gameObject.SetActive(true);

                shownProcedureItems.Add(listItem);
                // worldPositionStays false keeps the item's local scale and position relative to
                // the new parent.
                listItem.transform.SetParent(Prefab.transform.parent, false);
                ContentCounter++;
                // Each prefab needs a child named "ID" with a Text component, or Find returns null
                // and this line throws.
                listItem.transform.Find("ID").GetComponent<Text>().text = ContentCounter.ToString();
                // Init is called only on reused items, not on ones just instantiated.
                if (!isNewInstance)
                {
                    listItem.Init();
                }
            }
        }

        // Pooled items left unused hold no listed procedure, so the search below does not show
        // them again beside the items now showing their procedures.
        foreach (ProcedureListItem unused in ProcedureList.Where(p => p && !p.gameObject.activeSelf))
        {
            unused.ThisProcedure = new Procedure();
        }

        OnSearch();
    }

    public void ProcedureConvert()
    {
    }

    /// <summary>
    /// Items are only hidden, so the pool keeps them for the next rebuild. The Unity bool check
    /// skips destroyed entries.
    /// </summary>
    private void ClearAllProcedureList()
    {
        shownProcedureItems.Clear();
        foreach (ProcedureListItem p in ProcedureList.Where(p => p))
        {
            p.gameObject.SetActive(false);
        }
    }

    public void PromotCreateNewProcedure()
    {
        // Cancel does nothing; confirming passes the typed value to CreateNewProcedure.
        DialogManager.ShowPrompt(
            "Create New Procedure", (inputFieldValue) => { CreateNewProcedure(inputFieldValue); },
            "Create", "New Procedure", MaterialIconHelper.GetIcon("Folder"),
            () => { },
            "CANCEL", "");
    }

 

    public void CreateNewProcedure(string procedureName)
    {
        OnNewProcedureEvent.Invoke();
    }

    /// <summary>
    /// Stores the procedure as both the active and the digital twin procedure in global config
    /// before listeners of OnProcedureSelectedEvent run.
    /// </summary>
    public void onProcedureSelected( ProcedureListItem item)
    {
        ApplicationConfig.ActiveProcedure = item.ThisProcedure;
        ApplicationConfig.DigitalTwinProcedure=item.ThisProcedure;
        ApplicationConfig.DigitalTwinIdentifier=item.ThisProcedure.ProcedureIdentifier;
        ApplicationConfig.DigitalTwinName = item.ThisProcedure.ProcedureName;
        OnProcedureSelectedEvent.Invoke(item.ThisProcedure);
    }
    
    public InputField SearchInputField;
    public bool WasProceduresUpdatedFromWeb;

    #region Folders

    public void LoadProcedure(Procedure procedure)
    {
        openProcedureEvent.Invoke(procedure);
    }

    /// <summary>
    /// Closes the current procedure first. The save-locally flag is overridden only while
    /// LoadProcedure runs and is then restored, so only listeners that run synchronously during the
    /// open event see the temporary value.
    /// </summary>
    public void LoadProcedureAndClosePrev(Procedure procedure, bool saveLocal = true)
    {
        closeProcedureEvent.Invoke();

        bool tempSaveState = isSaveProcedureLocallyEnabled.Value;
        isSaveProcedureLocallyEnabled.Value = saveLocal;

        LoadProcedure(procedure);

        isSaveProcedureLocallyEnabled.Value = tempSaveState;
    }

    public FolderListItem FolderPrefabItem;
    public FolderListItem FolderPrefabItemGrid;
    public List<FolderListItem> FolderList = new List<FolderListItem>();
    public List<Folder> AllFolders;

    public static bool useUpperCase=false;

    public void PromotCreateFolder()
    {
        DialogManager.ShowPrompt("Create New Folder", (inputFieldValue) =>
            {
                CreateNewFolder(inputFieldValue);
            },
            "Create",
            "Prompt One Field", MaterialIconHelper.GetIcon("Folder"), () =>
            {
                //New Folder not created
            },
            "CANCEL", "");
    }

    /// <summary>
    /// Empty names are ignored. The new folder is created under the active folder with a fresh
    /// GUID. Its item is added on success even though it holds no procedures, whereas
    /// PopulateFolderList hides folders with zero items.
    /// </summary>
    public void CreateNewFolder(string folderName)
    {
        if (string.IsNullOrEmpty(folderName)) return;

        uPromise.Promise<Folder> RestPromise = ProjectNetworkManager.UpdateFolder(new Folder()
        {
            FolderName = folderName,
            ParentFolder = ApplicationConfig.ActiveFolder,
            ProjectRef = ApplicationConfig.ActiveProject.ProjectIdentifier,
            FolderIdentifier = Guid.NewGuid().ToString()
        }).Then(folder =>
        {
            AllFolders.Add(folder);
            CreateFolderItem(folder, AllFolders.Count - 1);
            OnSearch();
            ToastManager.Show("Folder Created");
        });

        RestPromise.Fail(o => { ToastManager.Show("Failed"); });
    }

    /// <summary>
    /// Same case-insensitive substring rule as OnSearch, applied to folder names. Empty text shows
    /// every folder item.
    /// </summary>
    public void OnFolderSearch()
    {
        string filter = SearchInputField.text.ToLower();
        if (string.IsNullOrEmpty(filter))
        {
            SetFolderItemsState(true);
            return;
        }

        foreach (var item in FolderList)
        {
            if (item.ThisFolder.FolderName.ToLower().Contains(filter))
            {
                item.gameObject.SetActive(true);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }
    }

    public void SetFolderItemsState(bool state)
    {
        foreach (var item in FolderList)
        {
            item.gameObject.SetActive(state);
        }
    }

    /// <summary>
    /// Starts the server request, then loads the cached folders at once, or an empty list when no
    /// cache exists. The raw server JSON is written to the cache only after it has parsed.
    /// </summary>
    public void RefreshFolderList()
    {
        ClearAllFolderList();
        string localFoldersPath = System.IO.Path.Combine(Application.persistentDataPath, $"{ApplicationConfig.ActiveProject.ProjectIdentifier}" +
                                                                                         $"{ApplicationConfig.ActiveUser.id}Folders");

        ProjectNetworkManager.GetAllFolders().Then(serverFolders =>
        {
            AllFolders = JsonConvert.DeserializeObject<List<Folder>>(serverFolders);
            UpdateProjectFolders(AllFolders);
            UnifiedIO.File.WriteText(localFoldersPath, serverFolders);
        }).Fail(() => { Debug.Log("Failed to get folders folders : "); });

        if (UnifiedIO.File.Exists(localFoldersPath))
        {
            string localFoldersString = UnifiedIO.File.ReadText(localFoldersPath);
            List<Folder> localFolders = JsonConvert.DeserializeObject<List<Folder>>(localFoldersString);
            UpdateProjectFolders(localFolders);
        }
        else
        {
            UpdateProjectFolders(new List<Folder>());
        }

        PopulateFolderList(true);
    }

    private void UpdateProjectFolders(List<Folder> f)
    {
        // Stores a JSON round-trip copy of the list, then the list itself, and rebuilds with a
        // recount.
        SELVEVIK.Static.ApplicationConfig.ProjectFolders = JsonConvert.DeserializeObject<List<Folder>>(JsonConvert.SerializeObject(f)) ;
        ApplicationConfig.ProjectFolders = f;
        AllFolders = f;
        PopulateFolderList(true);
    }

    /// <summary>
    /// Recounts NumberOfItems so each folder holds its own procedures plus those of every folder
    /// beneath it. Both early returns leave the counts as they were. Dictionary.Add throws on a
    /// duplicate FolderIdentifier. AllProcedures must not be null here.
    /// </summary>
    public void UpdateAllFolders()
    {
        if (AllFolders == null) return;
        if (AllFolders.Count == 0) return;

        foreach (Folder temp in AllFolders)
        {
            temp.NumberOfItems = 0;
        }

        Dictionary<string, FolderLevel> temporaryDirectionary = new Dictionary<string, FolderLevel>();
        foreach (Folder temp in AllFolders)
        {
            FolderLevel FL = new FolderLevel();
            FL.FOlderRef = temp;
            temporaryDirectionary.Add(temp.FolderIdentifier, FL);
        }

        // Procedures directly in "root", or in a folder id not in the list, are counted in no
        // folder.
        foreach (Procedure temp in AllProcedures)
        {
            if (temp.ParentFolder != "root")
                if (temporaryDirectionary.ContainsKey(temp.ParentFolder))
                    temporaryDirectionary[temp.ParentFolder].FOlderRef.NumberOfItems++;
        }

        // Gives each folder its Depth below a top-level folder, treating -1 as not yet computed.
        // For root > A > B > C, visiting C first collects [C, B] while walking up to A, which
        // becomes 0; the loop below then sets B to 1 and C to 2.
        foreach (KeyValuePair<string, FolderLevel> pair in temporaryDirectionary)
        {
            // This is the same entry as pair.Value, looked up by its own identifier.
            FolderLevel filter = temporaryDirectionary[pair.Value.FOlderRef.FolderIdentifier];

            if (filter.Depth == -1)
            {
                int startNum = 0;

                List<FolderLevel> TempSkipedFolders = new List<FolderLevel>();

                if (filter.Depth == -1)
                {
                    if (pair.Value.FOlderRef.ParentFolder == "" || pair.Value.FOlderRef.ParentFolder == "root" ||
                        !temporaryDirectionary.ContainsKey(filter.FOlderRef.ParentFolder))
                    {
                        // Top-level folders get no ParentLevel, so the roll-up below adds nothing
                        // above them.
                        filter.Depth = 0;
                        continue;
                    }

                    // A folder whose parent id is not in the folder list is treated as top-level
                    // above, so this lookup always finds the parent. The loop below checks
                    // ContainsKey before each step.
                    FolderLevel parrent = temporaryDirectionary[filter.FOlderRef.ParentFolder];

                    pair.Value.ParentLevel = parrent;
                    TempSkipedFolders.Add(filter);
                    while (parrent.Depth == -1)
                    {
                        if (parrent.FOlderRef.ParentFolder == "" || parrent.FOlderRef.ParentFolder == "root")
                        {
                            parrent.Depth = 0;
                            parrent.FOlderRef.LastUpdate = "0";
                            break;
                        }

                        TempSkipedFolders.Add(parrent);

                        if (!temporaryDirectionary.ContainsKey(parrent.FOlderRef.ParentFolder)) break;
                        parrent.ParentLevel = temporaryDirectionary[parrent.FOlderRef.ParentFolder];
                        parrent = temporaryDirectionary[parrent.FOlderRef.ParentFolder];
                    }

                    startNum = parrent.Depth;

                    for (int i = TempSkipedFolders.Count - 1; i >= 0; i--)
                    {
                        TempSkipedFolders[i].Depth = (startNum + TempSkipedFolders.Count) - i;
                    }
                }
            }
        }

        // Deepest folders go first, so a child's total is complete before it is added to its
        // parent. With one procedure in C and none elsewhere, C, B and A all end at 1.
        foreach (KeyValuePair<string, FolderLevel> pair in temporaryDirectionary.ToList()
                     .OrderByDescending(pair => pair.Value.Depth))
        {
            if (pair.Value.Depth != 0)
            {
                if (pair.Value.ParentLevel != null)
                {
                    pair.Value.ParentLevel.FOlderRef.NumberOfItems += pair.Value.FOlderRef.NumberOfItems;
                }
            }
        }

        // false is needed here, since PopulateFolderList(true) calls back into UpdateAllFolders.
        PopulateFolderList(false);
    }

    /// <summary>
    /// With FolderChanged the counts are redone first. Folder items are destroyed and recreated for
    /// the folders directly in the active folder whose roll-up count is above zero. AllFolders must
    /// not be null.
    /// </summary>
    public void PopulateFolderList(bool FolderChanged = false)
    {
        if (FolderChanged)
        {
            UpdateAllFolders();
        }

        //Only Pulate if there are folders have .files in the current folder
        ClearAllFolderList();
        folderCounter = 0;
        for (int i = 0; i < AllFolders.Count; i++)
        {
            Folder FL = AllFolders[i];
            if (FL.ParentFolder == ApplicationConfig.ActiveFolder)
                if (FL.NumberOfItems > 0)
                {
                    CreateFolderItem(FL, i);
                }
        }

        OnSearch();
    }

    int folderCounter = 0;
    /// <summary>
    /// i is the folder's index in AllFolders. folderCounter provides the 1-based number shown in
    /// the item's "ID" child and is reset by each PopulateFolderList.
    /// </summary>
    private void CreateFolderItem(Folder Folder, int i)
    {
        var prefab = ApplicationConfig.IsBigLayout ? FolderPrefabItemGrid : FolderPrefabItem;
        FolderListItem listItem = Instantiate(prefab);

        listItem.ThisFolder = Folder;
        listItem.ID = i;

        listItem.transform.localScale = Vector3.one;
        listItem.Filename.text = listItem.ThisFolder.FolderName;
        // Only the displayed name is uppercased; the folder's own name is unchanged.
        if (useUpperCase)
        {
            listItem.Filename.text= listItem.Filename.text.ToUpper();
        }
        listItem.gameObject.SetActive(true);

        listItem.transform.SetParent(prefab.transform.parent, false);

        FolderList.Add(listItem);
        folderCounter++;
        listItem.transform.Find("ID").GetComponent<Text>().text = folderCounter.ToString(); 
    }

    /// <summary>
    /// Unlike procedure items, folder items are destroyed, and Unity removes them at the end of the
    /// frame.
    /// </summary>
    private void ClearAllFolderList()
    {
        foreach (FolderListItem p in FolderList)
        {
            Destroy(p.gameObject);
        }

        FolderList.Clear();
    }

    public void CreateNewFolder()
    {
        Folder NewFolder = new Folder();
    }

    #endregion

    /// <summary>
    /// Toggles selection: an unselected item is selected and added, and a selected one is
    /// deselected and removed.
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

    public ListItemBase ActiveItem;

    /// <summary>
    /// Clears the whole selection first, so a non-null newItem ends as the only selected item. Null
    /// just clears the active item.
    /// </summary>
    public void SetActiveItem(ListItemBase newItem)
    {
        DeselectAllItems();
        if (newItem)
        {
            if (newItem != ActiveItem && ActiveItem)
            {
                ActiveItem.OnDeselect();
            }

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

    public bool IsDraggingItems;

    public void DeselectAllItems()
    {
        // Walks backwards because OnItemDeSelect removes each item from SelectedItems.
        for (int i = (SelectedItems.Count - 1); i >= 0; i--)
        {
            var I = SelectedItems[i];

            OnItemDeSelect(I);
            I.OnDeselect();
        }
        ActiveItem = null;
    }

    public void OnBackgroundPressed()
    {
        // Holding either Ctrl key keeps the current selection so more items can be added.
        if (!(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)))
        {
            DeselectAllItems();
        }
    }

    public UnityEvent OnFolderChange;

    /// <summary>
    /// Called when a file is being dragged
    /// </summary>
    public void OnItemsDrag()
    {
        // Repeated drag calls during one drag are ignored until OnItemsDrop clears the flag.
        if (IsDraggingItems)
            return;

        IsDraggingItems = true;

        Debug.Log("Start Drag " + name);
        // Clearing the target means only a drop target set during this drag can move items.
        ApplicationConfig.NewFolderTarget = "";
        IsDraggingListItem = true;
        SetSelectedInteractiveState(false);
    }

    public void SetSelectedInteractiveState(bool state)
    {
        foreach (var item in SelectedItems)
        {
            item.SetInteractibleState(state);
        }
    }

    /// <summary>
    /// Called when a file is dropped, this moves all items to the new folder, it is trigered from  the drop target folder
    /// </summary>
    public void OnItemsDrop()
    {
        IsDraggingListItem = false;

        // An empty target means the drop landed on no folder, so nothing moves, but interaction is
        // still restored below.
        if (ApplicationConfig.NewFolderTarget != "")
        {
            foreach (var item in SelectedItems)
            {
                item.OnChangeFolder(ApplicationConfig.NewFolderTarget);
            }

            Debug.Log("End Drag " + name);
            ApplicationConfig.NewFolderTarget = "";
        }
        SetSelectedInteractiveState(true);
        IsDraggingItems = false;
    }

    /// <summary>
    /// Rebuilds folders without recounting, using the existing NumberOfItems, then procedures for
    /// the new folder. Listeners of OnFolderChange run before either rebuild.
    /// </summary>
    public void OpenFolder(string folderId)
    {
        ApplicationConfig.ActiveFolder = folderId;

        OnFolderChange.Invoke();

        PopulateFolderList();
        PopulateProcedureList();

        SetFolderUpState();
    }

    public void SetFolderUpState()
    {
        bool UpState = true;
        // The up control is hidden only at "root". In big layout FolderUpGridGO must be assigned.
        if (ApplicationConfig.ActiveFolder == "root")
        {
            UpState = false;
        }

        if (ApplicationConfig.IsBigLayout)
        {
            FolderUpGridGO.SetActive(UpState);
        }
        else
        {
            foreach (var i in FolderUpGO)
            {
                i.SetActive(UpState);
            }
        }
    }

    /// <summary>
    /// ActiveFolderRef is set after OpenFolder returns, so OnFolderChange listeners still see the
    /// previous folder reference.
    /// </summary>
    public void OpenFolder(Folder folderRef)
    {
        OpenFolder(folderRef.FolderIdentifier);
        ApplicationConfig.ActiveFolderRef = folderRef;
    }

    public void FolderUp()
    {
        // Needs ActiveFolderRef set. When the parent id is not a known folder, for example "root",
        // it is opened by id and ActiveFolderRef is left unchanged.
        Folder ParrentFolder = AllFolders.Find(folder =>
            folder.FolderIdentifier == ApplicationConfig.ActiveFolderRef.ParentFolder);
        if (ParrentFolder != null)
        {
            ApplicationConfig.ActiveFolderRef = ParrentFolder;
            OpenFolder(ParrentFolder);
        }
        else
        {
            OpenFolder(ApplicationConfig.ActiveFolderRef.ParentFolder);
        }
    }

    #region OptionMenu

    public List<ContextMenuOption> MultiSelectContextMenuOptions;
    public void OnRightClick()
    {
        OptionDataList DataList = new OptionDataList();

        for (int i = 0; i < MultiSelectContextMenuOptions.Count; i++)
        {
            ContextMenuOption CMO = MultiSelectContextMenuOptions[i];
            DataList.options.Add(CMO.Option);
        }
    }

    #endregion

    #region Moved from the namespaced copy
    // Members callers use that only SELVEVIK.Lists.ProjectFileManager (037) held; that copy is
    // left out, since this one is built.
    private static string ShowUnpublishedPref = "SHOW_UNPUBLISHED_PROCEDURES";
    public Toggle ShowUnpublishedToggle;
    public Toggle ShowUnpublishedToggleVR;
    public bool ShowUnpublished;
    public string PathToOfflineProjectData;

    /// <summary>
    /// Uses the lists already in ApplicationConfig when they are non-empty and otherwise reads
    /// files from streamingAssetsPath. Procedures are set before folders because
    /// PopulateFolderList(true) counts items from AllProcedures. RefreshData is handed to
    /// CallInXSecs with 1 when ForceUpdateOnStart is set.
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
            PopulateFolderList(true);
        }else
        {
            LoadLocalFolderData();
        }
        

        InitUnpublishedCheckbox();
        
        if (ForceUpdateOnStart) SELVEVIK.Tools.Functions.instance.CallInXSecs(1, RefreshData);
    }

    /// <summary>
    /// Restores the saved state only when the toggle exists and a value was saved, without saving
    /// it again or refreshing data.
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
    /// Stores true as 1 and false as 0 when save is set, and keeps both toggles in step with the
    /// state.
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
    /// The ContextMenu attribute also lets this run from the component's menu in the editor.
    /// </summary>
    [UnityEngine.ContextMenu("InitUnpublishedCheckbox")]
    private void InitUnpublishedCheckbox()
    {
        ShowUnpublishedToggle?.gameObject.SetActive(false);
        // The toggle stays hidden without an active user or permission to see unpublished items,
        // and on small mobile devices.
        if (ApplicationConfig.ActiveUser != null && PermissionsManager.CanSeeUnpublishedItems() && !ApplicationConfig.IsSmallMobile())
        {
            ShowUnpublishedToggle?.gameObject.SetActive(true);
            SetUnpublishedStateFromSave();
        }
    }

    /// <summary>
    /// Reads with System.IO directly from PathToOfflineProjectData, so InitProcedureList must have
    /// set that path. A missing file leaves AllProcedures unchanged.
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
    /// Rebuilds without recounting, so the NumberOfItems values come from the file as stored.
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
    #endregion
}
