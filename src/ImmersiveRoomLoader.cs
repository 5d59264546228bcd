/*
 * Loads an immersive room when the join event fires. It first decides whether the user needs
 * admission. If the room names a digital twin, it fetches and opens that twin, then loads the room
 * scene additively, then loads and instantiates the room's addressable environment prefab if an
 * address is set. Each join creates a fresh CancellationTokenSource, and every deferred callback
 * checks the token it was given, so a cancel event or a newer join makes older callbacks stop or
 * undo their work. Scene and environment progress are blended into one value for the loading UI.
 * The room counts as open only once OpenImmersiveRoom runs.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Frontline;
using Frontline.Data;
using Teldazo.Data;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.Modules.ImmersiveRoom;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.SceneManagement;

public class ImmersiveRoomLoader : MonoBehaviour
{
    // loader data
    [SerializeField] private ScriptableEventListener joinImmersiveRoomEvent;
    /// <summary>
    /// Room being joined; its ConnectedDigitalTwinId, EnvironmentAddress, AdmissionType, Owner and
    /// Workspace choose every branch of the load.
    /// </summary>
    [SerializeField] private ScriptableVariable<ImmersiveRoomProperties> currentImmersiveRoomProperties;

    // load scene info
    [SerializeField] private ScriptableEventInvoker<ChangeSceneData> changeSceneEvent;
    [SerializeField] private ScriptableEventInvoker onImmersiveRoomLoadedEvent;
    /// <summary>
    /// Source for the load attempt in progress; null when no attempt is running, because both the
    /// cancel handler and OpenImmersiveRoom clear it.
    /// </summary>
    private CancellationTokenSource currentRoomLoadingCancellationToken;

    // load digital twin info
    [SerializeField] private ScriptableEventListener<ItemLoadEventData> digitalTwinLoadingProgressEvent;
    [SerializeField] private ScriptableEventListener doneLoadingDigitalTwinSceneEvent;
    [SerializeField] private ScriptableEventInvoker cancelDigitalTwinLoadEvent;

    // Loading holograms scene
    [SerializeField] private ScriptableEventInvoker<string, float> immersiveRoomItemLoadingProgressEvent;

    [SerializeField] private ScriptableEventInvoker exitDigitalTwinEventInvoker;

    [SerializeField] private ScriptableEventListener exitDigitalTwinEvent;

    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomOpen;
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomLobbyOpen;
    [SerializeField] private ScriptableVariable<bool> isHostInImmersiveRoom;
    [SerializeField] private ScriptableVariable<AppUser> activeUser;
    [SerializeField] private ScriptableVariable<bool> wasLoggedInAsGuest;
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;
    [SerializeField] private ScriptableVariable<Procedure> activeDigitalTwin;
    [SerializeField] private ScriptableVariable<string> activeDigitalTwinId;

    [SerializeField] private ScriptableVariable<Transform> immersiveRoomEnvironmentTransform;
    [SerializeField] private ScriptableVariable<bool> checkCameraCollision;
    [SerializeField] private ScriptableVariable<bool> needToSaveDigitalTwinLocal;
    [SerializeField] private ScriptableVariable<bool> isRoomRestrictedAccess;
    /// <summary>
    /// LoadImmersiveRoomScene keeps waiting while this is 0 and abandons the load when it becomes
    /// 2; LoadImmersiveRoom sets 0 when admission is needed and 1 otherwise.
    /// </summary>
    [SerializeField] private ScriptableVariable<int> immersiveRoomWaitingState;
    [SerializeField] private ScriptableVariable<bool> isCameraLocked;
    [SerializeField] private ScriptableVariable<IPersistentSyncData> lastMainModelInteractableSyncData;

    /// admission
    [SerializeField] private ScriptableEventInvoker sendAdmissionRequestEvent;
    [SerializeField] private ScriptableEventListener cancelImmersiveRoomLoadingEvent;
    [SerializeField] private ScriptableEventInvoker endRemoteSupportCallEvent;
    [SerializeField] private ScriptableEventInvoker<Procedure> openFrontlineDigitalTwinEvent;

    private int loadCount;
    /// <summary>
    /// Both progress values run from 0 to 1 and are weighted 0.8 and 0.2 in UpdateProgress.
    /// </summary>
    private float sceneLoadingProgress;

    private float environmentLoadingProgress;
    /// <summary>
    /// Set on each join; tells the scene-loaded callback whether to load an environment or open the
    /// room directly.
    /// </summary>
    private bool hasEnvironment;
    /// <summary>
    /// Kept so OnExitRoom can release the loaded environment asset; a default handle is not valid,
    /// so releasing is skipped before any environment load.
    /// </summary>
    private AsyncOperationHandle<GameObject> environmentHandle;

    private void Awake()
    {
        // Each subscription made here is removed in OnDestroy.
        joinImmersiveRoomEvent += LoadImmersiveRoom;
        exitDigitalTwinEvent += OnExitRoom;
        cancelImmersiveRoomLoadingEvent += OnCancelImmersiveRoomLoading;

        immersiveRoomEnvironmentTransform.Value = null;
    }

    private void OnDestroy()
    {
        joinImmersiveRoomEvent -= LoadImmersiveRoom;
        exitDigitalTwinEvent -= OnExitRoom;
        cancelImmersiveRoomLoadingEvent -= OnCancelImmersiveRoomLoading;
    }

    /// <summary>
    /// Cancelling the token makes pending callbacks from this attempt bail out. Draining the queue
    /// detaches any asset-bundle scene-done listeners that never fired, and the twin progress
    /// handler is unsubscribed once per drained listener.
    /// </summary>
    private void OnCancelImmersiveRoomLoading()
    {
        if (currentRoomLoadingCancellationToken != null)
        {
            currentRoomLoadingCancellationToken.Cancel();
        }

        while (onLoadSceneEventsQueue.TryDequeue(out UnityAction callOnce))
        {
            AssetBundleLoader.Instance.OnLoadSceneDone.RemoveListener(callOnce);
            digitalTwinLoadingProgressEvent -= OnLoadingDigitalTwinValueChanged;
        }
        CancelDigitalTwinLoading();
        // Cleared after cancelling, so a later join does not cancel this source again.
        currentRoomLoadingCancellationToken = null;

        isImmersiveRoomOpen.Value = false;
    }

    private void OnExitRoom()
    {
        TryReleaseEnvironmentHandle();

        immersiveRoomEnvironmentTransform.Value = null;
        checkCameraCollision.Value = false;

        // The cursor is made visible one frame later, not at once.
        ShowCursor();
    }

    private void TryReleaseEnvironmentHandle()
    {
        try
        {
            if (environmentHandle.IsValid())
            {
                Addressables.Release(environmentHandle);
            }
        }
        catch (Exception exception)
        {
            Debug.LogWarning(exception);
        }
    }

    private void ShowCursor()
    {
        const float DELAY = 1;
        this.In(DELAY).Frames().Call(
            () => Cursor.visible = true);
    }

    /*
     * (1) Get digital twin -> load digital twin -> load the immersive room scene and wait until it's loaded -> Get the environment and instanitate it (if has environment)
     * (2) Load immersive room scene -> Get the environment and instanitate it (if has environment)
     */
    private void LoadImmersiveRoom()
    {
        // Unlocks the camera without raising the variable's change notification.
        isCameraLocked.SetWithoutNotify(false);
        bool isNeedAdmission = IsNeedAdmission();
        // 0 holds the scene load until an admission answer arrives; 1 lets it go ahead
        // immediately.
        immersiveRoomWaitingState.Value = isNeedAdmission ? 0 : 1;
        // send admission request to all and wait for an answer.
        if (isNeedAdmission)
        {
            sendAdmissionRequestEvent.Invoke();
        }

        sceneLoadingProgress = 0;
        loadCount = 0;
        bool needDigitalTwin = !string.IsNullOrEmpty(currentImmersiveRoomProperties.Value.ConnectedDigitalTwinId);
        hasEnvironment = !string.IsNullOrEmpty(currentImmersiveRoomProperties.Value.EnvironmentAddress);
        // With no environment, its share starts full, so a scene at 0.5 already shows 0.8*0.5 +
        // 0.2*1 = 0.6.
        environmentLoadingProgress = hasEnvironment ? 0 : 1;
        // Cancels any earlier attempt first, so its late callbacks see cancellation and do
        // nothing.
        if (currentRoomLoadingCancellationToken != null)
        {
            currentRoomLoadingCancellationToken.Cancel();
        }
        // Removes listeners left from a previous twin load that never finished, so they cannot
        // fire into this attempt.
        while (onLoadSceneEventsQueue.TryDequeue(out UnityAction staleCallback))
        {
            AssetBundleLoader.Instance.OnLoadSceneDone.RemoveListener(staleCallback);
            digitalTwinLoadingProgressEvent -= OnLoadingDigitalTwinValueChanged;
        }
        currentRoomLoadingCancellationToken = new CancellationTokenSource();

        // With a twin, the room scene is loaded only after the twin is ready; otherwise the scene
        // load starts right away.
        if (needDigitalTwin)
        {
            GetDigitalTwin(currentRoomLoadingCancellationToken.Token);
        }
        else
        {
            LoadImmersiveRoomScene(currentRoomLoadingCancellationToken.Token);
        }
    }

    /// <summary>
    /// AccessPermitted and unknown types never need admission. GuestUsers needs it only for guest
    /// logins. OwnerIncluded needs it only when the host is not already marked in the room and the
    /// active user is not the owner, so the owner joining always skips admission.
    /// </summary>
    private bool IsNeedAdmission()
    {
        bool shouldCheckAdmission = currentImmersiveRoomProperties.Value.AdmissionType switch
        {
            ImmersiveRoomAdmissionType.AccessPermitted => false,
            ImmersiveRoomAdmissionType.GuestUsers => wasLoggedInAsGuest.Value,
            ImmersiveRoomAdmissionType.OwnerIncluded => !isHostInImmersiveRoom.Value && activeUser.Value.id != currentImmersiveRoomProperties.Value.Owner.id,
            _ => false
        };
        return shouldCheckAdmission;
    }

    /// <summary>
    /// If fetching the twin fails, the error is logged and the room scene still loads, without a
    /// twin.
    /// </summary>
    private void GetDigitalTwin(CancellationToken cancellationToken)
    {
        UserNetworkManager.GetProcedureById(currentImmersiveRoomProperties.Value.ConnectedDigitalTwinId, currentImmersiveRoomProperties.Value.Workspace)
            .Then(procedure =>
                LoadDigitalTwin(procedure, cancellationToken))
            .Fail(res =>
            {
                Debug.LogError(res);
                LoadImmersiveRoomScene(cancellationToken);
            });
    }

    private async void LoadDigitalTwin(Procedure digitalTwin, CancellationToken cancellationToken)
    {
        // WELSANIA twins open through the digital twin view rather than the asset bundle loader.
        if (digitalTwin.WELSANIA != null)
        {
            LoadWelsaniaFile(digitalTwin, cancellationToken);
            return;
        }

        // With no 3D file, the room is loaded without a twin and an error is logged.
        FileData fileMetadata = digitalTwin.Get3DFile();
        if (fileMetadata == null)
        {
            LoadImmersiveRoomScene(cancellationToken);
            Debug.LogError("Digital Twin has no 3D file for this platform");
            return;
        }
        // Declared before assignment so the lambda can remove itself from OnLoadSceneDone. When
        // the bundle loader reports the scene is done, it continues to the room only if this
        // attempt was not cancelled; otherwise it closes the 3D content it just loaded.
        UnityAction callOnce = null;
        callOnce = () =>
        {
            if (!cancellationToken.IsCancellationRequested)
            {
                OnDigitalTwinLoaded(cancellationToken, digitalTwin);
            }
            else
            {
                AssetBundleLoader.Instance.Close3D();
            }
            digitalTwinLoadingProgressEvent -= OnLoadingDigitalTwinValueChanged;
            AssetBundleLoader.Instance.OnLoadSceneDone.RemoveListener(callOnce);
        };
        // Set before Load so the loader sees this twin's identifier.
        ApplicationConfig.DigitalTwinIdentifier = digitalTwin.ProcedureIdentifier;
        AssetBundleLoader.Instance.OnLoadSceneDone.AddListener(callOnce);
        // Queued as well, so a cancel or the next join can detach the listener if the load never
        // completes.
        onLoadSceneEventsQueue.Enqueue(callOnce);
        digitalTwinLoadingProgressEvent += OnLoadingDigitalTwinValueChanged;
        Open3dFile(true, fileMetadata);
    }

    /// <summary>
    /// The local functions unsubscribe themselves after running once. OnDone continues into the
    /// room scene. OnCancel is tied to the token, and CancellationToken.Register runs it at once if
    /// the token is already cancelled.
    /// </summary>
    private void LoadWelsaniaFile(Procedure digitalTwin, CancellationToken cancellationToken)
    {
        doneLoadingDigitalTwinSceneEvent += OnDone;
        cancellationToken.Register(OnCancel);
        digitalTwinLoadingProgressEvent += OnLoadingDigitalTwinValueChanged;

        // open digital twin view
        openFrontlineDigitalTwinEvent.Invoke(digitalTwin);

        // Returns before the local function declarations; they run only through the subscriptions
        // above.
        return;

        void OnDone()
        {
            OnDigitalTwinLoaded(cancellationToken, digitalTwin);
            doneLoadingDigitalTwinSceneEvent -= OnDone;
            digitalTwinLoadingProgressEvent -= OnLoadingDigitalTwinValueChanged;
        }

        void OnCancel()
        {
            cancelDigitalTwinLoadEvent.Invoke();
            doneLoadingDigitalTwinSceneEvent -= OnDone;
            digitalTwinLoadingProgressEvent -= OnLoadingDigitalTwinValueChanged;
        }
    }

    /// <summary>
    /// Stops and closes bundle content. An open twin is exited five frames later through the exit
    /// event.
    /// </summary>
    private void CancelDigitalTwinLoading()
    {
        AssetBundleLoader.Instance.CancelLoading();
        AssetBundleLoader.Instance.Close3D();
        if (isDigitalTwinOpen.Value)
        {
            this.In(5).Frames().Call(() => exitDigitalTwinEventInvoker.Invoke());
        }
    }

    /// <summary>
    /// Rewrites the status in place before forwarding: "LOADING" and the already mapped text become
    /// "Loading Digital Twin", and every other status becomes "Downloading Digital Twin".
    /// </summary>
    private void OnLoadingDigitalTwinValueChanged(ItemLoadEventData data)
    {
        data.Status = data.Status switch
        {
            "LOADING" => "Loading Digital Twin",
            "Loading Digital Twin" => "Loading Digital Twin",
            _ => "Downloading Digital Twin",
        };

        immersiveRoomItemLoadingProgressEvent.Invoke(data.Status, data.Progress);
    }

    /// <summary>
    /// The save-local flag is overridden only for the duration of the Load call and restored right
    /// after, so only code reading it during that call sees saveLocal.
    /// </summary>
    private void Open3dFile(bool saveLocal, FileData fileId)
    {
        SceneConnector.Instance.SetReqActiveSceneIdx(-1);
        bool tempSaveLocal = needToSaveDigitalTwinLocal.Value;
        needToSaveDigitalTwinLocal.Value = saveLocal;
        AssetBundleLoader.Instance.Load(fileId, true);
        needToSaveDigitalTwinLocal.Value = tempSaveLocal;
        ObjectTrackingHelper.IsPlacmentFirstTime = true;
    }

    private void OnDigitalTwinLoaded(CancellationToken cancellationToken, Procedure digitalTwin)
    {
        // Hidden only when the room has an environment address, the build is AR standalone and
        // VR-standalone AR is enabled; if any one of these fails, the twin's own environment stays
        // visible.
        bool showEnvironment = string.IsNullOrEmpty(currentImmersiveRoomProperties.Value.EnvironmentAddress)
            || !PlatformSymbols.IsARStandalone
            || !ApplicationConfig.IsVRStandaloneAREnabled;
        if (UIData.HasInstance && UIData.Instance.SceneData?.Environment != null)
        {
            UIData.Instance.SceneData.Environment.SetActive(showEnvironment);
        }

        // Marked open before the room scene loads, so AdjustDigitalTwinPosition later sees an open
        // twin.
        isDigitalTwinOpen.Value = true;
        activeDigitalTwin.Value = digitalTwin;
        activeDigitalTwinId.Value = digitalTwin.ProcedureIdentifier;
        LoadImmersiveRoomScene(cancellationToken);
    }

    /// <summary>
    /// Ends any remote support call, then yields repeatedly while admission is pending, checking
    /// for cancellation each time. It continues only when the state is neither 0 nor 2.
    /// </summary>
    private async void LoadImmersiveRoomScene(CancellationToken cancellationToken)
    {
        endRemoteSupportCallEvent.Invoke();
        while (immersiveRoomWaitingState.Value == 0)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }
            await Task.Yield();
        }

        if (immersiveRoomWaitingState.Value == 2 || cancellationToken.IsCancellationRequested)
        {
            return;
        }

        // Scene 3 is loaded additively; both callbacks are bound to this attempt's token.
        changeSceneEvent.Invoke(new ChangeSceneData
        {
            SceneId = 3,
            IsAdditive = true,
            Async = true,
            ProgressCallback = OnImmersiveRoomSceneProgress(cancellationToken),
            SceneLoadedCallback = OnImmersiveRoomSceneLoaded(cancellationToken)
        });
    }

    private System.Action OnImmersiveRoomSceneLoaded(CancellationToken cancellationToken)
    {
        return () =>
        {
            // A cancelled attempt unloads scene index 2 on XR standalone builds and 3 otherwise.
            if (cancellationToken.IsCancellationRequested)
            {
                int scene = PlatformSymbols.IsXRStandAlone ? 2 : 3;
                SceneManager.UnloadSceneAsync(scene);
            }
            else
            {
                if (hasEnvironment)
                {
                    OnImmersiveRoomLoaded(cancellationToken);
                }
                else
                {
                    OpenImmersiveRoom();
                }
            }
        };
    }

    /// <summary>
    /// Starts the addressable load and pushes PercentComplete into the progress bar each time it
    /// yields, until the handle is done.
    /// </summary>
    private async void OnImmersiveRoomLoaded(CancellationToken cancellationToken)
    {
        environmentHandle = Addressables.LoadAssetAsync<GameObject>(currentImmersiveRoomProperties.Value.EnvironmentAddress);
        environmentHandle.Completed += OnEnvironmentLoaded(cancellationToken);

        while (!environmentHandle.IsDone)
        {
            OnImmersiveRoomEnvironmentProgress(environmentHandle.PercentComplete);
            await Task.Yield();
        }
    }

    /// <summary>
    /// Three outcomes: a cancelled attempt releases the asset; a failed load is logged and
    /// released, and the room opens without an environment; a success is instantiated, recorded as
    /// the environment transform, used to reposition the twin, and then the room opens.
    /// </summary>
    private Action<AsyncOperationHandle<GameObject>> OnEnvironmentLoaded(CancellationToken cancellationToken)
    {
        return operationHandle =>
        {
            if (cancellationToken.IsCancellationRequested)
            {
                try
                {
                    Addressables.Release(operationHandle);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
            else if (operationHandle.Status != AsyncOperationStatus.Succeeded)
            {
                Debug.LogError("Failed to load environment");
                TryReleaseEnvironmentHandle();
                OpenImmersiveRoom();
            }
            else
            {
                GameObject environment = Instantiate(operationHandle.Result);
                immersiveRoomEnvironmentTransform.Value = environment.transform;
                AdjustDigitalTwinPosition();

                // Exceptions from opening are logged so the shader and layer pass below still
                // runs.
                try
                {
                    OpenImmersiveRoom();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }

                TryCheckShaderChangesInAllChildren(environment);
            }
        };
    }

    /// <summary>
    /// Runs the shader check, then puts every child, inactive ones included, on layer 0; returns
    /// false and logs if anything throws.
    /// </summary>
    private static bool TryCheckShaderChangesInAllChildren(GameObject environment)
    {
        try
        {
            Functions.CheckForShaderChanges(environment);

            var transforms = environment.GetComponentsInChildren<Transform>(true);
            foreach (var _t in transforms)
                _t.gameObject.layer = 0; //default layer
        }
        catch (Exception e)
        {
            Debug.LogError($"SELVEVIK.Tools.Functions.CheckForShaderChanges {e}");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Moves the main model so the bottom of its bounds sits at the height of the "Root Digital
    /// Twin Position" marker, taking x and z from the marker. Example: marker y 1, bounds min y
    /// 0.2, model y 0.5 gives diff 0.8 and new y 1.3. It does nothing without an open twin, main
    /// model, marker or InteractableObject.
    /// </summary>
    private void AdjustDigitalTwinPosition()
    {
        if (!isDigitalTwinOpen.Value)
        {
            return;
        }
        if (UIData.Instance.SceneData?.MainModel == null)
        {
            return;
        }

        Bounds bounds = Functions.GetMaxBounds(UIData.Instance.SceneData.MainModel);
        GameObject rootDTPos = GameObject.Find("Root Digital Twin Position");
        if (rootDTPos == null)
        {
            return;
        }

        float diff = rootDTPos.transform.position.y - bounds.min.y;
        Vector3 newPosition = new Vector3(rootDTPos.transform.position.x,
            UIData.Instance.SceneData.MainModel.transform.position.y + diff,
            rootDTPos.transform.position.z);
        if (!UIData.Instance.SceneData.MainModel.TryGetComponent(out InteractableObject interactable))
        {
            return;
        }
        UIData.Instance.SceneData.MainModel.transform.position = newPosition;
        interactable.InitialLocalPosition = newPosition;
    }

    /// <summary>
    /// Clearing the source means a later cancel event cannot cancel a load that has already
    /// finished.
    /// </summary>
    private void OpenImmersiveRoom()
    {
        currentRoomLoadingCancellationToken = null;
        isImmersiveRoomOpen.Value = true;
        isImmersiveRoomLobbyOpen.Value = false;
        checkCameraCollision.Value = false;
        onImmersiveRoomLoadedEvent.Invoke();
    }

    private void OnImmersiveRoomEnvironmentProgress(float progress)
    {
        environmentLoadingProgress = progress;
        UpdateProgress();
    }

    private System.Action<float> OnImmersiveRoomSceneProgress(CancellationToken cancellationToken)
    {
        return progress =>
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }
            sceneLoadingProgress = progress;
            UpdateProgress();
        };
    }

    /// <summary>
    /// Scene load counts for 80% and environment for 20%; scene 1.0 with environment 0.5 reports
    /// 0.9.
    /// </summary>
    private void UpdateProgress()
    {
        float progress = 0.8f * sceneLoadingProgress + 0.2f * environmentLoadingProgress;
        immersiveRoomItemLoadingProgressEvent.Invoke("Loading Room Environment", progress);
    }

    /// <summary>
    /// One entry per asset-bundle twin load started; drained on cancel and on each new join.
    /// </summary>
    private Queue<UnityAction> onLoadSceneEventsQueue = new Queue<UnityAction>();
}
