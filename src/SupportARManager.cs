/*
 * Runs augmented-reality remote support over a conference connection. It turns the local camera
 * state into frame-information messages and routes incoming JSON messages by their MessageId. It
 * also places point markers and freehand drawing lines in the world, either from local MRTK
 * pointer input or from remote marker messages. Sending is deferred: SetSendState raises flags
 * that Update consumes through OnFrameUpdate, which fills a SupportARFrameInformation in
 * CreateFrameInfo and sends it. Incoming markers are matched by MarkerId against AllSceneMarkers,
 * so the first message for an id creates an object and later ones update it. World positions come
 * from rays built differently for each SupportArSystemType, and clear requests either act locally
 * or are forwarded to the active remote view, depending on MarkingManager's local-marking flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using FM.LiveSwitch;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Utils;
using Newtonsoft.Json;
using FrostweepGames.VoicePro;
using SELVEVIK;
using SELVEVIK.Tools;
using SELVEVIK.Static;
using SELVEVIK.UI;
using Microsoft.MixedReality.Toolkit;
using Microsoft.MixedReality.Toolkit.Input;
using Microsoft.MixedReality.Toolkit.Utilities;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.XR.ARFoundation;
using Color = UnityEngine.Color;
using Debug = UnityEngine.Debug;
using Quaternion = UnityEngine.Quaternion;
using Ray = UnityEngine.Ray;
using Screen = UnityEngine.Screen;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;
using Vector4 = UnityEngine.Vector4;


/// <summary>  
/// Uses for local/remote recieved Cam Information -CameraToWorld,LocalOrientation.
/// </summary>
public class SupportARManager : MonoBehaviour, IMixedRealityPointerHandler
{
    
    /// <summary>
    /// Every outgoing message goes through this connection, and incoming frames store a
    /// per-connection scale in its localOrientations table. OnFrameUpdate sends nothing unless it
    /// exists and reports IsConnected.
    /// </summary>
    [Header("Managers")]
    public ConferenceApp CallManager;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy. OnMarkerUpdate, OnDrawMarkerUpdate and PlaceMarker
    /// read state through it, so it must refer to this object while markers arrive.
    /// </summary>
    public static SupportARManager Instance;
    
    [Header("Ar System")]
    public SupportArSystemType SupportArSystemType = SupportArSystemType.MobileAR;
    /// <summary>
    /// Largest jump, in world units, allowed between consecutive drawing points in
    /// GetDrawRaycastPoint. A hit farther than this from the previous point is replaced by the
    /// point at LastHitDistance along the same ray.
    /// </summary>
    public float MaxDrawDistanceDelta = 0.3f;
    public bool StreamVideoState = true; 
    /// <summary>
    /// Distance along the ray at which PlaceMarker puts an ARHeadset marker when the physics
    /// raycast hits nothing.
    /// </summary>
    public float MaxRayDistance = 5f;
    /// <summary>
    /// Scaled by the pointer's ray distance in OnPointerDragged. With a ray of 2 units, a new
    /// drawing point must lie more than 0.02 units from the last one to be added.
    /// </summary>
    private float MinDistance = 0.01f;

    /// <summary>
    /// Awake assigns its MessageId before any other use.
    /// </summary>
    public MultiSupportARFrameInformation frameInfoList = new MultiSupportARFrameInformation();
    /// <summary>
    /// When false, OnFrameUpdate sends nothing unless it is called with forceNow set to true.
    /// </summary>
    public bool DoUpdateFrameInfo = true;
    public int sendCounter = 6;
    /// <summary>
    /// Depth along the ray used for drawing points when nothing is hit on a line's first sample. In
    /// MobileAR it is also used on any later sample that finds no hit at all.
    /// </summary>
    public float DefaultDistance = 1.5f;
    public float MissDistanceMulti = 0.95f;

    [Header("Scriptable Variables")] 
    [SerializeField]
    private PostRenderToRenderTexture arCameraDrawingsTexCopy;
    
    [FormerlySerializedAs("isFrontCameraVariable")] [SerializeField]
    private ScriptableVariable<bool> isMobileFrontCameraVariable;
    [SerializeField]
    private ScriptableVariable<Color> activeDrawColor;
    [SerializeField]
    private ScriptableVariable<bool> isDigitalTwinOpen;
    [SerializeField]
    private ScriptableVariable<RemoteViewHolder> currentVideoInFullscreen;
    
    [Header("Events")]
    [SerializeField]
    private ScriptableEventListener endRemoteSupportCallEvent;
    [SerializeField]
    private ScriptableEventListener<bool> requestClearAllMarkingsEvent;
    [SerializeField]
    private ScriptableEventListener requestClearLastMarkingEvent;
    public UnityEventBool OnStreamVideoChangEvent;
    
    [Header("Markers")]
    public MarkerColor[] MarkerColorOptions;
    public GameObject MarkerColorPrefab;
    public Image MarkerHolder;
    /// <summary>
    /// Holds every placed point and drawing marker in creation order. Lookup by MarkerId, the
    /// removal of the last entry in ClearLastMarker, and the numbers shown on cues all depend on
    /// this list.
    /// </summary>
    public List<MarkerManager> AllSceneMarkers;
    /// <summary>
    /// Indexed by MarkerType. OnMarkerUpdate rejects types outside 0 to Count-1 before
    /// instantiating, but AddLocalMarkerXR indexes it directly with ActiveLocalMarker.
    /// </summary>
    public List<GameObject> MarkerPrefabs;
    public GameObject DrawMarkerPrefab;

    [Header("Cameras")] 
    public Camera RaycastCamera;
    /// <summary>
    /// Backing field of MainCamera. SetRemoteSupportPCMode points it at drawingsCamera.
    /// SetMeshState, SetPointsState and some PlaceMarker paths use the field directly and so skip
    /// the getter's fallback.
    /// </summary>
    public Camera _mainCamera; 
    [SerializeField]
    public Camera drawingsCamera;
    /// <summary>
    /// SetRemoteCameraLocation poses this camera from a remote frame's matrices, and
    /// SetRemoteCameraState renders it into a texture shown in a view holder.
    /// </summary>
    public Camera RemoteCamera;
    
    public SupportARFrameInformation ActiveSupportArFrameInformation;
    public ARRaycastManager ArRaycastManager;
    public ARAnchorManager AnchorManager;
    public ARSession arsession;
    [SerializeField]
    private Renderer arPlaneRenderer;

    /// <summary>
    /// Frame id attached to each local frame sent. UpdateLocalFrameId cycles it through 0 to
    /// MaxFrameCounter-1.
    /// </summary>
    public int LocalRemoteFrameCounter;
    public static int MaxFrameCounter = 10;
    /// <summary>
    /// Each image shows one base-6 digit of the current frame id as a colour taken from
    /// ColorOptions.
    /// </summary>
    public Image[] FrameIdImage;
    private string guestId;
    public ScreenOrientation ThisDeviceOrientation;
    public const int DeviceNumberLength = 9;
    public Toggle StreamVideoToggle;
    public GameObject RaycastCamParent;

    /// <summary>
    /// When set, newly created marker objects are passed to DontDestroyOnLoad so they survive scene
    /// loads.
    /// </summary>
    public static bool supportInDontDestroyOnLoad = false;

    /// <summary>
    /// Template cloned under CueHolder for each remotely received marker or drawing. Each clone is
    /// aimed at its marker, coloured like it and numbered.
    /// </summary>
    public PointerToObject CueGameObject;
    public Transform CueHolder;

    public PointerToObject RemoteCueGameObject;
    public Transform RemoteCueHolder;

    /// <summary>
    /// Returns the cached camera. When the field is unset or its GameObject is inactive in the
    /// hierarchy, it is replaced with CameraCache.Main if that exists. An exception during the
    /// lookup is logged and the previous value is returned.
    /// </summary>
    public Camera MainCamera
    {
        get
        {
            if (!_mainCamera || _mainCamera.gameObject.activeInHierarchy == false)
            {
                try
                {
                    if (CameraCache.Main)
                    {
                        _mainCamera = CameraCache.Main;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }

            return _mainCamera;
        }
    }

    /// <summary>
    /// Raised with the deserialized payload of each received TranscriptionMessage.
    /// </summary>
    public event Action<TranslationMessage> OnTranslationMessageReceived;
    /// <summary>
    /// Raised by InitViewHolder after a remote participant has been added. The arguments are the
    /// guest's DeviceGUID or the user's UserId, true, and the guest flag.
    /// </summary>
    public static event Action<string, bool, bool> OnUserEvent;

    public PostRenderToRenderTexture ArCameraDrawingsTexCopy
    {
        set => arCameraDrawingsTexCopy = value;
    }

    /// <summary>
    /// The scriptable connections are made here rather than in Start, so clear requests, colour
    /// changes and fullscreen changes reach this object from the start. frameInfoList also gets its
    /// MessageId here.
    /// </summary>
    void Awake()
    {
        Instance = this;
        frameInfoList.MessageId = 8;
        requestClearAllMarkingsEvent.Connect(this, ClearAllMarkings);
        requestClearLastMarkingEvent.Connect(this, ClearLastMarkerFromLocalUser);
        activeDrawColor.Connect(this, SetMarkerColorState);
        isDigitalTwinOpen.Connect(this, OnDigitalTwinOpenChanged);
        currentVideoInFullscreen.Connect(this, OnVideoFullscreenChanged);
    }

    /// <summary>
    /// On desktop the mode is switched to ImageOnly before SetRemoteSupportPCMode runs. The
    /// input-change listener and the end-of-call subscription added here are removed again in
    /// OnDestroy.
    /// </summary>
    void Start()
    {
        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            SupportArSystemType = SupportArSystemType.ImageOnly;
        }

        switch (SupportArSystemType)
        {
            case SupportArSystemType.ImageOnly:
                break;
            case SupportArSystemType.A6:
                break;
            case SupportArSystemType.MobileAR:
                break;
            case SupportArSystemType.ARWithHistory:
                break;
            case SupportArSystemType.ARHeadset:
                break;
        }

        // Called with its default argument false, so the drawings texture copy is disabled and
        // _mainCamera becomes drawingsCamera.
        SetRemoteSupportPCMode();
        ArStandaloneAppManager.OnInputChange.AddListener(OnInputChange);
        endRemoteSupportCallEvent += ClearLocalMarkings;
    }

    private void OnDestroy()
    {
        Instance = null;
        ArStandaloneAppManager.OnInputChange.RemoveListener(OnInputChange);
        endRemoteSupportCallEvent -= ClearLocalMarkings;
    }

    /// <summary>
    /// Set by SetSendState and consumed by Update, so several send requests within one frame result
    /// in a single OnFrameUpdate call.
    /// </summary>
    private bool IsNewFrame;
    public bool DoSendNow;
    public bool FrameInformationChange;
    public float r;
    public float g;
    public float b;
    public Color[] ColorOptions;
    /// <summary>
    /// Incremented once for each frame actually sent by OnFrameUpdate.
    /// </summary>
    public int ActivesendCounter;
    private int SendCounter;

    /// <summary>
    /// Consumes the flags raised by SetSendState: it makes one OnFrameUpdate call with the
    /// requested force flag, then clears both flags so the next frame sends nothing unless asked
    /// again.
    /// </summary>
    public void Update()
    {
        if (IsNewFrame)
        {
            OnFrameUpdate(DoSendNow);
            DoSendNow = false;
            IsNewFrame = false;
        }
    }

    /// <summary>
    /// Paired with OnDisable. Incoming conference messages and virtual-camera frames are handled
    /// only while this component is enabled.
    /// </summary>
    public void OnEnable()
    {
        ConferenceApp.OnMessage += OnMessageRecived;
        VirtualCamera.OnNewFrameSent += OnVirtualCameraFrame;
    }

    public void OnInputChange()
    {
        StartCoroutine(OninputChangeIe());
    }


    /// <summary>
    /// Removes the pointer handler, waits one second, then registers it again. The null-conditional
    /// calls skip either step when CoreServices has no input system.
    /// </summary>
    public IEnumerator OninputChangeIe()
    {
        CoreServices.InputSystem?.UnregisterHandler<IMixedRealityPointerHandler>(this);
        yield return new WaitForSeconds(1f);
        CoreServices.InputSystem?.RegisterHandler<IMixedRealityPointerHandler>(this);
    }
    /// <summary>
    /// Adds the release point as the final point of the current line, but only in drawing mode
    /// (ActiveLocalMarker 2), with an active line and during a meeting.
    /// </summary>
    void IMixedRealityPointerHandler.OnPointerUp(MixedRealityPointerEventData eventData)
    {
        // A pointer whose hit object is on layer 5 is ignored. The down and drag handlers apply
        // the same check.
        if (eventData.Pointer.Result.Details.Object != null)
        {
            if (eventData.Pointer.Result.Details.Object.layer == 5)
            {
                return;
            }
        }

        if (ActiveLocalMarker == 2 && ActiveDrawMarkerManager && RemoteConnectionManager.Instance.IsInMeeting)
        {
            OnDrawMarkerUpdate((eventData.Pointer.Result.Details.Point));
        }

    }

    /// <summary>
    /// Starts a marking during a meeting. Types 0 and 1 place a point marker, and isValid is
    /// whether the pointer hit an object. Type 2 creates a new drawing line, which later drag and
    /// up events extend through ActiveDrawMarkerManager.
    /// </summary>
    void IMixedRealityPointerHandler.OnPointerDown(MixedRealityPointerEventData eventData)
    {
        if (eventData.Pointer.Result.Details.Object != null)
        {
            if (eventData.Pointer.Result.Details.Object.layer == 5)
            {
                return;
            }
        }

        if (IsLocalMarking && RemoteConnectionManager.Instance.IsInMeeting)
        {
            if (ActiveLocalMarker == 0 || ActiveLocalMarker == 1)
            {
                AddLocalMarkerXR(eventData.Pointer.Result.Details.Point, eventData.Pointer.Result.Details.Object != null);
            }
            else if (ActiveLocalMarker == 2)
            {
                AddLocalDrawMarkerXR(eventData.Pointer.Result.Details.Point);
            }
        }
    }

    void IMixedRealityPointerHandler.OnPointerDragged(MixedRealityPointerEventData eventData)
    {
        if (eventData.Pointer.Result.Details.Object != null)
        {
            if (eventData.Pointer.Result.Details.Object.layer == 5)
            {
                return;
            }
        }

        if (ActiveLocalMarker == 2 && ActiveDrawMarkerManager && RemoteConnectionManager.Instance.IsInMeeting)
        {
            // The first point of an empty line is always added. Later points are added only when
            // they lie farther from the last point than MinDistance times the ray distance, so a
            // slow drag does not pile up near-identical points.
            if ((ActiveDrawMarkerManager.LinePoints.Count) == 0)
            {
                OnDrawMarkerUpdate((eventData.Pointer.Result.Details.Point));
            }
            else
            if (Vector3.Distance(eventData.Pointer.Result.Details.Point,
                ActiveDrawMarkerManager.LinePoints[ActiveDrawMarkerManager.LinePoints.Count - 1]) >
                MinDistance * eventData.Pointer.Result.Details.RayDistance)
            {
                OnDrawMarkerUpdate((eventData.Pointer.Result.Details.Point));
            }
        }
    }

    void IMixedRealityPointerHandler.OnPointerClicked(MixedRealityPointerEventData eventData)
    {
        if (eventData.InputSource.SourceName != "Right Hand" &&
            eventData.InputSource.SourceName != "Mixed Reality Controller Right")
        {
            return;
        }
    }


    /// <summary>
    /// A frame whose Camera2WorldMatrix is all zeros is skipped, and RemoteCamera keeps its
    /// previous pose.
    /// </summary>
    public void SetRemoteCameraLocation(SupportARFrameInformation frame)
    {
        if (frame.Camera2WorldMatrix == Matrix4x4.zero)
        {
            return;
        }

        {
            // Column 3 of the camera-to-world matrix is the camera position. Unity's
            // cameraToWorldMatrix looks down -Z, so the negated column 2 gives the forward
            // direction, and column 1 gives the up direction.
            RemoteCamera.transform.position = frame.Camera2WorldMatrix.GetColumn(3);
            RemoteCamera.transform.rotation = Quaternion.LookRotation(-frame.Camera2WorldMatrix.GetColumn(2) ,
                frame.Camera2WorldMatrix.GetColumn(1));
            // Using the sender's projection makes RemoteCamera's view frustum match the remote
            // image.
            RemoteCamera.projectionMatrix = frame.ProjectionMatrix;
        }
    }

    /// <summary>
    /// When state is true, it releases any previous render texture, allocates a new one at the
    /// frame's resolution with a 24-bit depth buffer, and shows it in the holder's freeze image.
    /// When state is false, it clears and hides that image. A zero width is patched to 896 by 504
    /// inside the frame object itself, so the caller sees the change.
    /// </summary>
    public void SetRemoteCameraState(bool state, RemoteViewHolder holder, SupportARFrameInformation frame)
    {
        if (frame.Resolution.x == 0)
        {
            frame.Resolution.x = (float) 896;
            frame.Resolution.y = (float) 504;
        }

        if (state)
        {
            if (RemoteCamera.targetTexture != null)
            {
                RemoteCamera.targetTexture.Release();
            }

            RemoteCamera.targetTexture =
                new RenderTexture((int) (frame.Resolution.x), (int) (frame.Resolution.y), 24);
            holder.CameraFreezeHolderRef.texture = RemoteCamera.targetTexture;
            holder.CameraFreezeHolderRef.gameObject.SetActive(true);
            // For frames whose DeviceName is "ML2", the freeze image's x scale is forced to 1 and
            // its y and z scale are kept.
            if (frame.DeviceName == "ML2")
            {
                holder.CameraFreezeHolderRef.transform.localScale = new Vector3(
                    1f, holder.CameraFreezeHolderRef.transform.localScale.y,
                    holder.CameraFreezeHolderRef.transform.localScale.z);
            }
        }
        else
        {
            holder.CameraFreezeHolderRef.texture = null;
            holder.CameraFreezeHolderRef.gameObject.SetActive(false);
        }

        RemoteCamera.gameObject.SetActive(state);
    }

    public void SetMarkerColorState(Color color)
    {
        if (MarkerHolder)
        {
            MarkerHolder.color = color;
        }
    }
    
    public void SetVideoStreamToggle()
    {
        SetVideoStream(!StreamVideoState);
    }

    /// <summary>
    /// Keeps the flag, the UI toggle and the listeners in step. Setting a Toggle's isOn also raises
    /// its own onValueChanged when the value actually changes.
    /// </summary>
    public void SetVideoStream(bool state)
    {
        StreamVideoState = state;
        StreamVideoToggle.isOn = state;
        OnStreamVideoChangEvent.Invoke(StreamVideoState);
    }

    /// <summary>
    /// These overloads pass straight through to CallManager.Send. The reliable and ConnectionId
    /// variants select the delivery mode and the recipient.
    /// </summary>
    public void SendNewMessage(string message)
    {
        CallManager.Send(message);
    }

    public void SendNewMessage(string message, bool reliable)
    {
        CallManager.Send(message, reliable);
    }

    public void SendNewMessage(string message, bool reliable, ConnectionId id)
    {
        CallManager.Send(message, reliable, id);
    }

    /// <summary>
    /// Writing to sharedMaterial changes the _Center vector for every renderer that shares this
    /// material, not just arPlaneRenderer.
    /// </summary>
    public void UpdateARPointVisualization(Vector3 pos)
    {
        Debug.Log("UpdateARPointVisualization");
        arPlaneRenderer.sharedMaterial.SetVector("_Center", pos);
    }

    public void RaycastLayers(Ray screenPoint, List<ARRaycastHit> hitResults)
    {
   
    }

    /// <summary>
    /// A frame from the virtual camera triggers an immediate forced send, bypassing both
    /// DoUpdateFrameInfo and the Update flags.
    /// </summary>
    public void OnVirtualCameraFrame()
    {
        OnFrameUpdate(true);
    }

    /// <summary>
    /// Only records the request; the send happens in the next Update.
    /// </summary>
    public void SetSendState(bool sendNow = false)
    {
        IsNewFrame = true;
        DoSendNow = sendNow;
    }

    private void OnDisable()
    {
        ConferenceApp.OnMessage -= OnMessageRecived;
        VirtualCamera.OnNewFrameSent -= OnVirtualCameraFrame;
    }

    /// <summary>
    /// Advances the counter, wrapping to 0 on reaching MaxFrameCounter (9 becomes 0 when it is 10).
    /// It then writes the base-6 digits, least significant first, into FrameIdImage. For id 8,
    /// image 0 gets ColorOptions[2] and image 1 gets ColorOptions[1]; any further images get
    /// ColorOptions[0]. ColorOptions needs at least six entries.
    /// </summary>
    public void UpdateLocalFrameId()
    {
        LocalRemoteFrameCounter++;
        if (LocalRemoteFrameCounter >= MaxFrameCounter)
        {
            LocalRemoteFrameCounter = 0;
        }

        int frameId = (int) LocalRemoteFrameCounter;
        for (int i = 0; i < FrameIdImage.Length; i++)
        {
            Color color = ColorOptions[frameId % (int) 6];

            frameId = frameId / 6;
            FrameIdImage[i].color = color;
        }
    }

    /// <summary>
    /// Builds and sends a frame-information message when updates are enabled or forceNow is true
    /// and the conference is connected. FrameInformationChange is cleared before CreateFrameInfo,
    /// so only an orientation change detected there can set it for this frame.
    /// </summary>
    public void OnFrameUpdate(bool forceNow = false)
    {
        if (!DoUpdateFrameInfo && !forceNow)
        {
            return;
        }

        if (CallManager && CallManager.IsConnected)
        {
            ActivesendCounter++;
            FrameInformationChange = false;
            SupportARFrameInformation frameInfo = new SupportARFrameInformation();
            CreateFrameInfo(frameInfo);

            // The id is advanced only for frames actually sent and is written after
            // CreateFrameInfo, which does not set FrameId.
            UpdateLocalFrameId();
            frameInfo.FrameId = LocalRemoteFrameCounter;
            var message = (JsonConvert.SerializeObject(frameInfo));
            SendNewMessage(message);
            FrameInformationChange = false;

            // When the active view is the local one, it also keeps this latest frame, so local
            // markings and remote ones use the same frame data.
            if (RemoteConnectionManager.HasInstance && RemoteConnectionManager.Instance.ActiveView &&
                RemoteConnectionManager.Instance.ActiveView.IsLocal)
            {
                RemoteConnectionManager.Instance.ActiveView.ActiveArFrameInformation = frameInfo;
            }
        }
    }

    /// <summary>
    /// Fills frameInfo in place with identity, session and state flags, then adds fields that
    /// depend on SupportArSystemType. The caller then sets FrameId.
    /// </summary>
    public void CreateFrameInfo(SupportARFrameInformation frameInfo)
    {
        frameInfo.DeviceGUID = ApplicationConfig.DeviceId;
        frameInfo.SessionID = ApplicationConfig.SessionId;
        frameInfo.IsStreamFlipped = ApplicationConfig.IsStreamFlipped;
        // True for every system type whose underlying enum value is nonzero.
        frameInfo.IsHighResSupported = ((uint) SupportArSystemType) != 0;
        frameInfo.IsGuest = ApplicationConfig.IsLoggedAsGuest;
        // The muted state is copied from ConferenceApp only when a Recorder instance exists;
        // otherwise isMuted keeps its default.
        if (Recorder.Instance)
        {
            frameInfo.isMuted = ConferenceApp.Instance.IsAppMute;
        }

        // If reading the active user throws, the device id is sent as UserId. Guests get no UserId
        // here; InitViewHolder identifies them by DeviceGUID instead.
        try
        {
            if (!ApplicationConfig.IsLoggedAsGuest)
            {
                frameInfo.UserId = ApplicationConfig.ActiveUser.id;
            }
        }
        catch (Exception e)
        {
            frameInfo.UserId = ApplicationConfig.DeviceId;
        }

        frameInfo.SessionID = ApplicationConfig.SessionId;
        frameInfo.IsScreenShare = ScreenShareManager.IsActiveScreenShare;
        // Orientation is tracked across calls. A change sets FrameInformationChange, which the
        // ImageOnly branch uses to decide whether to send the orientation.
        if (ThisDeviceOrientation != Screen.orientation)
        {
            ThisDeviceOrientation = Screen.orientation;
            FrameInformationChange = true;
        }

        // ImageOnly sends the orientation only on change and leaves SupportArSystemType unset. A6
        // sends orientation and type. MobileAR and ARWithHistory send the main camera's matrices
        // and the screen resolution that PlaceMarker and GetDrawRaycastPoint later read back.
        // ARHeadset sends only the type. Any other value throws.
        switch (SupportArSystemType)
        {
            case SupportArSystemType.ImageOnly:
                if (FrameInformationChange)
                {
                    frameInfo.ScreenOrientation = Screen.orientation;
                }

                break;
            case SupportArSystemType.A6:
                frameInfo.ScreenOrientation = ThisDeviceOrientation;
                frameInfo.SupportArSystemType = SupportArSystemType;
                break;
            case SupportArSystemType.MobileAR:
            case SupportArSystemType.ARWithHistory:
                frameInfo.Camera2WorldMatrix = MainCamera.cameraToWorldMatrix;
                frameInfo.ProjectionMatrix = MainCamera.projectionMatrix;
                frameInfo.Resolution =
                    new Vector2(Screen.currentResolution.width, Screen.currentResolution.height);
                frameInfo.SupportArSystemType = SupportArSystemType;
                break;
            case SupportArSystemType.ARHeadset:
                frameInfo.SupportArSystemType = SupportArSystemType;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Opening the digital twin hides the marker cues. Closing it leaves them as they are until the
    /// next fullscreen change.
    /// </summary>
    private void OnDigitalTwinOpenChanged(bool state)
    {
        if (state)
        {
            SetCueHolderState(false);
        }
    }

    /// <summary>
    /// Cues are visible exactly while some video is shown fullscreen.
    /// </summary>
    private void OnVideoFullscreenChanged(RemoteViewHolder videoInFullscreen)
    {
        SetCueHolderState(videoInFullscreen != null);
    }

    public void SetCueHolderState(bool isActive)
    {
        CueHolder.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Reads only MessageId with SimpleJSON to choose the message type, then deserializes the whole
    /// content with Newtonsoft into the matching class. Unknown ids, and the RemotePeerSettings and
    /// Freeze ids, are ignored.
    /// </summary>
    public void OnMessageRecived(MessageEventArgs content)
    {
        Vector3 scale = new Vector3();
        var json = JSON.Parse((content.Content));

        int MessageType = (json["MessageId"].AsInt);

        switch ((SupportARMessageType) MessageType)
        {
            case SupportARMessageType.CameraFeed:
                SupportARFrameInformation frame =
                    JsonConvert.DeserializeObject<SupportARFrameInformation>((content.Content));
                // Frames from a connection that has no remote view are dropped before anything is
                // stored.
                ConferenceApp.VideoData video = ConferenceApp.Instance.GetRemoteView(content.ConnectionId.id);
                if (video == null)
                {
                    return;
                }

                scale = video.RemoteViewHolderRef.VideoRectTransform.transform.localScale;
                // ImageOnly senders get a vertical flip (1, -1, 1) and MobileAR senders the
                // identity scale. Other types keep the video rect's current local scale.
                switch (frame.SupportArSystemType)
                {
                    case SupportArSystemType.ImageOnly:
                        scale = new UnityEngine.Vector3(1, -1, 1);
                        break;
                    case SupportArSystemType.MobileAR:
                        scale = new UnityEngine.Vector3(1, 1, 1);
                        break;
                    case SupportArSystemType.ARWithHistory:
                        break;
                    case SupportArSystemType.ARHeadset:
                        break;
                }

                // The scale is stored per sender connection id and overwritten by every later
                // frame.
                CallManager.localOrientations[content.ConnectionId.id] = scale;

                video.RemoteViewHolderRef.OnFrameInfoAdded(frame);
                // The view holder is initialised once: only while its name label still contains
                // "connecting" (ignoring case) or is empty, and only when no init coroutine is
                // already recorded.
                if ((video.RemoteViewHolderRef.UserNameRef.text.ToLower().Contains("connecting") ||
                     string.IsNullOrEmpty(video.RemoteViewHolderRef.UserNameRef.text)) &&
                    video.RemoteViewHolderRef.InitVideoHolderCoroutine == null)
                {
                    video.RemoteViewHolderRef.InitVideoHolderCoroutine = StartCoroutine(InitViewHolder(video, frame));
                }

                break;
            case SupportARMessageType.MultiSupportARFrameInformation:
                MultiSupportARFrameInformation frames =
                    JsonConvert.DeserializeObject<MultiSupportARFrameInformation>((content.Content));

                ConferenceApp.VideoData videoData =
                    ConferenceApp.Instance.GetRemoteView(content.ConnectionId.id);
                if (videoData == null)
                {
                    return;
                }

                scale = videoData.RemoteViewHolderRef.VideoRectTransform.transform.localScale;
                // The scale follows the last frame in the batch, while initialisation below uses
                // the first. Last() throws on an empty list, so a batch must carry at least one
                // frame.
                switch (frames.MsgSupportARFrameInformationList.Last().SupportArSystemType)
                {
                    case SupportArSystemType.ImageOnly:
                        scale = new UnityEngine.Vector3(1, -1, 1);
                        break;
                    case SupportArSystemType.MobileAR:
                        scale = new UnityEngine.Vector3(1, 1, 1);
                        break;
                    case SupportArSystemType.ARWithHistory:
                        break;
                    case SupportArSystemType.ARHeadset:
                        break;
                }

                CallManager.localOrientations[content.ConnectionId.id] = scale;

                videoData.RemoteViewHolderRef.OnFraemInfoAdded(frames.MsgSupportARFrameInformationList);
                // Unlike the single-frame case, the label must equal "connecting..." exactly, or
                // be empty.
                if ((videoData.RemoteViewHolderRef.UserNameRef.text == "connecting..." ||
                     string.IsNullOrEmpty(videoData.RemoteViewHolderRef.UserNameRef.text)) &&
                    videoData.RemoteViewHolderRef.InitVideoHolderCoroutine == null)
                {
                    // This coroutine runs on the view holder itself, so its lifetime follows that
                    // holder rather than this manager.
                    videoData.RemoteViewHolderRef.InitVideoHolderCoroutine = videoData.RemoteViewHolderRef.StartCoroutine(InitViewHolder(videoData,
                        frames.MsgSupportARFrameInformationList[0]));
                }

                break;
            case SupportARMessageType.Marker:
                MarkerInfo markerInfo =
                    JsonConvert.DeserializeObject<MarkerInfo>((content.Content));
                // The sender's connection id is attached before the marker is placed, so the
                // marker stays linked to the peer that sent it.
                markerInfo.RecivedFromRemoteId = content.ConnectionId.id;
                OnMarkerUpdate(markerInfo);
                break;
            case SupportARMessageType.DrawMarker:
                MarkerInfo drawMarkerInfo =
                    JsonConvert.DeserializeObject<MarkerInfo>((content.Content));
                drawMarkerInfo.RecivedFromRemoteId = content.ConnectionId.id;

                OnDrawMarkerUpdate(drawMarkerInfo);

                break;
            case SupportARMessageType.ChatMessage:

                RoomChatMessageData chatMessage =
                    JsonConvert.DeserializeObject<RoomChatMessageData>((content.Content));
                RoomChatManager.Instance.GetNewMessage(chatMessage);

                break;
            case SupportARMessageType.Command:
                CommandMessage d = JsonConvert.DeserializeObject<CommandMessage>((content.Content));

                // Commands are matched by exact, case-sensitive name. GetHighRes and unknown names
                // do nothing, and "Clear" and "ClearLast" always clear locally on the receiving
                // side.
                switch (d.Command)
                {
                    case "Clear":
                        ClearAllMarkings();
                        break;
                    case "ClearLast":
                        ClearLastMarker();
                        break;
                    case "GetHighRes":
                        break;
                    case "ClearTrackables":
                        StartCoroutine(clearAllTrackables());
                        break;
                    case "SetPointsState":
                        // Only the first argument counts, compared case-insensitively, so the
                        // "True" or "False" produced by bool.ToString in TogglePoints matches.
                        // Missing or other values change nothing.
                        switch (d.Args?.FirstOrDefault()?.ToLower())
                        {
                            case "true":
                                SetPointsState(true);
                                break;
                            case "false":
                                SetPointsState(false);
                                break;
                        }

                        break;
                    case "SetMeshState":
                        switch (d.Args?.FirstOrDefault()?.ToLower())
                        {
                            case "true":
                                SetMeshState(true);
                                break;
                            case "false":
                                SetMeshState(false);
                                break;
                        }

                        break;
                    case "SetRequestedRes":
                        // The requested resolution is forwarded only when the first argument
                        // parses as an int.
                        if (d.Args != null && d.Args.Length > 0 && int.TryParse(d.Args[0], out var res))
                        {
                            ConferenceApp.Instance.UpdateRequestedRes(content.ConnectionId, res);
                        }
                        break;
                    case "SendFrame":
                        OnFrameUpdate(true);
                        break;
                    default:
                        break;
                }

                break;
            case SupportARMessageType.TranscriptionMessage:
                TranslationMessage translationMessage =
                    JsonConvert.DeserializeObject<TranslationMessage>((content.Content));
                OnTranslationMessageReceived?.Invoke(translationMessage);
                break;
            case SupportARMessageType.HighResFeedSnap:
                VirtualCamera.Instance.OnHighResRequest(content.ConnectionId);
                break;
            case SupportARMessageType.RemotePeerSettings:
                break;
            case SupportARMessageType.Freeze:
                break;
            default:
                break;
        }
    }



    /// <summary>
    /// Waits for AddParticipant to finish before announcing the participant, so OnUserEvent
    /// listeners see a fully added view.
    /// </summary>
    IEnumerator InitViewHolder(ConferenceApp.VideoData data, SupportARFrameInformation info)
    {
        yield return data.RemoteViewHolderRef.AddParticipant(info);
        OnUserEvent?.Invoke(info.IsGuest ? info.DeviceGUID : info.UserId, true, info.IsGuest);
    }
    
    /// <summary>
    /// While marking locally, the mesh layers are switched here. Otherwise the wanted state is
    /// remembered in IsMeshState and, when connected, sent as a SetMeshState command to the active
    /// remote view.
    /// </summary>
    public void ToggleMesh(bool state)
    {
        if (MarkingManager.Instance.IsLocalMarking)
        {
            SetMeshState(state);
        }
        else
        {
            IsMeshState = state;
            if (!CallManager.IsConnected)
            {
                return;
            }
            List<string> args = new List<string>();
            args.Add(IsMeshState.ToString());
            SendCommand("SetMeshState", args.ToArray());
        }
    }
    
    /// <summary>
    /// Sends a Freeze command with "True" or "False" to the active remote view. Nothing is sent
    /// while disconnected.
    /// </summary>
    public void TogglFreeze(bool state)
    {
        if (!CallManager.IsConnected)
        {
            return;
        }
        List<string> args = new List<string>();
        args.Add(state.ToString());
        SendCommand("Freeze", args.ToArray());
    }

    /// <summary>
    /// Same split as ToggleMesh: apply locally while marking locally, otherwise remember the state
    /// and send SetPointsState when connected.
    /// </summary>
    public void TogglePoints(bool state)
    {
        if (MarkingManager.Instance.IsLocalMarking)
        {
            SetPointsState(state);
        }
        else
        {
            isLocalPointsState = state;

            if (!CallManager.IsConnected)
            {
                return;
            }

            List<string> args = new List<string>();
            args.Add(isLocalPointsState.ToString());
            SendCommand("SetPointsState", args.ToArray());
        }
    }

    /// <summary>
    /// Resets the local AR session while marking locally. Otherwise it asks the remote side, which
    /// resets its session in clearAllTrackables.
    /// </summary>
    public void ClearTrackables()
    {
        if (MarkingManager.Instance.IsLocalMarking)
        {
            arsession.Reset();
        }
        else
        {
            SendCommand("ClearTrackables", null);
        }
    }

    /// <summary>
    /// Resets the session, then yields until the end of the frame before finishing.
    /// </summary>
    IEnumerator clearAllTrackables()
    {
        arsession.Reset();

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Shows or hides the MeshRebuild and Spatial layers on both the main and the raycast camera by
    /// setting or clearing their culling-mask bits. Returns without recording the state when
    /// _mainCamera is unset.
    /// </summary>
    public void SetMeshState(bool state)
    {
        if (!_mainCamera)
        {
            return;
        }
        IsLocalMeshState = state;
        if (state)
        {
            _mainCamera.cullingMask |= 1 << LayerMask.NameToLayer("MeshRebuild");
            _mainCamera.cullingMask |= 1 << LayerMask.NameToLayer("Spatial");

            RaycastCamera.cullingMask |= 1 << LayerMask.NameToLayer("MeshRebuild");
            RaycastCamera.cullingMask |= 1 << LayerMask.NameToLayer("Spatial");
        }
        else
        {
            _mainCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("MeshRebuild"));
            RaycastCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("MeshRebuild"));
            _mainCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("Spatial"));
            RaycastCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("Spatial"));
        }
    }

    /// <summary>
    /// Shows or hides the SpatialPoint layer on both cameras in the same way and records the state
    /// in isLocalPointsState.
    /// </summary>
    public void SetPointsState(bool state)
    {
        isLocalPointsState = state;
        if (state)
        {
            _mainCamera.cullingMask |= 1 << LayerMask.NameToLayer("SpatialPoint");
            RaycastCamera.cullingMask |= 1 << LayerMask.NameToLayer("SpatialPoint");
        }
        else
        {
            _mainCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("SpatialPoint"));
            RaycastCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("SpatialPoint"));
        }
    }

    /// <summary>
    /// IsMeshState is the state last requested from the remote side; IsLocalMeshState is the state
    /// last applied to these cameras.
    /// </summary>
    public bool IsMeshState;
    public bool IsLocalMeshState;

    private bool isLocalPointsState;

    /// <summary>
    /// -1 means no marking. 0 and 1 place point markers and double as MarkerPrefabs indices. 2
    /// means freehand drawing.
    /// </summary>
    public int ActiveLocalMarker;
    public bool IsLocalMarking;
    public DrawMarkerManager ActiveDrawMarkerManager;
    public float LastHitDistance;

    /// <summary>
    /// Selecting the already active type turns marking off. For example, with ActiveLocalMarker at
    /// 0, calling with 0 sets it to -1; calling with 0 again then sets it back to 0. While marking
    /// is on, bit 31 of the first pointing raycast mask is set; turning marking off clears that
    /// bit.
    /// </summary>
    public void SetActiveLocalMarkerType(int id)
    {
        IsLocalMarking = ActiveLocalMarker != id;
        LayerMask mask = CoreServices.InputSystem.InputSystemProfile.PointerProfile.PointingRaycastLayerMasks[0];

        Debug.Log($"ActiveLocalMarker {ActiveLocalMarker} id {id} IsLocalMarking {IsLocalMarking}");
        if (!IsLocalMarking)
        {
            ActiveLocalMarker = -1;
            mask &= int.MaxValue;
        }
        else
        {
            ActiveLocalMarker = id;
            mask |= int.MinValue;
        }

        CoreServices.InputSystem.InputSystemProfile.PointerProfile.PointingRaycastLayerMasks[0] = mask;
    }

    /// <summary>
    /// Creates a point marker at the pointer position, with a new GUID and the active colour's RGB
    /// (alpha is not stored). Unlike remote markers, it gets no cue and no anchor.
    /// </summary>
    public void AddLocalMarkerXR(Vector3 pos, bool isValid)
    {
        MarkerInfo marker = new MarkerInfo();
        marker.MarkerType = ActiveLocalMarker;
        marker.MarkerId = Guid.NewGuid().ToString();

        Color  color = activeDrawColor.Value;
        marker.MarkerColor = new Vector3(color.r , color.g ,color.b);

        GameObject P = Instantiate(MarkerPrefabs[marker.MarkerType]);
        MarkerManager p = P.GetComponent<MarkerManager>();
        p.ThisMarkerInfo = marker;
        p.gameObject.SetActive(true);
        
        p.transform.position = pos;
        
        p.Init(isValid, null,true);
        AllSceneMarkers.Add(p);
    }

   


    /// <summary>
    /// Starts a new drawing line at pos with its own coloured material and makes it
    /// ActiveDrawMarkerManager, which drag and up events then extend through
    /// OnDrawMarkerUpdate(Vector3).
    /// </summary>
    public void AddLocalDrawMarkerXR(Vector3 pos)
    {
        MarkerInfo marker = new MarkerInfo();
        marker.MarkerType = ActiveLocalMarker;
        marker.MarkerId = Guid.NewGuid().ToString();

        Color color = activeDrawColor.Value;
        marker.MarkerColor = new Vector3(color.r, color.g, color.b);

        GameObject P = Instantiate(DrawMarkerPrefab);
        if (supportInDontDestroyOnLoad)
        {
            DontDestroyOnLoad(P);
        }
        DrawMarkerManager p = P.GetComponent<DrawMarkerManager>();
        p.ThisMarkerInfo = marker;
        // The line gets its own material copy, so setting its colour and emission does not change
        // other lines made from the same prefab.
        Material mat = new Material(p.LineRef.material.shader);
        mat.CopyPropertiesFromMaterial(p.LineRef.material);
        marker.MarkerColorRef = color;
        mat.color = color;
        mat.SetColor("_EmissionColor",color);
        p.LineRef.material = mat;
        p.LineRef.materials[0] = mat;

        p.gameObject.SetActive(true);

        p.Init(true, null, true);
        p.transform.position = pos;

        p.RaycastCamera = RaycastCamera;

        p.Init(null);
        p.UpdateInfo();
        AllSceneMarkers.Add(p);


        ActiveDrawMarkerManager = p;
    }

    /// <summary>
    /// Appends a point to the current line and refreshes it. ActiveDrawMarkerManager must be set,
    /// which OnPointerDown does before any drag or up event.
    /// </summary>
    public void OnDrawMarkerUpdate(Vector3 pos)
    {
        ActiveDrawMarkerManager.LinePoints.Add(pos);

        ActiveDrawMarkerManager.UpdateInfo();
    }

    /// <summary>
    /// Looks up the marker by MarkerId. An unknown id with a valid MarkerType creates, places and
    /// registers a new marker plus its cues. A known id only takes the new info and updates its
    /// rotation.
    /// </summary>
    public void OnMarkerUpdate(MarkerInfo markerInfo)
    {
        MarkerManager m = AllSceneMarkers.Find(manager => manager.ThisMarkerInfo.MarkerId ==
                                                          markerInfo.MarkerId);

        if (!m)
        {
            if (markerInfo.MarkerType < 0 || markerInfo.MarkerType >= MarkerPrefabs.Count)
            {
                return;
            }
            m = Instantiate(MarkerPrefabs[markerInfo.MarkerType]).GetComponent<MarkerManager>();
            if (supportInDontDestroyOnLoad)
            {
                DontDestroyOnLoad(m);
            }
            m.ThisMarkerInfo = markerInfo; 
            PlaceMarker(m);
            AllSceneMarkers.Add(m);
            Color color = new Color(markerInfo.MarkerColor.x, markerInfo.MarkerColor.y, markerInfo.MarkerColor.z);
            if (CueGameObject)
            {
                GameObject cue = Instantiate(CueGameObject.gameObject);
                cue.transform.parent = CueHolder;
                cue.transform.localScale = Vector3.one * 2f;
                cue.transform.localEulerAngles = Vector3.zero;
                cue.transform.localPosition = Vector3.zero;
                cue.SetActive(true);
                var l = cue.GetComponent<PointerToObject>();
                l.LookAtObject = m.transform;
                // The number is the list count after the new marker is added, so with two markers
                // already present the new cue shows "3".
                l.Id.text = Instance.AllSceneMarkers.Count.ToString();
                l.SetColor(color);
                m.ReleventCue.Add(cue);
            }

            if (RemoteCueGameObject)
            {
                GameObject cue = Instantiate(RemoteCueGameObject.gameObject);
                cue.transform.parent = RemoteCueHolder;
                // The remote cue is a second, smaller copy under RemoteCueHolder. Both cues go
                // into ReleventCue so that DeleteMarker destroys them with the marker.
                cue.transform.localScale = Vector3.one * 1.5f;
                cue.transform.localEulerAngles = Vector3.zero;
                cue.transform.localPosition = Vector3.zero;
                cue.SetActive(true);
                var l = cue.GetComponent<PointerToObject>();
                l.LookAtObject = m.transform;
                l.Id.text = Instance.AllSceneMarkers.Count.ToString();
                l.SetColor(color);
                m.ReleventCue.Add(cue);
            }
        }
        else
        {
         // The update is placed from the info just received.
         m.ThisMarkerInfo = markerInfo;
         PlaceMarker(m, false);
        }

        m.ThisMarkerInfo = markerInfo;
    }

    /// <summary>
    /// For a new marker, computes a world position from the marker's RayOutPos and frame data
    /// according to SupportArSystemType, then activates and initialises it. For an update, it only
    /// re-applies the rotation.
    /// </summary>
    public void PlaceMarker(MarkerManager marker, bool isNew = true)
    {
        if (isNew)
        {
            bool markerValid = false;
            bool found = false;
            ARAnchor anchor = new ARAnchor();
            Vector3 updatePos = new Vector3();
            Camera interactCamera = null;

            Debug.Log($"Place marker {marker.ThisMarkerInfo.RayOutPos}");
            switch (SupportArSystemType)
            {
                case SupportArSystemType.ImageOnly:
                    // In ImageOnly, RayOutPos is treated as a viewport position on the main
                    // camera. A miss places the marker 1.5 units along the ray. The marker always
                    // counts as valid and is given the main camera to interact with.
                    Vector3 viewportPoint =
                         MainCamera.ViewportToScreenPoint(marker.ThisMarkerInfo.RayOutPos);
                     RaycastHit hit = new RaycastHit();
                     if (Physics.Raycast(MainCamera.ScreenPointToRay(viewportPoint),
                          out hit ))
                     {
                         updatePos = hit.point;
                         found = true;
                     }
                     else
                     {
                         Ray ray = MainCamera.ScreenPointToRay(viewportPoint);
                         updatePos = ray.GetPoint(1.5f);
                     }

                     markerValid = true;
                     interactCamera = _mainCamera;

                    break;
                case SupportArSystemType.A6:
                    // A6 casts through RaycastCamera and marks the marker valid only on a physics
                    // hit. found is never set in this branch, so no anchor is attached.
                    Vector3 viewportPoint2 =
                        RaycastCamera.ViewportToScreenPoint(marker.ThisMarkerInfo.RayOutPos);
                    RaycastHit hit2 = new RaycastHit();
                    Ray Ray3 = RaycastCamera.ScreenPointToRay(viewportPoint2);
                    if (Physics.Raycast(Ray3,
                         out hit2 ))
                    {
                        updatePos = hit2.point;
                         markerValid = true;
                    }
                    else
                    {
                      
                        updatePos = Ray3.GetPoint(1.5f);
                    }
                    break;
                case SupportArSystemType.MobileAR:
                    // The normalised RayOutPos becomes pixels in the sender's frame, with y
                    // flipped. For example, (0.25, 0.25) in a 1920 by 1080 frame gives pixel (480,
                    // 810).
                    Resolution runtimeScreenSizeResolution = new Resolution();
                    runtimeScreenSizeResolution.width =  Mathf.FloorToInt(marker.ThisMarkerInfo.CamFrameInformation.Resolution.x);
                    runtimeScreenSizeResolution.height =  Mathf.FloorToInt(marker.ThisMarkerInfo.CamFrameInformation.Resolution.y);
                    
                    Vector2 scale = new Vector2();
                    scale.x = marker.ThisMarkerInfo.RayOutPos.x * runtimeScreenSizeResolution.width;
                    scale.y =  (1-marker.ThisMarkerInfo.RayOutPos.y) * runtimeScreenSizeResolution.height;
                    Vector3 worldPoint = LocatableCameraUtils.PixelCoordToWorldCoord(
                        marker.ThisMarkerInfo.CamFrameInformation.Camera2WorldMatrix,
                        marker.ThisMarkerInfo.CamFrameInformation.ProjectionMatrix,
                        runtimeScreenSizeResolution,
                        scale);

                    // The ray starts at the sender's camera position (column 3 of its
                    // camera-to-world matrix), and the helper's result is used as its direction.
                    Ray useRay = new Ray(marker.ThisMarkerInfo.CamFrameInformation.Camera2WorldMatrix.GetColumn(3) ,
                        worldPoint);
                    List<ARRaycastHit> hitPointList = new List<ARRaycastHit>();
                    RaycastLayers(useRay, hitPointList);

                    if (Physics.Raycast(useRay,
                        out RaycastHit hit4 ))
                    {
                        updatePos = hit4.point;
                        markerValid = true;
                        found = true;
                    }

                    // When AR hits are listed, the closer of the AR hit and the physics hit is
                    // used, and an anchor is created at that pose.
                    if (hitPointList.Count > 0)
                    {
                        ARRaycastHit arHit = hitPointList[0];
                        Pose pose = arHit.pose;
                        if (hit4.distance > arHit.distance)
                        {
                            updatePos = arHit.pose.position;
                        }
                        else
                        {
                            pose = new Pose(updatePos, Quaternion.identity);
                        }

                        markerValid = true;
                        anchor = AnchorManager.AddAnchor(pose);
                        found = true;
                    }
                    else if (!found)
                    {
                        Debug.Log($"{MainCamera.name} :{MainCamera.orthographic}");
                        updatePos = useRay.GetPoint(1.5f);
                    }
                    break;
                case SupportArSystemType.ARHeadset:

                    // Frames without a resolution default to 896 by 504, written back into the
                    // marker's frame info. RayOutPos (0.5, 0.5) then maps to pixel (448, 252).
                    if (marker.ThisMarkerInfo.CamFrameInformation.Resolution.x == 0)
                    {
                        marker.ThisMarkerInfo.CamFrameInformation.Resolution.x = (float) 896;
                        marker.ThisMarkerInfo.CamFrameInformation.Resolution.y = (float) 504;
                    }
                    Resolution renderedResolution = new Resolution();
                    renderedResolution.width =  Mathf.FloorToInt(marker.ThisMarkerInfo.CamFrameInformation.Resolution.x);
                    renderedResolution.height =  Mathf.FloorToInt(marker.ThisMarkerInfo.CamFrameInformation.Resolution.y);
                    
                    Vector2 scale1 = new Vector2();
                    scale1.x = marker.ThisMarkerInfo.RayOutPos.x * renderedResolution.width;
                    scale1.y =  (1-marker.ThisMarkerInfo.RayOutPos.y) * renderedResolution.height;
                    Vector3 worldPoint2 = LocatableCameraUtils.PixelCoordToWorldCoord(
                        marker.ThisMarkerInfo.CamFrameInformation.Camera2WorldMatrix,
                        marker.ThisMarkerInfo.CamFrameInformation.ProjectionMatrix,
                        renderedResolution,
                        scale1);
                    Ray useRay3 = new Ray(marker.ThisMarkerInfo.CamFrameInformation.Camera2WorldMatrix.GetColumn(3) ,
                        worldPoint2);
                    if (Physics.Raycast(useRay3,
                        out RaycastHit hit3 ))
                    {
                        Debug.Log("Raycast hit found " + hit3.distance + " "+ hit3.point) ;
                         markerValid = true;
                         updatePos = hit3.point;
                    }
                    else
                    {
                        // On a miss, the marker is placed MaxRayDistance along the ray and flagged
                        // invalid.
                        Debug.Log("Raycast hit not found ");
                        markerValid = false;
                        updatePos = useRay3.GetPoint(MaxRayDistance); 
                    }
                    break;
                // ARWithHistory computes nothing, so the marker is placed at the world origin and
                // flagged invalid.
                case SupportArSystemType.ARWithHistory:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
             marker.transform.position = updatePos ;

             marker.gameObject.SetActive(true);
             marker.Init(markerValid, interactCamera, true);
            // The anchor is attached only when a hit was found.
            if (found)
            {
                marker.AnchorRef = anchor;
            }

            if (marker.MarkerRotator)
            {
                marker.MarkerRotator.localEulerAngles =
                    new Vector3(0, 0, marker.ThisMarkerInfo.MarkerRotation);
            }

        }
        else
        {
            // In ImageOnly, an update mirrors the received rotation before applying it: 30 becomes
            // 150. The mirrored value is written back into ThisMarkerInfo.
            if (marker.MarkerRotator)
            {
                if (Instance.SupportArSystemType == SupportArSystemType.ImageOnly)
                {
                    marker.ThisMarkerInfo.MarkerRotation =  180 - marker.ThisMarkerInfo.MarkerRotation;
                } 
                marker.MarkerRotator.localEulerAngles =
                    new Vector3(0, 0, marker.ThisMarkerInfo.MarkerRotation);
            }
        }
    }

    /// <summary>
    /// Returns the world point for one drawing sample. lastPos is the previous line point and
    /// isFirst marks a line's first sample. LastHitDistance carries over between calls, so a miss
    /// or an oversized jump continues at the previous depth instead of jumping far away.
    /// </summary>
    public Vector3 GetDrawRaycastPoint(MarkerInfo marker, Vector3 lastPos, bool isFirst = false, bool forceRaycast = false)
    {
        Vector3 targetPos = new Vector3();
        Vector3 viewportPoint;
        Ray ray;
        Resolution runtimeScreenSizeResolution;
        Vector2 scale;
        Vector3 worldPoint;

        bool hitPoint = false;
        RaycastHit hit;
        switch (SupportArSystemType)
        {
            // ImageOnly uses the hit point, or 1.5 units along the ray on a miss. LastHitDistance
            // is left untouched.
            case SupportArSystemType.ImageOnly:
                 viewportPoint =  MainCamera.ViewportToScreenPoint((marker.RayOutPos));
                 Ray ray1 = MainCamera.ScreenPointToRay(viewportPoint);
                 
                if (Physics.Raycast(ray1 ,out  hit))
                {
                     targetPos = hit.point;
                    hitPoint = true;
                    break;
                }
                else
                {
                    ray = MainCamera.ScreenPointToRay(viewportPoint);
                    targetPos = ray.GetPoint(1.5f);
                }

                break;
            case SupportArSystemType.A6:
                viewportPoint = RaycastCamera.ViewportToScreenPoint(marker.RayOutPos);
                ray = RaycastCamera.ScreenPointToRay(viewportPoint);
                if (Physics.Raycast(ray ,out hit))
                {
                    // For example, with MaxDrawDistanceDelta 0.3, a hit 0.5 from lastPos gives the
                    // point at the old LastHitDistance, and LastHitDistance then takes the new
                    // hit's distance. A closer hit is used as it is, without updating
                    // LastHitDistance.
                    if (Vector3.Distance(hit.point, lastPos) > MaxDrawDistanceDelta)
                    {
                        targetPos= ray.GetPoint(LastHitDistance);
                        LastHitDistance = hit.distance;
                    }
                    else
                    {
                        targetPos = hit.point;
                    }

                    hitPoint = true;
                    break;
                }
                else
                {
                    // On a miss, the first sample uses DefaultDistance and stores it; later
                    // samples reuse the stored depth.
                    if (isFirst)
                    {
                        targetPos= ray.GetPoint(DefaultDistance);
                        LastHitDistance = DefaultDistance;
                        break;
                    }
                    else
                    {
                        targetPos = ray.GetPoint(LastHitDistance);
                        break;
                    }      
                }
            case SupportArSystemType.MobileAR:

                viewportPoint = MainCamera.ViewportToScreenPoint(marker.RayOutPos);
                runtimeScreenSizeResolution = new Resolution();
                runtimeScreenSizeResolution.width =  Mathf.FloorToInt(marker.CamFrameInformation.Resolution.x);
                runtimeScreenSizeResolution.height =  Mathf.FloorToInt(marker.CamFrameInformation.Resolution.y);
                    
                scale = new Vector2();
                scale.x = marker.RayOutPos.x * runtimeScreenSizeResolution.width;
                scale.y =  (1-marker.RayOutPos.y) * runtimeScreenSizeResolution.height;
                    
                worldPoint = LocatableCameraUtils.PixelCoordToWorldCoord(
                    marker.CamFrameInformation.Camera2WorldMatrix,
                    marker.CamFrameInformation.ProjectionMatrix,
                    runtimeScreenSizeResolution,
                    scale);

                ray = new Ray(marker.CamFrameInformation.Camera2WorldMatrix.GetColumn(3),
                    worldPoint);
                List<ARRaycastHit> hitPointList = new List<ARRaycastHit>();
                RaycastLayers(ray, hitPointList);
                float distance = 0;
                
                    
                
                // A physics hit becomes the candidate point, and its distance is stored.
                if (Physics.Raycast(ray ,
                   out hit))
                {
                    targetPos = hit.point;

                    hitPoint = true;
                    LastHitDistance = hit.distance;

                }
                
                // When AR hits are listed, the nearer of the physics and AR hits is chosen.
                if (hitPointList.Count > 0)
                {
                    hitPoint = true;
                    if (hit.distance > hitPointList[0].distance)
                    {
                        targetPos = hitPointList[0].pose.position;
                       
                        distance = hitPointList[0].distance;
                    }
                    else
                    {
                        distance = hit.distance;
                    }

                      // Except on the first sample, a jump larger than MaxDrawDistanceDelta falls
                      // back to the stored depth. Otherwise the chosen distance becomes the new
                      // stored depth.
                      if (Vector3.Distance(targetPos, lastPos) > MaxDrawDistanceDelta && isFirst == false)
                    {
                        targetPos = ray.GetPoint(LastHitDistance);
                    }
                    else
                      {
                          LastHitDistance = distance;
                      }
                }
                else
                {
                    // With no hit of any kind, the point is placed DefaultDistance along the ray.
                    // Only the first sample also resets the stored depth to DefaultDistance.
                    if(hitPoint == false)
                    {
                        if (isFirst)
                        {
                            LastHitDistance = DefaultDistance;
                        }
                    targetPos = ray.GetPoint(DefaultDistance);
                    }
                }
                break;
            // Same pixel mapping as MobileAR, with the 896 by 504 default written back into the
            // marker's frame info when no resolution is set.
            case SupportArSystemType.ARHeadset:
                scale = new Vector2();
                if (marker.CamFrameInformation.Resolution.x == 0)
                {
                    marker.CamFrameInformation.Resolution.x = (float) 896;
                    marker.CamFrameInformation.Resolution.y = (float) 504;
                }
                runtimeScreenSizeResolution = new Resolution();
                runtimeScreenSizeResolution.width =  Mathf.FloorToInt(marker.CamFrameInformation.Resolution.x);
                runtimeScreenSizeResolution.height =  Mathf.FloorToInt(marker.CamFrameInformation.Resolution.y);
                    
                scale.x = marker.RayOutPos.x * runtimeScreenSizeResolution.width;
                scale.y =  (1-marker.RayOutPos.y) * runtimeScreenSizeResolution.height;
                
                worldPoint = LocatableCameraUtils.PixelCoordToWorldCoord(
                    marker.CamFrameInformation.Camera2WorldMatrix,
                    marker.CamFrameInformation.ProjectionMatrix,
                    runtimeScreenSizeResolution,
                    scale);
                ray = new Ray(marker.CamFrameInformation.Camera2WorldMatrix.GetColumn(3),
                    worldPoint);
                if (Physics.Raycast(ray ,
                out hit))
                {
                    // Except on the first sample, a hit farther than MaxDrawDistanceDelta from
                    // lastPos is replaced by the stored depth. Otherwise the hit is used and its
                    // distance stored.
                    if (Vector3.Distance(hit.point, lastPos) > MaxDrawDistanceDelta && isFirst == false)
                    {
                        targetPos = ray.GetPoint(LastHitDistance);
                    }
                    else
                    {
                        targetPos = hit.point;
                        LastHitDistance = hit.distance;
                    }
                    hitPoint = true;
                    break;
                }
                else
                {
                    if (isFirst)
                    {
                        targetPos = ray.GetPoint(DefaultDistance);
                        LastHitDistance = DefaultDistance;
                        break;
                    }
                    else
                    {
                        targetPos = ray.GetPoint(LastHitDistance);
                        break;
                    }
                }
            // ARWithHistory returns the zero vector.
            case SupportArSystemType.ARWithHistory:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
      
        return targetPos;
    }

    /// <summary>
    /// Creates a remote drawing on the first message for a MarkerId, with its own material,
    /// placement and cues. Later messages with the same id each append one point to that line.
    /// </summary>
    public void OnDrawMarkerUpdate(MarkerInfo markerInfo)
    {
        MarkerManager m = AllSceneMarkers.Find(manager => manager.ThisMarkerInfo.MarkerId ==
                                                          markerInfo.MarkerId);

        if (m == null)
        {
            GameObject p = Instantiate(DrawMarkerPrefab);
            if (supportInDontDestroyOnLoad)
            {
                DontDestroyOnLoad(p);
            }
            DrawMarkerManager manager = p.GetComponent<DrawMarkerManager>();
            manager.ThisMarkerInfo = markerInfo;
            Material mat = new Material(manager.LineRef.material.shader);
            mat.CopyPropertiesFromMaterial(manager.LineRef.material);
            // The three-component Color constructor sets alpha to 1, so the sent RGB becomes an
            // opaque colour.
            Color color = new Color(markerInfo.MarkerColor.x, markerInfo.MarkerColor.y, markerInfo.MarkerColor.z);
            markerInfo.MarkerColorRef = color;
            mat.color = color;
            mat.SetColor("_EmissionColor",color);
            manager.LineRef.material = mat;
            manager.LineRef.materials[0] = mat;
            manager.gameObject.SetActive(true);
            // The line is placed before it is registered, so the cue numbering below counts the
            // new line as well.
            PlaceDrawMarker(manager);
            AllSceneMarkers.Add(manager);
            p.SetActive(true);
            
            if (CueGameObject)
            {
                GameObject cue = Instantiate(CueGameObject.gameObject);
                cue.transform.parent = CueHolder;
                cue.transform.localScale = Vector3.one * 2f;
                cue.transform.localEulerAngles = Vector3.zero;
                cue.transform.localPosition = Vector3.zero;
                cue.SetActive(true);
                var l = cue.GetComponent<PointerToObject>();
                l.LookAtObject = manager.transform;
                l.Id.text = Instance.AllSceneMarkers.Count.ToString();
                
                l.SetColor(color);
                manager.ReleventCue.Add(cue);
            }

            if (RemoteCueGameObject)
            {
                GameObject cue = Instantiate(RemoteCueGameObject.gameObject);
                cue.transform.parent = RemoteCueHolder;
                cue.transform.localScale = Vector3.one * 1.5f;
                cue.transform.localEulerAngles = Vector3.zero;
                cue.transform.localPosition = Vector3.zero;
                cue.SetActive(true);
                var l = cue.GetComponent<PointerToObject>();
                l.LookAtObject = manager.transform;
                l.SetColor(color);
                l.Id.text = Instance.AllSceneMarkers.Count.ToString();
                manager.ReleventCue.Add(cue);
            }
        }
        else
        {
            DrawMarkerManager p = m.GetComponent<DrawMarkerManager>();
            p.ThisMarkerInfo = markerInfo;
            PlaceDrawMarker(p, false);
        }
    } 

    /// <summary>
    /// A new line starts at the first sample, with isFirst set so no jump check applies. Only
    /// ImageOnly passes the main camera to Init. An update appends one point, measured against the
    /// line's last point.
    /// </summary>
    public void PlaceDrawMarker(DrawMarkerManager marker,bool isNew =true)
    {
        if (isNew)
        {
            marker.transform.position = GetDrawRaycastPoint(marker.ThisMarkerInfo, Vector3.zero, true , false);
            marker.RaycastCamera = RaycastCamera;
            if (SupportArSystemType == SupportArSystemType.ImageOnly)
            {
                marker.Init(_mainCamera);
            }
            else
            {
                marker.Init( null);
            }
            marker.UpdateInfo();
        }
        else
        {
            // The custom collider is turned on and faced toward the main camera only for the
            // duration of the raycast, so that sample's ray can hit it, and is turned off again
            // afterwards.
            if (marker && marker.CustomCollider)
            {
                marker.CustomCollider.SetActive(true);
                marker.CustomCollider.transform.LookAt(CameraCache.Main.transform);
            }

            // Indexing the last point requires LinePoints to contain at least one point.
            marker.LinePoints.Add(GetDrawRaycastPoint(marker.ThisMarkerInfo,
                marker.LinePoints[marker.LinePoints.Count - 1], false, !isNew));
            marker.UpdateInfo();

            if (marker && marker.CustomCollider)
            {
                marker.CustomCollider.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Unproject a vector from clip space to object space
    /// Inverts the projection matrix to get a clip to object transformation matrix
    /// A clip space vector is multiplied by this matrix to get an object space vector
    /// </summary>
    public static Vector3 UnProjectVector(Matrix4x4 proj, Vector3 to)
    {
        // Back-substitutes through the projection using only entries [0][0], [0][2], [1][1],
        // [1][2] and [2][2]; the fourth row and column are ignored. With diagonal 2, 4, 0.5 and to
        // = (1, 2, 0.5) it returns (0.5, 0.5, 1). A zero diagonal entry gives infinite or NaN
        // components rather than an exception.
        Vector3 from = new Vector3(0, 0, 0);
        var axsX = proj.GetRow(0);
        var axsY = proj.GetRow(1);
        var axsZ = proj.GetRow(2);
        from.z = to.z / axsZ.z;
        from.y = (to.y - (from.z * axsY.z)) / axsY.y;
        from.x = (to.x - (from.z * axsX.z)) / axsX.x;
        return from;
    }

    /// <summary>
    /// Sends reliably to the active remote view, so RemoteConnectionManager must have an
    /// ActiveView. With null args, the message keeps its default Args.
    /// </summary>
    public void SendCommand(string command, string[] args = null)
    {
        CommandMessage message = new CommandMessage();
        message.Command = command;
        if (args != null)
        {
            message.Args = args;
        }

        SendNewMessage(JsonConvert.SerializeObject(message),
            true, RemoteConnectionManager.Instance.ActiveView.RemoteId);
    }

    /// <summary>
    /// Same as SendCommand but addressed to the given connection. Passing no extra arguments gives
    /// an empty array, not null.
    /// </summary>
    public void SendCommandToUser(string command, ConnectionId id, params string[] args)
    {
        CommandMessage message = new CommandMessage();
        message.Command = command;
        if (args != null)
        {
            message.Args = args;
        }

        SendNewMessage(JsonConvert.SerializeObject(message),
            true, id);
    }

    /// <summary>
    /// Used by the clear-last event: the local-marking flag decides between clearing here and
    /// forwarding to the remote view.
    /// </summary>
    private void ClearLastMarkerFromLocalUser()
    {
        ClearLastMarker(false);
    }

    public void ClearLastMarker()
    {
        ClearLastMarker(true);
    }

    /// <summary>
    /// With clearLocal, destroys and removes the newest entry in AllSceneMarkers, and does nothing
    /// on an empty list. Otherwise it either recurses locally or sends ClearLast and also clears
    /// the active view's last freeze marking.
    /// </summary>
    public void ClearLastMarker(bool clearLocal)
    {
        if (clearLocal)
        {
            if (AllSceneMarkers.Count > 0)
            {
                // DeleteMarker does not touch the list, so the entry is removed here afterwards.
                DeleteMarker(AllSceneMarkers[AllSceneMarkers.Count - 1]);

                AllSceneMarkers.RemoveAt(AllSceneMarkers.Count - 1);
            }
        }
        else
        {
            if (MarkingManager.Instance.IsLocalMarking)
            {
                ClearLastMarker(true);
            }
            else
            {
                SendCommand("ClearLast", null);
                if (RemoteConnectionManager.Instance.ActiveView)
                {
                    RemoteConnectionManager.Instance.ActiveView.ClearLastFreeze();
                }
            }
        }
    }

    /// <summary>
    /// Destroys the marker's cues, removes its anchor if one is set, and destroys its GameObject.
    /// Callers are responsible for removing it from AllSceneMarkers.
    /// </summary>
    public void DeleteMarker(MarkerManager m)
    {
        var marker = m.GetComponent<MarkerManager>();
        foreach (var cue in marker.ReleventCue)
        {
            if (cue)
                Destroy(cue);
        }

        if (m.AnchorRef)
        {
            AnchorManager.RemoveAnchor(m.AnchorRef);
        }

        Destroy(m.gameObject);
    }

    private void ClearLocalMarkings()
    {
        ClearAllMarkings(true);
    }

    /// <summary>
    /// With clearLocal, destroys every marker and empties the list. Otherwise it clears locally
    /// while marking locally, or sends Clear and also clears the active view's freeze markers.
    /// </summary>
    public void ClearAllMarkings(bool clearLocal = true)
    {
        if (clearLocal)
        {
            // The list is emptied only after the loop, because removing entries during a foreach
            // would make the enumerator throw.
            foreach (MarkerManager m in AllSceneMarkers)
            {
                DeleteMarker(m);
            }

            AllSceneMarkers.Clear();
        }
        else
        {
            if (MarkingManager.Instance.IsLocalMarking)
            {
                ClearAllMarkings(true);
            }
            else
            {
                SendCommand("Clear", null);
                if (RemoteConnectionManager.Instance.ActiveView)
                {
                    RemoteConnectionManager.Instance.ActiveView.ClearFreezeMarkers();
                }
            }
        }
    }

    /// <summary>
    /// Enables the drawings texture copy only when asked (the default is off), and always makes
    /// drawingsCamera the backing camera. The MainCamera getter replaces it if that camera's
    /// GameObject is inactive.
    /// </summary>
    public void SetRemoteSupportPCMode( bool enableArCopy = false)
    {
        if (arCameraDrawingsTexCopy)
        {
            arCameraDrawingsTexCopy.enabled = enableArCopy;
        }

        _mainCamera = drawingsCamera;
    }
}
