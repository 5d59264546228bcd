/*
 * Runs the whole life of a procedure: it decides how a selected procedure opens (3D inside an open
 * digital twin, 2D, media, link, or as a twin itself), loads it through coroutines, steps through
 * its node graph and tears it down again. Almost all shared state lives in serialized scriptable
 * variables and events that are wired in InitEvents, so other components read the active
 * procedure, node, history and nested-procedure stack from those variables. Moving forward goes
 * NextStep → ActivateNextNode → NextNodeIE (twin open) or ActivateNextNode2D, and both resolve the
 * target through GetNextNode, which enters and leaves Goto nodes by means of nestedProcedureStack.
 * Showing a step then splits into Activate3DStep or Activate2DStep, depending on whether a digital
 * twin is open. The history stack of NodeHistoryData is used for back steps, replay and restore,
 * and for rewinding interactions when a procedure closes.
 */
using Cysharp.Threading.Tasks;
using Frontline.Data;
using Newtonsoft.Json;
using Frontline.PagesSystem;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using Frontline.Utils.KnowledgeBase;
using JetBrains.Annotations;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.Data.ObjectTarget;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Lists.SceneObjects;
using SELVEVIK.Managers;
using SELVEVIK.Modules.Popups;
using SELVEVIK.NetworkManager;
using SELVEVIK.Procedure;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using SELVEVIK.VirtualRooms;
using MaterialUI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Application = UnityEngine.Application;
using Object = System.Object;

public partial class ProcedureFlowController : MonoBehaviour
{
    public int InitProcedureId;
    /// <summary>
    /// When set, Awake takes the procedure that is already active before this scene loaded, so that
    /// Start can open it in 3D once every component has woken.
    /// </summary>
    public bool InitProcedureOnStart;

    /// <summary>
    /// True only while RestartProcedureCo runs. DeActivateProcedureIe and ActivateProcedureIE check
    /// it to keep the active procedure and open flag through the close-and-reopen cycle and to skip
    /// the final twin exit.
    /// </summary>
    private bool restarting = false;
    /// <summary>
    /// Copied from RestartProcedure's argument. During a restart, true stops DeActivateProcedureIe
    /// from closing the session and stops ActivateProcedureIE from creating a new one, so the run
    /// continues in the same session.
    /// </summary>
    private bool keepSessionOnRestart = false;


    #region Events

    /// <summary>
    /// Raised with the object target item id that ActivateNodeObjectTarget resolves for the active
    /// digital twin from the node's model-to-target dictionary.
    /// </summary>
    [Header("Scriptable Events")]
    [SerializeField]
    private ScriptableEventInvoker<string>
        ObjectTargetNodeActivatedEvent;

    [SerializeField] private ScriptableEventListener<Procedure> procedureSelectedEvent;
    [SerializeField] private ScriptableEventListener<ThreeDProceduresMod> onModeSelectedEvent;
    /// <summary>
    /// Subscribed to OnClipEnd in OnEnable. Its callback clears the wait-for-TTS flag that holds
    /// StartStepIE at the start of a step.
    /// </summary>
    [SerializeField] private ScriptableEventListener onClipEnded;
    [SerializeField] private ScriptableEventInvoker exitDigitalTwinEvent;
    [SerializeField] private ScriptableEventInvoker<List<CustomInteractionData>> instantiateToolObjectsEvent;
    /// <summary>
    /// The reply to instantiateToolObjectsEvent. OnFinishedInitiatingTools sets
    /// isDoneInitiatingInteractions, which ActivateProcedureIE polls every frame before it starts
    /// the procedure.
    /// </summary>
    [SerializeField] private ScriptableEventListener finishedInitiatingToolsEvent;
    [SerializeField] private ScriptableEventInvoker closingProcedureEvent;
    [SerializeField] private ScriptableEventListener requestReplayNodeHistoryEvent;
    [SerializeField] private ScriptableEventListener closeProcedureEvent;
    [SerializeField] private ScriptableEventListener confirmActivePopupEvent;
    [SerializeField] private ScriptableEventListener requestNextProcedureNodeEvent;
    [SerializeField] private ScriptableEventListener requestPreviousProcedureNodeEvent;
    [SerializeField] private ScriptableEventListener playActiveNodeStepEvent;
    [SerializeField] private ScriptableEventListener restartProcedureEvent;
    [SerializeField] private ScriptableEventListener repeatStepEvent;
    [SerializeField] private ScriptableEventListener updateNodeDefaultOptionEvent;
    [SerializeField] private ScriptableEventInvoker<string> loadMediaUrlEvent;
    [SerializeField] private ScriptableEventInvoker closeProcedureSessionEvent;
    [SerializeField] private ScriptableEventInvoker<bool> onPlayTTSClicked;
    [SerializeField] private ScriptableEventListener<Procedure> openProcedureEvent;
    [SerializeField] private ScriptableEventInvoker<Procedure> openMediaEvent;
    [SerializeField] private ScriptableEventInvoker restartProcedureFinishedEvent;
    [SerializeField] private ScriptableEventInvoker revertLastObjectTargetNodeEvent;
    [SerializeField] private ScriptableEventListener<Procedure> openDigitalTwinEvent;
    [SerializeField] private ScriptableEventInvoker createProcedureSessionEvent;
    [SerializeField] private ScriptableEventInvoker<ResetSceneConfig> requestResetSceneEvent;
    [SerializeField] private ScriptableEventListener startProcedureNodeAnimationEvent;
    [SerializeField] private ScriptableEventInvoker<float> setNodeAnimationTimeEvent;
    [SerializeField] private ScriptableEventInvoker<float> setNodeAnimationTimeManualEvent;
    [SerializeField] private ScriptableEventInvoker updateActiveNodeAnimationTimeEvent;
    [SerializeField] private ScriptableEventInvoker setProcedureCameraPositionEvent;
    /// <summary>
    /// Rebuilt in OnProcedureActivatorsChanged so that each current activator's SetOn listens. The
    /// invoker below is what StartActivator raises to switch them on or off.
    /// </summary>
    [SerializeField] private ScriptableEventListener<bool> procedureInteractionActivatorEvent;
    [SerializeField] private ScriptableEventInvoker<bool> procedureInteractionActivatorEventInvoker;
    [SerializeField] private ScriptableEventListener<Node> activateProcedureStepEvent;
    [SerializeField] private ProcedureCameraService procedureCameraService;
    /// <summary>
    /// Used by StartInteraction when the camera has to tween to the interaction. In that case the
    /// step starts from the OnFadeIn callback and not right away.
    /// </summary>
    [SerializeField] private ScriptableEventInvoker<ProcedureCameraService.MoveCameraParams>
        moveCameraToInteractionParamsEvent;
    [SerializeField] private ScriptableEventInvoker<ChangeSceneData> changeSceneEvent;
    [SerializeField] private ScriptableEventInvoker failedLoadingDigitalTwinEvent;
    [SerializeField] private ScriptableEventInvoker startLoadingDigitalTwinEvent;
    [SerializeField] private ScriptableEventInvoker doneLoadingDigitalTwinSceneEvent;
    [SerializeField] private ScriptableEventInvoker digitalTwinClosedEvent;
    [SerializeField] private ScriptableEventInvoker<FileData> loadAssetBundleEvent;
    [SerializeField] private ScriptableEventInvoker<string> acknowledgePopupEvent;
    /// <summary>
    /// Carries the identifier of a chosen next node. OnNextNodeSelected stores it and, with
    /// ClickToSelect, advances at once.
    /// </summary>
    [SerializeField] private ScriptableEventListener<string> nextProcedureNodeSelectedEvent;
    [SerializeField] private ScriptableEventListener requestCloseProcedureEvent;
    [SerializeField] private ScriptableEventListener cancel3DProcedureLoadingEvent;
    [SerializeField] private ScriptableEventListener requestOpenActiveWarningPopupEvent;
    [SerializeField] private ScriptableEventListener<RestoreProcedureData> restoreProcedureEvent;
    [SerializeField] private ScriptableEventListener stopAllNodeActivitiesEvent;
    [SerializeField] private ScriptableEventInvoker<Procedure> openFrontlineDigitalTwinEvent;
    [SerializeField] private ScriptableEventInvoker<bool> requestHideModelEvent;

    
    #endregion

    #region Scriptable Variables

    [Header("Scriptable Variables")]
    [SerializeField]
    private ScriptableVariable<bool> isProceduresPanelOpen;

    [SerializeField] private ScriptableVariable<bool> isSubSystemPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isProcedureWelcomePanelOpen;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableVariable<bool> isTTSActive;
    [SerializeField] private ScriptableVariable<bool> isInEndNode;
    [SerializeField] private ScriptableVariable<bool> isAROpen;
    [SerializeField] private ScriptableVariable<bool> isVROpen;
    [SerializeField] private ScriptableVariable<bool> isHidingMesh;
    [SerializeField] private ScriptableVariable<string> activeDigitalTwinId;
    [SerializeField] private ScriptableVariable<bool> isStepWithAnimation;
    [SerializeField] private ScriptableVariable<ObjectTargetItem> activeObjectTargetItem;
    [SerializeField] private ScriptableVariable<List<ObjectTargetItem>> objectTargetItemList;
    /// <summary>
    /// The node being shown. InitEvents also subscribes to it, so every notified change resets
    /// isSDKAnimationPlaying to false.
    /// </summary>
    [SerializeField] private ScriptableVariable<Node> activeProcedureNode;
    /// <summary>
    /// Preview of the node the selected or default connection leads to. It is computed with
    /// updateActiveProcedure false, so the real procedure and nested stack are left as they were.
    /// </summary>
    [SerializeField] private ScriptableVariable<Node> activeProcedureNextNode;
    [SerializeField] private ScriptableVariable<Node> activeProcedureNodePopup;
    [SerializeField] private ScriptableVariable<bool> isProcedureNodePopupOpen;
    [SerializeField] private ScriptableVariable<ProcedureRunStatistics> activeProcedureStatistics;
    [SerializeField] private ScriptableVariable<ProcedureSettingsData> activeProcedureSettings;
    /// <summary>
    /// Visited nodes, newest on top. Each entry holds the node, the procedure it belonged to and
    /// the nested stack at that moment. Back steps pop it, and closing a procedure unwinds
    /// interactions through it.
    /// </summary>
    [SerializeField] private ScriptableVariable<Stack<NodeHistoryData>> activeProcedureHistory;
    /// <summary>
    /// Identifier of the chosen outgoing target. GetNextNodeId turns it into an index into the
    /// active node's ConnectionsData.
    /// </summary>
    [SerializeField] private ScriptableVariable<string> nextProcedureNodeId;
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;
    [SerializeField] private ScriptableVariable<Procedure> activeProcedure;
    [SerializeField] private ScriptableVariable<Procedure> activeDigitalTwin;
    [SerializeField] private ScriptableVariable<string> connectedDigitalTwin;
    [SerializeField] private ScriptableVariable<int> activeProcedureScore;
    [SerializeField] private ScriptableVariable<bool> isProcedureSummaryVisible;
    [SerializeField] private ScriptableVariable<bool> isProcedureSurveyVisible;
    [SerializeField] private ScriptableVariable<MultiLanguage.Language> procedureSelectedLanguage;
    /// <summary>
    /// Playback position of the active node. PlayStep treats values above 0.99 as finished and
    /// rewinds to 0 before playing again.
    /// </summary>
    [SerializeField] private ScriptableVariable<float> activeProcedureNodeTime;
    [SerializeField] private ScriptableVariable<bool> isProcedureAnimationPlaying;
    [SerializeField] private ScriptableVariable<ProcedureSession> activeProcedureSession;
    [SerializeField] private ScriptableVariable<bool> isCustomInteractionMovingCamera;
    [SerializeField] private ScriptableVariable<bool> isAnimationRebuildGraphEnabled;
    /// <summary>
    /// Total animation time of the active node. SetNodePDValue multiplies a fraction by it to get a
    /// time.
    /// </summary>
    [SerializeField] private ScriptableVariable<float> activeNodeTotalAnimationTime;
    [SerializeField] private ScriptableVariable<int> activeInteractionIndex;
    [SerializeField] private ScriptableVariable<bool> isPlacingAr;
    [SerializeField] private ScriptableVariable<bool> isPartsCatalogInCadList;
    [SerializeField] private ScriptableVariable<float> animationCameraTweenTime;
    [SerializeField] private ScriptableVariable<bool> isActiveNodePlayingInteractionOnly;
    [SerializeField] private ScriptableVariable<bool> waitForCameraTweenToFinish;
    [SerializeField] private ScriptableVariable<bool> isXrMainUiLocked;
    [SerializeField] private ScriptableVariable<List<InteractiveIOUI>> activeSceneInteractiveIouis;
    [SerializeField] private ScriptableVariable<bool> isSaveProcedureLocallyEnabled;
    [SerializeField] private ScriptableVariable<bool> isProcedureLoading;
    [SerializeField] private ScriptableVariable<List<InteractionObject>> activeProcedureActivators;
    [SerializeField] private ScriptableVariable<bool> isAnimationPausedForCameraTween;
    [SerializeField] private ScriptableVariable<Dictionary<string, Procedure>> activeProjectItems;
    [SerializeField] private ScriptableVariable<bool> deleteLastBuild;
    [SerializeField] private ScriptableVariable<Dictionary<string,FrontlineDigitalTwinMap>> activeProjectDigitalTwinMaps;
    [SerializeField] private ScriptableVariable<string> lastDigitalTwinFileId;
    [SerializeField] private ScriptableVariable<bool> needToSaveDigitalTwinLocal;
    [SerializeField] private ScriptableVariable<List<Node>> activeProcedureDefaultNodes;
    [SerializeField] private ScriptableVariable<bool> isStepWaitingForTts;
    [SerializeField] private ScriptableVariable<bool> isSDKAnimationPlaying;
    [SerializeField] private ScriptableVariable<bool> isProcedureMediaPanelOpen;
    /// <summary>
    /// One entry per Goto node that has been entered: the calling procedure and the Goto node.
    /// GetNextNodeFromPreviousProcedure pops it to continue after the inner procedure runs out of
    /// connections.
    /// </summary>
    [SerializeField] private ScriptableVariable<Stack<NestedProcedureData>> nestedProcedureStack;
    [SerializeField] private ScriptableVariable<bool> isVideoPlaying;
    [SerializeField] private ScriptableVariable<bool> loadingDeepLinkProcedure;

