/*
 * Runs a procedure from opening to closing: it loads the project's procedure list from a local
 * file or the server, opens a procedure according to its ProcedureType, walks its node graph step
 * by step and tears the run down again. Every ActivateProcedure overload resets shared state and
 * then dispatches to regular, media, site-prep/Fusion, 3D, virtual-classroom or link handling.
 * Step lookup goes through GetNextNode and GetNextNodeRec. These descend into nested procedure
 * nodes by pushing frames onto PinPStack and pop back out when an inner procedure runs out of
 * connections. NextStep records node, procedure and nesting in a history stack so BackStep can
 * restore all three together. State is shared with other components through ScriptableVariables
 * and the static ApplicationConfig, and a timed slider plays the current step's timelines.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using SELVEVIK.Data;
using SELVEVIK;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Events;
using UnifiedIO;
using Action = System.Action;
using Path = UnifiedIO.Path;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Modules;
using Microsoft.MixedReality.Toolkit.UI;
using Frontline.PagesSystem;
using UnityEngine.Networking;
using MaterialUI;
using Newtonsoft.Json;
using System.Linq;
using SELVEVIK.Tools;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.Static;
using UnityEngine.Playables;
using Siccity.GLTFUtility;
using UnityEngine.SceneManagement;
using System.IO;
using SELVEVIK;
using SELVEVIK.Tools;
using SELVEVIK.Static;
using SELVEVIK.Data;
using SELVEVIK;
using FM.LiveSwitch;
using UnityEngine.Serialization;
using RootMotion.FinalIK;
using UniTask = Cysharp.Threading.Tasks.UniTask;
using SELVEVIK.NetworkManager;

public partial class ProcedureRuntimeManager : MonoBehaviour
{
    /// <summary>
    /// Run state shared with other components through ScriptableVariables. RestartProcedureDirectly
    /// uses SetWithoutNotify when it must change one without informing observers.
    /// </summary>
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<Node> activeProcedureNode;
    [SerializeField] private ScriptableVariable<Node> activeProcedureNodePopup;
    [SerializeField] private ScriptableVariable<bool> isProcedureNodePopupOpen;
    [SerializeField] private ScriptableVariable<ProcedureRunStatistics> activeProcedureStatistics;
    [SerializeField] private ScriptableVariable<ProcedureSettingsData> activeProcedureSettings;
    /// <summary>
    /// Each entry snapshots the node, its procedure and the nesting stack, so BackStep can return
    /// into or out of nested procedures.
    /// </summary>
    [SerializeField] private ScriptableVariable<Stack<NodeHistoryData>> activeProcedureHistory;
    [SerializeField] private ScriptableVariable<List<Node>> activeProcedureDefaultNodes;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    /// <summary>
    /// Written by SetDefaultNextOption with the target identifier of the active node's default
    /// connection.
    /// </summary>
    [SerializeField] private ScriptableVariable<string> nextProcedureNodeId;
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;
    [SerializeField] private ScriptableVariable<bool> isProcedureSummaryVisible;
    [SerializeField] private ScriptableVariable<ProcedureSession> activeProcedureSession;
    [SerializeField] private ScriptableVariable<SELVEVIK.RuntimeManagment.camera> mainCameraManager;
    [SerializeField] private ScriptableVariable<Transform> procedureCameraAttachTransform;
    /// <summary>
    /// Cleared to false whenever a procedure is deactivated.
    /// </summary>
    [SerializeField] private ScriptableVariable<bool> isCameraLocked;
    /// <summary>
    /// Read when an activation starts and overridden only for the duration of the
    /// AssetBundleLoader.Load call in Open3dFile.
    /// </summary>
    [SerializeField] private ScriptableVariable<bool> isSaveProcedureLocallyEnabled;
    [SerializeField] private ScriptableVariable<string> lastDigitalTwinFileId;

    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventListener onClipEnded;
    [SerializeField] private ScriptableEventListener<Procedure> openProcedureEvent;
    [SerializeField] private ScriptableEventListener<Procedure> openMediaEvent;
    [SerializeField] private ScriptableEventListener<Procedure> openDigitalTwinEvent;
    [SerializeField] private ScriptableEventListener closeProcedureEvent;
    [SerializeField] private ScriptableEventListener confirmActivePopupEvent;
    [SerializeField] private ScriptableEventListener requestNextProcedureNodeEvent;
    [SerializeField] private ScriptableEventListener requestPreviousProcedureNodeEvent;
    [SerializeField] private ScriptableEventListener restartProcedureEvent;
    [SerializeField] private ScriptableEventListener updateNodeDefaultOptionEvent;
    /// <summary>
    /// Invokers that this class fires outward: a link URL, the end-of-session signal and a TTS
    /// on/off request.
    /// </summary>
    [SerializeField] private ScriptableEventInvoker<string> loadMediaUrlEvent;
    [SerializeField] private ScriptableEventInvoker closeProcedureSessionEvent;
    [SerializeField] private ScriptableEventInvoker<bool> onPlayTTSClicked;

    [Header("Other")]
    [SerializeField] private SELVEVIK.Data.Page procedure2DPage;
    [SerializeField] private SELVEVIK.Data.Page knowledgeBasePage;
    [SerializeField] private SELVEVIK.Data.Page mediaItemPage;

    /// <summary>
    /// Assigned in Awake, so the most recently awakened manager is the one reachable here.
    /// </summary>
    public static ProcedureRuntimeManager Instance;

    [Header("Data")]
    public bool PreLoadProcedureData;
    /// <summary>
    /// Relative UnifiedIO path of the cached procedure list, read by UpdateProcedureListLocal and
    /// written by UpdateProcedureLisFromCloud.
    /// </summary>
    private string PathToProcedures = "Procedures";
    private List<Procedure> ProjectProcedures = new List<Procedure>();
    /// <summary>
    /// UpdateStepAnimTime sums the durations of these timelines into TotalPdTime.
    /// </summary>
    private List<PlayableDirector> ActiveStepPlayableDirectors;
    /// <summary>
    /// When true, PlayStepSlider advances to the next step whenever playback stops, whatever the
    /// system mode.
    /// </summary>
    private bool ActivateNextStepOnSliderEnd;

    [Header("Unity Events")]
    public UnityEngine.Events.UnityEvent OnRegulerProcedureOpened;
    public UnityEngine.Events.UnityEvent OnMediaProcedureOpened;
    public Procedure activeProcedure;
    public UnityEngine.Events.UnityEvent OnProcedureListUpdate;
    public UnityEngine.Events.UnityEvent OnProcedureOpen;
    public UnityEngine.Events.UnityEvent OnProcedureClose;

    /// <summary>
    /// One frame per level of procedure nesting. Each frame holds the outer procedure and the
    /// nested node to continue from once the inner procedure ends.
    /// </summary>
    private Stack<NestedProcedureData> PinPStack = new Stack<NestedProcedureData>();
    /// <summary>
    /// Maps ProcedureIdentifier to procedure for resolving InnerProcedureRef. RefreshProceduresMap
    /// fills it on every Reset, and later entries overwrite duplicates.
    /// </summary>
    private Dictionary<string, Procedure> proceduresById = new Dictionary<string, Procedure>();
    /// <summary>
    /// FIFO queue for DownloadProcedureMedia. Its head is the file currently being requested.
    /// </summary>
    public List<FileSchema> downloadList = new List<FileSchema>();
    /// <summary>
    /// Nested-procedure nodes entered during one GetNextNode call. Meeting one of them a second
    /// time is treated as an endless loop.
    /// </summary>
    private List<Node> visitedNodes = new List<Node>();
    /// <summary>
    /// Nesting stack and procedure as they were before the first descent of the current lookup.
    /// They are restored when a loop is detected.
    /// </summary>
    private Stack<NestedProcedureData> origPinpStackBeforeLoop;
    private Procedure origProcedureBeforeLoop;

    /// <summary>
    /// StepSlider runs from 0 to 1 across the current step's timeline duration.
    /// </summary>
    [Header("Step Play Controls")]
    public bool IsPlaying;
    [SerializeField] private UnityEngine.UI.Toggle ttsToggle;
    public GameObject PlayBtn;
    public GameObject PauseBtn;
    public UnityEngine.UI.Slider StepSlider;
    /// <summary>
    /// Seconds: the sum of all active step timeline durations. The slider advance per frame is
    /// divided by this value.
    /// </summary>
    public float TotalPdTime;
    /// <summary>
    /// PlayStepSlider overwrites this with Time.deltaTime on every frame.
    /// </summary>
    public float PlaySpeed = 0.05f;
    public float PlaySpeedMulti = 1f;
    public bool IsSliderPressed;

    /// <summary>
    /// Raised with the procedure id and true when a procedure opens, and with false when one is
    /// closed.
    /// </summary>
    public static event Action<string, bool> OnProcedureEvent;

    /// <summary>
    /// Creates the history stack here because NextStep, BackStep and Reset dereference it without a
    /// null check.
    /// </summary>
    private void Awake()
    {
        InitEvents();
        activeProcedureHistory.Value = new Stack<NodeHistoryData>();
        PathToProcedures = "Procedures";
        Instance = this;
        OnProcedureClose.AddListener(SELVEVIK.Tools.Functions.RestoreLastWorkspace);
        // With no procedures in ApplicationConfig yet, the list is read from the local cache file.
        // Otherwise this manager shares the list already held in ApplicationConfig.
        if (SELVEVIK.Static.ApplicationConfig.ProjectProcedures.Count == 0)
        {
            UpdateProcedureListLocal();
            return;
        }
        ProjectProcedures = SELVEVIK.Static.ApplicationConfig.ProjectProcedures;
    }

    private void OnDestroy()
    {
        DeInitEvents();
    }

    /// <summary>
    /// All three open events route to the same single-argument ActivateProcedure, which branches on
    /// the procedure itself.
    /// </summary>
    private void InitEvents()
    {
        requestPreviousProcedureNodeEvent += BackStep;
        requestNextProcedureNodeEvent += NextStep;
        confirmActivePopupEvent += OnActivePopupConfirmed;
        restartProcedureEvent += RestartProcedure;
        updateNodeDefaultOptionEvent += SetDefaultNextOption;
        openProcedureEvent += ActivateProcedure;
        openMediaEvent += ActivateProcedure;
        openDigitalTwinEvent += ActivateProcedure;
    }

    /// <summary>
    /// Also detaches DeActivateProcedure from closeProcedureEvent, which the regular and media
    /// activation paths attach.
    /// </summary>
    private void DeInitEvents()
    {
        requestPreviousProcedureNodeEvent -= BackStep;
        requestNextProcedureNodeEvent -= NextStep;
        confirmActivePopupEvent -= OnActivePopupConfirmed;
        restartProcedureEvent -= RestartProcedure;
        updateNodeDefaultOptionEvent -= SetDefaultNextOption;
        openProcedureEvent -= ActivateProcedure;
        openMediaEvent -= ActivateProcedure;
        openDigitalTwinEvent -= ActivateProcedure;
        closeProcedureEvent -= DeActivateProcedure;
        OnProcedureClose.RemoveListener(SELVEVIK.Tools.Functions.RestoreLastWorkspace);
    }

    private bool IsProcedureIn3D()
    {
        return isDigitalTwinOpen.Value;
    }

    [EasyEditor.Inspector]
    public void UpdateProcedureListLocal()
    {
        // When the cache file is missing, nothing changes and no update event is raised.
        if (UnifiedIO.File.Exists(PathToProcedures))
        {
            SELVEVIK.Static.ApplicationConfig.ProjectProcedures = JsonConvert.DeserializeObject<List<Procedure>>(UnifiedIO.File.ReadText(PathToProcedures));
            OnProcedureListUpdate.Invoke();
        }
    }

    [EasyEditor.Inspector]
    public void UpdateProcedureLisFromCloud()
    {
        // The request is asynchronous. When it succeeds, the callback replaces the config list and
        // the local field, rewrites the cache file and then notifies listeners.
        NetworkManager.GetAllPublishProcedures(ApplicationConfig.ActiveProject.ProjectIdentifier).Then((List<Procedure> serverProcedures) =>
        {
            SELVEVIK.Static.ApplicationConfig.ProjectProcedures = serverProcedures;
            ProjectProcedures = SELVEVIK.Static.ApplicationConfig.ProjectProcedures;
            UnifiedIO.File.WriteText(PathToProcedures, JsonConvert.SerializeObject(ProjectProcedures));
            OnProcedureListUpdate.Invoke();
        });
    }

    /// <summary>
    /// Digital twins are stored as DigitalTwinProcedure, and other procedures become
    /// ActiveProcedure along with their settings. Passing no maps makes ActivateSitePrep search
    /// ProjectFileManager's map list instead.
    /// </summary>
    public void ActivateProcedure(Procedure p)
    {
        if (p.IsDigitalTwin)
        {
            ApplicationConfig.DigitalTwinProcedure = p;
        }
        else
        {
            ApplicationConfig.ActiveProcedure = p;
            activeProcedureSettings.Value = p.Settings;
        }
        Debug.Log("Activating new procedure " + p.ProcedureName + " - " + p.ProcedureIdentifier);
        activeProcedureStatistics.Value = new ProcedureRunStatistics();
        StartCoroutine(ActivateProcedure(p, isSaveProcedureLocallyEnabled.Value, null));
    }

    /// <summary>
    /// Like the single-argument overload, but lets the caller supply digital-twin maps keyed by
    /// ProcedureIdentifier. activeProcedureSettings is not set here; the regular and media branches
    /// set it later.
    /// </summary>
    public void ActivateProcedure(Procedure p, Dictionary<string, FrontlineDigitalTwinMap> maps)
    {
        if (p.IsDigitalTwin)
        {
            ApplicationConfig.DigitalTwinProcedure = p;
        }
        else
        {
            ApplicationConfig.ActiveProcedure = p;
            SELVEVIK.Static.ApplicationConfig.ActiveProcedure = p;
        }
        Debug.Log("Activating new procedure " + p.ProcedureName + " - " + p.ProcedureIdentifier);
        activeProcedureStatistics.Value = new ProcedureRunStatistics();
        StartCoroutine(ActivateProcedure(p, isSaveProcedureLocallyEnabled.Value, maps));
    }

    /// <summary>
    /// Reset runs before activeProcedure is replaced, so it clears input values on the previously
    /// active procedure's nodes. When no procedure was active before, there are none to clear.
    /// </summary>
    public IEnumerator ActivateProcedure(Procedure p, bool saveLocal = true, Dictionary<string, FrontlineDigitalTwinMap> maps = null)
    {
        Reset();
        // Yields so that the procedure switch and dispatch happen on a later frame than the reset.
        yield return new WaitForSeconds(0.01f);
        activeProcedure = p;
        // Clears per-run node state on the incoming procedure, complementing the input reset done
        // on the outgoing one.
        activeProcedure.ResetNodes();
        ApplicationConfig.ActiveProcedure = activeProcedure;
        ApplyProcedureSettings(p);
        OnProcedureEvent?.Invoke(p.id, true);
        // Fusion and SITE_PREP share one path. A type with no case gets only the shared setup
        // above.
        switch (p.ProcedureType)
        {
            case ProcedureTypeEnum.REGULAR:
                ActivateRegularProcedure(p);
                break;
            case ProcedureTypeEnum.MEDIA:
                ActivateMediaProcedure(p);
                break;
            case ProcedureTypeEnum.Fusion:
            case ProcedureTypeEnum.SITE_PREP:
                ActivateSitePrep(p, saveLocal, maps);
                break;
            case ProcedureTypeEnum.THREE_D:
                Open3DProcedure(p);
                break;
            case ProcedureTypeEnum.VirtualClassRoom:
                Functions.UpdateFusionData();
                AssetBundleLoader.Instance.OnLoadStarted.Invoke();
                AssetBundleLoader.Instance.OnOpenVirtualRoom.Invoke();
                // Virtual classroom runs in scene 3. No procedure page is switched here.
                SceneConnector.Instance.ChangeScene(3, true, null, false, progress => { }, () => { }, false);
                break;
            // A link procedure only turns TTS off, raises the media-opened event and passes the
            // URL to loadMediaUrlEvent listeners.
            case ProcedureTypeEnum.LINK:
                OnMediaProcedureOpen();
                loadMediaUrlEvent.Invoke(p.ProcedureLink);
                break;
        }
    }

    /// <summary>
    /// Opens the 3D model of a site-prep or Fusion procedure. With no 3D file it reports the
    /// problem and stops. When a local map exists for this procedure and local saving is on, an
    /// unchanged file opens directly; a changed one asks whether to download the new model or keep
    /// the locally mapped one. In every other case the newest file is opened.
    /// </summary>
    private void ActivateSitePrep(Procedure p, bool saveLocal, Dictionary<string, FrontlineDigitalTwinMap> maps)
    {
        FileSchema fileId = p.Get3DFile() != null ? p.Get3DFile().ToScheme() : null;
        if (fileId == null)
        {
            Debug.LogError(string.Format("No 3d file found for procedure {0} to platform {1}", p.ProcedureName, Application.platform));
            ToastManager.Show("No 3d file found for procedure " + p.ProcedureName + " to this platform", 5f, SELVEVIK.Static.ApplicationConfig.ToastBcgColor, SELVEVIK.Static.ApplicationConfig.ToastTextColor, 10, null);
            return;
        }

        // Only SITE_PREP sets the site-prep flags. For Fusion they stay false, as Reset left them.
        if (p.ProcedureType == ProcedureTypeEnum.SITE_PREP)
        {
            ApplicationConfig.IsSitePrepActivated = true;
            SELVEVIK.Static.ApplicationConfig.IsSitePrep = ApplicationConfig.IsSitePrepActivated;
        }

        ApplicationConfig.ActiveProcedure = p;
        SELVEVIK.Static.ApplicationConfig.DigitalTwinProcedure = p;
        SELVEVIK.Static.ApplicationConfig.DigitalTwinId = p.id;
        SELVEVIK.Static.ApplicationConfig.DigitalTwinName = p.ProcedureName;
        SELVEVIK.Static.ApplicationConfig.DigitalTwinIdentifier = p.ProcedureIdentifier;

        bool hasMap;
        if (maps != null)
        {
            hasMap = maps.ContainsKey(p.ProcedureIdentifier);
        }
        else
        {
            hasMap = ProjectFileManager.AllFrontlineDigitalTwinMap.Exists(match => match.ProcedureId == p.ProcedureIdentifier);
        }

        if (hasMap && saveLocal)
        {
            // hasMap was true, so the dictionary key is present and the indexer cannot throw.
            FrontlineDigitalTwinMap mapId = maps != null
                ? maps[p.ProcedureIdentifier]
                : ProjectFileManager.AllFrontlineDigitalTwinMap.Find(match => match.ProcedureId == p.ProcedureIdentifier);
            // Compares the file last recorded for this procedure with the newest one. Equal ids
            // mean the local copy is current.
            if (mapId.LastFileId._id == fileId._id)
            {
                Open3dFile(saveLocal, fileId);
                return;
            }
            DialogManager.ShowAlert("There is a New Digital twin model of " + p.ProcedureName + " available. Would you like to update?", () =>
            {
                Open3dFile(saveLocal, fileId);
            }, "Download", "Update Available", null, () =>
            {
                // Replaces the captured newest fileId with the locally mapped file, so the local
                // model is loaded instead.
                fileId = Functions.ToSDKFileSchema(mapId.LastFileId);
                Open3dFile(saveLocal, fileId);
            }, "Use Local");
            return;
        }

        if (fileId != null)
        {
            Open3dFile(saveLocal, fileId);
            return;
        }
        ToastManager.Show("No Fusion file found", 2f, SELVEVIK.Static.ApplicationConfig.ToastBcgColor, SELVEVIK.Static.ApplicationConfig.ToastTextColor, 16, null);
        Debug.LogWarning("No Fusion file found");
    }

    /// <summary>
    /// A media procedure takes its own page and close binding but never enters step navigation.
    /// </summary>
    private void ActivateMediaProcedure(Procedure p)
    {
        PagesService.SwitchPage(mediaItemPage);
        closeProcedureEvent += DeActivateProcedure;
        activeProcedureSettings.Value = p.Settings;
        OnMediaProcedureOpen();
    }

    /// <summary>
    /// Opens a regular procedure. It works on a JSON deep copy of the start node, so appending
    /// prerequisite items never alters the procedure's own start node.
    /// </summary>
    private void ActivateRegularProcedure(Procedure p)
    {
        closeProcedureEvent += DeActivateProcedure;
        Node startNode = GetStartNode(activeProcedure);
        startNode = JsonConvert.DeserializeObject<Node>(JsonConvert.SerializeObject(startNode));
        // Each prerequisite identifier is looked up in the project list, and missing ones are
        // skipped. The default path of each found prerequisite is collected. The query runs lazily
        // in the foreach below. Each GetProcedureDefaultNodes call overwrites
        // activeProcedureDefaultNodes, so with prerequisites A and B it ends up holding B's path.
        IEnumerable<Node> preRequiredNodes = p.PreRequiredProcedures
            .Select(pr => SELVEVIK.Static.ApplicationConfig.ProjectProcedures.Find(procedure => procedure.ProcedureIdentifier == pr))
            .Where(preItem => preItem != null)
            .Select(GetProcedureDefaultNodes)
            .SelectMany(preItemProcedureNodes => preItemProcedureNodes);
        foreach (Node preRequiredNode in preRequiredNodes)
        {
            startNode.InteractiveIOitems.AddRange(preRequiredNode.InteractiveIOitems);
        }
        // Must be set before OnProcedureOpened, whose NextStep pushes this node into history and
        // moves past it.
        activeProcedureNode.Value = startNode;
        activeProcedureSettings.Value = p.Settings;
        OnProcedureOpened();

        // Runs after OnProcedureOpened has created the session, whose language selects the custom
        // media. An exception on one item is logged and that item is skipped.
        if (PreLoadProcedureData)
        {
            downloadList = new List<FileSchema>();
            foreach (FileSchema media in p.NestedNodes.SelectMany(node => node.GetCustomMedia(activeProcedureSession.Value.ProcedureLanguage)))
            {
                try
                {
                    if (!Functions.IsFileExsitsLocal(media._id))
                    {
                        downloadList.Add(media);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
            DownloadProcedureMedia();
        }
        OnRegulerProcedureOpened?.Invoke();
    }

    /// <summary>
    /// Converts the schema to FileData through a JSON round trip. The save-locally flag is swapped
    /// in only around the Load call and restored straight after, so only what Load reads
    /// synchronously sees the override.
    /// </summary>
    private void Open3dFile(bool saveLocal, FileSchema fileId)
    {
        string fileJson = JsonConvert.SerializeObject(FrontlineFileConverter.ConvertFileSchemaToFileData(fileId));
        SceneConnector.Instance.SetReqActiveSceneIdx(-1);
        bool previousSaveLocally = isSaveProcedureLocallyEnabled.Value;
        isSaveProcedureLocallyEnabled.Value = saveLocal;
        AssetBundleLoader.Instance.Load(JsonConvert.DeserializeObject<FileData>(fileJson));
        isSaveProcedureLocallyEnabled.Value = previousSaveLocally;
        ObjectTrackingHelper.IsPlacmentFirstTime = true;
    }

    /// <summary>
    /// Order matters: the session is created before NextStep, so the first step is activated inside
    /// the new session.
    /// </summary>
    private void OnProcedureOpened()
    {
        if (ttsToggle)
        {
            ttsToggle.isOn = SELVEVIK.Static.ApplicationConfig.UseTTSByDefault;
        }
        isProcedureOpen.Value = true;
        PagesService.SwitchPage(procedure2DPage);
        OnProcedureOpen.Invoke();
        ProcedureSessionRuntimeManager.Instance.CreateSession(true);
        NextStep();
    }

    private void OnMediaProcedureOpen()
    {
        onPlayTTSClicked.Invoke(false);
        OnMediaProcedureOpened.Invoke();
    }

    /// <summary>
    /// Digital twins leave the global TTS default untouched.
    /// </summary>
    private void ApplyProcedureSettings(Procedure p)
    {
        if (p.IsDigitalTwin)
        {
            return;
        }
        SELVEVIK.Static.ApplicationConfig.UseTTSByDefault = p.Settings.AutoTTS;
    }

    /// <summary>
    /// Loads the procedure's 3D media in scene 2 and disables the back button once that scene is
    /// active. One ChangeScene callback re-enables it and clears ActiveProcedure; the other raises
    /// the load-done events. Without a media file, only a toast appears.
    /// </summary>
    private void Open3DProcedure(Procedure p)
    {
        SELVEVIK.Static.ApplicationConfig.DigitalTwinId = p.id;
        SELVEVIK.Static.ApplicationConfig.DigitalTwinName = p.ProcedureName;
        SELVEVIK.Static.ApplicationConfig.DigitalTwinIdentifier = p.ProcedureIdentifier;
        Functions.UpdateFusionData();
        if (p.MediaProcedureFile != null)
        {
            SELVEVIK.Static.ApplicationConfig.fileId = p.MediaProcedureFile.FileId;
            AssetBundleLoader.Instance.OnLoadStarted?.Invoke();
            SceneConnector.Instance.CallOrStoreSceneAction(2, () =>
            {
                PanelManager.Instance.SetDoProcessBackBtn(false);
            });
            SceneConnector.Instance.ChangeScene(2, true, () =>
            {
                AssetBundleLoader.Instance.OnCloseEvent?.Invoke();
                PanelManager.Instance.SetDoProcessBackBtn(true);
                ApplicationConfig.ActiveProcedure = null;
            }, true, progress => { }, () =>
            {
                AssetBundleLoader.Instance.OnLoadDone?.Invoke();
                AssetBundleLoader.Instance.OnLoadSceneDone?.Invoke();
            }, false);
            return;
        }
        ToastManager.Show("Procedure does not contain a 3D media file", 2f, SELVEVIK.Static.ApplicationConfig.ToastBcgColor, SELVEVIK.Static.ApplicationConfig.ToastTextColor, 16, null);
    }

    /// <summary>
    /// Downloads the queue strictly one file at a time: each callback removes the head and
    /// recurses. For example, three queued files produce three sequential requests and then the
    /// final log line. A failed fetch, where bytes is null, is logged and dropped, not retried.
    /// </summary>
    public void DownloadProcedureMedia()
    {
        if (downloadList.Count > 0)
        {
            Debug.Log("Downloading " + downloadList[0].FileName + " Files");
            NetworkManager.GetFileFromServer(downloadList[0], (byte[] bytes) =>
            {
                // Stops the chain if the queue was emptied while the request was in flight.
                if (downloadList == null || downloadList.Count == 0)
                {
                    return;
                }
                if (bytes == null)
                {
                    Debug.Log("Failed to get media " + downloadList[0].FileName);
                }
                downloadList.RemoveAt(0);
                DownloadProcedureMedia();
            });
            return;
        }
        Debug.Log("downloaded All Media");
    }

    /// <summary>
    /// Follows the default path from the start node. At each node it takes the first connection
    /// that is flagged default or is the node's only one. The start node itself is not included.
    /// Example: Start→A→B→A yields [A, B], because A is already handled when B points back to it.
    /// WasHandled is cleared on every node first so earlier walks do not interfere.
    /// </summary>
    public List<Node> GetProcedureDefaultNodes(Procedure p)
    {
        foreach (Node nestedNode in p.NestedNodes)
        {
            nestedNode.WasHandled = false;
        }
        List<Node> defaultNodes = new List<Node>();
        Node LastNode = GetStartNode(p);
        bool canContinue = true;
        while (LastNode != null && canContinue)
        {
            string previousIdentifier = LastNode.Identifier;
            // The predicate reads LastNode, which the body reassigns. After a target fails to
            // resolve, only connections flagged default still qualify.
            foreach (ConnectionData con in LastNode.ConnectionsData.Where(connection => connection.IsDefault || LastNode != null && LastNode.ConnectionsData.Count == 1))
            {
                LastNode = p.NestedNodes.Find(node => node.Identifier == con.ConnectedTo);
                if (LastNode != null)
                {
                    if (LastNode.WasHandled)
                    {
                        canContinue = false;
                    }
                    else
                    {
                        LastNode.WasHandled = true;
                        defaultNodes.Add(LastNode);
                    }
                    break;
                }
            }
            // Ends at an unresolved target, a node without connections, or a node where no
            // connection qualified, which leaves LastNode unchanged.
            if (LastNode == null || LastNode.ConnectionsData.Count == 0 || previousIdentifier == LastNode.Identifier)
            {
                break;
            }
        }
        activeProcedureDefaultNodes.Value = defaultNodes;
        return defaultNodes;
    }

    /// <summary>
    /// History.Last() on a Stack returns the bottom entry, which is the oldest recorded step. Its
    /// procedure is therefore the one the run began in, even if the run is now nested. Reset then
    /// clears the history.
    /// </summary>
    public void RestartProcedureDirectly()
    {
        if (activeProcedureHistory.Value.Count > 0)
        {
            activeProcedure = activeProcedureHistory.Value.Last().procedure;
            ApplicationConfig.ActiveProcedure = activeProcedure;
        }
        Reset();
        // Uses the procedure's own start node, not the JSON copy with prerequisite items that
        // ActivateRegularProcedure builds.
        activeProcedureNode.SetWithoutNotify(activeProcedure.NestedNodes.Find(node => node.NodeType == 0));
        // OnProcedureOpened calls NextStep, which pushes the start node into history and advances
        // one step.
        OnProcedureOpened();
    }

    public void RestartProcedure()
    {
        RestartProcedureDirectly();
    }

    public void DeActivateProcedure()
    {
        DeActivateProcedure(true);
    }

    /// <summary>
    /// When there is no active procedure, or its id is empty, only OnProcedureClose is raised and
    /// the rest of teardown is skipped. The flag controls only the second ActiveProcedure clear.
    /// activeProcedure itself keeps its reference.
    /// </summary>
    public void DeActivateProcedure(bool clearActiveProcedure)
    {
        if (activeProcedure == null)
        {
            OnProcedureClose.Invoke();
            return;
        }
        if (activeProcedure.id == "")
        {
            OnProcedureClose.Invoke();
            return;
        }
        OnProcedureEvent?.Invoke(activeProcedure.id, false);
        ApplicationConfig.ActiveProcedure = null;
        if (clearActiveProcedure)
        {
            SELVEVIK.Static.ApplicationConfig.ActiveProcedure = null;
        }
        if (activeProcedure.ProcedureType == ProcedureTypeEnum.Fusion)
        {
            AssetBundleLoader.Instance.CancelLoading();
        }
        // Reset runs before OnProcedureClose, so listeners such as RestoreLastWorkspace already
        // see cleared history and flags.
        Reset();
        OnProcedureClose.Invoke();
        isCameraLocked.Value = false;
        if (CloudTTSManager.Instance)
        {
            try
            {
                CloudTTSManager.Instance.DisableTTS();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
        isProcedureOpen.Value = false;
        closeProcedureEvent -= DeActivateProcedure;
        // With a digital twin still open, the current page is kept.
        if (!isDigitalTwinOpen.Value)
        {
            PagesService.SwitchPage(knowledgeBasePage);
        }
    }

    /// <summary>
    /// Searches only the currently active procedure, so while nested it resolves against the inner
    /// procedure. Returns null when no node matches.
    /// </summary>
    public Node GetNodeById(string id)
    {
        return activeProcedure.NestedNodes.Find(node => node.Identifier == id);
    }

    /// <summary>
    /// The variable is set even to null, so observers learn that no step is active. The remaining
    /// work happens only for a real node.
    /// </summary>
    public void ActivateStep(Node node)
    {
        activeProcedureNode.Value = node;
        if (node == null)
        {
            return;
        }
        Debug.Log("Activating step " + node.StepHeader);
        activeProcedureStatistics.Value.stepsViewed++;
        UpdateStepAnimTime();
        if (StepSlider)
        {
            // Places the slider just past zero for the new step.
            StepSlider.value = 0.005f;
        }
        OpenWarningPopups();
    }

    private void SetDefaultNextOption()
    {
        // DefaultConnection is an index into ConnectionsData, and its target id becomes the
        // pending next node.
        nextProcedureNodeId.Value = activeProcedureNode.Value.ConnectionsData[activeProcedureNode.Value.DefaultConnection].ConnectedTo;
    }

    /// <summary>
    /// Shows the popup for the first warning identifier unless the confirmed count equals the
    /// number of warnings.
    /// </summary>
    private void OpenWarningPopups()
    {
        if (activeProcedureNode.Value == null || activeProcedureNode.Value.PopupsConfirmed == activeProcedureNode.Value.WarningPopupIdentifiers.Count)
        {
            return;
        }
        activeProcedureNodePopup.Value = GetNodeById(activeProcedureNode.Value.WarningPopupIdentifiers[0]);
        isProcedureNodePopupOpen.Value = true;
    }

    /// <summary>
    /// A node without an identifier is not recorded, so BackStep later skips over it.
    /// </summary>
    public void NextStep()
    {
        if (activeProcedureNode.Value != null && !string.IsNullOrEmpty(activeProcedureNode.Value.Identifier))
        {
            activeProcedureHistory.Value.Push(new NodeHistoryData(activeProcedureNode.Value, activeProcedure, PinPStack));
        }
        ActivateNextNode();
    }

    public void BackStep()
    {
        // Needs at least one history entry; Stack.Pop throws on an empty stack.
        NodeHistoryData history = activeProcedureHistory.Value.Pop();
        PinPStack = new Stack<NestedProcedureData>(history.PinPStack);
        activeProcedure = history.procedure;
        ApplicationConfig.ActiveProcedure = activeProcedure;
        SELVEVIK.Static.ApplicationConfig.ActiveProcedure = activeProcedure;
        Node previousNode = history.node;
        ActivateStep(previousNode);
    }

    /// <summary>
    /// A look-ahead: GetNextNode changes PinPStack and activeProcedure while entering or leaving
    /// nested procedures, so both are saved and put back.
    /// </summary>
    public Node PeekNextNode(Node node, int connectionId)
    {
        // The Stack constructor pushes items in enumeration order, top first. Reversing first
        // keeps the copy in the original order.
        Stack<NestedProcedureData> savedPinPStack = new Stack<NestedProcedureData>(PinPStack.Reverse());
        Procedure savedProcedure = activeProcedure;
        Node nextNode = GetNextNode(node, connectionId);
        PinPStack = savedPinPStack;
        activeProcedure = savedProcedure;
        ApplicationConfig.ActiveProcedure = activeProcedure;
        return nextNode;
    }

    /// <summary>
    /// Builds a placeholder step of type 3 that carries the given connections, each relabelled
    /// "Skip", so the user can move past a nested procedure that cannot run.
    /// </summary>
    private Node GenFakeNode(string header, string text, List<ConnectionData> origConnections)
    {
        Node fakeNode = new Node
        {
            StepHeader = header,
            StepText = text,
            NodeType = 3,
            ConnectionsData = new List<ConnectionData>(origConnections)
        };
        fakeNode.ConnectionsData.ForEach(connection => connection.ConnectionName = "Skip");
        return fakeNode;
    }

    /// <summary>
    /// Resolves the node reached through connectionId. It enters type 7 nodes, which carry
    /// InnerProcedureRef, and leaves inner procedures at dead ends. Example: Outer S→N(type 7)→E
    /// and Inner IS→I1. From S, N pushes (Outer, N), switches to Inner and returns I1. From I1
    /// there are no connections, so the frame is popped and N is followed with comingBackFromPinP,
    /// which returns E.
    /// </summary>
    private Node GetNextNodeRec(Node node, int connectionId, bool comingBackFromPinP = false)
    {
        Node nextNode = null;
        try
        {
            if (node != null)
            {
                // comingBackFromPinP stops the node just returned to from being entered again
                // instead of being followed.
                if (node.NodeType == 7 && !comingBackFromPinP)
                {
                    if (!string.IsNullOrEmpty(node.InnerProcedureRef))
                    {
                        Procedure innerProcedure;
                        if (proceduresById.TryGetValue(node.InnerProcedureRef, out innerProcedure))
                        {
                            if (!visitedNodes.Contains(node))
                            {
                                // The snapshot is taken only at the first descent of this lookup,
                                // so a detected loop unwinds all the way back to it.
                                if (origPinpStackBeforeLoop == null)
                                {
                                    origPinpStackBeforeLoop = new Stack<NestedProcedureData>(PinPStack);
                                    origProcedureBeforeLoop = activeProcedure;
                                }
                                visitedNodes.Add(node);
                                PinPStack.Push(new NestedProcedureData(activeProcedure, node));
                                activeProcedure = innerProcedure;
                                ApplicationConfig.ActiveProcedure = activeProcedure;
                                // Continues from the inner start node's first connection, so the
                                // start node itself is never returned as a step.
                                nextNode = GetNextNodeRec(GetStartNode(activeProcedure), 0, false);
                            }
                            else
                            {
                                Debug.Log("PinP loop");
                                PinPStack = new Stack<NestedProcedureData>(origPinpStackBeforeLoop);
                                activeProcedure = origProcedureBeforeLoop;
                                ApplicationConfig.ActiveProcedure = activeProcedure;
                                // The placeholder offers the connections of the first nested node
                                // entered, skipping out of the whole loop.
                                nextNode = GenFakeNode("Endless Loop", "Procedure in Procedure Encountered inifite loop.\nSkip to next step?", visitedNodes[0].ConnectionsData);
                            }
                        }
                        else
                        {
                            Debug.LogError("Inner Procedure id " + node.InnerProcedureRef + " not found in map");
                            nextNode = GenFakeNode("No Permissions", "You do not have sufficient permissions to access Procedure in Procedure.\nSkip to next step?", node.ConnectionsData);
                        }
                    }
                    else
                    {
                        Debug.LogWarning("Inner procedure empty");
                        nextNode = GenFakeNode("Empty Procedure", "Procedure in Procedure not set.\nSkip to next step?", node.ConnectionsData);
                    }
                }
                else if (node.ConnectionsData.Count == 0 || connectionId >= node.ConnectionsData.Count || string.IsNullOrEmpty(node.ConnectionsData[connectionId].ConnectedTo))
                {
                    if (connectionId >= node.ConnectionsData.Count)
                    {
                        Debug.LogError(string.Format("ID {0} larger than connections size {1}", connectionId, node.ConnectionsData.Count));
                    }
                    if (PinPStack.Count > 0)
                    {
                        NestedProcedureData parent = PinPStack.Pop();
                        activeProcedure = parent.procedure;
                        ApplicationConfig.ActiveProcedure = activeProcedure;
                        nextNode = GetNextNodeRec(parent.GotoNode, 0, true);
                    }
                }
                else if (connectionId < node.ConnectionsData.Count)
                {
                    nextNode = GetNodeById(node.ConnectionsData[connectionId].ConnectedTo);
                }
                else
                {
                    Debug.LogError(string.Format("ID {0} larger than connections size {1}", connectionId, node.ConnectionsData.Count));
                }
            }
            // A resolved nested-procedure node is entered immediately rather than shown as a step.
            if (nextNode != null && nextNode.NodeType == 7)
            {
                return GetNextNodeRec(nextNode, 0, false);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Error getting next node!! " + e.Message);
        }
        return nextNode;
    }

    private Node GetStartNode(Procedure procedure)
    {
        return procedure.NestedNodes.Find(node => node.NodeType == 0);
    }

    /// <summary>
    /// Resets loop tracking for each top-level lookup. Type 11 nodes are passed through by
    /// continuing from their first connection, and the result then goes through platform-switch
    /// handling.
    /// </summary>
    private Node GetNextNode(Node node, int connectionId)
    {
        visitedNodes.Clear();
        origPinpStackBeforeLoop = null;
        Node nextNode = GetNextNodeRec(node, connectionId, false);
        if (!IsObjectTargetNode(nextNode))
        {
            return HandlePlatformSwitchNode(nextNode);
        }
        return GetNextNode(nextNode, 0);
    }

    private bool IsObjectTargetNode(Node nextNode)
    {
        return nextNode != null && nextNode.NodeType == 11;
    }

    /// <summary>
    /// For a platform-switch node, resolves the target of the connection that
    /// CollectionsOperations.LookUp yields for 3, or null when none does. Other nodes pass through
    /// unchanged.
    /// </summary>
    private Node HandlePlatformSwitchNode(Node node)
    {
        if (node == null || !node.IsPlatformSwitch)
        {
            return node;
        }
        Option<Node> platformNode = Option.Select(CollectionsOperations.LookUp(node.ConnectionsData, 3), connection => GetNodeById(connection.ConnectedTo));
        return platformNode.Reduce(() => null);
    }

    /// <summary>
    /// Entries are overwritten but never removed, so procedures dropped from the project list stay
    /// resolvable.
    /// </summary>
    private void RefreshProceduresMap()
    {
        foreach (Procedure procedure in SELVEVIK.Static.ApplicationConfig.ProjectProcedures)
        {
            proceduresById[procedure.ProcedureIdentifier] = procedure;
        }
    }

    /// <summary>
    /// Turns TTS off, shows the summary and signals that the session should close.
    /// </summary>
    private void GoToEndNode()
    {
        onPlayTTSClicked.Invoke(false);
        isProcedureSummaryVisible.Value = true;
        closeProcedureSessionEvent.Invoke();
    }

    /// <summary>
    /// Does nothing without a slider or while playback is already running. Near the end, above
    /// 0.99, playback restarts from zero.
    /// </summary>
    public void PlayStep()
    {
        if (!StepSlider)
        {
            return;
        }
        if (IsPlaying)
        {
            return;
        }
        IsPlaying = true;
        if (StepSlider.value > 0.99f)
        {
            StepSlider.value = 0f;
        }
        StartCoroutine(PlayStepSlider());
    }

    public void PlayStep(bool interactionOnly = false)
    {
        if (!StepSlider)
        {
            return;
        }
        if (IsPlaying)
        {
            return;
        }
        IsPlaying = true;
        if (StepSlider.value > 0.99f)
        {
            StepSlider.value = 0f;
        }
        StartCoroutine(PlayStepSlider());
    }

    /// <summary>
    /// Only digital-twin runs recompute the duration; otherwise TotalPdTime keeps its previous
    /// value. Example: directors of 4 s and 6 s give 10 s.
    /// </summary>
    private void UpdateStepAnimTime()
    {
        if (!IsProcedureIn3D())
        {
            return;
        }
        TotalPdTime = 0f;
        foreach (PlayableDirector director in ActiveStepPlayableDirectors)
        {
            TotalPdTime += (float)director.duration;
        }
    }

    /// <summary>
    /// Clears run state without changing activeProcedure or the active node. It empties input
    /// values on the current procedure's nodes, the nesting stack and the history, rebuilds the id
    /// map, clears the site-prep flags and starts fresh statistics.
    /// </summary>
    public void Reset()
    {
        if (activeProcedure != null)
        {
            foreach (Node node in activeProcedure.NestedNodes.Where(node => node.InputParams != null))
            {
                node.InputParams.Value = null;
            }
        }
        PinPStack.Clear();
        RefreshProceduresMap();
        activeProcedureHistory.Value.Clear();
        ApplicationConfig.IsSitePrepActivated = false;
        SELVEVIK.Static.ApplicationConfig.IsSitePrep = false;
        activeProcedureStatistics.Value = new ProcedureRunStatistics();
    }

    /// <summary>
    /// PlayStepSlider checks IsPlaying each frame, so playback ends on its next iteration and the
    /// buttons update.
    /// </summary>
    public void PauseStep()
    {
        IsPlaying = false;
    }

    /// <summary>
    /// When stopped, starts playback from zero. When already playing, only rewinds, and the running
    /// coroutine continues from the start.
    /// </summary>
    public void RepeatStep()
    {
        if (!IsPlaying)
        {
            IsPlaying = true;
            if (StepSlider)
            {
                StepSlider.value = 0f;
            }
            StartCoroutine(PlayStepSlider());
            return;
        }
        if (StepSlider)
        {
            StepSlider.value = 0f;
        }
    }

    public void CheckAnimationControlBtnsState()
    {
        PlayBtn.SetActive(!IsPlaying);
        PauseBtn.SetActive(IsPlaying);
    }

    /// <summary>
    /// Each unpressed frame adds deltaTime × PlaySpeedMulti / TotalPdTime. With 10 s total, a
    /// multiplier of 1 and 60 fps, that is about 0.00167 per frame, reaching 0.995 after roughly 10
    /// s. Holding the slider freezes the advance but not the loop.
    /// </summary>
    private IEnumerator PlayStepSlider()
    {
        PlaySpeed = Time.deltaTime;
        CheckAnimationControlBtnsState();
        while (IsPlaying && StepSlider.value < 0.995f)
        {
            if (!IsSliderPressed)
            {
                PlaySpeed = Time.deltaTime;
                StepSlider.value += PlaySpeed * PlaySpeedMulti / TotalPdTime;
            }
            yield return new WaitForEndOfFrame();
        }
        IsPlaying = false;
        CheckAnimationControlBtnsState();
        // && binds tighter than ||, so this reads: flag set, or Interact mode with the slider at
        // its end. NextStep is invoked by name after 0.01 s.
        if (ActivateNextStepOnSliderEnd || ApplicationConfig.SystemMode == SystemMode.Interact && StepSlider.value > 0.995f)
        {
            Invoke(nameof(NextStep), 0.01f);
        }
    }

    /// <summary>
    /// Returns to the editor scene while previewing a procedure, and to the main menu scene
    /// otherwise.
    /// </summary>
    public void LoadMainScene()
    {
        SceneManager.LoadScene(ApplicationConfig.IsPreviewingProcedure ? ApplicationConfig.EditorSceneName : ApplicationConfig.MainMenuSceneName);
    }
}
