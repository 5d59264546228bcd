/*
 * Connects the remote-support components to each other and to shared singletons. Awake wires the
 * virtual camera, the AR render-to-texture camera, the XR placement events, the connection manager
 * and the AR drawing manager, and registers call sounds on the conference app. Start waits one
 * frame, adapts the canvas scaler on mobile, and only then sets Initialized. Logout destroys the
 * object, and OnDestroy removes the listeners Awake added to the conference app and the XR
 * manager.
 */
using System.Collections;
using SELVEVIK;
using SELVEVIK.RuntimeManagment.VR;
using SELVEVIK.Static;
using MaterialUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SELVEVIK.Managers.Panelmanager;

/// <summary>
/// The negative order makes this component's event functions run before those of scripts left at
/// the default order of 0.
/// </summary>
[DefaultExecutionOrder(-600)]
public class RemoteSupportIntegrationManager : MonoBehaviour
{
    /// <summary>
    /// Stays false until Start has waited a frame and finished the mobile canvas setup.
    /// </summary>
    public bool Initialized { get; private set; }
    public Canvas RemoteSupportCanvas;

    [SerializeField] private VirtualCamera virtualCamera;
    [SerializeField] private RemoteFeedManager remoteFeedManager;
    [SerializeField] private RemoteConnectionManager remoteConnectionManager;
    [SerializeField] private SupportSessionsManager supportSessionsManager;
    [SerializeField] private RemoteSupportCallSoundsController callSoundsController;
    [SerializeField] private SupportARManager supportARManager;
    private PostRenderToRenderTexture postRenderToRenderTexture;




    private void Awake()
    {
        Initialized = false;
        // Replaces any inspector value with the singleton; every Init step below writes into this
        // instance.
        remoteConnectionManager = Singleton<RemoteConnectionManager>.Instance;

        InitVirtualCamera();
        InitARCamera();
        RuntimeXrManagerIntegration();
        InitRemoteConnectionManager();
        InitSupportARManager();

        // The logout listener makes this object destroy itself.
        PostLoginManager.Instance.OnLogout.AddListener(OnLogout);

        ConferenceApp.Instance.OnUserLeft.AddListener(callSoundsController.PlayUserLeft);
        ConferenceApp.Instance.OnUserJoined.AddListener(callSoundsController.PlayUserJoined);
        if (UIResolutionFixer.HasInstance)
        {
            UIResolutionFixer.Instance.RescaleCanvasesForSingleObject(gameObject);
        }
    }

    private void OnLogout()
    {
        // The listener is removed before Destroy, and Destroy then leads to OnDestroy's cleanup of
        // the other subscriptions.
        PostLoginManager.Instance.OnLogout.RemoveListener(OnLogout);

        Destroy(gameObject);
    }


    IEnumerator Start()
    {
        // Waits one frame so the scaling runs after other objects have had their Awake and Start.
        yield return null;

        if (ApplicationConfig.IsMobile())
        {
            CanvasScaler cs = RemoteSupportCanvas.GetComponent<CanvasScaler>();
            cs.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            cs.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
            // With Expand, the scale factor is the smaller of width/800 and height/800. A
            // 1080x2340 screen gives 1.35, so the canvas becomes 800 by about 1733 units.
            cs.referenceResolution = new Vector2(800f,800f);
            var tab = RemoteSupportCanvas.transform.GetChild(0);
        }
        Initialized = true;
    }

    private void InitVirtualCamera()
    {
        // A new event instance is assigned, which drops any listeners that were on the old one;
        // the same pattern repeats in the other Init methods.
        virtualCamera.OnProcessCameraChange = new UnityEventBool();
        virtualCamera.OnProcessCameraChange.AddListener(MainARSceneManager.Instance.SetIsARRemoteActive);
    }

    private void InitARCamera()
    {
        // True only in iPhone and Android players, so the editor and desktop builds do not copy
        // immediately.
        bool copyToTargetImmediate = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;

        // Reuses the existing instance, or else adds a new copier to the XR manager's empty
        // camera. Unity's object-to-bool check also treats a destroyed instance as absent.
        if (!PostRenderToRenderTexture.Instance)
        {
            postRenderToRenderTexture = SingletonMonoBehavior<XRIntegrationManager>.Instance.EmptyCamera.gameObject.AddComponent<PostRenderToRenderTexture>();
        }
        else
        {
            postRenderToRenderTexture = PostRenderToRenderTexture.Instance;
        }

        postRenderToRenderTexture.SetCopyToTarget(copyToTargetImmediate);

        // The AR manager gets the same copier that feeds the virtual camera.
        supportARManager.ArCameraDrawingsTexCopy = postRenderToRenderTexture;

        postRenderToRenderTexture.OnRenderChange = new UnityEventRenderTexture();
        // Each render texture change goes to both the local feed and the render buffer, in this
        // order.
        postRenderToRenderTexture.OnRenderChange.AddListener(virtualCamera.SetLocalFeedTexture);
        postRenderToRenderTexture.OnRenderChange.AddListener(virtualCamera.UpdateRenderBuffer);
    }