    /// <summary>
    /// Handle of the running StartStepIE, so that Activate3DStep can stop the previous step's wait
    /// before it starts the next one.
    /// </summary>
    private Coroutine stepCoRoutine;
    /// <summary>
    /// In PlayNodeById and FakePlayStep, identifiers that begin with this prefix go straight to the
    /// summary instead of a node lookup.
    /// </summary>
    private const string endNodeIdentifier = "EndNode";
    #endregion
    #region Special State Variables

    /// <summary>
    /// False when there is no active procedure or it has no settings; otherwise it reports the
    /// procedure's ClickToSelect setting.
    /// </summary>
    private bool moveToNextStepWhenChoosingOption
    {
        get
        {
            Procedure procedure = activeProcedure.Value;
            return procedure?.Settings != null && procedure.Settings.ClickToSelect;
        }
    }
    /// <summary>
    /// When true, ActivateRegularProcedure queues every custom media file of the procedure that is
    /// not stored locally yet and starts DownloadProcedureMedia.
    /// </summary>
    private bool PreLoadProcedureData;
    #endregion

    #region - Private variables -

    /// <summary>
    /// Awake sets it to the relative folder name. OnDigitalTwinOpenChangedTask replaces it with a
    /// full path under streaming assets (editor and non-handheld devices) or persistent data
    /// (handheld devices).
    /// </summary>
    private string PathToProcedures = "";
    /// <summary>
    /// Starts true. It is set false just before tools are requested and set back to true by
    /// OnFinishedInitiatingTools, so a value of false means spawning is still in progress.
    /// </summary>
    private bool isDoneInitiatingInteractions = true;
    private List<Procedure> ProjectProcedures = new List<Procedure>();
    /// <summary>
    /// Default-path nodes of prerequisite procedures, collected by ProcessNodeLists. They are
    /// fast-forwarded after loading, deactivated with every node, rewound on close and then
    /// cleared.
    /// </summary>
    private List<Node> PreRequiredNodes = new List<Node>();
    /// <summary>
    /// Queue that DownloadProcedureMedia consumes from the front, one request at a time.
    /// </summary>
    private List<FileSchema> downloadList = new List<FileSchema>();

    private int nextStepIndex;
    private bool nextStepWasChosen;
    private bool IsDigitalTwinOpen()
    {
        return isDigitalTwinOpen.Value;
    }

    /// <summary>
    /// One instance is reused for every close. DeActivateProcedureIe sets ResetCamera and
    /// InvokeOnReset before each send, and ResetAR stays false.
    /// </summary>
    private ResetSceneConfig deactivateProcedureResetSceneConfig = new ResetSceneConfig { ResetAR = false };

    /// <summary>
    /// Connected twin fetched from the server when no project items are loaded.
    /// ActivateProcedureFromKnowledgeBase uses it on its forced second pass and then clears it.
    /// </summary>
    private Procedure ConnectedProcedure;
    #endregion

    /// <summary>
    /// Score given at every 3D activation. OnScoreChanged compares later values with the active
    /// mode's fail score.
    /// </summary>
    [Header("Procedure Logic")]
    public int DefaultStartScore = 100;

    [Header("Other")]
    [SerializeField] private PopupsService popupsService;

    [SerializeField] private Page procedure3DPage;
    [SerializeField] private Page procedure2DPage;

    [SerializeField] private Page knowledgeBasePage;

    [SerializeField] private Page mediaItemPage;

    /// <summary>The procedure set before a scene that plays one on load (InitProcedureOnStart) loaded; Start opens it.</summary>
    private Procedure procedureToInit;

    private void Awake()
    {
        // Read before ResetVariables, which clears activeProcedure without notifying; after that
        // call the procedure to start would be lost.
        procedureToInit = InitProcedureOnStart ? activeProcedure.Value : null;
        InitEvents();
        ResetVariables();
        activeProcedureHistory.Value = new Stack<NodeHistoryData>();
        PathToProcedures = "Procedures";
        // Uses the procedure list ApplicationConfig already holds. Only when that list is empty is
        // the local file read through UpdateProcedureListLocal, which fills ApplicationConfig and
        // not this class's list.
        if (ApplicationConfig.ProjectProcedures.Count ==0)
        {
            UpdateProcedureListLocal();
        }
        else
        {
            ProjectProcedures = ApplicationConfig.ProjectProcedures;
        }
    }

    private void Start()
    {
        if (procedureToInit != null)
        {
            Open3DProcedure(procedureToInit);
        }
    }

    private void ResetVariables()
    {
        // SetWithoutNotify keeps listeners from reacting to the cleared values during startup. The
        // loading flag and the nested stack are set with notification.
        activeProcedureNode.SetWithoutNotify(null);
        activeProcedureNextNode.SetWithoutNotify(null);
        activeProcedure.SetWithoutNotify(null);
        isProcedureLoading.Value = false;
        isProcedureOpen.SetWithoutNotify(false);
        isProcedureMediaPanelOpen.SetWithoutNotify(false);
        nestedProcedureStack.Value = new Stack<NestedProcedureData>();
    }

    private void InitEvents()
    {
        // Three events (procedure selected, open digital twin, open procedure) all lead to
        // ActivateProcedure, which picks the path from the procedure type and whether a twin is
        // open.
        procedureSelectedEvent.Connect(this, ActivateProcedure);
        onModeSelectedEvent.Connect(this, OnProcedureModeSelected);
        requestReplayNodeHistoryEvent.Connect(this, ReplayNodeHistory);
        requestNextProcedureNodeEvent.Connect(this, NextStep);
        isProcedureOpen.Connect(this, OnProcedureOpenChanged);
        startProcedureNodeAnimationEvent.Connect(this, StartStep);
        isDigitalTwinOpen.Connect(this, OnDigitalTwinOpenChanged);
        playActiveNodeStepEvent.Connect(this, PlayStep);
        activeProcedureActivators.Connect(this, OnProcedureActivatorsChanged);
        activateProcedureStepEvent.Connect(this, ActivateStep);
        closeProcedureEvent.Connect(this, DeActivateProcedure);
        openDigitalTwinEvent.Connect(this, ActivateProcedure);
        activeProcedureNode.Connect(this, _ => { isSDKAnimationPlaying.Value = false; });
        requestCloseProcedureEvent.Connect(this, OnCloseProcedureClicked);
        cancel3DProcedureLoadingEvent.Connect(this, CancelProcedureLoading);
        restoreProcedureEvent.Connect(this, RestoreProcedure);
        stopAllNodeActivitiesEvent.Connect(this, StopAllActiveNodeActivities);
        restartProcedureEvent.Connect(this, RestartProcedure);
        openProcedureEvent.Connect(this, ActivateProcedure);
        requestPreviousProcedureNodeEvent.Connect(this, BackStep);
        activeProcedureScore.Connect(this, OnScoreChanged);
        updateNodeDefaultOptionEvent.Connect(this, SetDefaultNextOption);
        confirmActivePopupEvent.Connect(this, OnActivePopupConfirmed);
        repeatStepEvent.Connect(this, RepeatStep);
        nextProcedureNodeSelectedEvent.Connect(this, OnNextNodeSelected);
        requestOpenActiveWarningPopupEvent.Connect(this, OpenWarningPopups);
    }

    private void OnDigitalTwinOpenChanged(bool isDigitalTwinOpen)
    {
        // The variable callback is synchronous, so the async handler is started without awaiting
        // it.
        OnDigitalTwinOpenChangedTask(isDigitalTwinOpen).Forget();
    }

    private void OnCloseProcedureClicked()
    {
        // A click on the background is disabled, so the user has to choose. "No" does nothing;
        // "Yes" calls the parameterless close, which resets the scene, moves the camera and resets
        // the parts list.
        popupsService.ShowPopup(new PopupData()
        {
            Title = "Close Procedure",
            Description = "Are you sure you want to close the procedure?",
            CanClickOnBackground = false,
            Options = new List<PopupOptionBase>() { new PopupOption("No", () => { }), new PopupOption("Yes", DeActivateProcedure) }
        });
    }

    private void OnNextNodeSelected(string nextNodeId)
    {
        // Stored first so that GetNextNodeId finds the choice. With ClickToSelect the selection
        // also advances at once.
        SetNextNodeId(nextNodeId);
        if (activeProcedureSettings.Value.ClickToSelect)
        {
            NextStep();
        }
    }

    private void SetNextNodeId(string nextNodeId)
    {
        nextProcedureNodeId.Value = nextNodeId;
    }

    private void OnEnable()
    {
        // These two are subscribed and removed with the component's enable state, not in
        // InitEvents, so clip ends and tool completion are ignored while the component is
        // disabled.
        onClipEnded += OnClipEnd;
        finishedInitiatingToolsEvent += OnFinishedInitiatingTools;
    }

    private void OnDisable()
    {
        onClipEnded -= OnClipEnd;
        finishedInitiatingToolsEvent -= OnFinishedInitiatingTools;
    }

    /// <summary>
    /// A null list leaves the current subscribers in place. Otherwise the listener is cleared and
    /// each activator's SetOn in the new list is subscribed.
    /// </summary>
    private void OnProcedureActivatorsChanged(List<InteractionObject> activators)
    {
        if (activators == null) return;
        procedureInteractionActivatorEvent.Clear();
        foreach (var activator in activators)
        {
            procedureInteractionActivatorEvent += activator.SetOn;
        }
    }

    /// <summary>
    /// When the twin closes, it only drops the open-procedure flag. When it opens, it does nothing
    /// if a procedure is already loading; otherwise it gathers the scene's interactive objects,
    /// refreshes the procedure list, waits for any deep-link load to finish and notes whether the
    /// twin opened without a procedure to run.
    /// </summary>
    private async UniTask OnDigitalTwinOpenChangedTask(bool state)
    {
        if (state == false)
        {
            if (isProcedureOpen.Value)
            {
                isProcedureOpen.Value = false;
            }

            return;
        }

        if (isProcedureLoading.Value == true) return;

        GetAllInteractiveIouis();

        if (ApplicationConfig.ProjectProcedures.Count == 0)
        {
            UpdateProcedureListLocal();
        }
        else
        {
            ProjectProcedures = ApplicationConfig.ProjectProcedures;
        }

        if (loadingDeepLinkProcedure.Value == true)
        {
            // Waiting here lets activeProcedure settle to the deep-linked procedure before the
            // check below reads it.
            await UniTask.WaitUntil(() => loadingDeepLinkProcedure.Value == false);
        }
        
        // Must run after the deep-link wait so that it sees the final activeProcedure.
        SetOpenedFromDigitalTwin();

        if (activeProcedure.Value != null && !activeProcedure.Value.ProcedureIdentifier.IsNullOrEmpty())
        {
            // This branch is only reached when the active procedure has an identifier, so
            // openedFromDigitalTwin was just set false and the active procedure is opened in 3D.
            if (openedFromDigitalTwin == false)
            {
                Open3DProcedure(activeProcedure.Value);
            }

            if (Application.isEditor || UnityEngine.SystemInfo.deviceType != DeviceType.Handheld)
            {
                PathToProcedures = Path.Combine(Application.streamingAssetsPath, "Procedures");
            }
            else
            {
                PathToProcedures = Path.Combine(Application.persistentDataPath, "Procedures");
            }
        }
    }
    /// <summary>
    /// True when the twin opened with no procedure to run. In that case DeActivateProcedureIe
    /// leaves the twin open and CancelProcedureLoading does not exit it.
    /// </summary>
    private bool openedFromDigitalTwin = false;

    private void SetOpenedFromDigitalTwin()
    {
        openedFromDigitalTwin = activeProcedure.Value == null || activeProcedure.Value.ProcedureIdentifier.IsNullOrEmpty();
    }

    private void Load3DProcedure()
    {
        if (activeProcedure.Value != null && !string.IsNullOrEmpty(activeProcedure.Value.ProcedureName))
        {
            // Opens the active procedure in 3D after a half-second delay, and only when it has a
            // name.
            Functions.DelayInvoke(() => { Open3DProcedure(activeProcedure.Value); }, 0.5f, this);
        }
    }

    private void Load3DProcedureArStandalone()
    {
        // Waits for AR placement to begin (120 is passed as the wait limit), then for placement to
        // end or the twin to be exited, then two more frames before it opens the active procedure.
        WaitForArPlacementStart(() =>
        {
            WaitForArPlacementFinish(() => Functions.instance.CallInXFrames(() =>
            {
                if (!string.IsNullOrEmpty(activeProcedure.Value.ProcedureName))
                {
                    Open3DProcedure(activeProcedure.Value);
                }
            }, 2));
        });
    }

    private void WaitForArPlacementStart(System.Action then)
    {
        Functions.instance.ExecuteByCondition(() => isPlacingAr.Value, then, 120f);
    }

    private void WaitForArPlacementFinish(System.Action then)
    {
        Functions.instance.ExecuteByConditionWithCancelationEvent(() => !isPlacingAr.Value, then, exitDigitalTwinEvent);
    }

    private void OnProcedureOpenChanged(bool state)
    {
        // Opening a procedure clears undo/redo. Closing restores the previous workspace only when
        // no digital twin is open; inside a twin the scene reset in DeActivateProcedureIe handles
        // the state.
        if (state)
        {
            UndoRedoManager.TryToClear();
        }
        else if (!IsDigitalTwinOpen())
        {
            Functions.RestoreLastWorkspace();
        }
    }

    private void UpdateProcedureListLocal()
    {
        // Inside a twin the file is read with System.IO, otherwise through UnifiedIO. In both
        // cases a missing file leaves the list unchanged, and the result goes to
        // ApplicationConfig.ProjectProcedures.
        if (IsDigitalTwinOpen())
        {
            if (File.Exists(PathToProcedures))
            {
                ApplicationConfig.ProjectProcedures = JsonConvert.DeserializeObject<List<Procedure>>(File.ReadAllText(PathToProcedures));
            }

            return;
        }

        if (UnifiedIO.File.Exists(PathToProcedures))
        {
            ApplicationConfig.ProjectProcedures =
                JsonConvert.DeserializeObject<List<Procedure>>(UnifiedIO.File.ReadText(PathToProcedures));
        }
    }

    private void GetAllInteractiveIouis()
    {
        // Collects the scene's interactive objects and, when the static-interactions singleton
        // exists, adds the static interactions it registers.
        var staticInteractions = StaticInteractions.Instance?.AddStaticInteractions();
        activeSceneInteractiveIouis.Value = InteractiveIOUI.AllInteractiveIOUI;
        if (staticInteractions != null)
        {
            activeSceneInteractiveIouis.Value.AddRange(staticInteractions);
        }
    }

