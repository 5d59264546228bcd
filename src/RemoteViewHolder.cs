/*
 * Manages one participant's tile in a remote-support call. It receives per-frame metadata and
 * encoded video frames, decodes the frames through a DecoderBridge, and shows the result in a
 * RawImage. When no video arrives, it shows an initials avatar instead. Layout state is shared
 * with the rest of the call through scriptable variables: the list of tiles, the fullscreen tile,
 * and the small-state and draw-menu flags. The handlers connected in Awake react when those
 * variables change. Layout changes pick a requested resolution and join or leave dynamic rooms
 * whose names are built from the remote connection's SID. Freezing turns the tile into a still
 * frame on which received markers are projected into 3D, and which can be panned, zoomed and saved
 * as a PNG; most network methods return early when IsLocal is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Frontline.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.Modules.Popups;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using SELVEVIK_Battlehub.Dispatcher;
using MaterialUI;
using Microsoft.MixedReality.Toolkit.UI;
using Siccity.GLTFUtility;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Application = UnityEngine.Application;
using Debug = UnityEngine.Debug;
using Newtonsoft.Json;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Services;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;

public class RemoteViewHolder : MonoBehaviour
{
    #region Variables

    [Header("UI")]
    public RectTransform VideoRectTransform;

    public RawImage VideoHolderRef;

    [SerializeField]
    private RectTransform videoHolder;

    public TextMeshProUGUI UserNameRef;
    public GameObject IsMutedGameObject;
    public RawImage CameraFreezeHolderRef;
    public RectTransform CameraFreezeHolderParentRef;

    [Header("Buttons")]
    [SerializeField]
    private FrontlineButton maximizeButton;

    [SerializeField]
    private FrontlineButton maximizeButtonSmallState;

    [SerializeField]
    private FrontlineButton toGridButton;

    [SerializeField]
    private FrontlineButton downloadButton;

    [SerializeField]
    private FrontlineButton noiseSuppressionButton;

    [SerializeField]
    private FrontlineButton drawButton;

    [SerializeField]
    private TextMeshProUGUI userInitialsText;

    [SerializeField]
    private Image userInitialsImage;

    [SerializeField]
    private AspectRatioFitter aspectRatioFitter;

    [SerializeField]
    private GameObject mobileCameraToggleButtonHolder;

    [SerializeField]
    private GameObject mobileFlashLightButtonHolder;

    [Header("Scripts")]
    public DecoderBridge VP8DecoderRef;

    /// <summary>
    /// Assigned in Init by whichever tile has IsLocal set, so the last local tile to be initialised
    /// is the one stored here.
    /// </summary>
    public static RemoteViewHolder LocalRemoteViewHolder;
    public AppUser UserRef;
    public SupportARFrameInformation ActiveArFrameInformation;
    public ChalkBoardRaycaster ChalkBoardRaycasterRef;
    /// <summary>
    /// For the local tile this is filled by AddLocalParticipant from the active user. For remote
    /// tiles it is filled by the AddParticipant coroutine once a participant with a matching
    /// DeviceID shows up; DeviceName reads it and gives an empty string while it is null.
    /// </summary>
    public Participant participant;
    public Coroutine InitVideoHolderCoroutine;

    [Header("Booleans")]
    public bool IsLandscape = true;

    /// <summary>
    /// Holds the orientation last applied to the video holder. A change in IsLandscape only takes
    /// effect once this differs from it and the tile is not frozen.
    /// </summary>
    private bool IsLandscapeActive = true;

    /// <summary>
    /// Empty means no resolution-specific room is joined. Otherwise it is "dynamic" followed by
    /// RemoteId.SID and the RequestedRes enum name, for example "dynamic" + SID + "Half".
    /// </summary>
    public string ActiveSubscriptionId = "";

    /// <summary>
    /// Set by OnUpdateLayout when another tile is fullscreen. While it is true and the tile is not
    /// a screen share, ShouldUpdateTexture uploads only every second decoded frame.
    /// </summary>
    public bool Isminimized;
    public bool IsDisconnecting;
    public bool IsReconnecting;
    public bool IsLocal;
    public bool IsScreenShare;
    public bool DoNoiseSuppression;
    private bool isFullScreen;
    private RectTransform videoHolderparent;
    public bool IsTalking;
    /// <summary>
    /// Only set by SetIsFreezedState for streams that are not ImageOnly. While true, decoding
    /// leaves the picture alone, Update refits the freeze holder, and markers and pan or zoom are
    /// accepted.
    /// </summary>
    public bool IsFreezed;
    /// <summary>
    /// Set on every SetIsFreezedState call, including ImageOnly streams where IsFreezed stays
    /// unchanged.
    /// </summary>
    public bool IsImageFreeze;
    public bool IsSubscribedToRoom;
    /// <summary>
    /// Set after a high-res frame arrives, so the next unfrozen DecodeThreaded reapplies the
    /// rotation even when IsLandscape has not changed. That method then clears it.
    /// </summary>
    public bool ForceUpdateOrientation;
    /// <summary>
    /// Seconds without a SetTalkEvent(true) before Update reports talking as stopped. For example,
    /// a last talk event at 10.0 s is cleared on the first frame after 12.0 s.
    /// </summary>
    public float TalkTimeout = 2f;

    [Header("Data")]
    public float LastTalkEvent;

    public double LatestAudioTimeStamp;
    /// <summary>
    /// Start calls OnHeartBeat, which overwrites this initial value with the real time since
    /// startup.
    /// </summary>
    public double LastHeartBeat = 1000000;
    public ConnectionId RemoteId;
    /// <summary>
    /// GetActiveFrame looks up the buffered frame info whose FrameId equals this value.
    /// </summary>
    public int ActiveFrameId;
    /// <summary>
    /// FrameId of the most recent info passed to OnFrameInfoAdded.
    /// </summary>
    public int LastId;

    public Vector3 LastPos;
    public Vector3 LastRot;
    /// <summary>
    /// Camera position and rotation taken by GetActiveFrame from the chosen frame's camera-to-world
    /// matrix.
    /// </summary>
    public Vector3 FreezePos;
    public Vector3 FreezeRot;
    /// <summary>
    /// Last resolution chosen through SetActiveSubscriptionId. Update leaves the High room for
    /// non-screen-share frames only while this is null_.
    /// </summary>
    public ConferenceApp.RequestedRes RequestedRes;

    /// <summary>
    /// OnFraemInfoAdded sets the y component to 0 when a batch starts with an ARHeadset frame.
    /// </summary>
    public Vector2Int TexCordMulti = Vector2Int.one;

    /// <summary>
    /// Rolling buffer of frame metadata. OnFrameInfoAdded drops the oldest entry before adding once
    /// the count reaches SupportARManager.MaxFrameCounter, so its length stays at that limit.
    /// </summary>
    public List<SupportARFrameInformation> RecivedArFrameInformation = new List<SupportARFrameInformation>(SupportARManager.MaxFrameCounter);

    /// <summary>
    /// OnFrameUpdate appends one entry per received encoded frame, stamped with
    /// Time.realtimeSinceStartupAsDouble at arrival rather than with the timeStamp argument.
    /// </summary>
    public List<QueuedDecoderFrame> QueuedDecoderFrames = new();

    /// <summary>
    /// The first ARHeadset frame info replaces this array with CornersHL2. From then on both fields
    /// refer to the same array.
    /// </summary>
    public Vector2Int[] Corners = new Vector2Int[4];

    public Vector2Int[] CornersHL2 = new Vector2Int[4];
    public List<ObjectManipulator> ObjectManipulatorRef;

    [Header("Lists")]
    public List<byte> NewFrame = new List<byte>();

    public List<byte> ScreenShareFrame = new List<byte>();
    public List<GameObject> FreezeMarkers = new List<GameObject>();

    public byte[] ActiveTextureData = new byte[0];

    [Header("Scriptable Variables")]
    [SerializeField]
    private ScriptableVariable<bool> isRemoteSupportInSmallState;

    [SerializeField]
    private ScriptableVariable<List<Participant>> participantsList;

    [SerializeField]
    private ScriptableVariable<bool> isRemoteSupportMinimized;

    [SerializeField]
    private ScriptableVariable<bool> isRemoteSupportDrawMenuOpen;

    [FormerlySerializedAs("isMobileFrontCamera")]
    [SerializeField]
    private ScriptableVariable<bool> isMobileFrontCameraVariable;

    [SerializeField]
    private ScriptableVariable<bool> isProcessingVideoRemoteSupportVariable;

    [SerializeField]
    private ScriptableVariable<bool> isLocalViewHolderFullScreenVariable;

    [SerializeField]
    private ScriptableVariable<List<RemoteViewHolder>> remoteSupportVideos;

    [SerializeField]
    private ScriptableVariable<RemoteViewHolder> currentVideoInFullscreen;

    [SerializeField]
    private ScriptableVariable<bool> isRemoteSupportSelfVideoEnabled;

    [SerializeField]
    private ScriptableVariable<bool> isRemoteSupportMicMuted;

    [SerializeField]
    private ScriptableVariable<bool> canDrawInRemoteSupport;

    [SerializeField]
    private ScriptableVariable<bool> isRemoteSupportPaused;

    [Space(50)]
    [Header("Events")]
    public UnityEventString OnUserName = new UnityEventString();
    public UnityEventBool OnFullscreenEvent = new UnityEventBool();
    public UnityEventBool OnFullscreenOppisateEvent = new UnityEventBool();
    public UnityEvent IsLocalEvent = new UnityEvent();
    public UnityEventBool OnTalkEvent = new UnityEventBool();
    public string DeviceName => participant != null ? participant.DeviceType : "";

    [SerializeField]
    private ScriptableEventInvoker endRemoteSupportCallEvent;

    [SerializeField]
    private PopupsService popupsService;

    public static event Action<bool> onTalk = null;

    [SerializeField]
    private ScriptableEventListener requestHighResFrameEvent;

    /// <summary>
    /// True while decoded frames keep arriving. OnVideoFrameUpdate sets it and zeroes
    /// updateTimeCounter, and Update clears it once more than 3 seconds pass without a frame, which
    /// swaps the video for the initials image.
    /// </summary>
    private bool updating;
    /// <summary>
    /// Makes the switch of Corners to CornersHL2 happen only once per tile.
    /// </summary>
    private bool WasCornersSet;
    private float updateTimeCounter;
    private FrontlineButton flashLightButton;
    /// <summary>
    /// The draw line most recently created by OnDrawMarkerCreated. OnDrawMarkerUpdate appends
    /// points to it, so an update needs an earlier create.
    /// </summary>
    private DrawMarkerManager LastDrawManager;
    private bool selfImage;
    private const float minScale = 1f;
    /// <summary>
    /// SetVideoScale clamps zoom to the range 1 to maxScale. The lower bound is the literal 1
    /// rather than minScale.
    /// </summary>
    private const float maxScale = 10f;
    /// <summary>
    /// Mouse position and video position captured when a pan starts. MoveVideoOnDrag offsets from
    /// these, so the pan follows the total mouse movement and small per-frame steps do not build up
    /// drift.
    /// </summary>
    private Vector3 mouseDownPosition;
    private Vector3 mouseDownVideoPosition;
    private int[] colors = new int[4];

    #endregion Variables

    void Awake()
    {
        // Handlers are registered here so they are attached before Start, OnEnable or any
        // shared-variable change can reach this tile.
        InitEvents();
    }

    private void InitEvents()
    {
        isProcessingVideoRemoteSupportVariable.Connect(this, ToggleCameraSwitchButton);
        // This is the only subscription added with +=, and OnDestroy removes it the same way. The
        // others are connected with this tile as owner.
        requestHighResFrameEvent += OnRequestHighResFrame;

        remoteSupportVideos.Connect(this, SetFullscreenIfOnlyOne);
        isRemoteSupportSelfVideoEnabled.Connect(this, OnSelfVideoEnabledChanged);
        isRemoteSupportDrawMenuOpen.Connect(this, OnDrawMenuOpenChanged);
        isRemoteSupportMicMuted.Connect(this, OnLocalMicMutedChanged);
    }

    void OnDestroy()
    {
        // Removes the tile from the shared list and notifies, so listeners such as
        // SetFullscreenIfOnlyOne see the reduced count.
        remoteSupportVideos.Value.Remove(this);
        remoteSupportVideos.Notify();

        // Also drops this tile's entry from the conference video list and its participant from the
        // meeting manager, so neither keeps pointing at a destroyed tile.
        ConferenceApp.VideoData findVideo = ConferenceApp.Instance.AllVideosData.Find(video => video.RemoteViewHolderRef == this);
        ConferenceApp.Instance?.AllVideosData.Remove(findVideo);
        SupportARMeetingManager.Instance?.RemoveParticipant(participant);

        ClearFreezeMarkers();
        requestHighResFrameEvent -= OnRequestHighResFrame;
        // Leaving a tile resets the shared front-camera flag to false, which later draw-permission
        // checks read as the back camera.
        isMobileFrontCameraVariable.Value = false;
    }

    // Use this for initialization
    private void Start()
    {
        try
        {
            // A participant that is already assigned means the avatar will be set elsewhere, so
            // the placeholder initials are hidden.
            if (participant != null)
            {
                userInitialsImage.gameObject.SetActive(false);
            }

            // UpdateRemoteFrame sizes the freeze image from this parent's sizeDelta.
            if (CameraFreezeHolderRef)
                CameraFreezeHolderParentRef = CameraFreezeHolderRef.transform.parent.GetComponent<RectTransform>();

            // Stamps the first heartbeat, then asks OnUpdateLayout to request the resolution
            // matching the current layout.
            OnHeartBeat();
            OnUpdateLayout();
            // Falls back to the direct parent of the video rect when no parent was assigned
            // before.
            if (!videoHolderparent)
                videoHolderparent = VideoRectTransform.parent.GetComponent<RectTransform>();
        }
        catch (Exception e)
        {
            Debug.LogError("remote view holder start error " + e);
        }

        // Runs outside the try block, so button visibility and active state follow the shared
        // small-state flag even if the setup above threw.
        SetMinimizedState(isRemoteSupportInSmallState.Value);
        try
        {
            // Asks the remote side to send frame metadata, which later reaches OnFrameInfoAdded.
            RequestInfoFrame();
        }
        catch (Exception e)
        {
            Debug.LogError("RequestInfoFrame error " + e);
        }

        if (downloadButton)
        {
            downloadButton.clicked += SaveHighResFrame;
            // The download button starts visible only if the tile is already frozen.
            ToggleDownloadButton(IsFreezed);
        }

        // Resets the scale three frames later, after layout code has had a chance to change it.
        Functions.Instance.CallInXFrames(() => { transform.localScale = Vector3.one; }, 3);

    }

    /// <summary>
    /// Only the local tile reacts. The button and the toggle are recomputed from shared state
    /// whatever value arrives.
    /// </summary>
    private void ToggleCameraSwitchButton(bool state)
    {
        if (!IsLocal)
        {
            return;
        }
        UpdateDrawButtonVisibility();
        // Re-syncs the draw toggle with the shared draw-menu flag without raising its change
        // event.
        OnDrawMenuOpenChanged(isRemoteSupportDrawMenuOpen.Value);
    }

    private void ToggleDownloadButton(bool state)
    {
        // Showing the download button also opens the draw menu through the validated setter.
        // Hiding it leaves the draw menu as it is.
        downloadButton.gameObject.SetActive(state);
        if (state)
        {
            isRemoteSupportDrawMenuOpen.SetValueWithValidation(true);
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // While frozen, the freeze image is refitted every frame, so parent size changes and
        // portrait or landscape changes of the frozen frame apply straight away.
        if (IsFreezed)
        {
            UpdateRemoteFrame();
        }

        // The tile of the signed-in user shows video only while the virtual camera is processing
        // or a screen share is running, and shows initials otherwise.
        if (UserRef == ApplicationConfig.ActiveUser)
        {
            selfImage = false;
            if (VirtualCamera.Instance)
            {
                if (VirtualCamera.Instance.ProcessCamera || IsScreenShare)
                {
                    selfImage = true;
                }
            }

            if (VideoHolderRef.gameObject.activeSelf != selfImage)
            {
                // The placeholder texture is set whenever visibility flips, so a stale last frame
                // is never shown when the video comes back.
                VideoHolderRef.texture = ConferenceApp.Instance.uNoImgTexture;
                VideoHolderRef.gameObject.SetActive(selfImage);
            }

            if (userInitialsImage.gameObject.activeSelf == selfImage)
            {
                userInitialsImage.gameObject.SetActive(!selfImage);
            }

            // Once the screen-share manager stops processing, the tile goes back to the regular
            // flip state.
            if (ScreenShareManager.Instance && IsScreenShare && !ScreenShareManager.Instance.IsProcessing)
            {
                SetRegularState();
            }
        }

        // For remote tiles that are not frozen, updating times out after about 3 s without frames.
        // At 60 fps that is roughly 181 frames, because the reset happens on the first frame where
        // the counter is already above 3.
        if (UserRef != ApplicationConfig.ActiveUser && !IsFreezed)
        {
            if (updating)
            {
                if (updateTimeCounter > 3)
                {
                    updateTimeCounter = 0;
                    updating = false;
                }

                updateTimeCounter += Time.deltaTime;
            }

            ActivateIconOrVideoView();
        }

        if (!IsFullscreen() && !isRemoteSupportInSmallState.Value)
        {
            // In grid mode the maximize button only makes sense with more than one video in the
            // call.
            SetMaximizeButtonVisibility(ConferenceApp.Instance.AllVideosData.Count > 1);
        }

        if (IsTalking && Time.time > LastTalkEvent + TalkTimeout)
        {
            SetTalkEvent(false);
        }

        // Subscription to the High room follows the newest frame info. A screen share joins it. A
        // non-screen-share leaves it only when no explicit resolution is requested. Fullscreen and
        // frozen tiles are skipped.
        if (RecivedArFrameInformation.Count > 0 && !IsFullscreen() && !IsFreezed)
        {
            if (RecivedArFrameInformation[RecivedArFrameInformation.Count - 1].IsScreenShare && !IsSubscribedToRoom)
            {
                SetMainSubcribeState(true);
            }
            else if (!RecivedArFrameInformation[RecivedArFrameInformation.Count - 1].IsScreenShare && IsSubscribedToRoom && RequestedRes == ConferenceApp.RequestedRes.null_)
            {
                SetMainSubcribeState(false);
            }
        }

        // Decoded frames are moved into the texture here on the main thread, and only while the
        // tile is not frozen, so a frozen picture stays unchanged.
        if (VP8DecoderRef != null && VP8DecoderRef.Decoder.IsNewFrameAvailable && !IsFreezed)
            OnVideoFrameDecode();
    }

    private void SetFullscreenIfOnlyOne(List<RemoteViewHolder> remoteSupportVideos)
    {
    }

    private bool IsOnlyOneInCall()
    {
        return remoteSupportVideos.Value.Count == 1;
    }
    private void OnSelfVideoEnabledChanged(bool state)
    {
        UpdateDrawButtonVisibility();
    }

    private void OnDrawMenuOpenChanged(bool state)
    {
        drawButton.SetIsOnWithoutNotify(state);
    }

    /// <summary>
    /// The computed permission is shown on the button only when forceCanDraw is also true.
    /// ResetToggles passes false to hide the button whatever the permission says.
    /// </summary>
    private void UpdateDrawButtonVisibility(bool forceCanDraw = true)
    {
        if (drawButton == null)
        {
            return;
        }

        bool canDrawCheck = DetermineCanDraw();

        // Only the tile that decides drawing writes the shared flag: the fullscreen tile, or the
        // local tile when it is alone in the call. The write happens only when the value actually
        // changes, so other tiles cannot overwrite it every frame.
        if (ShouldUpdateGlobalCanDraw(canDrawCheck))
        {
            canDrawInRemoteSupport.Value = canDrawCheck;
        }

        drawButton.gameObject.SetActive(canDrawCheck && forceCanDraw);
    }

    /// <summary>
    /// Remote tiles use CanDraw. The local tile may draw on its own back-camera video, either alone
    /// in the call or in fullscreen when other tiles exist.
    /// </summary>
    private bool DetermineCanDraw()
    {
        if (!IsLocal)
        {
            return CanDraw();
        }

        return remoteSupportVideos.Value.Count == 1
            ? IsProcessingLocalBackVideoAlone()
            : IsProcessingLocalBackVideoInFullScreen();
    }

    private bool ShouldUpdateGlobalCanDraw(bool canDrawCheck)
    {
        if (!IsLocal)
        {
            return canDrawInRemoteSupport.Value != canDrawCheck && IsFullscreen();
        }

        return remoteSupportVideos.Value.Count == 1
            ? canDrawInRemoteSupport.Value != canDrawCheck
            : canDrawInRemoteSupport.Value != canDrawCheck && IsFullscreen();
    }


    /// <summary>
    /// For a remote tile, drawing needs three things: fullscreen, frames arriving within the
    /// timeout, and a back camera according to ActiveArFrameInformation. That field must already be
    /// set.
    /// </summary>
    private bool CanDraw()
    {
        return IsFullscreen() && updating && !ActiveArFrameInformation.IsFrontCamera;
    }

    private bool IsProcessingLocalBackVideoInFullScreen()
    {
        return IsLocal && IsFullscreen() && isProcessingVideoRemoteSupportVariable.Value && !isMobileFrontCameraVariable.Value;
    }

    private bool IsProcessingLocalBackVideoAlone()
    {
        return IsLocal && isProcessingVideoRemoteSupportVariable.Value && remoteSupportVideos.Value.Count == 1 && !isMobileFrontCameraVariable.Value;
    }

    public bool IsFullscreen()
    {
        return currentVideoInFullscreen.Value == this;
    }

    private void OnLocalMicMutedChanged(bool state)
    {
        if (IsLocal)
        {
            IsMutedGameObject.SetActive(state);
        }
    }

    /// <summary>
    /// Video is shown only when the frame info marks a video stream and frames are arriving. The
    /// initials image is always the opposite of the video's visibility.
    /// </summary>
    private void ActivateIconOrVideoView()
    {
        VideoHolderRef.gameObject.SetActive(ActiveArFrameInformation.IsVideo && updating);
        userInitialsImage.gameObject.SetActive(!VideoHolderRef.gameObject.activeSelf);
        UpdateDrawButtonVisibility();
    }

    [ContextMenu("OnRequestHighResFrame")]
    public void OnRequestHighResFrame()
    {
        if (IsLocal)
        {
            return;
        }

        HighResRequestDataMsg msg = new HighResRequestDataMsg();
        ConferenceApp.Instance.Send(JsonConvert.SerializeObject(msg), true, RemoteId);

        ToastManager.Show("Requesting High Res Frame");
        ResetZoom();
    }

    #region SubRooms

    public void SetActiveSubscriptionId(ConferenceApp.RequestedRes id)
    {
        if (IsLocal)
        {
            return;
        }

        // The old room is left only when switching to another real resolution. For example, going
        // from Half to Full leaves "dynamic"+SID+"Half" before building "dynamic"+SID+"Full". A
        // null_ resolution clears the id, and SubscribeToRoom then drops the High room.
        RequestedRes = id;
        if (!string.IsNullOrEmpty(ActiveSubscriptionId) && id != ConferenceApp.RequestedRes.null_)
        {
            ConferenceApp.Instance.RemoteSupportManagerRef.LeaveRoom(ActiveSubscriptionId);
        }

        if (id != ConferenceApp.RequestedRes.null_)
        {
            ActiveSubscriptionId = "dynamic" + RemoteId.SID + id.ToString();
        }
        else
        {
            ActiveSubscriptionId = "";
        }

        SubscribeToRoom();
    }

    private void SetNoiseSuppressionButtonVisibility(bool state)
    {
        if (!noiseSuppressionButton)
        {
            return;
        }

        noiseSuppressionButton.gameObject.SetActive(state);
    }
    public void SubscribeToRoom(bool force = false)
    {
        if (IsLocal)
        {
            return;
        }

        // With no resolution room, the tile only unsubscribes from the High room. Otherwise it
        // joins the resolution room, ensures the High room, and requests a keyframe so the decoder
        // gets a full frame after joining.
        if (string.IsNullOrEmpty(ActiveSubscriptionId))
        {
            SetMainSubcribeState(false, force);
        }
        else
        {
            ConferenceApp.Instance.RemoteSupportManagerRef.JoinRoom(ActiveSubscriptionId);
            SetMainSubcribeState(true, force);
            RequestKeyframe();
        }
    }

    public void RequestKeyframe()
    {
        if (IsLocal)
        {
            return;
        }

        RemoteSupportManager.Instance.RequestKeyframeFromUser(RemoteId.SID);
    }

    public void RequestInfoFrame()
    {
        if (IsLocal)
        {
            return;
        }

        if (!SupportARManager.Instance)
        {
            return;
        }

        // Sends the "SendFrame" command with no payload. It is skipped when the manager does not
        // exist yet, for example during early Start.
        SupportARManager.Instance.SendCommandToUser("SendFrame", RemoteId, null);
    }

    public void OnUpdateLayout()
    {
        if (IsLocal)
        {
            return;
        }

        // There are three layouts. This tile fullscreen asks for Full. Another tile fullscreen
        // asks for Quarter, marks this tile minimized and keeps the High room. Grid asks for Half,
        // but only when the manager exists. The resolution goes to the remote as its integer value
        // in text.
        if (IsFullscreen())
        {
            SupportARManager.Instance.SendCommandToUser("SetRequestedRes", RemoteId,
                ((int)ConferenceApp.RequestedRes.Full).ToString());
            SetActiveSubscriptionId(ConferenceApp.RequestedRes.Full);
            Isminimized = false;
        }
        else if (RemoteConnectionManager.Instance.IsFullscreen)
        {
            Isminimized = true;
            SetMainSubcribeState(true);

            if (SupportARManager.Instance)
            {
                SupportARManager.Instance.SendCommandToUser("SetRequestedRes", RemoteId,
                    ((int)ConferenceApp.RequestedRes.Quarter).ToString());
            }

            SetActiveSubscriptionId(ConferenceApp.RequestedRes.Quarter);
        }
        else
        {
            if (SupportARManager.Instance)
            {
                SupportARManager.Instance.SendCommandToUser("SetRequestedRes", RemoteId,
                    ((int)ConferenceApp.RequestedRes.Half).ToString());
                SetActiveSubscriptionId(ConferenceApp.RequestedRes.Half);
            }

            Isminimized = false;
        }
    }

    #endregion
    #region SaveImage

    public void SaveHighResFrame()
    {
        // The button stays hidden while writing, then goes back to the frozen state at the end.
        // The file goes to Documents/<productName>/Recordings, which is created if it does not
        // exist.
        ToggleDownloadButton(false);
        var recordingPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Application.productName, "Recordings");
        if (!Directory.Exists(recordingPath))
            Directory.CreateDirectory(recordingPath);

        Texture _mainTexture = VideoHolderRef.texture;

        //Create a new Texture2D
        Texture2D texture2D = new Texture2D(_mainTexture.width, _mainTexture.height, TextureFormat.RGBA32, false);

        //Create a new RenderTexture and copy the Texture2D to it
        RenderTexture renderTexture = new RenderTexture(_mainTexture.width, _mainTexture.height, 24);
        // The texture is blitted into a temporary render texture and read back with ReadPixels.
        // ReadPixels reads from the active render texture, so it cannot be called on the source
        // texture directly.
        RenderTexture.active = renderTexture;
        Graphics.Blit(_mainTexture, renderTexture);

        //Copy the RenderTexture to the Texture2D
        texture2D.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);

        // The rotation and negative scales of the on-screen video rect are applied to the pixels,
        // so the saved image matches what the user sees.
        float rotation = VideoRectTransform.eulerAngles.z;
        bool flipX = VideoRectTransform.localScale.x < 0;
        bool flipY = VideoRectTransform.localScale.y < 0;

        texture2D = correctTexture(texture2D, rotation, flipX, flipY);
        var png = texture2D.EncodeToPNG();
        RenderTexture.active = null;
        if (Application.isEditor)
            DestroyImmediate(renderTexture);
        else
            Destroy(renderTexture);
        // The file name is the user's name plus the local time to the second, so two saves within
        // the same second write to the same file.
        var fileName = $"{UserRef.Name}_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.png";
        File.WriteAllBytes(Path.Combine(recordingPath, fileName), png);
        // The toast's openFolder link starts a process on the recordings folder.
        ToastManager.Show("Image saved\t<link=openFolder><#1AA1FF>Open</color></link>", (tuple) => {
            System.Diagnostics.Process.Start(recordingPath);
        }, null, ("openFolder", ""));
        ToggleDownloadButton(IsFreezed);
    }

    Texture2D correctTexture(Texture2D image, float angle, bool flipX, bool flipY)
    {
        var width = image.width;
        var height = image.height;

        // Normalize the angle to the range [0, 360)
        int normalizedAngle = (int)(360 + angle) % 360;

        // Determine new dimensions based on the rotation
        bool isRotated90or270 = normalizedAngle == 90 || normalizedAngle == 270;
        // A 90 or 270 degree turn swaps the output dimensions. For example, a 4x2 input becomes
        // 2x4.
        var newWidth = isRotated90or270 ? height : width;
        var newHeight = isRotated90or270 ? width : height;

        // Get the function to calculate the new coordinates with flipping
        var getNewCoordinates = FlipCoordinates(width, height, flipX, flipY, normalizedAngle);

        // Prepare the pixel arrays
        Color32[] oldPixels = image.GetPixels32();
        // Sized width*height, which equals newWidth*newHeight for every rotation, so the output
        // array always fits.
        Color32[] newPixels = new Color32[width * height];

        // Map old pixels to new pixels with the appropriate rotation and flipping
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                var (targetX, targetY) = getNewCoordinates(x, y);
                // Both arrays are row-major, but the target index uses newWidth. For example, with
                // a 4x2 input turned 90 degrees and no flips, pixel (3,0) maps to (1,3) and lands
                // at index 3*2+1=7.
                newPixels[targetY * newWidth + targetX] = oldPixels[y * width + x];
            }
        }

        // Create a new texture with the new dimensions
        Texture2D rotatedTexture = new Texture2D(newWidth, newHeight, image.format, false);
        rotatedTexture.SetPixels32(newPixels);
        rotatedTexture.Apply();

        return rotatedTexture;
    }

    /// <summary>
    /// Returns a mapper from input pixel to output pixel for the given quarter turn and flips. The
    /// angle has already been truncated to an int, so any value other than exactly 0, 90, 180 or
    /// 270 copies pixels unchanged. In the 180 case, flipping both axes cancels the turn and gives
    /// the identity.
    /// </summary>
    Func<int, int, (int, int)> FlipCoordinates(int width, int height, bool flipX, bool flipY, float rotation)
    {
        return rotation switch
        {
            // No rotation
            0 => (x, y) => flipX && flipY ? (width - x - 1, height - y - 1) :
                           flipX ? (width - x - 1, y) :
                           flipY ? (x, height - y - 1) :
                           (x, y),
            // Rotation by 90 degrees clockwise
            90 => (x, y) => flipX && flipY ? (y, width - x - 1) :
                          flipY ? (y, x) :
                          flipX ? (height - y - 1, width - x - 1) :
                          (height - y - 1, x),
            // Rotation by 180 degrees
            180 => (x, y) => flipX && flipY ? (x, y) :
                            flipX ? (x, height - y - 1) :
                            flipY ? (width - x - 1, y) :
                            (width - x - 1, height - y - 1),
            // Rotation by 270 degrees clockwise
            270 => (x, y) => flipX && flipY ? (height - y - 1, x) :
                            flipY ? (height - y - 1, width - x - 1) :
                            flipX ? (y, x) :
                            (y, width - x - 1),
            _ => (x, y) => (x, y),
        };
    }


    #endregion

    public void OnEnable()
    {
        // Adds the tile to the shared list once, and only when it has a user, then notifies
        // listeners so layout code sees it.
        if (!remoteSupportVideos.Value.Contains(this) && UserRef != null)
        {
            remoteSupportVideos.Value.Add(this);
            remoteSupportVideos.Notify();
        }

        // Enabling or disabling a remote tile makes the virtual camera refresh its subscriber set.
        if (!IsLocal && VirtualCamera.Instance)
        {
            VirtualCamera.Instance.UpdateAllSubscribers();
        }
    }

    public void OnDisable()
    {
        if (!IsLocal && VirtualCamera.Instance)
        {
            VirtualCamera.Instance.UpdateAllSubscribers();
        }
    }

    /// <summary>
    /// Markers are placed only on a frozen frame. Each is spawned from the prefab for its type,
    /// moved to layer 31, and put 2 units along the ray from the captured camera pose, facing the
    /// remote camera. The list lets ClearFreezeMarkers remove them.
    /// </summary>
    public void OnMarkerCreated(MarkerInfo markerInfo)
    {
        if (!IsFreezed)
        {
            return;
        }

        var go = Instantiate(SupportARManager.Instance.MarkerPrefabs[markerInfo.MarkerType]);
        MarkerManager markerManager = go.GetComponent<MarkerManager>();
        markerManager.ThisMarkerInfo = markerInfo;
        markerManager.gameObject.SetActive(true);
        markerManager.Init(true, SupportARManager.Instance.RemoteCamera, false);
        Functions.SetLayerRecursively(markerManager.gameObject, 31);
        FreezeMarkers.Add(markerManager.gameObject);

        var ray = RaycastHL2(markerManager);

        markerManager.transform.position = ray.GetPoint(2);
        markerManager.transform.LookAt(SupportARManager.Instance.RemoteCamera.transform);
        // ARHeadset rotations are offset by -180 degrees. Other systems use MarkerRotation as
        // sent.
        if (markerManager.GetComponent<MarkerManager>().MarkerRotator)
        {
            if (markerInfo.CamFrameInformation.SupportArSystemType == SupportArSystemType.ARHeadset)
            {
                markerManager.GetComponent<MarkerManager>().MarkerRotator.localEulerAngles = new Vector3(0, 0, markerInfo.MarkerRotation - 180);
            }
            else
            {
                markerManager.GetComponent<MarkerManager>().MarkerRotator.localEulerAngles = new Vector3(0, 0, markerInfo.MarkerRotation);
            }
        }
    }

    /// <summary>
    /// Looks up the marker by MarkerId among the freeze markers. Objects without a MarkerManager
    /// are skipped, and an unknown id changes nothing.
    /// </summary>
    public void OnMarkerUpdated(MarkerInfo markerInfo)
    {
        var go = FreezeMarkers.Find(o =>
        {
            MarkerManager markerManager = o.GetComponent<MarkerManager>();
            return markerManager && markerManager.ThisMarkerInfo.MarkerId == markerInfo.MarkerId;
        });

        if (go && go.GetComponent<MarkerManager>().MarkerRotator)
        {
            if (markerInfo.CamFrameInformation.SupportArSystemType == SupportArSystemType.ARHeadset)
            {
                go.GetComponent<MarkerManager>().MarkerRotator.localEulerAngles = new Vector3(0, 0, markerInfo.MarkerRotation - 180);
            }
            else
            {
                go.GetComponent<MarkerManager>().MarkerRotator.localEulerAngles = new Vector3(0, 0, markerInfo.MarkerRotation);
            }
        }
    }

    /// <summary>
    /// Turns a normalized ray point into a world ray from the captured frame's camera. The x
    /// coordinate is mirrored, so RayOutPos (0.25, 0.5) at 1280x720 becomes pixel (960, 360). The
    /// origin is the translation column of Camera2WorldMatrix. The green debug line stays visible
    /// for 10 seconds in the editor.
    /// </summary>
    static Ray RaycastHL2(MarkerManager marker)
    {
        var chachedResolution = new Resolution
        {
            width = (int)marker.ThisMarkerInfo.CamFrameInformation.Resolution.x,
            height = (int)marker.ThisMarkerInfo.CamFrameInformation.Resolution.y
        };

        var position = new Vector2()
        {
            x = (1 - marker.ThisMarkerInfo.RayOutPos.x) * marker.ThisMarkerInfo.CamFrameInformation.Resolution.x,
            y = marker.ThisMarkerInfo.RayOutPos.y * marker.ThisMarkerInfo.CamFrameInformation.Resolution.y
        };

        var ray_cam_coord = LocatableCameraUtils.PixelCoordToWorldCoord(
            marker.ThisMarkerInfo.CamFrameInformation.Camera2WorldMatrix,
            marker.ThisMarkerInfo.CamFrameInformation.ProjectionMatrix,
            chachedResolution,
            position);

        Ray ray = new Ray((Vector3)marker.ThisMarkerInfo.CamFrameInformation.Camera2WorldMatrix.GetColumn(3), ray_cam_coord);
        Debug.DrawRay(ray.origin, ray.direction, Color.green, 10);
        return ray;
    }

    public void OnDrawMarkerCreated(MarkerInfo markerInfo)
    {
        if (!IsFreezed)
        {
            return;
        }

        var droMarkerManager = Instantiate(SupportARManager.Instance.DrawMarkerPrefab).GetComponent<DrawMarkerManager>();
        droMarkerManager.ThisMarkerInfo = markerInfo;
        // Each draw line gets its own copy of the prefab material, so setting its colour and
        // emission does not change other lines that share the original.
        Material newmat = new Material(droMarkerManager.LineRef.material.shader);
        newmat.CopyPropertiesFromMaterial(droMarkerManager.LineRef.material);
        var color = new Color(markerInfo.MarkerColor.x, markerInfo.MarkerColor.y, markerInfo.MarkerColor.z);
        // The colour built from the XYZ components (alpha 1) is stored back into the marker info.
        markerInfo.MarkerColorRef = color;
        newmat.color = color;
        newmat.SetColor("_EmissionColor", color);
        droMarkerManager.LineRef.material = newmat;
        droMarkerManager.LineRef.materials[0] = newmat;

        droMarkerManager.gameObject.SetActive(true);
        PlaceDrawMarker(droMarkerManager);
        LastDrawManager = droMarkerManager;
        FreezeMarkers.Add(droMarkerManager.gameObject);

        Functions.SetLayerRecursively(droMarkerManager.gameObject, 31);
    }

    /// <summary>
    /// A new line is moved to the first ray point, 2 units from the camera, and initialised. Later
    /// calls append another point at the same depth and refresh the line.
    /// </summary>
    public void PlaceDrawMarker(DrawMarkerManager marker, bool isNew = true)
    {
        if (isNew)
        {
            var ray3 = RaycastHL2(marker);
            marker.transform.position = ray3.GetPoint(2);
            marker.Init(SupportARManager.Instance.RemoteCamera);
            marker.UpdateInfo();
        }
        else
        {
            var ray3 = RaycastHL2(marker);
            marker.LinePoints.Add(ray3.GetPoint(2));
            marker.UpdateInfo();
        }
    }

    public void OnDrawMarkerUpdate(MarkerInfo markerInfo)
    {
        if (!IsFreezed)
        {
            return;
        }

        // Updates always extend the line from the most recent OnDrawMarkerCreated.
        LastDrawManager.ThisMarkerInfo = markerInfo;
        PlaceDrawMarker(LastDrawManager, false);

        Functions.SetLayerRecursively(LastDrawManager.gameObject, 31);
    }

    /// <summary>
    /// For ImageOnly streams only the image-freeze flag changes, and the manager is told the
    /// requested state. For other streams the full freeze runs: the download button, a remote
    /// camera pose, and markers cleared so they can be placed fresh on the new frame.
    /// </summary>
    public void SetIsFreezedState(bool state)
    {
        IsImageFreeze = state;
        // The shared paused flag is updated without notifying its listeners.
        isRemoteSupportPaused.SetWithoutNotify(state);
        if (ActiveArFrameInformation.SupportArSystemType == SupportArSystemType.ImageOnly)
        {
            IsImageFreeze = state;
            SupportARManager.Instance.TogglFreeze(state);
            return;
        }

        IsFreezed = state;
        ToggleDownloadButton(state);

        // For flipped streams the freeze image's y scale is forced back to 1 and its x and z
        // scales are kept.
        if (ActiveArFrameInformation.IsStreamFlipped)
            CameraFreezeHolderRef.transform.localScale = new Vector3(CameraFreezeHolderRef.transform.localScale.x, 1, CameraFreezeHolderRef.transform.localScale.z);

        SetActiveFrame();
        SupportARManager.Instance.SetRemoteCameraState(IsFreezed, this, ActiveArFrameInformation);
        // Markers belong to a single frozen frame, so they are cleared both on freeze and on
        // unfreeze.
        ClearFreezeMarkers();
        if (!state)
        {
            // On unfreeze, pan and zoom are reset and the resolution for the current layout is
            // requested again.
            ResetVideoTransform();
            OnUpdateLayout();
        }
    }

    /// <summary>
    /// Centres the video and scales it back to magnitude 1 while keeping each axis's sign. For
    /// example, (-3.2, 3.2) becomes (-1, 1). A zero scale component would divide by zero. Unlike
    /// ResetZoom, the pivot is left as it is.
    /// </summary>
    private void ResetVideoTransform()
    {
        VideoRectTransform.localPosition = Vector3.zero;
        Vector3 scale = VideoRectTransform.localScale;
        scale.x /= Mathf.Abs(scale.x);
        scale.y /= Mathf.Abs(scale.y);
        VideoRectTransform.localScale = scale;
    }

    public void GetActiveFrame()
    {
        var mframeInformation = RecivedArFrameInformation.Find(information => information.FrameId == ActiveFrameId);

        if (mframeInformation != null)
        {
            ActiveArFrameInformation = mframeInformation;

            // Video visibility and the updating flag follow the chosen frame's IsVideo.
            VideoHolderRef.gameObject.SetActive(ActiveArFrameInformation.IsVideo);
            updating = ActiveArFrameInformation.IsVideo;
            if (ActiveArFrameInformation == null && RecivedArFrameInformation != null && RecivedArFrameInformation.Count > 0)
            {
                ActiveArFrameInformation = RecivedArFrameInformation.Last();
            }
            if (IsFullscreen())
            {
                SupportARManager.Instance.ActiveSupportArFrameInformation = ActiveArFrameInformation;
            }

            // The freeze pose comes from the matrix: column 3 is the position, the negated column
            // 2 is the forward direction and column 1 is up.
            FreezePos = mframeInformation.Camera2WorldMatrix.GetColumn(3);
            FreezeRot = Quaternion.LookRotation(-mframeInformation.Camera2WorldMatrix.GetColumn(2), mframeInformation.Camera2WorldMatrix.GetColumn(1)).eulerAngles;
        }
    }

    public void SetVideoRotation(float zRotation)
    {
        // When the angle changes, the rect is recentred on its parent, so a rotation does not
        // leave the frame off-centre.
        bool needsRelocatetion = !(VideoHolderRef.transform.localEulerAngles.z == zRotation);
        VideoHolderRef.transform.localEulerAngles = new Vector3(0, 0, zRotation);
        if (needsRelocatetion)
            VideoRectTransform.position = VideoRectTransform.parent.position;
    }

    [ContextMenu("setFrame")]
    public void SetActiveFrame()
    {
        SupportARManager.Instance.SetRemoteCameraLocation(ActiveArFrameInformation);
    }

    public void UpdateRemoteFrame()
    {
        // Portrait frames swap the parent's width and height and rotate by 90 degrees. For
        // example, a 1920x1080 parent gives an image 1080 wide and 1920 high, turned to fit.
        if (ActiveArFrameInformation.ScreenOrientation == ScreenOrientation.Portrait || ActiveArFrameInformation.ScreenOrientation == ScreenOrientation.PortraitUpsideDown)
        {
            CameraFreezeHolderRef.rectTransform.sizeDelta = new Vector2(CameraFreezeHolderParentRef.sizeDelta.y, CameraFreezeHolderParentRef.sizeDelta.x);

            CameraFreezeHolderRef.rectTransform.localEulerAngles = new Vector3(0, 0, 90);
        }
        else
        {
            CameraFreezeHolderRef.rectTransform.sizeDelta = new Vector2(CameraFreezeHolderParentRef.sizeDelta.x, CameraFreezeHolderParentRef.sizeDelta.y);

            CameraFreezeHolderRef.rectTransform.localEulerAngles = new Vector3(0, 0, 0);
        }
    }

    public void ClearFreezeMarkers()
    {
        if (FreezeMarkers.Count > 0)
        {
            foreach (GameObject o in FreezeMarkers)
            {
                Destroy(o);
            }

            FreezeMarkers.Clear();
        }
    }

    /// <summary>
    /// Removes only the most recently added marker and does nothing when the list is empty.
    /// </summary>
    public void ClearLastFreeze()
    {
        if (FreezeMarkers.Count > 0)
        {
            Destroy(FreezeMarkers[FreezeMarkers.Count - 1]);
            FreezeMarkers.RemoveAt(FreezeMarkers.Count - 1);
        }
    }

    private void SetDrawPanelStateByFrameInfo(SupportARFrameInformation info)
    {
        // Drawing is offered only on back-camera frames that are not screen shares.
        var newState = !info.IsFrontCamera && !info.IsScreenShare;
        UpdateDrawButtonVisibility(newState);
    }

    public void OnFrameInfoAdded(SupportARFrameInformation info)
    {
        try
        {
            if (info.SupportArSystemType == SupportArSystemType.ARHeadset && !WasCornersSet)
            {
                WasCornersSet = true;
                Corners = CornersHL2;
            }
            SetDrawPanelStateByFrameInfo(info);
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }

        // Keeps the buffer at MaxFrameCounter entries: at the limit, the oldest entry is removed
        // before the new one is added.
        if (RecivedArFrameInformation.Count >= SupportARManager.MaxFrameCounter)
        {
            RecivedArFrameInformation.RemoveAt(0);
        }

        RecivedArFrameInformation.Add(info);

        // The pose is updated only for the fullscreen tile and only when the frame carries camera
        // matrices, meaning it is not ImageOnly.
        if (IsFullscreen())
        {
            if (info.SupportArSystemType != SupportArSystemType.ImageOnly)
            {
                LastPos = info.Camera2WorldMatrix.GetColumn(3);
                LastRot = Quaternion.LookRotation(-info.Camera2WorldMatrix.GetColumn(2),
                    info.Camera2WorldMatrix.GetColumn(1)).eulerAngles;
            }
        }

        LastId = info.FrameId;

        IsScreenShare = info.IsScreenShare;

        if (IsMutedGameObject)
        {
            IsMutedGameObject.SetActive(info.isMuted);
        }

        // While frozen, new info is buffered but the active info keeps describing the frozen
        // frame.
        if (!IsFreezed)
        {
            ActiveArFrameInformation = info;
        }

        // Screen shares and ARHeadset video use the screen-share flip, and other video uses the
        // regular flip. The sign test on y avoids flipping again on every frame.
        if (ActiveArFrameInformation.IsVideo || ActiveArFrameInformation.IsScreenShare)
        {
            if (ActiveArFrameInformation.IsScreenShare || ActiveArFrameInformation.SupportArSystemType == SupportArSystemType.ARHeadset)
            {
                if (VideoHolderRef.transform.localScale.y > 0)
                {
                    SetScreenShareState();
                }
            }
            else if (!ActiveArFrameInformation.IsScreenShare && ActiveArFrameInformation.SupportArSystemType != SupportArSystemType.ARHeadset)
            {
                if (VideoHolderRef.transform.localScale.y < 0)
                {
                    SetRegularState();
                }
            }
        }
    }

    /// <summary>
    /// Leaves the holder with positive y and negative x scale, which is the same horizontal mirror
    /// Init sets for the desktop local tile.
    /// </summary>
    public void SetRegularState()
    {
        IsScreenShare = false;
        if (VideoHolderRef.transform.localScale.y < 0)
        {
            FlipVideoHolderVertically();
        }

        if (VideoHolderRef.transform.localScale.x > 0)
        {
            FlipVideoHolderHorizontally();
        }
    }

    /// <summary>
    /// Leaves the holder with negative y and positive x scale.
    /// </summary>
    public void SetScreenShareState()
    {
        IsScreenShare = true;
        if (VideoHolderRef.transform.localScale.y > 0)
        {
            FlipVideoHolderVertically();
        }

        if (VideoHolderRef.transform.localScale.x < 0)
        {
            FlipVideoHolderHorizontally();
        }
    }

    private void FlipVideoHolderHorizontally()
    {
        var scale = VideoHolderRef.transform.localScale;
        scale.x = -scale.x;
        VideoHolderRef.transform.localScale = scale;
    }

    private void FlipVideoHolderVertically()
    {
        var scale = VideoHolderRef.transform.localScale;
        scale.y = -scale.y;
        VideoHolderRef.transform.localScale = scale;
    }

    /// <summary>
    /// Batch form of the metadata handler. It only adjusts TexCordMulti and trims the buffer,
    /// without the per-frame state updates of OnFrameInfoAdded. An empty list throws inside the try
    /// block and is only logged.
    /// </summary>
    public void OnFraemInfoAdded(List<SupportARFrameInformation> info)
    {
        try
        {
            if (info[0].SupportArSystemType == SupportArSystemType.ARHeadset)
            {
                TexCordMulti.y = 0;
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }

        // Once the buffer is over the limit, it drops as many of the oldest entries as the
        // incoming batch holds.
        if (RecivedArFrameInformation.Count > SupportARManager.MaxFrameCounter)
        {
            RecivedArFrameInformation.RemoveRange(0, info.Count);
        }

        RecivedArFrameInformation.AddRange(info);
    }

    public void OnFrameUpdate(byte[] frame, int width, int height, double timeStamp = 0)
    {
        QueuedDecoderFrame item = new QueuedDecoderFrame();
        item.Data = frame;
        item.width = width;
        item.height = height;
        item.TimeStamp = Time.realtimeSinceStartupAsDouble;
        QueuedDecoderFrames.Add(item);
    }

    public void DecodeThreaded(byte[] frame, int width, int height)
    {
        // The decoder is rebuilt whenever the frame size changes. For example, a switch from
        // 1280x720 to 640x360 stops the old bridge and initialises a new one.
        if (VP8DecoderRef == null || VP8DecoderRef.width != width || VP8DecoderRef.height != height)
        {
            if (VP8DecoderRef != null)
            {
                VP8DecoderRef.Stop();
            }

            CreateDecoder(width, height);
        }

        VP8DecoderRef.Decoder.IsFreezed = IsFreezed;
        
        // Sets the output scale: 1 in fullscreen, 0.2 in a grid of more than 3 tiles, 0.4 in a
        // grid of up to 3 tiles, and 0.2 when another tile is fullscreen. With 4 tiles and none
        // fullscreen the scale is 0.2.
        if (!IsScreenShare && !IsFreezed)
        {
            if (IsFullscreen())
                VP8DecoderRef.Decoder.SetScale(1);
            else if (remoteSupportVideos.Value.Count > 3 && currentVideoInFullscreen.Value == null)
                VP8DecoderRef.Decoder.SetScale(0.2f);
            else if (currentVideoInFullscreen.Value == null)
                VP8DecoderRef.Decoder.SetScale(0.4f);
            else
                VP8DecoderRef.Decoder.SetScale(0.2f);
        }

        VP8DecoderRef.Decode(frame);
        VP8DecoderRef.Decoder.IsDecodingFrame = false;
        // Because && binds tighter than ||, both halves require the tile to be unfrozen. Rotation
        // changes go through Dispatcher.Current.BeginInvoke instead of being applied here.
        if (!IsFreezed && IsLandscape != IsLandscapeActive || (ForceUpdateOrientation && !IsFreezed))
        {
            IsLandscapeActive = IsLandscape;
            if ((IsLandscapeActive))
            {
                Dispatcher.Current.BeginInvoke(() => SetVideoRotation(0));
            }
            else
            {
                Dispatcher.Current.BeginInvoke(() => SetVideoRotation(-90));
            }

            ForceUpdateOrientation = false;
        }
    }

    private void CreateDecoder(int width, int height)
    {
        VP8DecoderRef = new DecoderBridge();
        VP8DecoderRef.width = width;
        VP8DecoderRef.height = height;
        VP8DecoderRef.Init();
    }

    public void OnVideoFrameDecode()
    {
        // Minimized tiles skip some frames, as decided by ShouldUpdateTexture.
        if (!ShouldUpdateTexture())
        {
            return;
        }

        // The texture is recreated when the decoder's target size changes. The RGB24 format needs
        // exactly width*height*3 bytes, for example 1280*720*3 = 2764800.
        if (!VP8DecoderRef.Texture2DRef ||
            VP8DecoderRef.Texture2DRef.width != VP8DecoderRef.Decoder.TargetWidth ||
            VP8DecoderRef.Texture2DRef.height != VP8DecoderRef.Decoder.TargetHeight)
        {
            Debug.Log(
                $"Creating new texture {VP8DecoderRef.Decoder.TargetWidth} {VP8DecoderRef.Decoder.TargetHeight}");
            VP8DecoderRef.Texture2DRef = new Texture2D(VP8DecoderRef.Decoder.TargetWidth,
                VP8DecoderRef.Decoder.TargetHeight, TextureFormat.RGB24, false);
        }

        if (VP8DecoderRef.Decoder.LastDecodedData != null &&
            VP8DecoderRef.Decoder.LastDecodedData.Length != 0 &&
            VP8DecoderRef.Decoder.IsNewFrameAvailable)
        {
            // The decoded byte array is locked while it is copied into the texture and cleared
            // afterwards.
            lock (VP8DecoderRef.Decoder.LastDecodedData)
            {
                try
                {
                    VP8DecoderRef.Texture2DRef.LoadRawTextureData(VP8DecoderRef.Decoder.LastDecodedData);
                    VP8DecoderRef.Texture2DRef.Apply(false);
                    VP8DecoderRef.Decoder.ClearLastDecodedData();
                }
                catch (Exception e)
                {
                    Debug.LogError(
                        $"Failed setting texture Expcted {VP8DecoderRef.Texture2DRef.width * VP8DecoderRef.Texture2DRef.height * 3} got{VP8DecoderRef.Decoder.LastDecodedData.Length} {e}");
                }
            }

            OnVideoFrameUpdate(VP8DecoderRef.Texture2DRef);
        }

        // Unlike DecodeThreaded, this runs from Update, so the rotation is applied directly.
        if (!IsFreezed && IsLandscape != IsLandscapeActive)
        {
            IsLandscapeActive = IsLandscape;
            if ((IsLandscapeActive))
            {
                SetVideoRotation(0);
            }
            else
            {
                SetVideoRotation(-90);
            }
        }
    }

    int updateFrameCounter = 0;

    /// <summary>
    /// With the counter starting at 0, the first skipped call raises it to 1 and returns false. The
    /// next raises it to 2, resets it and returns true. A minimized non-screen-share tile therefore
    /// shows every second frame.
    /// </summary>
    private bool ShouldUpdateTexture()
    {
        if (IsScreenShare || !Isminimized)
        {
            return true;
        }


        updateFrameCounter++;
        if (updateFrameCounter > 1)
        {
            updateFrameCounter = 0;
            return true;
        }

        return false;
    }

    public void OnVideoFrameUpdate(Texture2D tex)
    {
        if (VideoHolderRef.texture != tex)
        {
            VideoHolderRef.texture = tex;
        }

        if (!VideoHolderRef.gameObject.activeSelf)
        {
            VideoHolderRef.gameObject.SetActive(true);
        }

        // Any shown frame restarts the 3-second no-video timeout.
        updateTimeCounter = 0;
        updating = true;

        // In fullscreen live video, the remote camera is moved to the pose of the matching
        // buffered frame.
        if (RecivedArFrameInformation.Count > 0)
            if (IsFullscreen() && !IsFreezed && ActiveArFrameInformation.IsVideo)
            {
                GetActiveFrame();
                SupportARManager.Instance.SetRemoteCameraLocation(ActiveArFrameInformation);
            }
    }

    public void SetTalkEvent(bool state)
    {
        // A true value always refreshes the timestamp. Events fire only when the talking state
        // actually changes.
        if (state)
        {
            LastTalkEvent = Time.time;
        }

        if (IsTalking != state)
        {
            IsTalking = state;
            OnTalkEvent.Invoke(state);
            onTalk?.Invoke(state);
        }
    }

    [Header("Services")]
    [SerializeField]
    private Frontline.ScriptableData.Services.MobileFlashLightService mobileFlashLightService;

    #region Buttons

    /// <summary>
    /// Expects IsLocal and UserRef to be set first. InitButtons adds its handlers on every call, so
    /// calling Init twice subscribes them twice.
    /// </summary>
    public void Init()
    {
        noiseSuppressionButton.SetIsOnWithoutNotify(DoNoiseSuppression);
        drawButton.SetIsOnWithoutNotify(isRemoteSupportDrawMenuOpen.Value);
        InitButtons();
        ChalkBoardRaycasterRef.IsLocalMarking = IsLocal;
        if (IsLocal)
        {
            AddLocalParticipant();
            userInitialsImage.gameObject.SetActive(true);
            this.participant.IsGuest = ApplicationConfig.IsLoggedAsGuest;
            Functions.SetAvatar(this.participant, userInitialsImage, userInitialsText);
            LocalRemoteViewHolder = this;
            IsLocalEvent.Invoke();

            // Points every PostRenderToRenderTexture in the scene at this tile's video image.
            foreach (PostRenderToRenderTexture postRender in FindObjectsOfType<PostRenderToRenderTexture>())
            {
                postRender.RawImageTarget = VideoHolderRef;
            }

            SetUserName(UserRef.GetFullName());

            if (ApplicationConfig.IsDesktop())
            {
                // The local desktop preview is mirrored horizontally.
                VideoHolderRef.transform.localScale = new Vector3(-1f, 1f, 1f);
            }
        }
        SetupMobileToggleButton(IsLocal);
    }

    private void InitButtons()
    {
        toGridButton.clicked += ExitFullScreen;

        noiseSuppressionButton.onValueChanged += (val) =>
        {
            DoNoiseSuppression = val;
        };

        drawButton.onValueChanged += OnDrawButtonClicked;

        maximizeButton.clicked += EnterFullScreen;

        UpdateDrawButtonVisibility();
    }

    private void SetupMobileToggleButton(bool isLocal)
    {
    }

    void ToggleMobileFlashLight(bool state)
    {
        mobileFlashLightService?.ToggleFlashLight(state);
    }

    void ToggleMobileCameraMode()
    {
        // Switching to the front camera turns the flashlight off and hides its button. Switching
        // back shows the button only if the service reports flashlight support.
        isMobileFrontCameraVariable.Value = !isMobileFrontCameraVariable.Value;

        if (isMobileFrontCameraVariable.Value)
        {
            mobileFlashLightService?.ToggleFlashLight(false);
            flashLightButton.SetIsOnWithoutNotify(false);
            mobileFlashLightButtonHolder.SetActive(false);
        }
        else if (mobileFlashLightService.FlashLightSupported())
        {
            mobileFlashLightButtonHolder.SetActive(true);
        }
        UpdateDrawButtonVisibility();
    }

    public void EnterFullScreen()
    {
        if (currentVideoInFullscreen.Value != this)
        {
            // Becoming fullscreen is published through the shared variable, then the grid,
            // maximize and noise-suppression buttons and the draw button are updated to match.
            currentVideoInFullscreen.Value = this;
        }

        SetGridButtonVisibility(true);
        SetMaximizeButtonVisibility(false);
        SetNoiseSuppressionButtonVisibility(true);
        RemoteConnectionManager.Instance.SetActivView(this);
        UpdateDrawButtonVisibility();
    }
    void ExitFullScreen()
    {
        if (currentVideoInFullscreen.Value == this)
        {
            currentVideoInFullscreen.Value = null;
        }

        SetMaximizeButtonVisibility(true);
        SetGridButtonVisibility(false);
        SetNoiseSuppressionButtonVisibility(false);
        UpdateDrawButtonVisibility();
    }

    public void ShowText()
    {
        if (UserNameRef)
        {
            UserNameRef.gameObject.SetActive(true);
        }
    }

    public void HideText()
    {
        if (UserNameRef)
        {
            UserNameRef.gameObject.SetActive(false);
        }
    }

    public void ResetToggles(bool showMaximizeToggle)
    {
        SetMaximizeButtonVisibility(showMaximizeToggle);
        SetGridButtonVisibility(false);
        UpdateDrawButtonVisibility(false);
        // Clears IsFreezed directly, without the decoder, marker or camera updates that
        // SetIsFreezedState performs.
        IsFreezed = false;
    }

    private void SetMaximizeButtonVisibility(bool show)
    {
        // On headsets the maximize and grid buttons are always hidden, whatever is requested.
        if (ApplicationConfig.IsHeadset())
        {
            if (maximizeButton)
            {
                maximizeButton.gameObject.SetActive(false);
            }

            return;
        }

        if (maximizeButton)
        {
            maximizeButton.gameObject.SetActive(show);
        }
    }

    private void SetGridButtonVisibility(bool show)
    {
        if (ApplicationConfig.IsHeadset())
        {
            if (toGridButton)
            {
                toGridButton.gameObject.SetActive(false);
            }

            return;
        }

        if (toGridButton)
        {
            // The grid button is also hidden when this is the only tile in the call.
            toGridButton.gameObject.SetActive(show && !IsOnlyOneInCall());
        }
    }

    public void ResetDrawButtonToggle()
    {
        drawButton.SetIsOnWithoutNotify(isRemoteSupportDrawMenuOpen.Value);
    }

    #endregion Buttons

    #region Fullscreen

    public void Single()
    {
    }

    public void UpdateFullscreen()
    {
        // Controls inside the video rect respond only while this tile is fullscreen.
        VideoRectTransform.GetComponent<CanvasGroup>().interactable = IsFullscreen();
    }

    public void OnFullscreen()
    {
        RemoteConnectionManager.Instance.SetUserFullscreen(this);
    }

    public void OnGeneralView()
    {
        RemoteConnectionManager.Instance.SetGeneralLayout();
    }

    #endregion Fullscreen

    #region HiresFrames

    public void OnHiresFrameReceived(byte[] msg)
    {
        if (msg == null || msg.Length < 5)
        {
            Debug.LogError("High res frame message is too short");
            return;
        }

        // The message layout is one leading byte, a 4-byte Int32 JSON length in the machine's byte
        // order, the UTF-8 JSON, then the encoded image. For a 1000-byte message with length 200,
        // the JSON is bytes 5 to 204 and the image is the remaining 795 bytes.
        int jsonLength = BitConverter.ToInt32(msg.Skip(1).Take(4).ToArray(), 0);
        if (jsonLength < 0 || jsonLength > msg.Length - 5)
        {
            Debug.LogError($"High res frame message has invalid header length {jsonLength}");
            return;
        }

        byte[] json = msg.Skip(5).Take(jsonLength).ToArray();
        byte[] texture = msg.Skip(5 + jsonLength).ToArray();
        string jsonString = System.Text.Encoding.UTF8.GetString(json);
        SupportARFrameInformation frameInformation = JsonConvert.DeserializeObject<SupportARFrameInformation>(jsonString);
        ActiveArFrameInformation = frameInformation;
        // The frozen frame is treated as landscape, so UpdateRemoteFrame does not rotate it.
        ActiveArFrameInformation.ScreenOrientation = ScreenOrientation.LandscapeLeft;
        SetIsFreezedState(true);

        // LoadImage resizes the texture to the dimensions of the encoded image
        VP8DecoderRef.Texture2DRef = new Texture2D(2, 2, TextureFormat.RGB24, false);
        // Requires VP8DecoderRef to exist already, since the image is loaded into its texture.
        ImageConversion.LoadImage(VP8DecoderRef.Texture2DRef, texture);
        OnVideoFrameUpdate(VP8DecoderRef.Texture2DRef);

        ToastManager.ShowInstantly("High Res Frame Received", 2);
        // Mobile AR and headset types also queue a zero rotation on the holder. All listed types
        // then set ForceUpdateOrientation. Any other type throws after the frame has already been
        // frozen and shown.
        switch (ActiveArFrameInformation.SupportArSystemType)
        {
            case SupportArSystemType.MobileAR:
            case SupportArSystemType.ARWithHistory:
                Dispatcher.Current.BeginInvoke(() =>
                {
                    VideoHolderRef.transform.localEulerAngles = new Vector3(0, 0, 0);
                });

                goto case SupportArSystemType.ImageOnly;
            case SupportArSystemType.ARHeadset:
                Dispatcher.Current.BeginInvoke(() =>
                {
                    VideoHolderRef.transform.localEulerAngles = new Vector3(0, 0, 0);
                });

                goto case SupportArSystemType.ImageOnly;
            case SupportArSystemType.ImageOnly:
            case SupportArSystemType.A6:
                ForceUpdateOrientation = true;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    #endregion

    #region SubRooms

    public void SetMainSubcribeState(bool state, bool force = false)
    {
        // Repeated calls with the same state do nothing unless force is set.
        if (IsLocal ||
            (IsSubscribedToRoom == state && !force))
        {
            return;
        }

        if (state)
        {
            // Joining the High room also requests a keyframe from that user.
            RemoteSupportManager.Instance.JoinRoom("dynamic" + RemoteId.SID + "High");
            IsSubscribedToRoom = true;
            RemoteSupportManager.Instance.RequestKeyframeFromUser(RemoteId.SID);
        }
        else
        {
            // Leaving is skipped while the newest frame info is a screen share. With no frame info
            // at all, the tile leaves.
            if (RecivedArFrameInformation.Count > 0)
            {
                if (!(RecivedArFrameInformation[RecivedArFrameInformation.Count - 1].IsScreenShare))
                {
                    LeaveMainRoom();
                }
            }
            else
                LeaveMainRoom();
        }
    }

    private void LeaveMainRoom()
    {
        if (IsLocal)
        {
            return;
        }

        RemoteSupportManager.Instance.LeaveRoom("dynamic" + RemoteId.SID + "High");
        IsSubscribedToRoom = false;
    }

    public void OnReconnecting()
    {
        SetUserName("Reconnecting...");
    }

    public void OnReconnected()
    {
        SetUserName(UserRef.GetFullName());
    }

    public void OnHeartBeat()
    {
        LastHeartBeat = Time.realtimeSinceStartupAsDouble;
    }
    #endregion

    #region Avatar

    void AddLocalParticipant()
    {
        var user = ApplicationConfig.ActiveUser;
        participant = Participant.CopyFromUser(user, AddDeviceType: false);
    }

    // Wait for participants manager to be ready before adding participant
    IEnumerator AddParticipantWhenReady()
    {
        // Waits until the meeting manager exists, then until its participants manager reports
        // ready, and only then adds the participant.
        yield return new WaitWhile(() => SupportARMeetingManager.Instance == null);
        yield return new WaitUntil(SupportARMeetingManager.Instance.ParticipantsManagerIsReady);
        SupportARMeetingManager.Instance.AddParticipant(participant);
    }

    public IEnumerator AddParticipant(SupportARFrameInformation frameInfo)
    {
        if (IsLocal)
        {
            yield break;
        }

        // Hidden until a participant is found, then shown with that participant's avatar.
        userInitialsImage.gameObject.SetActive(false);

        float counter = 0;
        Participant tempParticipant = null;
        // Polls the shared participant list every 0.5 s for a DeviceID equal to the frame's
        // DeviceGUID. A null list counts as not found, and the loop has no upper bound.
        while (tempParticipant == null)
        {
            // Try to find participant
            tempParticipant = participantsList.Value?.Find(p => p.DeviceID == frameInfo.DeviceGUID);
            yield return new WaitForSeconds(0.5f);
            counter += 0.1f;
        }

        this.participant = tempParticipant;

        if (userInitialsImage)
        {
            userInitialsImage.gameObject.SetActive(true);

            Functions.SetAvatar(this.participant, userInitialsImage, userInitialsText);
        }

        // Guests show GuestName. Everyone else shows Name and LastName joined by a space.
        SetUserName(participant.IsGuest ? participant.GuestName : participant.Name + " " + participant.LastName);
        OnUserName?.Invoke(participant.IsGuest ? participant.GuestName : participant.Name + " " + participant.LastName);
    }

    #endregion

    public void SetMinimizedState(bool isRemoteSmall, RemoteViewHolder currentMaximizedVideo = null)
    {
        // In small state the maximize, grid and noise-suppression buttons are hidden.
        SetMaximizeButtonVisibility(!isRemoteSmall && !IsFullscreen());
        SetGridButtonVisibility(!isRemoteSmall && IsFullscreen());
        noiseSuppressionButton.gameObject.SetActive(!isRemoteSmall);

        if (isRemoteSupportInSmallState.Value != isRemoteSmall)
        {
            isRemoteSupportInSmallState.Value = isRemoteSmall;
        }

        ToggleCameraSwitchButton(!isRemoteSmall && isProcessingVideoRemoteSupportVariable.Value);
        UpdateDrawButtonVisibility();

        // In small state only one tile stays active: the given maximized tile, or the local tile
        // when none is given. Outside small state every tile is active.
        if (currentMaximizedVideo)
        {
            gameObject.SetActive((currentMaximizedVideo == this & isRemoteSmall) || !isRemoteSmall);
        }
        else
            gameObject.SetActive((IsLocal & isRemoteSmall) || !isRemoteSmall);
    }

    private void SetUserName(string name)
    {
        UserNameRef.text = name;
    }

    private void ToggleChalkState(bool state)
    {
        ChalkBoardRaycasterRef.enabled = state;
    }

    private void SetVideoScale(Vector2 mousePosition, float scale)
    {
        scale = Mathf.Clamp(scale, 1, maxScale);
        // Nothing changes when the clamped scale equals the current magnitude, for example when
        // scrolling out while already at 1.
        if (scale == Mathf.Abs(VideoRectTransform.localScale.x)) return;
        Vector3 transformScale = VideoRectTransform.localScale;
        float signX = Mathf.Sign(transformScale.x);
        float signY = Mathf.Sign(transformScale.y);
        transformScale = new Vector3(signX * scale, signY * scale, 1);

        var canvas = VideoRectTransform.GetRootCanvas();
        // The pivot moves to the cursor as a fraction of the canvas pixel rect, so the point under
        // the cursor stays in place while the scale changes.
        var pivotPoint = new Vector2(mousePosition.x / canvas.pixelRect.width, mousePosition.y / canvas.pixelRect.height);
        VideoRectTransform.pivot = pivotPoint;
        // Compensates for the pivot move. For example, going from scale 1 to 1.5 on an
        // 800-unit-wide rect with pivot x 0.25 gives a difference of 400, which shifts x by
        // 400*0.25 = 100 times the x sign.
        var diffScale = (transformScale - VideoRectTransform.localScale) * VideoRectTransform.rect.size;
        VideoRectTransform.localPosition = new Vector3(VideoRectTransform.localPosition.x + diffScale.x * (0.5f - pivotPoint.x) * signX,
            VideoRectTransform.localPosition.y + diffScale.y * (0.5f - pivotPoint.y) * signY, VideoRectTransform.localPosition.z);
        VideoRectTransform.localScale = transformScale;

        // The result is then pushed back so the image keeps covering its parent.
        VideoRectTransform.position = GetNewPosition(VideoRectTransform.position);
    }

    void ResetZoom()
    {
        // Unlike ResetVideoTransform, this sets scale to +1 on every axis, which also drops flips,
        // and puts the pivot back at the centre.
        VideoRectTransform.localScale = new Vector3(1, 1, 1);
        VideoRectTransform.localPosition = Vector3.zero;
        VideoRectTransform.pivot = new Vector2(0.5f, 0.5f);
    }

    private void DragVideoBegin()
    {
        mouseDownPosition = Input.mousePosition;
        mouseDownVideoPosition = VideoRectTransform.position;

        // The chalk raycaster is disabled during a pan so the drag does not draw. OnEndDrag
        // enables it again.
        ToggleChalkState(false);
    }

    private void MoveVideoOnDrag()
    {
        // At zoom 1 or less there is nothing to pan, so the image snaps back to centre.
        if (Mathf.Abs(VideoRectTransform.localScale.x) <= 1 || Mathf.Abs(VideoRectTransform.localScale.y) <= 1)
        {
            VideoRectTransform.localPosition = Vector3.zero;
            return;
        }
        var delta = Input.mousePosition - mouseDownPosition;
        VideoRectTransform.position = GetNewPosition(mouseDownVideoPosition + delta);
    }

    /// <summary>
    /// If the current image fits inside the parent on an axis, it is centred on that axis.
    /// Otherwise the new position is pushed so no parent edge is left uncovered. The size is
    /// rotated by localRotation, so a 90 degree turn swaps width and height.
    /// </summary>
    private Vector3 GetNewPosition(Vector3 newPosition)
    {
        var newParent = (RectTransform)VideoRectTransform.parent;

        var height = VideoRectTransform.rect.height * VideoRectTransform.localScale.y;
        var width = VideoRectTransform.rect.width * VideoRectTransform.localScale.x;
        var viewportSize = VideoRectTransform.localRotation * new Vector3(width, height, 0);
        viewportSize.x = Mathf.Abs(viewportSize.x);
        viewportSize.y = Mathf.Abs(viewportSize.y);
        var parentHeightWorld = Mathf.Abs(newParent.rect.height);
        var parentWidthWorld = Mathf.Abs(newParent.rect.width);
        var topWorld = VideoRectTransform.position.y + viewportSize.y / 2;
        var bottomWorld = VideoRectTransform.position.y - viewportSize.y / 2;
        var leftWorld = VideoRectTransform.position.x - viewportSize.x / 2;
        var rightWorld = VideoRectTransform.position.x + viewportSize.x / 2;
        var newTopWorld = newPosition.y + viewportSize.y / 2;
        var newBottomWorld = newPosition.y - viewportSize.y / 2;
        var newLeftWorld = newPosition.x - viewportSize.x / 2;
        var newRightWorld = newPosition.x + viewportSize.x / 2;
        var parentTopWorld = newParent.position.y + parentHeightWorld / 2;
        var parentBottomWorld = newParent.position.y - parentHeightWorld / 2;
        var parentLeftWorld = newParent.position.x - parentWidthWorld / 2;
        var parentRightWorld = newParent.position.x + parentWidthWorld / 2;

        if (topWorld < parentTopWorld && bottomWorld > parentBottomWorld)
        {
            newPosition.y = VideoRectTransform.parent.position.y;
        }
        else
        {
            if (newTopWorld < parentTopWorld)
            {
                // For example, with the parent top at 540 and the new image top at 500, the
                // position moves up by 40 so the edges line up.
                newPosition.y += parentTopWorld - newTopWorld;
            }

            if (newBottomWorld > parentBottomWorld)
            {
                newPosition.y -= newBottomWorld - parentBottomWorld;
            }
        }

        if (leftWorld > parentLeftWorld && rightWorld < parentRightWorld)
        {
            newPosition.x = VideoRectTransform.parent.position.x;
        }
        else
        {
            if (newLeftWorld > parentLeftWorld)
            {
                newPosition.x -= newLeftWorld - parentLeftWorld;
            }

            if (newRightWorld < parentRightWorld)
            {
                newPosition.x += parentRightWorld - newRightWorld;
            }
        }

        return newPosition;
    }

    public void OnBeginDrag(BaseEventData eventData)
    {
        if (!CanDragVideo) return;

        bool pressingDragKey = IsPressingDragKey(eventData);

        if (!pressingDragKey) return;

        DragVideoBegin();
    }

    public bool CanDragVideo
    {
        // Pan and zoom work only on the fullscreen tile while it is frozen.
        get { return IsFullscreen() && IsFreezed; }
    }

    public void OnDrag(BaseEventData eventData)
    {
        if (!CanDragVideo) return;

        bool pressingDragKey = IsPressingDragKey(eventData);

        if (!pressingDragKey) return;

        MoveVideoOnDrag();
    }

    /// <summary>
    /// Returns false unless this tile is fullscreen. Otherwise the local tile answers from the
    /// shared mobile camera flag and remote tiles from the active frame info.
    /// </summary>
    public bool IsFullscreenFrontCamera()
    {
        if (currentVideoInFullscreen.Value != this)
        {
            return false;
        }

        return IsLocal ? !isMobileFrontCameraVariable.Value : ActiveArFrameInformation.IsFrontCamera;
    }

    /// <summary>
    /// Middle and right buttons always pan. The left button pans only while the DrawPanAlone hotkey
    /// is held. The event is cast to PointerEventData, so it must be a pointer event.
    /// </summary>
    public bool IsPressingDragKey(BaseEventData eventData)
    {
        // Allow using RMB/MMB or LMB alone
        PointerEventData.InputButton pressedMouseButton = ((PointerEventData)eventData).button;
        switch (pressedMouseButton)
        {
            case PointerEventData.InputButton.Middle:
            case PointerEventData.InputButton.Right:
                return true;
            default:
                if (HotkeyManager.IsKey(HotKey.DrawPanAlone) && ((PointerEventData)eventData).button == PointerEventData.InputButton.Left)
                {
                    return true;
                }
                return false;
        }
    }

    public void OnEndDrag(BaseEventData eventData)
    {
        if (!CanDragVideo) return;
        ToggleChalkState(true);
    }

    public void OnScroll(BaseEventData eventData)
    {

        if (!CanDragVideo) return;
        float scalef = Mathf.Abs(VideoRectTransform.localScale.x);
        // Each scroll step changes the scale magnitude by 0.1. For example, scale 2 with scroll 1
        // becomes 2.1, clamped later to 1 to 10.
        scalef += ((PointerEventData)eventData).scrollDelta.y * 0.1f;
        SetVideoScale(((PointerEventData)eventData).position, scalef);

        // Zoom on touchscreen
        if (Input.touchCount == 2)
        {
            // get touches, calculates their previous position and current positions
            // then calculates the difference between the positions in both positions
            // that tells the magnitude of the pinch
            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            // Pinching adds 0.01 per pixel of change in finger distance. Fingers moving 100 px
            // further apart add 1.0 on top of the scroll result.
            scalef -= deltaMagnitudeDiff * 0.01f;

            SetVideoScale(((PointerEventData)eventData).position, scalef);
        }
    }

    void OnDrawButtonClicked(bool state)
    {
        // Only the fullscreen tile, or the local tile alone in the call, may open or close the
        // shared draw menu.
        if (IsFullscreen() || IsProcessingLocalBackVideoAlone())
        {
            isRemoteSupportDrawMenuOpen.Value = state;
        }
    }
}