    private void InitRemoteConnectionManager()
    {
        remoteConnectionManager.mainPanel = supportSessionsManager.gameObject.GetComponent<Panel>();
        remoteConnectionManager.MainCallAppUi = ConferenceApp.Instance;
        ConferenceApp.Instance.OnUserJoined.AddListener(remoteConnectionManager.OnUserJoined);
        ConferenceApp.Instance.OnUserLeft.AddListener(remoteConnectionManager.OnUserLeft);
        // Events this screen does not use are set to null, while the used ones get fresh
        // instances.
        remoteConnectionManager.OnEnlargeEvent = null;

        remoteConnectionManager.OnMinimizeEvent = new UnityEvent();
        remoteConnectionManager.OnMinimizeEvent.AddListener(supportSessionsManager.gameObject.GetComponent<Panel>().ClosePanel);
        remoteConnectionManager.OnCallRequestedEvent = new UnityEvent();
        remoteConnectionManager.OnCallStarted = new UnityEvent();
        remoteConnectionManager.OnCallEndedEvent = new UnityEvent();
        // When a call ends, the camera feed gets device -1, all AR markings are cleared with true,
        // and the process camera toggle is turned off. These listeners run before the sound
        // listeners added below, in the order they were added.
        remoteConnectionManager.OnCallEndedEvent.AddListener(() => { remoteFeedManager.OnDeviceSelected(-1, FeedType.Camera); });
        remoteConnectionManager.OnCallEndedEvent.AddListener(() => { supportARManager.ClearAllMarkings(true); });
        remoteConnectionManager.OnCallEndedEvent.AddListener(() => { remoteConnectionManager.SetToggleProcessCamera(false); });
        remoteConnectionManager.OnCallRejected = new UnityEvent();
        remoteConnectionManager.OnFullscreenEvent = null;
        remoteConnectionManager.OnFullscreenOppositeEvent = null;
        remoteConnectionManager.IsSinlgeEvent = null;
        remoteConnectionManager.IsMultiEvent = null;
        remoteConnectionManager.OnEnableMinimize = null;

        remoteConnectionManager.OnCallRequestedEvent.AddListener(() =>
        {
            // The calling tone has a separate variant when the conference app is already
            // connected.
            if (ConferenceApp.Instance.IsConnected)
            {
                callSoundsController.PlayCallingWhileInMeeting();
            }
            else
            {
                callSoundsController.PlayCalling();
            }
        });
        // The calling loop stops on start, on end and on rejection; ending also plays the hang-up
        // sound.
        remoteConnectionManager.OnCallStarted.AddListener(callSoundsController.StopPlayCalling);
        remoteConnectionManager.OnCallEndedEvent.AddListener(callSoundsController.StopPlayCalling);
        remoteConnectionManager.OnCallEndedEvent.AddListener(callSoundsController.PlayPhoneEnd);
        remoteConnectionManager.OnCallRejected.AddListener(callSoundsController.StopPlayCalling);
    }

    private void InitSupportARManager()
    {
        supportARManager.CallManager = ConferenceApp.Instance;

        supportARManager.OnStreamVideoChangEvent = new UnityEventBool();
        supportARManager.OnStreamVideoChangEvent.AddListener(virtualCamera.SetProcessCamera);
        // The listener ignores the value, so any stream change, even false, turns the virtual
        // camera's Camera on.
        supportARManager.OnStreamVideoChangEvent.AddListener((bool val) => { virtualCamera.GetComponent<Camera>().enabled = true; });

        // The AR camera, raycast, anchor and session managers all come from the XR integration
        // singleton.
        supportARManager._mainCamera = SingletonMonoBehavior<XRIntegrationManager>.Instance.ARCamera;

        supportARManager.ArRaycastManager = SingletonMonoBehavior<XRIntegrationManager>.Instance.ARRaycastManager;
        supportARManager.AnchorManager = SingletonMonoBehavior<XRIntegrationManager>.Instance.ARAnchorManager;
        supportARManager.arsession = SingletonMonoBehavior<XRIntegrationManager>.Instance.ARSession;
    }

    private void RuntimeXrManagerIntegration()
    {
        RuntimeXrManager.Instance.OnArPlacementEventBool.AddListener(supportARManager.SetMeshState);
        RuntimeXrManager.Instance.OnArPlacementChanged.AddListener(supportARManager.UpdateARPointVisualization);
    }

    private void OnDestroy()
    {
        ConferenceApp.Instance.OnUserJoined.RemoveListener(remoteConnectionManager.OnUserJoined);
        ConferenceApp.Instance.OnUserLeft.RemoveListener(remoteConnectionManager.OnUserLeft);
        ConferenceApp.Instance.OnUserLeft.RemoveListener(callSoundsController.PlayUserLeft);
        ConferenceApp.Instance.OnUserJoined.RemoveListener(callSoundsController.PlayUserJoined);
        // Portrait mode is forced whenever this component is destroyed.
        MainSceneLayoutController.ForcePortraitMode();
        // Only the XR manager is checked for null before its listeners are removed.
        if (RuntimeXrManager.Instance != null)
        {
            RuntimeXrManager.Instance.OnArPlacementEventBool.RemoveListener(supportARManager.SetMeshState);
            RuntimeXrManager.Instance.OnArPlacementChanged.RemoveListener(supportARManager.UpdateARPointVisualization);
        }
        remoteConnectionManager.mainPanel = null;
    }
}