    private List<Node> GetProcedureDefaultNodes(Procedure p)
    {
        // WasHandled is cleared on every node so that the walk below can detect a node it reaches
        // a second time.
        foreach (Node node in p.NestedNodes)
        {
            node.WasHandled = false;
        }

        List<Node> defaultNodes = new List<Node>();
        Node startNode = GetStartNode(p);
        Node lastNode = startNode;
        bool proceed = true;
        // Walks the default path from the start node: from each node it follows the first
        // connection that is marked default, or the only connection, and adds each newly reached
        // node. The start node itself is never added. Example: Start→A, A→B, B→A gives [A, B];
        // reaching A again sets proceed false and the loop ends.
        while (lastNode != null && proceed)
        {
            string id = lastNode.Identifier;
            foreach (var con in lastNode.ConnectionsData.Where(con => con.IsDefault || (lastNode != null && lastNode.ConnectionsData.Count == 1)))
            {
                lastNode = p.NestedNodes.Find(node => node.Identifier == con.ConnectedTo);
                if (lastNode != null)
                {
                    if (lastNode.WasHandled)
                    {
                        proceed = false;
                        break;
                    }

                    lastNode.WasHandled = true;
                    defaultNodes.Add(lastNode);
                    break;
                }
            }

            // Ends the walk when a target id was not found, when the reached node has no
            // connections, or when no eligible connection moved lastNode, so that id still equals
            // its identifier.
            if (lastNode == null || lastNode.ConnectionsData.Count == 0 || id == lastNode.Identifier)
            {
                break;
            }
        }

        // Each call overwrites the shared variable, so after several prerequisites it holds the
        // default path of the last one processed.
        activeProcedureDefaultNodes.Value = defaultNodes;
        return defaultNodes;
    }

    public void OpenProcedureWelcomePanel()
    {
        int count = ProcedureModsManager.AvailableProceduresMods?.Length ?? 0;
        // Shows the welcome panel. ModeSelection waits for it to close before loading continues
        // when a mode is to be chosen.
        isProcedureWelcomePanelOpen.Value = true;
    }

    private void SelectProcedureMode(int modeId)
    {
        // Looks the mode up by index, and only a mode that is found is passed on to
        // OnProcedureModeSelected.
        Option.Do(CollectionsOperations.LookUp(ProcedureModsManager.AvailableProceduresMods, modeId),
            OnProcedureModeSelected);
    }

    private void OnProcedureModeSelected(ThreeDProceduresMod mode)
    {
        // A null mode is ignored, so the previously active mode stays.
        if (mode == null) return;
        ProcedureModsManager.ActiveMod = mode;
        Debug.Log("Selected mode " + ProcedureModsManager.ActiveMod.Name);
    }

    private void CancelProcedureLoading()
    {
        isProcedureLoading.Value = false;
        // StopAllCoroutines halts ActivateProcedureIE part-way. The twin is exited only when it
        // was opened for this procedure, and clearing activeProcedure and the open flag is put off
        // by one frame.
        StopAllCoroutines();
        if (openedFromDigitalTwin == false)
        {
            exitDigitalTwinEvent.Invoke();
        }
        Functions.instance.CallInXFrames(() =>
        {
            activeProcedure.Value = null;
            if (isProcedureOpen.Value == true)
            {
                isProcedureOpen.Value = false;
            }
        }, 1);
    }


    private void OnScoreChanged(int newScore)
    {
        // Reads the variable rather than the argument. Below the active mode's fail score, a
        // blocking dialog offers to close the whole twin or only the procedure; closing the
        // procedure also empties the toast queue.
        if (activeProcedureScore.Value < ProcedureModsManager.ActiveMod.Features.FAIL_SCORE)
        {
            PopupDialogManager.Show("Test failed",
                "Close Digital Twin",
                (isOn, text) => { exitDigitalTwinEvent.Invoke(); },
                "Close procedure",
                isOn =>
                {
                    ToastManager.ClearQueue();
                    DeActivateProcedure();
                }, null,
                $"Your test has reached a score of {activeProcedureScore.Value}, which is below the required score of {ProcedureModsManager.ActiveMod.Features.FAIL_SCORE}.",
                true, false, true);
        }

        // The session score is kept in step with every score change, whether or not the test
        // failed.
        if (activeProcedureSession.Value != null)
        {
            activeProcedureSession.Value.Score = activeProcedureScore.Value;
        }
    }

