/*
 * Lists, caches and opens procedures for the active project and user. Item lists come from the
 * network manager, with survey and checklist types removed. They are filtered by platform and
 * cached as JSON at LocalPath, and that cache is read back when the request fails or when only
 * local items are wanted. A second JSON file, keyed by procedure id, records each digital twin's
 * last downloaded file: it is loaded when the project changes, pruned of entries whose file is
 * gone, updated on each asset bundle download and copied into ProjectFileManager. Opening goes
 * through OpenItem, which closes whatever is open first. For remote links it first resolves the
 * project and the attached models, and the loading page events then start the 2D procedure or call
 * StartIn3D.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Frontline;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using Frontline.Utils.KnowledgeBase;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Data;
using SELVEVIK.Tools;
using MaterialUI;
using static MultiLanguage;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnifiedIO;
using SELVEVIK.Runtime.SearchSettings;
using SELVEVIK.Static;
using SELVEVIK.NetworkManager;

public partial class KnowledgeBaseItemsController : FrontlineUIController
{
    /// <summary>
    /// Assigned in Start after the loader exists; the open and load methods draw on it, so they
    /// expect Start to have run.
    /// </summary>
    private Viewer<ItemLoadingPageData, ItemLoadingPageEvents> itemLoadingPageViewer;

    [SerializeField] private ScriptableVariable<Dictionary<string, FrontlineDigitalTwinMap>> activeProjectDigitalTwinMaps;
    /// <summary>
    /// Rebuilt on every read, so it follows the current project and user, e.g. project "P1" and
    /// user "U7" give the relative path "P1U7Procedures". Both ActiveProject and ActiveUser must be
    /// set when it is read.
    /// </summary>
    private string LocalPath => ApplicationConfig.ActiveProject.ProjectIdentifier + ApplicationConfig.ActiveUser.id + "Procedures";

    /// <summary>
    /// Set by the loading page's language choice and copied into procedureSelectedLanguage when a
    /// 2D or 3D start happens.
    /// </summary>
    private Language chosenLanguage;
    /// <summary>
    /// Model id picked on the loading page as an index into connectedModelsList; StartIn3D falls
    /// back to the first connected model while it is null, and nothing shown here resets it.
    /// </summary>
    private string chosenModel;
    /// <summary>
    /// Parallel to connectedModelsNames: both are replaced and filled together by
    /// PopulateAttachedModelFromRemoteItem, in the order the responses arrive.
    /// </summary>
    private List<string> connectedModelsList = new List<string>();
    private List<string> connectedModelsNames = new List<string>();

    /// <summary>
    /// Guard that makes OpenRemoteItem ignore new calls until the current remote open finishes,
    /// fails or has its popup closed.
    /// </summary>
    private bool isOpeningRemoteItem;

    [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;
    [SerializeField] private ScriptableVariable<Procedure> activeModel;
    [SerializeField] private ScriptableVariable<string> activeDigitalTwinId;
    [SerializeField] private ScriptableVariable<ThreeDSettingsData> activeDigitalTwinThreeDSettings;
    [SerializeField] private ScriptableVariable<Language> procedureSelectedLanguage;
    [SerializeField] private ScriptableVariable<Project> activeProject;
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomLobbyOpen;

    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableVariable<bool> isSaveProcedureLocallyEnabled;
    [SerializeField] private ScriptableVariable<Procedure> activeProcedure;

    [SerializeField] private ScriptableEventInvoker requestNextProcedureNodeEvent;
    [SerializeField] private ScriptableEventListener onImmersiveRoomLoadedEvent;

    //***Events***
    [SerializeField] private ScriptableEventInvoker exitDigitalTwinEvent;
    [SerializeField] private ScriptableEventInvoker<Procedure> openProcedureEvent;
    [SerializeField] private ScriptableEventInvoker closeProcedureEvent;
    [SerializeField] private ScriptableEventInvoker<Procedure> openFrontlineDigitalTwinEvent;
    [SerializeField] private ScriptableEventInvoker cancelDigitalTwinLoadEvent;

    /// <summary>
    /// Loads the twin maps at once, then waits frame by frame for the AssetBundleLoader singleton,
    /// because its events can only be subscribed once it exists.
    /// </summary>
    private IEnumerator Start()
    {
        GetAllDigitalTwinMaps();
        yield return new WaitWhile(() => AssetBundleLoader.Instance == null);
        AssetBundleLoader.Instance.useProjectFileManager = false;
        // Every successful download is recorded in the twin maps through SaveFile.
        AssetBundleLoader.Instance.OnDownloadSuccess += SaveFile;
        AssetBundleLoader.Instance.OnLoadSceneDone.AddListener(OnItemOpened);
        // Both a finished scene load and a loaded immersive room lead to the same UI handling in
        // OnItemOpened.
        onImmersiveRoomLoadedEvent += OnItemOpened;
        Functions.OnUnloadData.AddListener(SingletonMonoBehavior<SceneUIManager>.Instance.ShowUI);
        //   ***For mobile display***
        Functions.OnUnloadData.AddListener(ForcePortraitMode);

        itemLoadingPageViewer = GetViewer<ItemLoadingPageViewer>();
        ItemLoadingPageEvents events = itemLoadingPageViewer.GetEvents();
        events.OnReturn += CancelLoadingDigitalTwin;
        // The index is read from connectedModelsList when the event fires, so it refers to the
        // list of the latest remote open.
        events.On3DModelChosen += i => chosenModel = connectedModelsList[i];
        events.OnStart2DProcedure += delegate
        {
            // The 2D start uses ApplicationConfig.ActiveProcedure rather than the item that was
            // drawn, and it creates the session before requesting the first node.
            activeProcedure.Value = ApplicationConfig.ActiveProcedure;
            procedureSelectedLanguage.Value = chosenLanguage;
            ProcedureSessionRuntimeManager.Instance.CreateSession(true);
            requestNextProcedureNodeEvent.Invoke();
            GetController<OverlayCanvasController>().OpenProcedure2DPanel();
            GetController<FavoritsAndRecentlyViewdController>().AddLocalRecentlyViewedItem(activeProcedure.Value);
            isProcedureOpen.Value = true;
        };
        events.OnLanguageChosen += language => chosenLanguage = language;

        // When the active project changes, the twin maps of the new project and user are reloaded.
        activeProject.Connect(this, _ => GetAllDigitalTwinMaps());
    }

    private void OnItemOpened()
    {
        // While the immersive room lobby is open, loaded scenes leave the UI untouched.
        if (isImmersiveRoomLobbyOpen.Value)
        {
            return;
        }

        SingletonMonoBehavior<SceneUIManager>.Instance.HideUI();

        // Overlay panels are only closed when no digital twin is open; with a twin open they stay
        // as they are.
        if (!isDigitalTwinOpen.Value)
        {
            GetController<OverlayCanvasController>().CloseAllPanels();
        }

        MainSceneLayoutController.AllowLandscapeMode();
        GetController<FavoritsAndRecentlyViewdController>().AddLocalRecentlyViewedItem(ApplicationConfig.ActiveProcedure);
    }

    /// <summary>
    /// Force PortraitMode after 1 frame, so it would not jitter
    /// </summary>
    private void ForcePortraitMode()
    {
        Functions.Instance.CallInXFrames(MainSceneLayoutController.ForcePortraitMode, 1);
    }
    public Dictionary<string, FrontlineDigitalTwinMap> GetDigitalTwinMap() => activeProjectDigitalTwinMaps.Value;


    /// <summary>
    /// chek if there are local procs, if so showing them
    /// </summary>
    /// <param name="callback"></param>
    public void GetAllLocalItems(Action<List<Procedure>> callback)
    {
        // TryLoadLocalItems always leaves a list (possibly empty) in ProjectProcedures, so the
        // filter below never sees null.
        TryLoadLocalItems(LocalPath);
        callback?.Invoke(GetFilteredByPlatformList(ApplicationConfig.ProjectProcedures));
    }

    /// <summary>
    /// When showUnpublished is true every procedure is requested; otherwise only published ones
    /// are. For a logged-in user whose request fails, the callback can run twice: first with null
    /// from Fail, then with the cached list from Finally.
    /// </summary>
    public void GetAllItems(Action<List<Procedure>> callback, bool showUnpublished)
    {
        string localProceduresPath = LocalPath;
        var serverItemsDelivered = false;

        (showUnpublished ? NetworkManager.GetAllProcedures(ApplicationConfig.ActiveProject.ProjectIdentifier) : NetworkManager.GetAllPublishProcedures(ApplicationConfig.ActiveProject.ProjectIdentifier))
            .Then((List<Procedure> allProcedures) =>
            {
                // Survey and checklist procedures are dropped before anything is stored, so
                // neither ProjectProcedures nor the cache ever holds them.
                allProcedures = allProcedures
                .Where((procedure) => procedure.ProcedureType != ProcedureTypeEnum.Survey // Exclude Survey type procedures
                    && procedure.ProcedureType != ProcedureTypeEnum.Checklist) // Exclude Checklist type procedures
                .ToList();

                // The shared list keeps items that are not supported on this platform; only the
                // cached copy and the callback result are filtered.
                ApplicationConfig.ProjectProcedures = allProcedures;

                var model = new Procedure();
                var filteredList = GetFilteredByPlatformList(allProcedures);
                if (!ApplicationConfig.IsLoggedAsGuest)
                {
                    // Guests never write the cache, and they also never read it back in Finally.
                    SaveLocalItems(filteredList);
                }

                // Marks success so Finally does not load the cache over the fresh server list.
                serverItemsDelivered = true;
                callback?.Invoke(GetFilteredByPlatformList(filteredList));
            }).Fail(() =>
            {
                Debug.LogError("Failed to get procedures from the server.");
                // Callers must handle a null list here.
                callback?.Invoke(null);
            }).Finally(() =>
            {
                if (ApplicationConfig.IsLoggedAsGuest || serverItemsDelivered)
                {
                    return;
                }

                // Uses the path captured before the request, so the cache of the project and user
                // at call time is read even if the active project changed meanwhile.
                TryLoadLocalItems(localProceduresPath);
                callback?.Invoke(GetFilteredByPlatformList(ApplicationConfig.ProjectProcedures));
            });
    }

    /// <summary>
    /// save a file (for 2d and 3d) in the fileSystem
    /// </summary>
    /// <param name="list"></param>
    private void SaveLocalItems(List<Procedure> list)
    {
        // An empty or null list returns before writing, so an empty server answer never overwrites
        // an existing cache.
        if (list == null || list.Count == 0)
        {
            return;
        }

        string json = "";
        try
        {
            json = JsonConvert.SerializeObject(list);
        }
        catch(Exception e)
        {
            Debug.LogError($"Failed to serialized items list.\nError: {e}");
            return;
        }

        try
        {
            // The path is read at write time, so the file belongs to whichever project and user
            // are active when the response arrives.
            File.WriteAllText(LocalPath, json);
        }
        catch(Exception e)
        {
            Debug.LogError($"Failed to save local items.\nError: {e}");
        }
    }

    /// <summary>
    /// return a list of procreation compatible with the platform (remove 3d non frontline prod if platform is android)
    /// </summary>
    /// <param name="items"></param>
    /// <returns></returns>
    private List<Procedure> GetFilteredByPlatformList(List<Procedure> items)
    {
        // Expects a non-null list, since LINQ Where throws on a null source.
        return items.Where(IsSupportPlatform).ToList();
    }

    /// <summary>
    /// return if the procreation id compatible with the current platform android or windows or both
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private bool IsSupportPlatform(Procedure item)
    {
        // Only Model items with neither WELSANIA nor Windows 3D files are excluded; every other type
        // passes.
        bool isNotWindowsModel = item.ProcedureType == ProcedureTypeEnum.Fusion&& item.WELSANIA == null && item.ThreeDFilesWin == null;
        return !isNotWindowsModel;
    }

    /// <summary>
    /// try to open file and load to application, if fail log to console and renew procedure list if field
    /// </summary>
    /// <param name="localProceduresPath"></param>
    private static void TryLoadLocalItems(string localProceduresPath)
    {
        try
        {
            // A missing cache file clears the list, which the check below turns into an empty one.
            if (File.Exists(localProceduresPath))
            {
                ApplicationConfig.ProjectProcedures = JsonConvert.DeserializeObject<List<Procedure>>(File.ReadText(localProceduresPath));
            }
            else
            {
                ApplicationConfig.ProjectProcedures = null;
            }
        }
        catch(Exception e)
        {
            // When reading or parsing fails, ProjectProcedures keeps whatever it held before,
            // unless that was null.
            Debug.LogError($"Failed to deserialize local procedures list.\nError: {e}");
        }

        // Also covers a file whose JSON is the literal null; callers can rely on a non-null list
        // after this method.
        if(ApplicationConfig.ProjectProcedures == null)
        {
            ApplicationConfig.ProjectProcedures = new List<Procedure>();
        }
    }

    /// <summary>
    /// Runs on each AssetBundleLoader download success. It records the downloaded file and the
    /// item's LastUpdate under the procedure id, creating the dictionary and the entry when they
    /// are missing.
    /// </summary>
    public void SaveFile(Procedure digitalTwin, FileData file)
    {
	    if (activeProjectDigitalTwinMaps.Value == null)
	    {
		    activeProjectDigitalTwinMaps.Value = new Dictionary<string, FrontlineDigitalTwinMap>();
	    }
	    
        // The first lambda handles an existing entry for this id and the second creates a new one.
        activeProjectDigitalTwinMaps.Value
	        .LookUp(digitalTwin.ProcedureIdentifier)
	        .Match(map =>
	        {
		        map.LastFileId = file.ToScheme();
		        // An unparsable LastUpdate leaves the timestamp at DateTime's default value, since
		        // TryParse writes default on failure.
		        DateTime.TryParse(digitalTwin.LastUpdate, out map.LastFileTimeStamp);
		        SaveDigitalTwinMaps();
	        },
		        () =>
		        {
			        FrontlineDigitalTwinMap frontlineDigitalTwinMap = new FrontlineDigitalTwinMap();
			        frontlineDigitalTwinMap.ProcedureId = digitalTwin.ProcedureIdentifier;
			        frontlineDigitalTwinMap.LastFileId = file.ToScheme();
			        DateTime.TryParse(digitalTwin.LastUpdate, out frontlineDigitalTwinMap.LastFileTimeStamp);
			        activeProjectDigitalTwinMaps.Value[digitalTwin.ProcedureIdentifier] = frontlineDigitalTwinMap;
		        });
	        
        // The ProjectFileManager snapshot is refreshed before writing, so both show the new entry.
        UpdateProjectFileManager();
        SaveDigitalTwinMaps();
    }

    private void GetAllDigitalTwinMaps()
    {
	    // When nothing could be loaded, pruning and saving are skipped and the dictionary is left
	    // as it was.
	    if (!TryToLoadDigitalTwinMaps())
	    {
		    return;
	    }
	    
        // The file is rewritten only when at least one stale entry was removed.
        if (TryToRemoveMissingMaps())
        {
	        SaveDigitalTwinMaps();
        }
    }

    /// <summary>
    /// tries to remove all non-existing digital twins maps
    /// </summary>
    /// <returns></returns>
    private bool TryToRemoveMissingMaps()
    {
	    bool isChanged = false;
        // Collects the ids before removing so the dictionary is not modified while it is being
        // enumerated. Maps whose file no longer exists are the entries removed here.
        foreach (string id in activeProjectDigitalTwinMaps.Value.Values.Where(map => !File.Exists(map.LastFileId._id)).Select(map => map.ProcedureId).ToList())
        {
            activeProjectDigitalTwinMaps.Value.Remove(id);
            isChanged = true;
        }
        // The snapshot is refreshed even when nothing was removed.
        UpdateProjectFileManager();
	    
	    return isChanged;
    }

    private bool TryToLoadDigitalTwinMaps()
    {
	    // With no active project there is no path to read, so the existing maps stay unchanged.
	    if (ApplicationConfig.ActiveProject == null)
	    {
		    return false;
	    }
	    
        // Example: project "P1" and user "U7" give "P1U7FrontlineDigitalTwinMap";
        // SaveDigitalTwinMaps builds the same name.
        string localMapPath = ApplicationConfig.ActiveProject.ProjectIdentifier + ApplicationConfig.ActiveUser.id + "FrontlineDigitalTwinMap";
        if (!File.Exists(localMapPath))
        {
	        return false;
        }

        string jsonString = "";
        try
        {
            jsonString = File.ReadText(localMapPath);
        }
        catch (Exception e)
        {
            Debug.LogWarning($"Failed to load local digital twin maps.\nError: {e}");
            return false;
        }

        List<FrontlineDigitalTwinMap> mapList = null;
        try
        {
            mapList = JsonConvert.DeserializeObject<List<FrontlineDigitalTwinMap>>(jsonString);
        }
        catch (Exception e)
        {
            Debug.LogWarning($"Failed to deserializeObject local digital twin maps.\nError: {e}");
            return false;
        }

        if (mapList == null)
        {
            return false;
        }

        // The old entries are only cleared after a successful parse, and this step expects the
        // dictionary to exist already, whereas SaveFile creates it when it is null.
        activeProjectDigitalTwinMaps.Value.Clear();
        foreach (FrontlineDigitalTwinMap map in mapList)
        {
            // Duplicate ProcedureIds in the file collapse to the last one, because the indexer
            // overwrites.
            activeProjectDigitalTwinMaps.Value[map.ProcedureId] = map;
        }

        UpdateProjectFileManager();
        return true;
    }

    /// <summary>
    /// set project progress value load
    /// </summary>
    private void UpdateProjectFileManager()
    {
        // Copies the values into a new list, so later changes to the dictionary reach
        // ProjectFileManager only when this runs again.
        ProjectFileManager.AllFrontlineDigitalTwinMap = new List<FrontlineDigitalTwinMap>(activeProjectDigitalTwinMaps.Value.Values);
    }


    /// <summary>
    /// save to file the project progress data
    /// </summary>
    private void SaveDigitalTwinMaps()
    {
        // Must match the path and the list form that TryToLoadDigitalTwinMaps (and the project file
        // manager) read, or saved maps would not be found on the next load.
        string localMapPath = ApplicationConfig.ActiveProject.ProjectIdentifier + ApplicationConfig.ActiveUser.id + "FrontlineDigitalTwinMap";
        string jsonString = "";
        try
        {
            // The dictionary values are written as a JSON array, which TryToLoadDigitalTwinMaps
            // reads back as a list.
            jsonString = JsonConvert.SerializeObject(activeProjectDigitalTwinMaps.Value.Values);
        }
        catch (Exception)
        {
            Debug.LogWarning("Failed to serialize digital twin maps.");
            return;
        }
        
        try
        {
            File.WriteAllText(localMapPath, jsonString);
        }
        catch (Exception)
        {
            Debug.LogWarning("Failed to save digital twin maps.");
        }
    }

    /**
     * erase AssetBundle connectors and PortraitMode manager when exit AssetBundle
     */
    private void OnDestroy()
    {
        try
        {
            // ShowUI is only looked up when the SceneUIManager singleton still exists, so the call
            // does not touch a destroyed instance.
            if (SingletonMonoBehavior<SceneUIManager>.HasInstance)
            {
                Functions.OnUnloadData.RemoveListener(SingletonMonoBehavior<SceneUIManager>.Instance.ShowUI);
            }
            Functions.OnUnloadData.RemoveListener(ForcePortraitMode);
            // If the loader singleton is already gone this throws, and the catch below turns that
            // into a warning.
            AssetBundleLoader.Instance.OnLoadSceneDone.RemoveListener(OnItemOpened);
            onImmersiveRoomLoadedEvent -= OnItemOpened;
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }
    }

    /// <summary>
    /// derive direct procedure from link content
    /// </summary>
    /// <param name="identifier"></param>
    public void OpenRemoteItem(string identifier, string workspace, Action<Procedure> callback = null)
    {
        // A second call while a remote open is in progress returns without doing anything and
        // without invoking its callback.
        if (isOpeningRemoteItem)
        {
            return;
        }
        isOpeningRemoteItem = true;
        // Appending to the delegate means the guard is cleared whenever opening completes, even
        // when the caller passed no callback.
        callback += val => isOpeningRemoteItem = false;

        UserNetworkManager.GetProcedureById(identifier, workspace)
            .Then(response =>
            {
                Debug.Log($"Got procedure resp {response}");
                if (response != null)
                {
                    var procedure = response;
                    // The project reference is stored before the project request, so it is set
                    // whether that request succeeds or not.
                    ApplicationConfig.RuntimeProjectRef = procedure.ProjectRef;
                    ProjectNetworkManager.GetProject(procedure.ProjectRef)
                        .Then((project) =>
                        {
                            ApplicationConfig.ActiveProject = project;
                            activeProject.Value = project;
                            OpenItem(procedure.ProcedureIdentifier, procedure, workspace, null, () => callback?.Invoke(procedure), true); //Opening Digital twin
                        }).Fail(() =>
                        {
                            // If the project cannot be fetched, a Project holding only the
                            // identifier stands in, so the item still opens.
                            ApplicationConfig.ActiveProject = new Project() { ProjectIdentifier = procedure.ProjectRef };
                            activeProject.Value = ApplicationConfig.ActiveProject;
                            OpenItem(procedure.ProcedureIdentifier, procedure, workspace, null, () => callback?.Invoke(procedure), true); //Opening Digital twin
                            Debug.LogError("Failed to get project by id");
                        });
                }
                else
                {
                    // Both failure paths clear the guard themselves, because the callback that
                    // would clear it is never reached.
                    isOpeningRemoteItem = false;
                    Debug.LogError("Response null");
                    ToastManager.Show("Please check internet connection", 2f, ApplicationConfig.ToastBcgColor, ApplicationConfig.ToastTextColor, 16);
                }
            })
            .Fail(() =>
            {
                isOpeningRemoteItem = false;
                Debug.LogError("Failed to get procedure by id");
                ToastManager.Show("You do not have permission to view this procedure",2f, ApplicationConfig.ToastBcgColor, ApplicationConfig.ToastTextColor, 16);
            });
    }
    
    /// <summary>
    /// Coroutine that resolves each connected model id and waits until every request has answered.
    /// Each failure lowers the target, so with 3 ids and 1 denied the wait ends after 2 successes.
    /// When all fail, it shows a toast, clears the remote guard and stops without invoking the
    /// callback, so the item is not opened.
    /// </summary>
    private IEnumerator PopulateAttachedModelFromRemoteItem(Procedure item, string workspace, Action callback)
    {
        int currentCount = 0;
        int targetCount = item.ThreeDModelsConnected.Count;
        // New lists replace the old ones, so indices from On3DModelChosen refer only to this run's
        // successful models.
        connectedModelsList = new List<string>();
        connectedModelsNames = new List<string>();

        foreach (string identifier in item.ThreeDModelsConnected)
        {
            UserNetworkManager.GetProcedureById(identifier, workspace)
                .Then(procedure =>
                {
                    connectedModelsList.Add(identifier);
                    connectedModelsNames.Add(procedure.ProcedureName);
                    currentCount++;
                }).Fail(() =>
                {
                    targetCount--;
                });
        }

        // Polled once per frame; successes and failures arrive through the request callbacks while
        // this loop yields.
        while (currentCount < targetCount)
        {
            yield return null;
        }

        if (targetCount == 0)
        {
            ToastManager.Show("You do not have permission to access the digital twins associated with this procedure.");
            isOpeningRemoteItem = false;
            yield break;
        }

        callback?.Invoke();
    }

    public void OpenItem(string identifier, Procedure item, Dictionary<string, Procedure> allProjectItems = null, Action callback = null)
    {
        // Local opens use the workspace name from RuntimeWorkspace and skip remote model
        // resolution.
        OpenItem(identifier, item, ApplicationConfig.RuntimeWorkspace.Name, allProjectItems, callback, false);
    }

    private void OpenItem(string identifier, Procedure item, string workspace, Dictionary<string, Procedure> allProjectItems, Action callback, bool remote)
    {
        // When something is already open, the user must confirm first. Closing the popup clears
        // the remote guard through OnCancelConfirmationPopup, and the confirm action closes the
        // current item before opening the new one.
        if (isProcedureOpen.Value || isDigitalTwinOpen.Value)
        {
            PopupWindowsManager.Instance.OnPopupClosed += OnCancelConfirmationPopup;
            PopupWindowsManager.OpenCustomizedPopup(new GeneralMessagePopupData
            {
                Title = "Run new item?",
                Message = "Continuing will close the current item you are viewing.",
                ConfirmationButtonText = "Continue",
                DeclineButtonText = "Cancel",
                HasInput = false
            }, temp =>
            {
                // Only remote REGULAR items with at least one connected model need their models
                // resolved before opening.
                bool isDigitalTwinWithModels = item.ProcedureType == ProcedureTypeEnum.REGULAR&& item.ThreeDModelsConnected != null && item.ThreeDModelsConnected.Count > 0;
                if (remote && isDigitalTwinWithModels)
                {
                    StartCoroutine(PopulateAttachedModelFromRemoteItem(item, workspace, () =>
                    {
                        // The callback runs before the current item is closed; for remote opens it
                        // is what clears isOpeningRemoteItem.
                        callback?.Invoke();
                        CloseCurrentProcedures(() =>
                        {
                            OpenItemAfterConfirmation(identifier, item, allProjectItems);
                        });
                    }));
                }
                else
                {
                    callback?.Invoke();
                    CloseCurrentProcedures(() =>
                    {
                        OpenItemAfterConfirmation(identifier, item, allProjectItems);
                    });
                }
            });
        }
        else
        {
            bool isDigitalTwinWithModels = item.ProcedureType == ProcedureTypeEnum.REGULAR&& item.ThreeDModelsConnected != null && item.ThreeDModelsConnected.Count > 0;
            if (remote && isDigitalTwinWithModels )
            {
                StartCoroutine(PopulateAttachedModelFromRemoteItem(item, workspace, () =>
                {
                    callback?.Invoke();
                    OpenItemAfterConfirmation(identifier, item, allProjectItems);
                }));
            }
            else
            {
                callback?.Invoke();
                OpenItemAfterConfirmation(identifier, item, allProjectItems);
            }
        }
    }

    /// <summary>
    /// Unsubscribes itself, so it handles only the popup it was attached for.
    /// </summary>
    private void OnCancelConfirmationPopup()
    {
        isOpeningRemoteItem = false;
        PopupWindowsManager.Instance.OnPopupClosed -= OnCancelConfirmationPopup;
    }

    public void CloseCurrentProcedures(Action callback)
    {
        // With a twin open, the callback waits for OnUnloadData, so the next item starts only
        // after the twin has unloaded. The one-shot listener removes itself after it runs.
        if (isDigitalTwinOpen.Value)
        {
            if (isDigitalTwinOpen.Value)
            {
                Functions.OnUnloadData.AddListener(OnCurrentProceduresClosed);
                void OnCurrentProceduresClosed() 
                {
                    callback?.Invoke();
                    Functions.OnUnloadData.RemoveListener(OnCurrentProceduresClosed);
                }
            }
            else
            {
                ApplicationConfig.DigitalTwinProcedure = null;
            }
            // Raising the exit event is what leads to the unload that runs the listener above.
            exitDigitalTwinEvent?.Invoke();
        }
        else if (isProcedureOpen.Value)
        {
            // The procedure closes as the event is raised, so the callback runs right after it.
            closeProcedureEvent.Invoke();
            callback?.Invoke();
        }
        else
        {
            // Nothing is open, so the callback runs at once.
            callback?.Invoke();
        }
    }

    private void OpenMedia(Procedure item)
    {
        // 2D items open through the same open event as models, then the 2D panel is shown and the
        // item is recorded as recently viewed.
        openProcedureEvent.Invoke(item);
        GetController<OverlayCanvasController>().OpenProcedure2DPanel();
        GetController<FavoritsAndRecentlyViewdController>().AddLocalRecentlyViewedItem(item);
    }

    private void OpenDigitalTwinItem(string identifier, Procedure item, bool saveLocal)
    {
        // The loading panel and page are shown before the open event, so they are visible while
        // the twin loads.
        GetController<OverlayCanvasController>().OpenLoadingPanel();
        itemLoadingPageViewer.Draw(new ItemLoadingPageData()
        {
            IsLoadingDigitalTwin = true,
            ItemName = item.ProcedureName
        });

        activeModel.Value = item;
        ApplicationConfig.LoadedProcedure = item;
        InitDigitalTwinSettings(item);
        // Items with WELSANIA data open through the dedicated twin event; all others use the
        // generic open event.
        if (item.WELSANIA != null)
        {
            openFrontlineDigitalTwinEvent.Invoke(item);
        }
        else
        {
            openProcedureEvent.Invoke(item);
        }
    }

    private void InitDigitalTwinSettings(Procedure digitalTwin)
    {
        // Publishes the twin's id and 3D settings to the shared variables and stamps the settings
        // with the procedure id.
        activeModel.Value = digitalTwin;
        activeDigitalTwinId.Value = digitalTwin.ProcedureIdentifier;
        activeDigitalTwinThreeDSettings.Value = digitalTwin.ThreeDSettings;
        activeDigitalTwinThreeDSettings.Value.ProcedureId = digitalTwin.ProcedureIdentifier;
        if (!string.IsNullOrEmpty(digitalTwin.coverImg))
        {
            // The thumbnail arrives later. When it does, coverImg is replaced by the returned
            // path, so later calls for this object load from that path.
            Functions.LoadImageFromUrl(digitalTwin.coverImg, result =>
            {
                activeDigitalTwinThreeDSettings.Value.Thumbnail = result.sprite;
                digitalTwin.coverImg = result.path;
            }, null, 1024, true);
        }
        else
        {
            // Without a cover image the thumbnail is cleared, so no image from an earlier twin
            // remains.
            activeDigitalTwinThreeDSettings.Value.Thumbnail = null;
        }
        
    }

    /// <summary>
    /// Runs when the loading page's return action fires. It raises the cancel and close events,
    /// restores the previous workspace and clears the loaded, active and twin procedures.
    /// </summary>
    private void CancelLoadingDigitalTwin()
    {
        cancelDigitalTwinLoadEvent.Invoke();
        Functions.RestoreLastWorkspace();
        ApplicationConfig.LoadedProcedure = null;
        activeProcedure.Value = null;
        closeProcedureEvent.Invoke();
        ApplicationConfig.DigitalTwinProcedure = null;
        try
        {
            // A failing cancel is only logged, so the panels below still close.
            AssetBundleLoader.Instance.CancelLoading();
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }

        GetController<OverlayCanvasController>().CloseAllPanels();
    }

    /// <summary>
    /// open 3d model and procreation model or local model if exists
    /// </summary>
    /// <param name="procedure"></param>
    /// <param name="allProjectItems"></param>
    public void StartIn3D(Procedure procedure, Dictionary<string, Procedure> allProjectItems)
    {
        Procedure model = null;
        if (chosenModel == null)
        {
            // Without a choice from the loading page the first connected model is used; First
            // throws on an empty list, and a null list leaves chosenModel null.
            chosenModel = procedure.ThreeDModelsConnected?.First();
        }
        // The model is looked up in the given items first, and only fetched from the network when
        // it is not there.
        allProjectItems?.TryGetValue(chosenModel, out model);
        // True only when a WebGL file with a non-empty id exists; the item then opens in the
        // browser instead of in the app.
        bool runInWeb = procedure.ThreeDFilesWebgl != null && !procedure.ThreeDFilesWebgl.FileId.IsNullOrEmpty();
        if (model != null)
        {
            if (!runInWeb)
            {
                model.GetAnimationBuilderInteractions();
                ApplicationConfig.SetAutoProcedure(procedure, true);
                LoadProcedureAndClosePrev(model, procedure);
                itemLoadingPageViewer.Draw(new ItemLoadingPageData()
                {
                    IsLoadingDigitalTwin = true,
                    ItemName = model.ProcedureName
                });
            }
            else
            {
                // The web viewer address switches between production and development hosts and
                // carries the active procedure id and the application token.
                string env = ApplicationConfig.IsProd() ? ".viewer.example" : ".dev.viewer.example";
                Application.OpenURL($"https://{ApplicationConfig.ActiveDomain}{env}/deep/view/{ApplicationConfig.ActiveDomain}/{ApplicationConfig.ActiveProcedure.ProcedureIdentifier}?token={ApplicationConfig.ApplicationToken}");
            }
        }
        else
        {
            // This branch finishes asynchronously, and a failed fetch only shows a toast.
            UserNetworkManager.GetProcedureById(chosenModel).Then(loadedModel =>
            {
                if (!runInWeb)
                {
                    loadedModel.GetAnimationBuilderInteractions();
                    ApplicationConfig.SetAutoProcedure(procedure, true);
                    LoadProcedureAndClosePrev(loadedModel, procedure);
                    itemLoadingPageViewer.Draw(new ItemLoadingPageData()
                    {
                        IsLoadingDigitalTwin = true,
                        ItemName = loadedModel.ProcedureName
                    });
                }
                else
                {
                    string env = ApplicationConfig.IsProd() ? ".viewer.example" : ".dev.viewer.example";
                    Application.OpenURL($"https://{ApplicationConfig.ActiveDomain}{env}/deep/view/{ApplicationConfig.ActiveDomain}/{ApplicationConfig.ActiveProcedure.ProcedureIdentifier}?token={ApplicationConfig.ApplicationToken}");
                }
            }).Fail(o =>
            {
                ToastManager.Show("Failed to load 3D model.\nIf the error persists please contact your content creator");
            });
        }
        // Runs before any network fetch above completes, so the language is already set when a
        // fetched model starts loading.
        procedureSelectedLanguage.Value = chosenLanguage;
    }

    /// <summary>
    /// Makes the model the loaded twin and the procedure the active one, shows the loading page,
    /// then raises the open event for the model.
    /// </summary>
    public void LoadProcedureAndClosePrev(Procedure digitalTwin, Procedure procedure, bool saveLocal = true)
    {
        // Must run before the 3D scene opens, so the project can be restored once that scene
        // starts closing.
        HandleProject();
        // Anything already open is closed before the active procedure is replaced.
        closeProcedureEvent.Invoke();
        activeProcedure.Value = procedure;
        InitDigitalTwinSettings(digitalTwin);
        ApplicationConfig.LoadedProcedure = digitalTwin;
        itemLoadingPageViewer.Draw(new ItemLoadingPageData()
        {
            IsLoadingDigitalTwin = true,
            ItemName = digitalTwin.ProcedureName
        });
        GetController<OverlayCanvasController>().OpenLoadingPanel();
        bool isSaveLocallyEnabled = isSaveProcedureLocallyEnabled.Value;
        // The flag is only overridden while the open event runs. Listeners that read it during
        // that call see saveLocal, and afterwards the previous value is restored. For example,
        // with the flag true and saveLocal false, listeners see false and the flag is true again
        // afterward.
        isSaveProcedureLocallyEnabled.Value = saveLocal;
        openProcedureEvent.Invoke(digitalTwin);
        isSaveProcedureLocallyEnabled.Value = isSaveLocallyEnabled;
    }

    /// <summary>
    /// setting procedure project back to the viewer project
    /// </summary>
    private void HandleProject()
    {
        // SetActiveProject returns through restoreCurrentProjectCallback an action that restores
        // the project; it is kept until the 3D scene starts to close.
        GetController<KnowledgeBaseController>().SetActiveProject(ApplicationConfig.ActiveProject, out Action restoreCurrentProjectCallback);
        Functions.OnStartClose3DScene += OnStartClose3DScene;
        // One-shot handler: it restores the project and then removes itself, so each call to
        // HandleProject restores at most once.
        void OnStartClose3DScene()
        {
            restoreCurrentProjectCallback?.Invoke();
            Functions.OnStartClose3DScene -= OnStartClose3DScene;
        }
    }
}