    /// <summary>
    /// Sets up a 2D run: it resets the nodes, clones the start node and appends the interactive
    /// items of every prerequisite procedure's default path to it, so the first step shows what the
    /// prerequisites would leave behind. Prerequisite ids with no matching project procedure are
    /// skipped.
    /// </summary>
    private void ActivateRegularProcedure(Procedure procedure)
    {
        activeProcedure.Value = procedure;
        activeProcedure.Value.ResetNodes();
        Node startNode = GetStartNode(activeProcedure.Value);
        // create a deep copy of startNode so the activeProcedureNode will not change the startNode when modifying variables
        startNode = JsonConvert.DeserializeObject<Node>(JsonConvert.SerializeObject(startNode));
        foreach (Node preRequired in procedure.PreRequiredProcedures
                     .Select(id => ApplicationConfig.ProjectProcedures.Find(p => p.ProcedureIdentifier == id))
                     .Where(preItem => preItem != null).Select(GetProcedureDefaultNodes).SelectMany(preItemProcedureNodes => preItemProcedureNodes))
        {
            startNode.InteractiveIOitems.AddRange(preRequired.InteractiveIOitems);
        }

        activeProcedureNode.SetWithoutNotify(startNode);
        activeProcedureSettings.Value = procedure.Settings;
        if (PreLoadProcedureData)
        {
            downloadList = new List<FileSchema>();
            // activeProcedureSession.Value must already be set here, because its language selects
            // which custom media each node returns.
            foreach (var file in procedure.NestedNodes.SelectMany(node =>
                         node.GetCustomMedia(activeProcedureSession.Value.ProcedureLanguage)))
            {
                // A failing check for a local file is logged and only that file is skipped, so one
                // bad entry does not stop the rest from being queued.
                try
                {
                    if (!file._id.DoesFileExistLocal())
                    {
                        downloadList.Add(file);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }

            DownloadProcedureMedia();
        }

        // Creates the session and clears the loading flag, so a 2D run counts as loaded at once,
        // without the waits of the 3D path.
        createProcedureSessionEvent.Invoke();
        isProcedureLoading.Value = false;
    }

    private void OnProcedureOpened()
    {
        // Marks the procedure open, switches to the 2D page and starts a session. A run whose
        // active node is still Start advances once, so the user first sees the step after Start.
        if (!isProcedureOpen.Value) isProcedureOpen.Value = true;

        PagesService.SwitchPage(procedure2DPage);
        ProcedureSessionRuntimeManager.Init();
        createProcedureSessionEvent.Invoke();
        if (activeProcedureNode.Value.NodeType ==
            (int)Node.Type.Start)
        {
            NextStep();
        }
    }

    /// <summary>
    /// Downloads one file at a time: it requests the head of downloadList, and the callback removes
    /// it and calls this method again. Example: three queued files give three chained requests and
    /// then the final log. A null result is logged and the file dropped without a retry. If the
    /// list was emptied while a request was in flight, the callback ends the chain.
    /// </summary>
    public void DownloadProcedureMedia()
    {
        if (downloadList.Count > 0)
        {
            Debug.Log("Downloading " + downloadList[0].FileName + " Files");
            NetworkManager.GetFileFromServer(downloadList[0],(bytes => 
            {
                if (downloadList == null || downloadList.Count == 0 )
                {
                    return;
                }

                if(bytes == null)
                {
                    Debug.Log("Failed to get media " + downloadList[0].FileName);
                }

                downloadList.RemoveAt (0);
                DownloadProcedureMedia();
            }));

        }
        else
        {
            Debug.Log("downloaded All Media");
        }
    }

    private void ActivateMediaProcedure(Procedure procedure)
    {
        activeProcedure.Value = procedure;
        // Hands the procedure to the media viewer, applies its settings and turns TTS playback off
        // through OnMediaProcedureOpen.
        openMediaEvent.Invoke(procedure);
        activeProcedureSettings.Value = procedure.Settings;
        OnMediaProcedureOpen();
    }

    private void OnMediaProcedureOpen()
    {
        onPlayTTSClicked.Invoke(false);
    }

    private void Open3DProcedure(Procedure procedure)
    {
        // A second request while one is loading is ignored. The flag is cleared at the end of
        // ActivateProcedureIE, by CancelProcedureLoading or by a close.
        if (isProcedureLoading.Value == true)
        {
            return;
        }
        
        isProcedureLoading.Value = true;
        activeProcedureStatistics.Value = new ProcedureRunStatistics();
        StartCoroutine(ActivateProcedureIE(procedure));
    }

    private void ActivateProcedure(Procedure procedure)
    {
        // A non-twin procedure picked inside an open twin runs in 3D. With no twin open, it is
        // stored in ApplicationConfig as the twin or as the active procedure and then dispatched
        // by type. A twin procedure picked while a twin is already open matches neither branch and
        // is ignored.
        if (IsDigitalTwinOpen() && procedure.IsDigitalTwin == false)
        {
            Open3DProcedure(procedure);
        }
        else if (!IsDigitalTwinOpen())
        {
            if (procedure.IsDigitalTwin)
            {
                ApplicationConfig.DigitalTwinProcedure = procedure;
            }
            else
            {
                ApplicationConfig.ActiveProcedure = procedure;
                activeProcedureSettings.Value = procedure.Settings;
            }
            activeProcedureStatistics.Value = new ProcedureRunStatistics();
            StartCoroutine(ActivateProcedureFromKnowledgeBase(procedure));
        }
    }

    /// <summary>
    /// Resets the previous run, waits a moment, applies TTS settings and dispatches by procedure
    /// type. When no project items are loaded and a connected twin id is set, it fetches that twin,
    /// restarts itself with forceConnected and abandons this pass; on the second pass
    /// ConnectedProcedure is set, so the fetch is skipped.
    /// </summary>
    public IEnumerator ActivateProcedureFromKnowledgeBase(Procedure procedure, bool forceConnected = false)
    {
        Reset();
        yield return new WaitForSeconds(0.01f);
        ApplyProcedureSettings(procedure);
        if (activeProjectItems.Value == null || activeProjectItems.Value.Count == 0)
        {
            if (!string.IsNullOrEmpty(connectedDigitalTwin.Value) && ConnectedProcedure == null)
            {
                _ = UserNetworkManager.GetProcedureById(connectedDigitalTwin.Value, ApplicationConfig.ActiveDomain)
                    .Then(response => { ConnectedProcedure = response;
                        StartCoroutine(ActivateProcedureFromKnowledgeBase(procedure, true));
                    });
                yield break;
            }
        }
 
        switch (procedure.ProcedureType)
        {
            case ProcedureTypeEnum.REGULAR:
                // A regular procedure with no connected twin runs in 2D. With one, the twin is
                // opened (taken from project items, or the fetched one on a forced pass) and the
                // procedure is made active so that OnDigitalTwinOpenChangedTask finds it when the
                // twin reports open.
                if (string.IsNullOrEmpty(connectedDigitalTwin.Value))
                {
                    ActivateRegularProcedure(procedure);
                }
                else
                {
                    Procedure digitalTwin = forceConnected? ConnectedProcedure : activeProjectItems.Value[connectedDigitalTwin.Value];
                    ActivateDigitalTwin(digitalTwin, true);
                    activeProcedure.Value = procedure;
                    ConnectedProcedure = null;
                }
                break;
            case ProcedureTypeEnum.MEDIA:
                ActivateMediaProcedure(procedure);
                break;
            // Fusion and site-prep procedures are twins themselves and open as a 3D model instead
            // of stepping through nodes.
            case ProcedureTypeEnum.Fusion:
            case ProcedureTypeEnum.SITE_PREP:
                ActivateDigitalTwinFromProcedure(procedure);
                break;
            case ProcedureTypeEnum.LINK:
                // A link procedure only turns TTS off and asks for its URL to be loaded.
                OnMediaProcedureOpen();
                loadMediaUrlEvent.Invoke(procedure.ProcedureLink);
                break;
        }
    }

    private void ActivateDigitalTwinFromProcedure(Procedure digitalTwinProcedure)
    {
        // Procedures that carry this extra twin data are passed to a separate open event; all
        // others load their own 3D file.
        if (digitalTwinProcedure.WELSANIA != null)
        {
            ActivateWELSANIADigitalTwin(digitalTwinProcedure);
        }
        else
        {
            ActivateDigitalTwin(digitalTwinProcedure, true);
        }
    }

    private void ActivateWELSANIADigitalTwin(Procedure procedure)
    {
        openFrontlineDigitalTwinEvent.Invoke(procedure);
    }

    /// <summary>
    /// Without a 3D file for this platform it logs, shows a toast and stops. Otherwise it records
    /// the twin in ApplicationConfig and loads the bundle, first asking the user when the file id
    /// stored locally for this twin differs from the current one.
    /// </summary>
    private void ActivateDigitalTwin(Procedure procedure, bool saveLocal)
    {
        var file = procedure.Get3DFile()?.ToScheme();

        if (file == null)
        {
            Debug.LogError($"No 3d file found for procedure {procedure.ProcedureName} to platform {Application.platform}");
            ToastManager.Show("No 3d file found for procedure " + procedure.ProcedureName + " to this platform", 5, ApplicationConfig.ToastBcgColor, ApplicationConfig.ToastTextColor);
            return;
        }

        if (procedure.ProcedureType == ProcedureTypeEnum.SITE_PREP)
        {
            // Site-prep mode is set only here, and Reset clears both flags again.
            ApplicationConfig.IsSitePrepActivated = true;
            ApplicationConfig.IsSitePrep = ApplicationConfig.IsSitePrepActivated;
        }

        activeDigitalTwin.Value = procedure;
        ApplicationConfig.DigitalTwinProcedure = procedure;
        ApplicationConfig.DigitalTwinId = procedure.id;
        ApplicationConfig.DigitalTwinName = procedure.ProcedureName;
        ApplicationConfig.DigitalTwinIdentifier = procedure.ProcedureIdentifier;
        // The version is compared only when saving locally and the twin has an entry in the map;
        // otherwise the file loads directly.
        if (activeProjectDigitalTwinMaps.Value != null &&
            activeProjectDigitalTwinMaps.Value.ContainsKey(procedure.ProcedureIdentifier) && saveLocal)
        {
            var mapId = activeProjectDigitalTwinMaps.Value[procedure.ProcedureIdentifier];
            if (mapId.LastFileId._id == file._id)
            {
                Open3dFile(saveLocal, file);
            }
            else
            {
                OpenPopup(procedure, saveLocal, mapId, file);
            }
        }
        else
        {
            Open3dFile(saveLocal, file);
        }
    }

    private void OpenPopup(Procedure procedure, bool saveLocal, FrontlineDigitalTwinMap mapId, FileSchema fileId)
    {
        // "Download" marks the previous build for deletion and records its file id before it loads
        // the current file. "Use Local" loads the same file without setting those flags.
        List<PopupOptionBase> options = new List<PopupOptionBase>
        {
            new PopupOption("Download", () =>
            {
                deleteLastBuild.Value = true;
                lastDigitalTwinFileId.Value = mapId.LastFileId._id;
                Open3dFile(saveLocal, fileId);
            }),
            new PopupOption("Use Local", () => { Open3dFile(saveLocal, fileId); })
        };

        popupsService.ShowPopup(new PopupData()
        {
            Title = "Update Available", Description =
                $"There is a New Digital twin model of {procedure.ProcedureName} available. Would you like to update?",
            CanClickOnBackground = false,
            Options = options
        });
    }

    private void Open3dFile(bool saveLocal, FileSchema fileId)
    {
        // The converted FileData makes a round trip through JSON, so the event receives a newly
        // deserialized instance.
        var serialize = JsonConvert.SerializeObject(fileId.ConvertFileSchemaToFileData());
        var needToSave = needToSaveDigitalTwinLocal.Value;
        // The save-local flag takes saveLocal only while the event is raised and is then restored,
        // so handlers have to read it synchronously during Invoke.
        needToSaveDigitalTwinLocal.Value = saveLocal;
        loadAssetBundleEvent.Invoke(JsonConvert.DeserializeObject<FileData>(serialize));
        needToSaveDigitalTwinLocal.Value = needToSave;
    }

    public void Reset()
    {
        // Does nothing when no procedure is active. Otherwise it clears node input values, the
        // nested and history stacks, the site-prep flags and the run statistics.
        if (activeProcedure.Value == null)
        {
            return;
        }

        foreach (var node in activeProcedure.Value.NestedNodes.Where(node => node.InputParams != null))
        {
            node.InputParams.Value = null;
        }

        nestedProcedureStack.Value.Clear();
        activeProcedureHistory.Value.Clear();
        ApplicationConfig.IsSitePrepActivated = false;
        ApplicationConfig.IsSitePrep = false;
        activeProcedureStatistics.Value = new ProcedureRunStatistics();
    }

    private void ApplyProcedureSettings(Procedure p)
    {
        // Twin procedures keep the current TTS default; other procedures apply their AutoTTS
        // setting without notifying listeners.
        if (p.IsDigitalTwin)
        {
            return;
        }

        ApplicationConfig.UseTTSByDefault = p.Settings.AutoTTS;
        isTTSActive.SetWithoutNotify(ApplicationConfig.UseTTSByDefault);
    }

    private void ActivateProcedureSameMode(Procedure procedure, bool isRemote = false)
    {
        // Passing chooseMode as false means ModeSelection does not wait for the welcome panel, so
        // the procedure reopens in the mode already chosen.
        StartCoroutine(ActivateProcedureIE(procedure, false, isRemote));
    }

    /// <summary>
    /// Gets the procedure list (loading it when ApplicationConfig has none), maps each prerequisite
    /// id to its default path, and adds those nodes both to allProcedureNodes and to
    /// PreRequiredNodes.
    /// </summary>
    private IEnumerator ProcessPreRequired(List<string> preReqProcedures, List<Node> allProcedureNodes)
    {
        List<Procedure> procedures = new List<Procedure>();
        yield return EnsureProceduresAreLoaded(preReqProcedures, procedures);

        IEnumerable<IEnumerable<Node>> nodeLists = GetNodeListsFromProcedures(preReqProcedures, procedures);
        ProcessNodeLists(nodeLists, allProcedureNodes);
    }

    private IEnumerator EnsureProceduresAreLoaded(List<string> preReqProcedures, List<Procedure> procedures)
    {
        if (ApplicationConfig.ProjectProcedures == null || ApplicationConfig.ProjectProcedures.Count == 0)
        {
            yield return LoadPreRequired(preReqProcedures,procedures);
        }
        else
        {
            procedures.AddRange(ApplicationConfig.ProjectProcedures);
        }
    }

    private IEnumerable<IEnumerable<Node>> GetNodeListsFromProcedures(List<string> preReqProcedures,
        List<Procedure> procedures)
    {
        // The query is deferred, so GetProcedureDefaultNodes runs only when ProcessNodeLists
        // enumerates it, once per prerequisite in the given order. Ids that are not found, and
        // procedures without an identifier, are skipped.
        return from p in preReqProcedures
            select new {pr = procedures.Find(procedure => procedure.ProcedureIdentifier == p)}
            into a
            where a.pr != null && !string.IsNullOrEmpty(a.pr.ProcedureIdentifier)
            select GetProcedureDefaultNodes(a.pr);
    }

    private void ProcessNodeLists(IEnumerable<IEnumerable<Node>> nodeLists, List<Node> allProcedureNodes)
    {
        foreach (var nodeList in nodeLists)
        {
            if (nodeList == null) continue;
            foreach (Node node in nodeList)
            {
                allProcedureNodes.Add(node);
                // Every prerequisite node has its data processed here, so its interaction items
                // exist before ActivateProcedureIE fast-forwards them.
                node.ProcessNodeData();
            }

            PreRequiredNodes.AddRange(nodeList);
        }
    }

    /// <summary>
    /// Loads a procedure in 3D over several frames: it makes it active, applies TTS, switches to
    /// the 3D page, handles the mode choice, fast-forwards prerequisite interactions, resets the
    /// scene, spawns tool objects and waits for them and for AR placement, then starts at the start
    /// node. Unless a restart keeps its session, it then creates a new session. The loading flag is
    /// cleared at the end.
    /// </summary>
    private IEnumerator ActivateProcedureIE(Procedure procedure, bool chooseMode = true, bool isRemoteProcedure = false )
    {
        activeProcedure.Value = procedure;
        activeProcedureNodePopup.SetWithoutNotify(null);
        // Read later by Activate3DStep, and together with the TTS toggle it decides whether each
        // step waits for speech to end.
        needToWaitForTTS = activeProcedure.Value.Settings.WaitTTSToEndBeforeNext;
        activeProcedure.Value.ResetNodes();
        ApplicationConfig.UseTTSByDefault = procedure.AutoTTS;
        isTTSActive.SetValueWithValidation(ApplicationConfig.UseTTSByDefault);
        PagesService.SwitchPage(procedure3DPage);
        activeProcedureNode.SetWithoutNotify(null);
        activeProcedureNextNode.Value = null;
        yield return null;
        // With no override index, the welcome panel is shown only when chooseMode is set. An
        // override index selects that mode, still shows the panel, and is reset to -1 so that it
        // applies to one activation only.
        if (chooseMode && ApplicationConfig.OverrideModeIndex < 0)
        {
            OpenProcedureWelcomePanel();
        }
        else if (ApplicationConfig.OverrideModeIndex >= 0)
        {
            SelectProcedureMode(ApplicationConfig.OverrideModeIndex);
            OpenProcedureWelcomePanel();
            ApplicationConfig.OverrideModeIndex = -1;
        }


        switch (procedure.ProcedureType)
        {
            case ProcedureTypeEnum.REGULAR:
                if (isProcedureOpen.Value == false && ApplicationConfig.OverrideModeIndex >= 0)
                {
                    isProcedureOpen.Value = true;
                }

                activeProcedureSettings.Value = procedure.Settings;
                // Regular and media types join the shared 3D loading block through goto case after
                // their own setup.
                goto case ProcedureTypeEnum.THREE_D;
            case ProcedureTypeEnum.MEDIA:
                // The media file is copied into a new schema with its type set to PDF and opened
                // in the attachment viewer before the shared path continues.
                var file = new FileSchema()
                {
                    _id = procedure.MediaProcedureFile._id,
                    FileId = procedure.MediaProcedureFile.FileId,
                    FileExtension = procedure.MediaProcedureFile.FileExtension,
                    FileType = fileTypeEnum.pdf,
                };
                NodeMediaViewer.Instance.LoadAttachment(file, true);
                yield return null;
                goto case ProcedureTypeEnum.THREE_D;
            case ProcedureTypeEnum.THREE_D:
            case ProcedureTypeEnum.Fusion:
            case ProcedureTypeEnum.SITE_PREP:
            case ProcedureTypeEnum.ALVINOR_PATIENT:
            case ProcedureTypeEnum.LINK:
                yield return new WaitForEndOfFrame();
                yield return ModeSelection(chooseMode);
                isSubSystemPanelOpen.Value = false;
                // An exception while setting the start score is logged, and loading carries on.
                try
                {
                    activeProcedureScore.Value = DefaultStartScore;
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }

                Debug.Log("Activating procedure " + procedure.ProcedureIdentifier + ", " + procedure.ProcedureName);
                isProceduresPanelOpen.Value = false;
                isSubSystemPanelOpen.Value = false;
                yield return new WaitForSeconds(0.3f * Time.timeScale);
                var allProcedureNodes = new List<Node>();
                yield return ProcessPreRequired(procedure.PreRequiredProcedures, allProcedureNodes);
                yield return new WaitForEndOfFrame();
                // Outside AR the scene is reset before the run; remote procedures keep the current
                // camera.
                if (!isAROpen.Value)
                {
                    requestResetSceneEvent.Invoke(new ResetSceneConfig { ResetCamera = !isRemoteProcedure, ResetAR = false });
                }

                yield return new WaitForEndOfFrame();
                procedureCameraService.SetCameraLocked(false);

                // Each prerequisite node's interaction items are played to their full length, one
                // per frame, and its custom interaction is set to 100%, so the scene starts in the
                // state the prerequisites leave.
                foreach (var preRequired in PreRequiredNodes)
                {
                    foreach (var interactionItem in preRequired.NodeInteractionItems
                                 .Where(interactionItem => interactionItem.InteractionIouiRef != null))
                    {
                        interactionItem.ProcessTime(interactionItem.InteractionIouiRef.InteractionLength, true, false);
                        yield return new WaitForEndOfFrame();
                    }

                    preRequired.customInteraction?.ProcessPercent(1f, false);
                }

                yield return new WaitForEndOfFrame();
                nestedProcedureStack.Value.Clear();

                // Remote procedures skip tool spawning and StartProcedure; only the session and
                // the loading flag are handled for them.
                if (!isRemoteProcedure)
                {
                    yield return WaitForCustomInteractionsToLoad();

                    // Cleared before the event is raised, so that a tool spawner finishing
                    // synchronously sets it back to true and is not overwritten afterwards.
                    isDoneInitiatingInteractions = false;
                    List<CustomInteractionData> interactions = GetAllInteractionsInProcedure(procedure);

                    instantiateToolObjectsEvent.Invoke(interactions);
                    //wait for all objects to be spawned successfully
                    while (!isDoneInitiatingInteractions)
                    {
                        yield return null;
                    }

                    while (isPlacingAr.Value)
                    {
                        yield return null;
                    }

                    // TTS is toggled only on a fresh start; a restart leaves the user's current
                    // TTS state.
                    StartProcedure(procedure, !restarting);
                }

                if (!restarting || !keepSessionOnRestart)
                {
                    try
                    {
                        ProcedureSessionRuntimeManager.Init();
                        createProcedureSessionEvent.Invoke();
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                   
                }
                
                isProcedureLoading.Value = false;
                // When no object target item is selected, the first one in the list is taken, if
                // the list has any.
                if (activeObjectTargetItem.Value == null)
                {
                    Option.Do(objectTargetItemList.Value.LookUp(0), value => activeObjectTargetItem.Value = value);
                }

                break;
            default:
                // The flag is cleared before the throw, so Open3DProcedure's guard does not stay
                // locked after an unsupported type.
                isProcedureLoading.Value = false;
                throw new ArgumentOutOfRangeException();
        }
    }

    private IEnumerator WaitForCustomInteractionsToLoad()
    {
        while (!KnowledgebaseUtils.DoneSettingCustomInteractionData)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Collects the custom interaction data of every node, going into procedures that Goto nodes
    /// reference. The visited set holds procedure identifiers, so each procedure is scanned at most
    /// once. Example: A containing Goto B, with B containing Goto A, scans A and then B, and the
    /// Goto back to A is not followed.
    /// </summary>
    private List<CustomInteractionData> GetAllInteractionsInProcedure(Procedure startingProcedure)
    {
        var result = new List<CustomInteractionData>();
        var visitedProcedures = new HashSet<string>();
        GetAllInteractionsInProcedureRecursively(startingProcedure, result, visitedProcedures);
        return result;
    }

    private void GetAllInteractionsInProcedureRecursively(Procedure currentProcedure, List<CustomInteractionData> interactions, HashSet<string> visitedProcedureIds)
    {
        visitedProcedureIds.Add(currentProcedure.ProcedureIdentifier);

        foreach (var node in currentProcedure.NestedNodes.Where(node => node != null))
        {
            node.ProcessNodeData();
            var nodeInteractions = node.GetCustomInteractionsData();
            if (nodeInteractions != null)
            {
                interactions.AddRange(nodeInteractions);
            }

            //Will avoid infinite recursion loops
            if (node.NodeType == (int)Node.Type.Goto && visitedProcedureIds.Contains(node.InnerProcedureRef) == false)
            {
                // Only inner procedures present in activeProjectItems are searched; other
                // references are passed over without an error.
                activeProjectItems.Value.LookUp(node.InnerProcedureRef).Do(innerProcedure =>
                {
                    GetAllInteractionsInProcedureRecursively(innerProcedure, interactions, visitedProcedureIds);
                });
            }
        }
    }

    private IEnumerator ModeSelection(bool chooseMode)
    {
        // Only a run that chooses a mode waits, checking each frame until the welcome panel is
        // closed.
        if (chooseMode)
        {
            while (isProcedureWelcomePanelOpen.Value)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    private void OnFinishedInitiatingTools()
    {
        isDoneInitiatingInteractions = true;
    }
    /// <summary>
    /// Marks the procedure open, processes all node data (nested procedures included), makes the
    /// start node active with notification, previews the next node, clears history and advances
    /// once, so that the first step shown is the node after Start.
    /// </summary>
    private void StartProcedure(Procedure procedure, bool toggleTTS)
    {
        isProcedureOpen.Value = true;
        if (toggleTTS)
            CloudTTSManager.Instance.ToggleTTSSubSystem(ApplicationConfig.UseTTSByDefault);
        ApplicationConfig.ActiveProcedure = procedure;
        ProcessAllNodesData(procedure);
        activeProcedureNode.Value = GetStartNode(activeProcedure.Value);
        SetNextNode(activeProcedureNode.Value, GetNextNodeId());
        activeProcedureHistory.Value.Clear();
        NextStep();
    }

    private void ProcessAllNodesData(Procedure procedure, HashSet<string> visitedProcedures = null)
    {
        // Initialize visitedProcedures at the top level
        if (visitedProcedures == null)
        {
            visitedProcedures = new HashSet<string>();
        }

        // Avoid infinite recursion in case procedures are circular
        if (!visitedProcedures.Add(procedure.ProcedureIdentifier))
        {
            return; // Procedure already visited, stop recursion
        }

        foreach (var node in procedure.NestedNodes)
        {
            node.ProcessNodeData();
            if (node.NodeType == (int)Node.Type.Goto)
            {
                activeProjectItems.Value.LookUp(node.InnerProcedureRef).Do(innerProcedure =>
                {
                    ProcessAllNodesData(innerProcedure, visitedProcedures);
                });
            }
        }
    }

    public void RestartProcedure()
    {
        RestartProcedure(true);
    }

    public void RestartProcedure(bool keepSession)
    {
        StartCoroutine(RestartProcedureCo(keepSession));
    }

    /// <summary>
    /// The entry at the bottom of the history (last in ToArray, which lists the newest first) holds
    /// the procedure the run began in, so a restart from inside a nested procedure reopens the
    /// outer one. The method closes without a scene reset or callbacks, reopens in 3D inside a twin
    /// or in 2D otherwise, advances past Start, then waits until no transition or loading is
    /// pending before it reports completion.
    /// </summary>
    private IEnumerator RestartProcedureCo(bool keepSession)
    {
        isProcedureLoading.Value = true;
        NodeHistoryData[] history = activeProcedureHistory.Value.ToArray();
        Procedure origProc = activeProcedureHistory.Value.Count > 0 ? history[history.Length - 1].procedure : activeProcedure.Value;
        restarting = true;
        keepSessionOnRestart = keepSession;
        // With restarting set, the close keeps activeProcedure and the open flag and returns
        // before any twin exit.
        yield return DeActivateProcedureIe(false, false);
        if (IsDigitalTwinOpen())
        {
            yield return ActivateProcedureIE(origProc, false);
        }
        else
        {
            ActivateRegularProcedure(origProc);
            PagesService.SwitchPage(procedure2DPage);
        }

        restarting = false;
        if (!isProcedureOpen.Value) isProcedureOpen.Value = true;
        if (activeProcedureNode.Value.NodeType == (int)Node.Type.Start)
        {
            NextStep();
        }

        yield return new WaitUntil(() => nextNodeLock == false && !isProcedureLoading.Value);
        restartProcedureFinishedEvent.Invoke();
    }

    private Node GetStartNode(Procedure procedure)
    {
        // Returns the first Start-type node, or null when the procedure has none.
        return procedure.NestedNodes.Find(node => node.NodeType == (int)Node.Type.Start);
    }

    public void DeActivateProcedure()
    {
        DeActivateProcedure(true, true);
    }

   
    public void DeActivateProcedure(bool moveCamera = true, bool resetPartsList = true)
    {
        DeActivateProcedure(true,moveCamera, resetPartsList);
    }
    /// <summary>
    /// StopAllCoroutines cancels any loading, step or navigation coroutine before the close starts,
    /// and queued TTS audio is cleared.
    /// </summary>
    public void DeActivateProcedure(bool AndResetScene, bool moveCamera = true, bool resetPartsList = true)
    { 
        StopAllCoroutines();
        StartCoroutine(DeActivateProcedureIe(AndResetScene, true, moveCamera, resetPartsList));
        CloudTTSManager.Instance?.ClearAudio();
    }

    public void DeActivateProcedureNoCb(bool moveCamera = true)
    {
        // A close without callbacks or scene reset; NextNodeIE uses it when an end node reopens
        // the procedure.
        StopAllCoroutines();
        StartCoroutine(DeActivateProcedureIe(false, false, moveCamera));
    }

    public void DeActivateProcedure(bool resetScene,bool cb = true, bool resetSceneCamera = true, bool resetPartsList = true)
    {
        StopAllCoroutines();
        StartCoroutine(DeActivateProcedureIe(resetScene, cb, resetSceneCamera, resetPartsList));
    }

    /// <summary>
    /// Tears down the running procedure: it announces the close, stops tweens, restores the parts
    /// list, deactivates the current node, closes the session, rewinds the interactions of the
    /// current node, the history and the prerequisites, resets the scene, and may exit the twin.
    /// While restarting it keeps activeProcedure and the open flag and stops before the twin exit.
    /// </summary>
    public IEnumerator DeActivateProcedureIe(bool resetScene, bool cb = true, bool resetSceneCamera = true, bool resetPartsList = true)
    {
        // The twin this procedure ran in is the one open now, not one a 3D run opens while this tears down.
        bool ranInDigitalTwin = isDigitalTwinOpen.Value;
        closingProcedureEvent.Invoke();

        ApplicationConfig.ActiveCustomInteraction = null;

        // During a restart the settings and flags stay, so the reopened run is not seen as closed
        // in between.
        if (isProcedureOpen.Value == true && restarting == false)
        {
            activeProcedureSettings.Value = null;
            isProcedureOpen.Value = false;
            isProcedureLoading.Value = false;
        }

        // Running iTween and DOTween animations are stopped without being completed, so objects
        // stay where they are until the scene reset moves them.
        StopITween();
        StopDoTween();


        if (IsDigitalTwinOpen() && resetPartsList == true)
        {
            PartsCatalogLists.SetActiveList(!isPartsCatalogInCadList.Value,
                SingletonMonoBehavior<UIData>.Instance.MainModel,
                SceneObjectsListManager.Instance.SceneObjectsLoader);
        }

        // With no procedure, or with a procedure that has nodes but no active node (closed before
        // its first step), only the open flag is cleared and nothing is rewound.
        if (activeProcedure.Value == null ||
            ((activeProcedureNode.Value == null) && activeProcedure.Value.NestedNodes.Count > 0))
        {
            isProcedureOpen.Value = false;
            yield break;
        }

        DeactivateNode(activeProcedureNode.Value, true);

        if (!restarting)
        {
            activeProcedure.Value = null;
            isProcedureOpen.SetWithoutNotify(false);
        }

        if (!restarting || !keepSessionOnRestart)
        {
            closeProcedureSessionEvent.Invoke();
        }

        // Must run before the history is cleared below, because it pops every history entry to
        // rewind that node's interactions.
        yield return ResetProcedureInteractionsAndNodes();
        PreRequiredNodes.Clear();
        ApplicationConfig.IsWaitingForInteraction = false;
        activeProcedureHistory.Value.Clear();
        // Outside AR a scene reset is requested with its reset callback. Otherwise it waits a
        // frame, then resets states in place outside AR, or in AR resets the parts and hides the
        // model again if hiding was on.
        if (resetScene && !isAROpen.Value)
        {
            yield return new WaitForSeconds(0.1f * Time.timeScale);
            deactivateProcedureResetSceneConfig.ResetCamera = resetSceneCamera;
            deactivateProcedureResetSceneConfig.InvokeOnReset = true;
            requestResetSceneEvent.Invoke(deactivateProcedureResetSceneConfig);
        }
        else
        {
            yield return new WaitForEndOfFrame();
            if (!isAROpen.Value)
            {
                ZeroStateManager.ResetAllStates();
            }
            else
            {
                new ResetPartsCommand().Do();
                ValidateObjectsAreHidden();
            }
        }

        activeProcedureNode.SetWithoutNotify(null);

        if (restarting)
        {
            yield break;
        }

        // Exits the twin only when the twin was opened for this procedure and not bare, the
        // procedure ran inside it, the twin is still open, and the platform is not WebGL.
        if (!openedFromDigitalTwin && ranInDigitalTwin && isDigitalTwinOpen.Value && !ApplicationConfig.IsWebGl())
        {
            exitDigitalTwinEvent.Invoke();
        }
        else if (resetScene)
        {
            isProcedureOpen.SetWithoutNotify(false);
        }
    }

    private void ValidateObjectsAreHidden()
    {
        // Re-applies the hidden state after the AR parts reset, which may have shown the model
        // again.
        if (isHidingMesh.Value)
        {
            requestHideModelEvent.Invoke(true);
        }
    }
    /// <summary>
    /// A failure in the tween library is logged so that the close continues.
    /// </summary>
    private static void StopDoTween()
    {
        try
        {
            DG.Tweening.DOTween.KillAll(complete: false);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    private static void StopITween()
    {
        try
        {
            iTween.Stop();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// Rewinds in reverse order: the current node's interactions from last to first, then the
    /// history from newest to oldest, then the prerequisite nodes, waiting a frame after each so
    /// the scene settles. The whole history stack is popped empty.
    /// </summary>
    private IEnumerator ResetProcedureInteractionsAndNodes()
    {
        UnHighlightAll();
        StopAnimation();

        if (activeProcedureNode.Value != null && activeProcedureNode.Value.NodeInteractionItems != null)
        {
            if (activeProcedureNode.Value.customInteraction != null)
            {
                activeProcedureNode.Value.customInteraction.ProcessTime(0f, false);
                activeProcedureNode.Value.customInteraction.EndInteraction();
                yield return null;
            }

            if (activeProcedureNode.Value.NodeInteractionItems.Count > 0)
            {
                for (int i = activeProcedureNode.Value.NodeInteractionItems.Count - 1; i >= 0; i--)
                {
                    activeProcedureNode.Value.NodeInteractionItems[i].ProcessTime(0, true, false);
                    yield return null;
                }
            }
        }
        while (activeProcedureHistory.Value.Count > 0)
        {
            Node n = activeProcedureHistory.Value.Pop().node;
            if (n != null)
            {
                if (n.customInteraction != null)
                {
                    n.customInteraction.ProcessTime(0, false);
                    n.customInteraction.EndInteraction();
                    yield return null;
                }

                if (n != null && n.NodeInteractionItems != null && n.NodeInteractionItems.Count > 0)
                {
                    for (int i = n.NodeInteractionItems.Count - 1; i >= 0; i--)
                    {
                        n.NodeInteractionItems[i].ProcessTime(0, true, false);
                        yield return null;
                    }
                }
            }
        }

        foreach (Node preRequired in PreRequiredNodes)
        {
            foreach (InteractionItem interactionItem in preRequired.NodeInteractionItems)
            {
                interactionItem.ProcessTime(0, true, false);
                yield return null;
            }
        }
    }

    public Node GetNodeById(string id)
    {
        // Searches only the active procedure's own nodes and returns null when the id is missing;
        // nodes of nested procedures are found only after activeProcedure switches to them.
        return activeProcedure.Value.NestedNodes.Find(node => node.Identifier == id);
    }

    private void ActivateStep(Node node)
    {
        // A null node is ignored. Otherwise the 3D or 2D variant runs, depending on whether a
        // digital twin is open.
        if (node == null) return;
        if (IsDigitalTwinOpen())
        {
            Activate3DStep(node);
        }
        else
        {
            Activate2DStep(node);
        }
    }

    /// <summary>
    /// Deactivates the old node, makes the new one active, picks the default outgoing connection
    /// and previews the next node. It then either seeks a node without animation to time 0 or
    /// prepares the interaction and starts it through StartInteraction. Nodes with no interactions
    /// at all run their node code and may activate an object target.
    /// </summary>
    private void Activate3DStep(Node node)
    {
        DeactivateNode(activeProcedureNode.Value);
        // Speech holds the step only when the procedure asks to wait for TTS and TTS is currently
        // on.
        isStepWaitingForTts.Value = needToWaitForTTS && isTTSActive.Value;
        isInEndNode.Value = node.isEndNode;
        activeInteractionIndex.Value = 0;
        activeProcedureNode.Value = node;
        // Set the next node on the fly, so that it will always be valid...
        SetNextNodeId(GetDefaultNextOption());
        // Every activation counts as a viewed step, so repeats and back steps are counted too.
        activeProcedureStatistics.Value.stepsViewed++;
        SetNextNode(activeProcedureNode.Value, GetNextNodeId());
        if (activeProcedureNode.Value != null && activeProcedureNode.Value.customInteraction != null)
        {
            ApplicationConfig.ActiveCustomInteraction = activeProcedureNode.Value.customInteraction.data.interactionName;
            activeProcedureNode.Value.customInteraction.ProcessPercent(0);
        }
        else
        {
            ApplicationConfig.ActiveCustomInteraction = null;
        }

        updateActiveNodeAnimationTimeEvent.Invoke();
        // Stops a previous step's StartStepIE that may still be waiting for TTS, so it cannot
        // start its interaction on the new node.
        if (stepCoRoutine != null)
        {
            StopCoroutine(stepCoRoutine);
            stepCoRoutine = null;
        }

        OpenWarningPopups();

        activeProcedureNodeTime.Value = 0f;
        isAnimationRebuildGraphEnabled.Value = true;

        // A node without animation only refreshes the slider from activeProcedureNodeTime, which
        // was just set to 0.
        if (!HaveInteraction())
        {
            OnSliderUpdate();
        }
        else
        {
            if (!waitForCameraTweenToFinish.Value)
            {
                SetNodePDValue(0f);
            }

            // Without a custom interaction, the first item that references an object gets its
            // initial step; an error there is logged and the interaction still starts.
            if (activeProcedureNode.Value.customInteraction == null)
            {
                try
                {
                    activeProcedureNode.Value.NodeInteractionItems.LookUp(item =>
                        item.InteractionIouiRef != null).Do(item => item.InitStep());
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }

            StartInteraction();
        }

        // Node code is parsed from HTML and passed on only when a handler is registered and the
        // code is not empty, and only for nodes without any interaction.
        if(activeProcedureNode.Value?.customInteraction == null && activeProcedureNode.Value?.NodeInteractionItems?.Count == 0)
        {
            try
            {
                if (FLCodeBridge.OnCodeExecuted != null && !activeProcedureNode.Value.NodeCode.IsNullOrEmpty())
                {
                    FLCodeBridge.OnCodeExecuted?.Invoke(Functions.ParseHtmlText(node.NodeCode));
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Issue with FL Code " + e);
            }
        }
        
        if (activeProcedureNode.Value?.customInteraction == null && activeProcedureNode.Value?.NodeInteractionItems?.Count == 0)
        {
            TryActivateNodeObjectTarget();
        }
    }

    /// <summary>
    /// An object-target step with no target for the current twin is skipped: the navigation lock is
    /// released and the flow moves on to the next node.
    /// </summary>
    private void TryActivateNodeObjectTarget()
    {
        if (activeProcedureNode.Value.NodeType != (int)Node.Type.ObjectTarget) return;
        if (!ActivateNodeObjectTarget(activeProcedureNode.Value))
        {
            nextNodeLock = false;
            ActivateNextNode();
        }
    }

    /// <summary>
    /// In 2D there is no scene work: the next node is only previewed, without changing the
    /// procedure or the nested stack, and any warning popups are opened.
    /// </summary>
    private void Activate2DStep(Node node)
    {
        isStepWaitingForTts.Value = needToWaitForTTS && isTTSActive.Value;
        isInEndNode.Value = node.isEndNode;
        activeProcedureNode.Value = node;
        SetNextNodeId(GetDefaultNextOption());
        activeProcedureStatistics.Value.stepsViewed++;
        Node nextNode = GetNextNode(node, GetNextNodeId(), false);
        activeProcedureNextNode.SetWithoutNotify(nextNode);
        OpenWarningPopups();
    }

    /// <summary>
    /// Warning popups are shown in order: PopupsConfirmed counts confirmed ones and is the index of
    /// the next one to open.
    /// </summary>
    private void OpenWarningPopups()
    {
        // Example: with two warning ids and PopupsConfirmed at 1, the node of the second id is
        // shown as the popup; at 2 the popup flag is cleared.
        if (activeProcedureNode.Value == null ||
            activeProcedureNode.Value.PopupsConfirmed == activeProcedureNode.Value.WarningPopupIdentifiers.Count)
        {
            if (isProcedureNodePopupOpen.Value)
            {
                isProcedureNodePopupOpen.Value = false;
            }

            return;
        }

        isProcedureNodePopupOpen.Value = true;
        activeProcedureNodePopup.Value = GetNodeById(activeProcedureNode.Value.WarningPopupIdentifiers[activeProcedureNode.Value.PopupsConfirmed]);
    }

    /// <summary>
    /// Returns false when the node has no target for the active twin and shows a toast about it
    /// only in AR.
    /// </summary>
    private bool ActivateNodeObjectTarget(Node node)
    {
        bool succeeded = true;
        Option.Match(GetNodeObjectTargetID(node), id => ObjectTargetNodeActivatedEvent.Invoke(id), () => {
                if (isAROpen.Value)
                {
                    ToastManager.Show("No object target item found for this step.");
                }
                succeeded = false;
            });
            
        return succeeded;
    }

    private Option<string> GetNodeObjectTargetID(Node node)
    {
        // Nodes without a target dictionary, or without an entry for the active twin id, yield no
        // id.
        if (node.ModelIdObjectTargetDictionary == null) return Option<string>.None;
        return node.ModelIdObjectTargetDictionary
            .LookUp(activeDigitalTwinId.Value)
            .Select(item => item.ObjectTargetItemId);
    }

    private Option<T> LogErrorAndReturnNone<T>(string message)
    {
        Debug.LogError(message);
        return Option<T>.None;
    }



    private bool HaveInteraction()
    {
        // True only when a node is active and reports animation; Activate3DStep and
        // PlayLastAnimationFrame rely on it to skip nodes without playback.
        return activeProcedureNode.Value != null && activeProcedureNode.Value.HasAnimation();
    }

    private bool needToWaitForTTS = false;

    public void OnClipEnd()
    {
        // While a warning popup is open, the end of a clip does not release a step that is waiting
        // for TTS.
        if (isProcedureNodePopupOpen.Value) return;
        isStepWaitingForTts.Value = false;
    }

    /// <summary>
    /// Chooses how a step starts: in AR at once, in VR after showing a cue at the camera location,
    /// otherwise through a camera tween whose fade-in callback starts the step when the camera has
    /// to move, or at once when it does not. The immediate paths also seek to time 0 first.
    /// </summary>
    public void StartInteraction()
    {
        System.Action startInteraction = () =>
        {
            SetNodePDValue(0f);
            StartStep();
            return;
        };
        var (cameraLocation, zDistance) = procedureCameraService.GetInteractionCameraData();
        bool cameraIsMoving = false;

        if (isAROpen.Value || cameraIsMoving)
        {
            startInteraction();
        }
        else if (isVROpen.Value)
        {
            if (VRManager.Instance != null)
                VRManager.Instance.ShowCue(cameraLocation);
            startInteraction();
        }
        else if (procedureCameraService.CameraNeedsMoving(cameraLocation, zDistance))
        {
            moveCameraToInteractionParamsEvent.Invoke(
                new ProcedureCameraService.MoveCameraParams() { cameraLocation = cameraLocation, ZDistance = zDistance, MoveTime = animationCameraTweenTime.Value,  OnFadeIn = StartStep });
        }
        else
        {
            startInteraction();
        }
    }

    private void DeactivateNode(Node node, bool deactivatingProcedure = false)
    {
        if (node == null)
        {
            return;
        }

        // The node's playback flag is cleared and its activators switched off before its
        // interactions end.
        isProcedureAnimationPlaying.Value = false;

        StartActivator(false);
        OnDeactivateInteraction(node, deactivatingProcedure);

        DeactivatePreRequiredAnimationBuilderInteractions();

        if (isVROpen.Value && VRManager.Instance != null)
        {
            VRManager.Instance.HideCue();
        }
    }

    /// <summary>
    /// Ends the custom interactions of prerequisite nodes as if the procedure were closing, so they
    /// do not stay active alongside the new step.
    /// </summary>
    private void DeactivatePreRequiredAnimationBuilderInteractions()
    {
        var preRequiredNodes = PreRequiredNodes;
        if (preRequiredNodes == null) return;
        var filteredPreRequiredNodes = preRequiredNodes.Where(node =>
            node.customInteraction != null);

        filteredPreRequiredNodes.ForEach(node => OnDeactivateInteraction(node, deactivatingProcedure: true));
    }

    /// <summary>
    /// Turns off mixed-reality objects and ends a custom interaction. For items, the first item's
    /// reference acts as a gate, and then every item with a reference fires its OnDeactivate.
    /// </summary>
    private void OnDeactivateInteraction(Node node, bool deactivatingProcedure)
    {
        if (node.customInteraction != null)
        {
            SetNodeInteractionMRState(node, false);
            node.customInteraction.EndInteraction();
        }

        if (node.NodeInteractionItems != null &&
            node.NodeInteractionItems.Count > 0)
        {
            if(node.NodeInteractionItems[0].InteractionIouiRef)
            {
                foreach (InteractionItem item in node.NodeInteractionItems.Where(n => n.InteractionIouiRef != null))
                {
                    item.InteractionIouiRef.OnDeactivate.Invoke();
                }
            }
        }

        if (deactivatingProcedure && node.customInteraction != null)
        {
            node.customInteraction.EndInteraction();
        }
    }

    /// <summary>
    /// A node with a custom interaction always sends the state. Without one, it is sent only when
    /// the node has an item at activeInteractionIndex and its first item references an object;
    /// otherwise activators are left as they are.
    /// </summary>
    public void StartActivator(bool state)
    {
        if (activeProcedureNode.Value?.customInteraction == null)
        {
            if (activeProcedureNode.Value?.NodeInteractionItems == null ||
                activeProcedureNode.Value.NodeInteractionItems.Count <=
                activeInteractionIndex.Value ||
                activeProcedureNode.Value.NodeInteractionItems.Count == 0 ||
                activeProcedureNode.Value.NodeInteractionItems[0].InteractionIouiRef == null)
            {
                return;
            }
        }

        procedureInteractionActivatorEventInvoker.Invoke(state);
    }

    private void StartStep()
    {
        // The handle is kept so that the next Activate3DStep can stop this wait.
        stepCoRoutine = StartCoroutine(StartStepIE());
    }

    /// <summary>
    /// Waits frame by frame while TTS must finish and the interaction needs an activator, and stops
    /// if the procedure id becomes empty because the procedure was closed. It then starts the
    /// interaction and either plays right away, when there is no activator or the mode does not
    /// await input, or turns the activators on and marks the app as waiting.
    /// </summary>
    private IEnumerator StartStepIE()
    {
        while (isStepWaitingForTts.Value && IsInteractionActivator())
        {
            if (string.IsNullOrEmpty(activeProcedure.Value.id))
            {
                // procedure was closed
                yield break;
            }

            yield return new WaitForEndOfFrame();
        }

        OnStartInteraction();
        if (IsInteractionActivator() == false || ProcedureModsManager.ActiveMod.Features.AWAIT_USER_INPUT == false)
        {
            PlayStep();
            ApplicationConfig.IsWaitingForInteraction = false;
        }
        else
        {
            StartActivator(true);
            ApplicationConfig.IsWaitingForInteraction = true;
        }
    }

    private void OnStartInteraction()
    {
        // A custom interaction takes priority. Otherwise the item at activeInteractionIndex is
        // activated, after marking whether it needs an activator, and its time is moved off zero.
        if (activeProcedureNode.Value?.customInteraction != null)
        {
            activeProcedureNode.Value.customInteraction.StartInteraction();
            SetNodeInteractionMRState(activeProcedureNode.Value, true);
        }
        else if (activeInteractionIndex.Value >= 0 && activeInteractionIndex.Value <
            activeProcedureNode.Value?.NodeInteractionItems?.Count)
        {
            InteractionItem item = activeProcedureNode.Value.NodeInteractionItems[activeInteractionIndex.Value];
            if (item == null || item.InteractionIouiRef == null)
                return;
            item.InteractionIouiRef.ForceActivatorOn = item.DoseInteractionRequiresActivation();
            item.InteractionIouiRef?.OnActivate?.Invoke();
            item.ProcessTime(0.002f, false);
        }
    }

    /// <summary>
    /// Reports whether the current interaction waits for an activator: the custom interaction's
    /// answer, or the answer of the item at activeInteractionIndex. An out-of-range index on a node
    /// that has items is logged and counts as false.
    /// </summary>
    private bool IsInteractionActivator()
    {
        bool mustWaitForActivator = false;
        if (activeProcedureNode.Value?.customInteraction != null)
        {
            mustWaitForActivator = activeProcedureNode.Value.customInteraction.IsActivator();
        }
        else if (activeProcedureNode.Value?.NodeInteractionItems != null &&
                 activeInteractionIndex.Value < activeProcedureNode.Value.NodeInteractionItems.Count)
        {
            mustWaitForActivator = activeProcedureNode
                .Value
                .NodeInteractionItems[activeInteractionIndex.Value]
                .DoseInteractionRequiresActivation();
        }
        else if (activeProcedureNode.Value?.NodeInteractionItems?.Count > 0)
        {
            Debug.LogError(activeProcedureNode.Value == null
                ? "Error, there is no active node"
                : $"Error getting require activation {activeInteractionIndex.Value} {activeProcedureNode.Value?.NodeInteractionItems}");
        }

        return mustWaitForActivator;
    }

    /// <summary>
    /// Stops TTS and shows the summary; the survey flag is also set when ShowProcedureSummary is
    /// on.
    /// </summary>
    private void GoToEndNode()
    {
        onPlayTTSClicked.Invoke(false);

        isProcedureSummaryVisible.Value = true;
        isInEndNode.Value = true;
        if (activeProcedure.Value.ShowProcedureSummary)
        {
            isProcedureSurveyVisible.Value = true;
        }
    }

    public void NextStep()
    {
        // Only the 2D path records history here. Inside a twin NextNodeIE pushes the entry itself,
        // so every step is recorded once.
        if (activeProcedureNode.Value != null && !string.IsNullOrEmpty(activeProcedureNode.Value.Identifier) &&
            !IsDigitalTwinOpen())
        {
            activeProcedureHistory.Value.Push(new NodeHistoryData(activeProcedureNode.Value, activeProcedure.Value,
                nestedProcedureStack.Value));
        }

        ActivateNextNode();
    }

    public void BackStep()
    {
        IsInBackProcess = false;
        if (!IsInBackProcess)
        {
            StartCoroutine(backStepIE());
        }
    }
    
    private bool IsInBackProcess = false;

    /// <summary>
    /// Stops animation and rewinds the current node to 0. With an empty history it just activates
    /// the current node again. With more than one entry it resets the current node, skips back over
    /// object-target entries in AR, restores the procedure and nested stack from the top entry,
    /// pops it and activates that node. With exactly one entry it only logs.
    /// </summary>
    private IEnumerator backStepIE()
    {
        nextStepIndex = 0;
        nextStepWasChosen = false;
        if (isProcedureAnimationPlaying.Value)
        {
            StopAnimation();
            yield return new WaitForSeconds(0.1f);
        }

        IsInBackProcess = true;
        float endPercentage = 0f;
        activeProcedureNodeTime.Value = 0f;
        SetNodePDValue(endPercentage);

        if (!activeProcedureHistory.Value.Any())
        {
            ActivateStep(activeProcedureNode.Value);
            yield break;
        }

        yield return new WaitForSeconds(0.2f);
        IsInBackProcess = false;

        if (activeProcedureHistory.Value.Count > 1)
        {
            yield return ResetNode(activeProcedureNode.Value);

            NodeHistoryData prevNodeData = activeProcedureHistory.Value.Peek();

            // deactivate back all the steps that are object targets
            prevNodeData = HandleBackStepToObjectTarget(prevNodeData);

            ApplyHistoryData(prevNodeData);
            activeProcedureHistory.Value.Pop();

            ActivateStep(prevNodeData.node);
        }
        else
        {
            Debug.LogWarning("First node back click!!");
        }
    }

    /// <summary>
    /// Each object-target entry on top undoes one placed target and is popped. The loop ends when
    /// the top entry is not one, or when one entry is left, since
    /// IsObjectTargetOrLegacyObjectTargetNode requires more than one.
    /// </summary>
    private NodeHistoryData HandleBackStepToObjectTarget(NodeHistoryData prevNodeData)
    {
        while (IsObjectTargetOrLegacyObjectTargetNode(prevNodeData))
        {
            revertLastObjectTargetNodeEvent.Invoke();
            activeProcedureHistory.Value.Pop();
            prevNodeData = activeProcedureHistory.Value.Peek();
        }

        return prevNodeData;
    }

    private bool IsObjectTargetOrLegacyObjectTargetNode(NodeHistoryData data)
    {
        // Only applies in AR, where object-target steps were actually placed.
        return data.node.IsObjectTargetOrLegacyObjectTargetNode &&
               activeProcedureHistory.Value.Count > 1 && isAROpen.Value;
    }

    private IEnumerator ResetNode(Node node)
    {
        // The custom interaction is set back to 0% and, one frame later, ended, so its reset state
        // is drawn before it stops.
        node.Reset();
        if (node.customInteraction != null)
        {
            node.customInteraction.ProcessPercent(0, true);
            yield return new WaitForEndOfFrame();
            node.customInteraction.EndInteraction();
        }
    }

    private void ApplyHistoryData(NodeHistoryData data)
    {
        // Returns the run to the procedure and nested-procedure position saved with that history
        // entry.
        activeProcedure.Value = data.procedure;
        nestedProcedureStack.Value = new Stack<NestedProcedureData>(data.PinPStack);
    }

    private string GetDefaultNextOption()
    {
        // The target of the connection marked default, or else the first connection's target, or
        // an empty string when the node has no connections.
        return activeProcedureNode.Value.ConnectionsData.LookUp(data => data.IsDefault)
            .Select(element => element.ConnectedTo).Reduce(GetFirstOption);
    }

    private string GetFirstOption()
    {
        if (activeProcedureNode.Value.ConnectionsData.Count <= 0) return string.Empty;
        return activeProcedureNode.Value.ConnectionsData[0].ConnectedTo;
    }

    private void SetDefaultNextOption()
    {
        // DefaultConnection has to be a valid index into ConnectionsData, because the list indexer
        // is used directly.
        nextProcedureNodeId.Value =
            activeProcedureNode.Value.ConnectionsData[activeProcedureNode.Value.DefaultConnection].ConnectedTo;
    }

    public void ActivateNextNode()
    {
        int nextNodeId = GetNextNodeId();
        // Inside a twin, moving on is a coroutine with animation and camera work; in 2D it happens
        // at once.
        if (IsDigitalTwinOpen())
            StartCoroutine(NextNodeIE(nextNodeId));
        else
            ActivateNextNode2D(nextNodeId);
    }

    private void ActivateNextNode2D(int connectionId)
    {
        // A null next node means the flow has ended, so the summary is shown instead of a step.
        Node nextNode = GetNextNode(activeProcedureNode.Value, connectionId);
        if (nextNode != null)
        {
            ActivateStep(nextNode); //AR 2D client case
        }
        else
        {
            GoToEndNode();
        }
    }

    private int GetNextNodeId()
    {
        // Finds the connection of the active node whose target equals the selected id and uses its
        // index. Example: connections to B and C with C selected give 1. When the option chain has
        // no value, 0 is used.
        Option<int> nextNodeId = Option.Some(activeProcedureNode.Value)
            .Select(node => node.ConnectionsData)
            .Select(list => list.FirstOrDefault(data => data.ConnectedTo == nextProcedureNodeId.Value))
            .Select(element => activeProcedureNode.Value.ConnectionsData.IndexOf(element));
        return nextNodeId.Reduce(() => 0);
    }

    /// <summary>
    /// Held by NextNodeIE for the whole transition so that calls overlapping it are dropped;
    /// RestartProcedureCo also waits until it is released.
    /// </summary>
    private bool nextNodeLock;

    /// <summary>
    /// Moves to the next node inside a twin. An end node closes the procedure and reopens its
    /// outermost procedure in the same mode, moving the camera on close only for a connection other
    /// than 0. Otherwise the old node is jumped to its end state, recorded in history, and the next
    /// node activated after a short wait; with no next node the history and state are restored and
    /// the summary shown.
    /// </summary>
    public IEnumerator NextNodeIE(int connectionId)
    {
        nextStepWasChosen = false;
        if (nextNodeLock)
        {
            Debug.LogWarning(
                "NextNodeIE was called when another one is already running...\n probably two events are being called at the same time");
            yield break;
        }

        if (activeProcedureNode.Value == null)
        {
            Debug.LogError("active node is null");
            yield break;
        }

        nextNodeLock = true;
        if (isProcedureAnimationPlaying.Value)
        {
            StopAnimation();
            yield return new WaitForSeconds(0.1f);
        }

        activeProcedureNodeTime.Value = 0f;
        // Taken before GetNextNode, which may switch the active procedure and change the nested
        // stack while it crosses Goto nodes.
        NodeHistoryData oldNodeHistory = new NodeHistoryData(activeProcedureNode.Value, activeProcedure.Value,
            nestedProcedureStack.Value);
        if (activeProcedureNode.Value.IsEndNode())
        {
            Debug.Log("End node restarting procedure");
            NodeHistoryData[] history = activeProcedureHistory.Value.ToArray();
            Procedure origProc = activeProcedureHistory.Value.Count > 0 ? history[history.Length - 1].procedure : activeProcedure.Value;
            DeActivateProcedureNoCb(connectionId != 0);
            ActivateProcedureSameMode(origProc);
            PlayLastAnimationFrame();
            nextStepIndex = 0;
            // The lock is released before this early exit, so the reopened procedure can advance.
            nextNodeLock = false;
            yield break;
        }

        // Called with updateActiveProcedure true, so entering or leaving nested procedures takes
        // effect for the run.
        Node nextNode = GetNextNode(activeProcedureNode.Value, connectionId);
        nextStepIndex = 0;

        if (nextNode != null)
        {
            nextNode.Reset();
            PlayLastAnimationFrame();
            activeProcedureNodeTime.Value = 0;
            setProcedureCameraPositionEvent.Invoke();
            SetNodePDValue(0.999f);
            // A nested procedure's start node is not recorded unless the history is empty, so back
            // steps never land on an inner Start.
            if (activeProcedureNode.Value.NodeType != (int)Node.Type.Start ||
                activeProcedureHistory.Value.Count == 0)
            {
                activeProcedureHistory.Value.Push(oldNodeHistory);
            }
            else
            {
                Debug.Log("Skipping adding PinP start node");
            }

            yield return new WaitForSeconds(0.1f);
            ActivateStep(nextNode);
        }
        else
        {
            // In test mode, reaching the end logs the final score on the session's active node as
            // an error sub-event.
            if (ProcedureModsManager.ActiveMod.Features.IS_TEST)
            {
                var subEvent = new NodeSubEvent()
                {
                    SubEventText = $"Score : {activeProcedureScore.Value}",
                    SubEventTime = DateTime.Now,
                    IsError = true
                };
                ProcedureSessionRuntimeManager.ActiveNode?.NodeSubEvents.Add(subEvent);
            }

            if (activeProcedureNode.Value.NodeType != (int)Node.Type.Start ||
                activeProcedureHistory.Value.Count == 0)
            {
                activeProcedureHistory.Value.Push(oldNodeHistory);
            }
            else
            {
                Debug.Log("Skipping adding PinP start node");
            }

            PlayLastAnimationFrame();
            activeProcedureNodeTime.Value = 0f;
            // Restores the procedure and nested stack saved before the lookup, undoing whatever
            // GetNextNode changed while it searched.
            ApplyHistoryData(oldNodeHistory);
            if (activeProcedureNode.Value.NodeType != (int)Node.Type.Goto)
            {
                GoToEndNode();
            }
        }

        nextNodeLock = false;
    }

    /// <summary>
    /// Jumps the current node to its end state before it is left: time 1, the custom interaction at
    /// 100% and ended, and objects with activation tracks hidden. Nodes without animation are left
    /// as they are.
    /// </summary>
    public void PlayLastAnimationFrame()
    {
        if (activeProcedureNode.Value == null || (!HaveInteraction()))
        {
            return;
        }

        activeProcedureNodeTime.Value = 1;
        if (activeProcedureNode.Value.customInteraction != null)
        {
            activeProcedureNode.Value.customInteraction.ProcessPercent(1f, true);
            activeProcedureNode.Value.customInteraction.EndInteraction();
        }

        if (activeProcedureNode.Value.NodeInteractionItems != null)
        {
            foreach (InteractionItem interaction in
                     activeProcedureNode.Value.NodeInteractionItems.Where(item => item != null))
            {
                interaction.HideObjectsWithActivationTracks();
            }
        }
    }

    public Node SetNextNode(Node node, int connectionId)
    {
        // Reverse() before the Stack constructor keeps the original top on top, because the
        // constructor pushes in enumeration order and a stack enumerates from the top. The copy is
        // put back after the preview.
        var pinpStackCopy = new Stack<NestedProcedureData>(nestedProcedureStack.Value.Reverse());
        Procedure procedure = activeProcedure.Value;
        Node nextNode = GetNextNode(node, connectionId, false);
        activeProcedureNextNode.Value = nextNode;
        nestedProcedureStack.Value = pinpStackCopy;
        ApplicationConfig.ActiveProcedure = activeProcedure.Value;
        return nextNode;
    }

    /// <summary>
    /// Synthetic step used when a Goto cannot be followed. Its connections lead to the same targets
    /// as the given ones, named "Skip", so continuing moves past the broken reference.
    /// </summary>
    private Node GenFakeNode(string header, string text, List<ConnectionData> origConnections)
    {
        Node fakeNode = new Node()
        {
            StepText = text,
            NodeType = (int)Node.Type.Step,
            ConnectionsData = new List<ConnectionData>(origConnections)
        };
        fakeNode.ConnectionsData.ForEach(e => e.ConnectionName = "Skip");
        fakeNode.NodeInteractionItems = new List<InteractionItem>();
        return fakeNode;
    }

    /// <summary>
    /// Goto nodes entered during one GetNextNode call. It is cleared at the start of every call and
    /// used to spot a Goto reached a second time.
    /// </summary>
    private List<Node> visitedNodes = new List<Node>();

    /// <summary>
    /// Resolves a connection to a node that can be shown. A Goto, unless returning from its inner
    /// procedure, enters its inner procedure's start node and pushes the caller when updating. A
    /// Goto seen twice rolls back to the state before the first entry and yields a skip node. A
    /// missing or empty connection continues after the enclosing Goto. Any Goto result is resolved
    /// again, and an exception is logged while what was found so far is returned.
    /// </summary>
    private Node GetNextNodeRec(Node node, int connectionId, bool updateActiveProcedure,
        bool comingBackFromPinP = false)
    {
        Node nextNode = null;
        try
        {
            if (node != null)
            {
                if (node.NodeType == (int)Node.Type.Goto && !comingBackFromPinP)
                {
                    if (!string.IsNullOrEmpty(node.InnerProcedureRef))
                    {
                        if (activeProjectItems.Value.TryGetValue(node.InnerProcedureRef, out var p))
                        {
                            // avoid repeated node in PinP
                            // we have to use a list here,
                            // since every time we return from some PinP,
                            // we need to clear the set of previously visited nodes
                            if (!visitedNodes.Contains(node))
                            {
                                if (updateActiveProcedure)
                                {
                                    // The snapshot is taken only once per lookup, before the first
                                    // push, so that a loop can roll back to the state from before
                                    // any nesting.
                                    if (origPinpStackBeforeLoop == null)
                                    {
                                        origPinpStackBeforeLoop =
                                            new Stack<NestedProcedureData>(nestedProcedureStack.Value);
                                        origProcedureBeforeLoop = activeProcedure.Value;
                                    }

                                    visitedNodes.Add(node);
                                    nestedProcedureStack.Value.Push(new NestedProcedureData(activeProcedure.Value,
                                        node));
                                    activeProcedure.Value = p;
                                    ApplicationConfig.ActiveProcedure = activeProcedure.Value;
                                }

                                // Continues from connection 0 of the inner procedure's start node.
                                nextNode = GetNextNodeRec(GetStartNode(p), 0, updateActiveProcedure);
                            }
                            else
                            {
                                Debug.Log("PinP loop");
                                nestedProcedureStack.Value =
                                    new Stack<NestedProcedureData>(origPinpStackBeforeLoop);
                                activeProcedure.Value = origProcedureBeforeLoop;
                                ApplicationConfig.ActiveProcedure = activeProcedure.Value;
                                // Uses the first visited Goto's connections, so skipping continues
                                // after the outermost Goto of the loop.
                                nextNode = GenFakeNode("Endless Loop",
                                    "Procedure in Procedure Encountered inifite loop.\nSkip to next step?",
                                    visitedNodes[0].ConnectionsData);
                            }
                        }
                        else
                        {
                            Debug.LogError($"Inner Procedure id {node.InnerProcedureRef} not found in map");
                            nextNode = GenFakeNode("No Permissions",
                                "You do not have sufficient permissions to access Procedure in Procedure.\nSkip to next step?",
                                node.ConnectionsData);
                        }
                    }
                    else
                    {
                        Debug.LogWarning("Inner procedure empty");
                        nextNode = GenFakeNode("Empty Procedure",
                            "Procedure in Procedure not set.\nSkip to next step?",
                            node.ConnectionsData);
                    }
                }
                else
                {
                    // Example: a node with two connections asked for index 2, or whose chosen
                    // connection has no target, continues after the enclosing Goto. In the
                    // outermost procedure, with an empty stack, this yields null, which callers
                    // treat as the end.
                    if (node.ConnectionsData.Count == 0 || connectionId >= node.ConnectionsData.Count ||
                        string.IsNullOrEmpty(node.ConnectionsData[connectionId].ConnectedTo))
                    {
                        nextNode = GetNextNodeFromPreviousProcedure(node, connectionId, updateActiveProcedure,
                            nextNode);
                    }
                    else if (connectionId < node.ConnectionsData.Count)
                    {
                        nextNode = GetNodeById(node.ConnectionsData[connectionId].ConnectedTo);
                    }
                    else
                    {
                        Debug.LogError(
                            $"ID {connectionId} larger than connections size {node.ConnectionsData.Count}");
                    }
                }
            }

            if (nextNode != null && nextNode.NodeType == (int)Node.Type.Goto)
            {
                // A Goto reached through a normal connection is resolved into its inner procedure
                // right away, so callers never receive a Goto node.
                return GetNextNodeRec(nextNode, 0, updateActiveProcedure);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Error getting next node!! " + e.Message);
        }

        return nextNode;
    }

    /// <summary>
    /// Pops the innermost caller and continues from its Goto node with comingBackFromPinP set, so
    /// the Goto's own connection is followed and the inner procedure is not entered again. For a
    /// preview the entry is pushed back, leaving the stack as it was. With an empty stack the given
    /// nextNode is returned.
    /// </summary>
    private Node GetNextNodeFromPreviousProcedure(Node node, int connectionId, bool updateActiveProcedure,
        Node nextNode)
    {
        if (connectionId >= node.ConnectionsData.Count)
        {
            Debug.LogError($"ID {connectionId} larger than connections size {node.ConnectionsData.Count}");
        }

        if (nestedProcedureStack.Value.Count > 0)
        {
            NestedProcedureData nestedProcedureData = nestedProcedureStack.Value.Pop();
            if (updateActiveProcedure)
            {
                activeProcedure.Value = nestedProcedureData.procedure;
                ApplicationConfig.ActiveProcedure = activeProcedure.Value;
            }

            nextNode = GetNextNodeRec(nestedProcedureData.GotoNode, 0, updateActiveProcedure, true);

            if (!updateActiveProcedure)
            {
                nestedProcedureStack.Value.Push(nestedProcedureData);
            }
        }

        return nextNode;
    }

    private Stack<NestedProcedureData> origPinpStackBeforeLoop = null;
    private Procedure origProcedureBeforeLoop = null;

    /// <summary>
    /// After resolving, object-target nodes are passed over: inside a twin outside AR they are
    /// activated when updating and the search goes on from their connection 0. Outside a twin they
    /// are skipped too, and a platform switch takes connection 3. Inside a twin, platform-switch
    /// and object-select nodes take connection 1 in AR, 2 in VR and 3 otherwise. Example: in VR a
    /// platform switch leads to its connection 2's target.
    /// </summary>
    private Node GetNextNode(Node node, int connectionId, bool updateActiveProcedure = true)
    {
        // Looks recursively for the next node
        visitedNodes.Clear();
        origPinpStackBeforeLoop = null;
        Node nextNode = GetNextNodeRec(node, connectionId, updateActiveProcedure);

        if (IsDigitalTwinOpen() && nextNode != null && IsObjectTargetNode(nextNode))
        {
            if (updateActiveProcedure)
            {
                ActivateNodeObjectTarget(nextNode);
            }

            return GetNextNode(nextNode, 0);
        }

        if (!IsDigitalTwinOpen())
        {
            return IsObjectTargetNode(nextNode) ? GetNextNode(nextNode, 0) : HandlePlatformSwitchNode(nextNode);
        }

        if (nextNode != null)
        {
            if (nextNode.IsPlatformSwitch || nextNode.NodeType == (int)Node.Type.ObjectSelect)
            {
                if (isAROpen.Value)
                {
                    connectionId = 1;
                }
                else if (isVROpen.Value)
                {
                    connectionId = 2;
                }
                else
                {
                    connectionId = 3;
                }

                nextNode = GetNodeById(nextNode.ConnectionsData[connectionId].ConnectedTo);
            }
        }

        return nextNode;
    }

    private void RepeatStep()
    {
        // Activates the current node again from its start; nothing happens when no node is active.
        if (activeProcedureNode.Value == null) return;
        ActivateStep(activeProcedureNode.Value);
    }

    private void StopAllActiveNodeActivities()
    {
        Option.Some(activeProcedureNode.Value)
            .Then(_ => StopAnimation())
            .Then(_ => StopTTS())
            .Then(_ => StopVideo())
            ;
    }

    /// <summary>
    /// Rewinds rather than pauses: the custom interaction, or each item that references an object,
    /// goes back to time 0. An active node is required.
    /// </summary>
    private void StopAnimation()
    {
        isProcedureAnimationPlaying.Value = false;
        if (activeProcedureNode.Value.customInteraction != null)
        {
            activeProcedureNode.Value.customInteraction.ProcessTime(0f, true);
        }
        else if (activeProcedureNode.Value.NodeInteractionItems != null)
        {
            foreach (var item in activeProcedureNode.Value.NodeInteractionItems)
                if (item.InteractionIouiRef != null)
                {
                    item.ProcessTime(0f, true, false);
                }
        }
    }

    private void StopTTS()
    {
        CloudTTSManager.Instance?.SayText("", false, MultiLanguage.Language.ENGLISH_US);
    }

    private void StopVideo()
    {
        isVideoPlaying.Value = false;
    }

    private bool IsObjectTargetNode(Node nextNode)
    {
        // Object-target nodes count as such only outside AR; in AR they are real steps.
        return nextNode != null && nextNode.NodeType == (int)Node.Type.ObjectTarget && isAROpen.Value == false;
    }

    /// <summary>
    /// Outside a twin a platform switch follows connection 3, the same one GetNextNode uses when
    /// neither AR nor VR is open.
    /// </summary>
    private Node HandlePlatformSwitchNode(Node node)
    {
        if (node == null || !node.IsPlatformSwitch)
        {
            return node;
        }

        Option<Node> nextNode = node.ConnectionsData.LookUp(3)
            .Select(connection => GetNodeById(connection.ConnectedTo));
        return nextNode.Reduce(() => null);
    }

    /// <summary>
    /// Turns a fraction into a time: 0.5 with a total of 10 sends 5.
    /// </summary>
    private void SetNodePDValue(float percent)
    {
        setNodeAnimationTimeEvent.Invoke(percent * activeNodeTotalAnimationTime.Value);
    }

    /// <summary>
    /// Sends the current node time through the manual channel, which PlayNodeById uses after
    /// jumping to a node.
    /// </summary>
    private void OnSliderUpdateManual()
    {
        setNodeAnimationTimeManualEvent.Invoke(activeProcedureNodeTime.Value);
    }

    private void OnSliderUpdate()
    {
        setNodeAnimationTimeEvent.Invoke(activeProcedureNodeTime.Value);
    }

    /// <summary>
    /// Marks interaction-only playback and waits until the camera-tween pause is lifted (3 is
    /// passed as the wait limit). When it runs it ignores a second play, rewinds a finished node
    /// unless the user is a guest in a virtual room, and starts playing if the step has animation.
    /// While paused for the tween, the activators are turned off and the slider is refreshed at
    /// once.
    /// </summary>
    public void PlayStep()
    {
        isActiveNodePlayingInteractionOnly.Value = true;
        ApplicationConfig.IsWaitingForInteraction = false;
        Functions.instance.ExecuteByCondition(() => !isAnimationPausedForCameraTween.Value,
            () =>
            {
                if (isProcedureAnimationPlaying.Value)
                {
                    return;
                }

                if (activeProcedureNodeTime.Value > 0.99f && !VirtualRoomManager.IsGuestInVirtualRoom())
                {
                    activeProcedureNodeTime.Value = 0;
                }

                isProcedureAnimationPlaying.Value = isStepWithAnimation.Value;
                StartActivator(false);
                SetNodeInteractionMRState(activeProcedureNode.Value, true);
            }, 3f);

        if (isAnimationPausedForCameraTween.Value)
        {
            StartActivator(false);
            OnSliderUpdate();
        }
    }

    public void ClearHistory()
    {
        activeProcedureHistory.Value.Clear();
    }

    /// <summary>
    /// Without an active node nothing happens. Otherwise the node time is set, by default to just
    /// short of the end, and sent out.
    /// </summary>
    public void UpdateSlider(float goalDelta = 0.997f)
    {
        if (activeProcedureNode.Value == null)
        {
            return;
        }

        activeProcedureNodeTime.Value = goalDelta;
        OnSliderUpdate();
    }

    /// <summary>
    /// Jumps straight to a node by identifier: its state is reset, its mixed-reality objects shown
    /// and it is activated, with the time sent through the manual channel. An unknown id is logged
    /// and ignored.
    /// </summary>
    public void PlayNodeById(string identifier)
    {
        if (identifier.StartsWith(endNodeIdentifier))
        {
            GoToEndNode();
        }
        else
        {
            Node node = GetNodeById(identifier);
            if (node == null)
            {
                Debug.LogError("There is no Node with the identifier '" + identifier + "' in this procedure");
                return;
            }

            node.Reset();
            SetNodeInteractionMRState(node, true);
            ActivateStep(node);
            OnSliderUpdateManual();
        }
    }


    private void SetNodeInteractionMRState(Node node, bool isActive)
    {
        // Only custom interactions have mixed-reality objects; the procedure's
        // ShowIndicationArrows setting decides whether their arrows show.
        if (node.customInteraction != null)
        {
            node.customInteraction.SetMrObjectsState(isActive, activeProcedure.Value.ShowIndicationArrows);
        }
    }

    /// <summary>
    /// Rebuilds a saved run: the interactions of every history node are pushed to their end and
    /// deactivated, and the camera moves to the last such node's start position. The history,
    /// nested stack, procedure and active node are then restored without notifications and the
    /// camera locked. The saved LastNode is activated even when the history is empty.
    /// </summary>
    private void RestoreProcedure(RestoreProcedureData data)
    {
        procedureCameraService.SetCameraLocked(false);
        procedureCameraService.CancelMovement();

        if (data.HistoryData.Count > 0)
        {
            Node lastNode = data.HistoryData.Last().node;
            foreach (var history in data.HistoryData)
            {
                foreach (var interaction in history.node.NodeInteractionItems.Where(item =>
                             item.InteractionIouiRef != null))
                {
                    interaction.ProcessTime(interaction.InteractionIouiRef.InteractionLength * 999f, true, true);
                    interaction.InteractionIouiRef.OnDeactivate.Invoke();
                    lastNode = history.node;
                }

                if (history.node.customInteraction != null)
                {
                    history.node.customInteraction.ProcessPercent(1f, false);
                    history.node.customInteraction.EndInteraction();
                    lastNode = history.node;
                }
            }

            if (lastNode != null)
            {
                if (lastNode.customInteraction != null)
                {
                    ((InteractionCompoundSeq) lastNode.customInteraction).SnapToStartPosition();
                }
                else
                {
                    procedureCameraService.MoveToCameraDummy();
                }
            }

            // The Stack constructor pushes in list order, so the last history entry ends up on
            // top, matching the node made active just below.
            activeProcedureHistory.SetWithoutNotify(new Stack<NodeHistoryData>(data.HistoryData));
            nestedProcedureStack.Value = new Stack<NestedProcedureData>(data.NestedProcedureStack);
            activeProcedure.SetWithoutNotify(data.LastProcedure);
            activeProcedureNode.SetWithoutNotify(data.HistoryData.Last().node);

            procedureCameraService.SetCameraLocked(true);
        }

        ActivateStep(data.LastNode);
        data.OnRestoreDone?.Invoke();
    }

    /// <summary>
    /// Replays history to rebuild the scene. The stack lists the newest step first, so it is
    /// reversed: the oldest is fast-forwarded first and the newest is played last.
    /// </summary>
    private void ReplayNodeHistory()
    {
        // Replays the history to rebuild the scene. An empty history is logged and nothing is
        // replayed.
        if (activeProcedureHistory.Value.Count == 0)
        {
            Debug.LogError("There is no history to replay");
            return;
        }

        // Example: history pushed A, B, C gives [A, B, C]; A and B are fast-played and C is played
        // normally.
        List<string> identifiers = activeProcedureHistory.Value.Reverse()
            .Select(historyItem => historyItem.node)
            .ToList()
            .Select(node => node.Identifier)
            .ToList();

        // Cleared first because FakePlayStep pushes every fast-played node again, rebuilding the
        // same order.
        ClearHistory();
        FakePlayStepsByIdentifiers(identifiers);
    }

    private void FakePlayStepsByIdentifiers(List<string> identifiers)
    {
        // The list must not be empty, since Last() below throws on an empty list;
        // ReplayNodeHistory only calls it with at least one entry.
        for (var i = 0; i < identifiers.Count - 1; i++)
        {
            FakePlayStep(identifiers[i]);
        }

        PlayNodeById(identifiers.Last());
    }

    /// <summary>
    /// Runs a step to its end without animation, or to its start when isBack is set, and records
    /// the replayed node in history.
    /// </summary>
    public void FakePlayStep(string identifier, bool isBack = false)
    {
        if (identifier.StartsWith(endNodeIdentifier))
        {
            GoToEndNode();
        }
        else
        {
            Node node = GetNodeById(identifier);
            if (node == null)
            {
                Debug.LogError("There is no Node with the identifier '" + identifier + "' in this procedure");
                return;
            }

            // Node data is processed before the reset so that its interaction items exist to be
            // driven below.
            node.ProcessNodeData();
            node.Reset();

            if (node.NodeInteractionItems != null)
            {
                foreach (var interaction in node.NodeInteractionItems.Where(interaction =>
                             interaction.InteractionIouiRef != null))
                {
                    interaction.InteractionIouiRef.OnActivate.Invoke();
                    interaction.ProcessTime(0.001f, true, true);
                    // Going forward also drives each item far past its length, so the replayed
                    // step ends in its final state; going back leaves it near the start.
                    if (isBack == false)
                    {
                        interaction.ProcessTime(interaction.InteractionIouiRef.InteractionLength * 999f, true, true);
                    }

                    if (interaction.InteractionIouiRef != null)
                        interaction.InteractionIouiRef.OnDeactivate.Invoke();
                }
            }

            if (node.customInteraction != null)
            {
                node.customInteraction.StartInteraction();
                if (isBack)
                {
                    node.customInteraction.ProcessPercent(0f, true);
                    node.customInteraction.EndInteraction();
                }
                else
                {
                    node.customInteraction.ProcessPercent(1f, false);
                    node.customInteraction.EndInteraction();
                }
            }

            // Only forward replays are recorded, so going back through this method does not add
            // history.
            if (isBack == false)
            {
                NodeHistoryData d = new NodeHistoryData(node, activeProcedure.Value,
                    nestedProcedureStack.Value);
                activeProcedureHistory.Value.Push(d);
            }
        }
    }

    public void FakeConfirmPopup(string nodeIdentifier, int confirmed)
    {
        Node node = GetNodeById(nodeIdentifier);

        if (node == null)
        {
            Debug.LogError("There is no Node with the identifier '" + nodeIdentifier + "' in this procedure");
        }
    }

    public void UnHighlightAll()
    {
        // Removes highlighting from every interaction object in the scene; when no list exists
        // there is nothing to do.
        var interactionObjectList = InteractionObject.AllInteractionObject;
        if (interactionObjectList == null) return;
        interactionObjectList.ToList().ForEach(InteractionItem =>
        {
            HighlightManager.Instance.UnHighlightObject(InteractionItem.gameObject, false);
        });
    }

    private DateTime lastToastTime = DateTime.MinValue;

    public void LoadMainScene()
    {
        // Preview sessions go back to the editor scene. Otherwise the main menu loads only if the
        // build can load it, and if not, a log is written instead.
        if (ApplicationConfig.IsPreviewingProcedure)
        {
            SceneManager.LoadScene(ApplicationConfig.EditorSceneName);
        }
        else
        {
            if (Application.CanStreamedLevelBeLoaded(ApplicationConfig.MainMenuSceneName))
                SceneManager.LoadScene(ApplicationConfig.MainMenuSceneName);
            else
                Debug.Log("Can't find main menu");
        }
    }
}
