/*
 * Switches the local video source for remote support between webcam, desktop share and a black
 * frame. FeedItem describes one selectable source. RemoteFeedManager treats ActiveDevice as an
 * index into the shared allFeedItems list. Selections arrive through the selectedCameraDevice
 * scriptable variable or direct OnDeviceSelected calls. SetDeviceState then starts or stops the
 * source and configures VirtualCamera and ScreenShareManager. In MobileAR mode, selection is
 * ignored and Update instead copies the active camera or desktop image into CameraFeed every
 * frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using Teldazo.ScriptableData;
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Serialization;

[Serializable]
public class FeedItem
{
    public string Name;
    public FeedType FeedType;
    public int DeviceId;
    public UnityEvent OnSelected;
    public string Guid;


    /// <summary>
    /// Two items are equal when Name and FeedType match, whatever their DeviceId, Guid or
    /// OnSelected. Null or a non-FeedItem argument gives false.
    /// </summary>
    public override bool Equals(object obj)
    {
        FeedItem feed = obj as FeedItem;
        return feed != null && Name == feed.Name && FeedType == feed.FeedType;
    }
}
public class RemoteFeedManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, not Awake, so code reading it during other objects' Awake may find it
    /// unset.
    /// </summary>
    public static RemoteFeedManager Instance;
    public MaterialDropdown[] MainDropdownSelector;
    public ScriptableVariable<List<FeedItem>> allFeedItems;

    [SerializeField] private ScriptableVariable<FeedItem> selectedCameraDevice;
    [SerializeField] private ScriptableVariable<bool> isProcessingVideoRemoteSupportVariable;

    [SerializeField] private ProcessWebCameraService processWebCameraService;

    //START SUPPORT STREAMING VARIABLES
    public bool IsRendering = false;
    public WebCamTexture WebCamTexture;

    public RenderTexture CameraFeed;
    public RawImage CameraFeedHolder;
    public Dropdown CallAppVideoSelector;
    public int ActiveDevice = -1;
    public Texture2D BlackTexture;
    public Camera ScreenShareCamera;
    public UnityEventBool OnCameraStateEvent;
    public UnityEventBool OnScreenShareStateEvent;

    public ToggleHelper StandaloneCameraFeed;

    public event Action<object> OnInitializedFinish;

    private void Awake()
    {
        // Routes every change of the selected feed to the private OnDeviceSelected(FeedItem)
        // overload.
        ScriptableDataUtils.Connect(selectedCameraDevice, this, OnDeviceSelected);
    }

    private void Start()
    {
        Instance = this;

        if (SupportARManager.Instance.SupportArSystemType == SupportArSystemType.MobileAR)
        {
            // Mobile AR uses a fixed 1280x720 target without a depth buffer and hands the
            // screen-share camera to SupportARManager for drawings.
            CameraFeed = new RenderTexture(1280, 720, 0);
            SupportARManager.Instance.drawingsCamera = ScreenShareCamera;
            SupportARManager.Instance.SetRemoteSupportPCMode(false);
        }
        
        processWebCameraService.Init();
        // Raised once, after the web camera service is initialised. Handlers added later miss it.
        OnInitializedFinish?.Invoke(this);
    }

    private void OnDestroy()
    {
        processWebCameraService.DisposeSegmentationOnQuit();
    }

    /// <summary>
    /// Does nothing when the state is unchanged. Otherwise it switches whichever device
    /// ActiveDevice currently points at.
    /// </summary>
    public void SetState(bool state)
    {
        if (state == IsRendering)
            return;

        IsRendering = state;
        SetDeviceState(state, ActiveDevice);
    }
    
    private void OnDeviceSelected(FeedItem feedItem)
    {
        // A null item maps to -1, which turns off the current device and selects none.
        OnDeviceSelected(feedItem != null ? feedItem.DeviceId : -1, null);
    }

    public void OnDeviceSelected(int id, FeedType? feedType = null)
    {
        //if using mobile don't listen to this
        if (SupportARManager.Instance.SupportArSystemType == SupportArSystemType.MobileAR || SupportARManager.Instance.SupportArSystemType == SupportArSystemType.A6)
            return;

        // Re-selecting the active index is ignored.
        if (id == ActiveDevice)
        {
            return;
        }

        // Calls without a feedType, which includes every selection coming from the scriptable
        // variable, take effect only while isProcessingVideoRemoteSupportVariable is true.
        if (WasCameraActiveAndNotScreenShare(feedType))
        {
            return;
        }
        
        // The old device must be switched off before ActiveDevice is reassigned, because
        // SetDeviceState acts on ActiveDevice. For example, going from 0 to 2 turns item 0 off,
        // then item 2 on.
        if (ActiveDevice != -1)
        {
            SetDeviceState(false, ActiveDevice);
        }

        ActiveDevice = id;
        if (ActiveDevice != -1)
        {
            SetDeviceState(true, ActiveDevice);
        }
    }

    private bool WasCameraActiveAndNotScreenShare(FeedType? feedType)
    {
        return !isProcessingVideoRemoteSupportVariable.Value && feedType == null;
    }

    public void SetDeviceState(bool state, int id)
    {
        // A negative index becomes 0 and stays 0. With ActiveDevice -1, SetState(true) therefore
        // switches on the first item.
        if (ActiveDevice < 0)
            ActiveDevice = 0;

        // With an empty list nothing changes apart from the index bump above, and no keyframe is
        // forced.
        if (allFeedItems.Value.Count <= 0)
            return;
        // FPS goes back to StartFps before each branch. The Desktop branch then sets 6, and the
        // None branch sets 1 when switching on.
        VirtualCamera.Instance._Fps = VirtualCamera.Instance.StartFps;
        switch (allFeedItems.Value[ActiveDevice].FeedType)
        {
            case FeedType.Camera:
                if (state)
                {
                    // Each switch-on creates a new texture for the camera named by the item,
                    // asking for 640x360 at 30 fps.
                    WebCamTexture = new WebCamTexture(allFeedItems.Value[ActiveDevice].Name, 640, 360,30);
                    WebCamTexture.Play();
                    VirtualCamera.Instance.VirtualCameraBackground.texture = WebCamTexture;
                    SupportARManager.Instance.ClearAllMarkings(true);
                    // A width under 500 doubles both dimensions, so 320x180 becomes 640x360.
                    // Otherwise the annotation texture is rebuilt only when it is missing or its
                    // width differs.
                    if (VirtualCamera.Instance._Width < 500)
                    {
                        ScreenShareManager.Instance.UpdateRTDetails(VirtualCamera.Instance._Width*2, VirtualCamera.Instance._Height*2);
                    }
                    else if (ScreenShareManager.Instance.AnnotationRT == null || ScreenShareManager.Instance.AnnotationRT.width != VirtualCamera.Instance._Width)
                    {
                        ScreenShareManager.Instance.UpdateRTDetails(VirtualCamera.Instance._Width, VirtualCamera.Instance._Height);
                    }
                    
                    VirtualCamera.Instance.LocalFeedRef.texture = ScreenShareManager.Instance.AnnotationRT;
                }
                else
                {
                    if (WebCamTexture)
                    {
                        WebCamTexture.Stop();
                    }
                }

                RemoteConnectionManager.Instance.SetToggleProcessCamera(state);

                // Camera mode leaves the holder unscaled and flips the local feed on both axes.
                // Desktop mode below does the reverse: the holder flips on both axes and the local
                // feed flips on y only.
                CameraFeedHolder.transform.localScale = new Vector3(1, 1, 1);
                VirtualCamera.Instance.LocalFeedRef.transform.localScale = new Vector3(-1, -1, 1);
                VirtualCamera.Instance.LocalFeedRef.gameObject.SetActive(state);

                // Turning the camera on or off stops any running screen share.
                if (ScreenShareManager.IsActiveScreenShare)
                    ScreenShareManager.Instance.StopScreenShare();

                VirtualCamera.Instance.IsScreenShare = false;
                ScreenShareManager.Instance.RenderCamer.gameObject.SetActive(state);

                OnCameraStateEvent.Invoke(state);
                ScreenShareManager.Instance.RenderCamer.enabled = state;
                break;
            case FeedType.Desktop:
                if (state)
                {
                    ScreenShareManager.Instance.StartScreenShare(allFeedItems.Value[ActiveDevice].DeviceId);
                    SupportARManager.Instance.ClearAllMarkings(true);
                    if (StandaloneCameraFeed)
                    {
                        // Turns the standalone camera toggle off without notifying its listeners.
                        StandaloneCameraFeed.SetIsOnWithoutNotify(false);
                    }
                }
                else
                {
                    ScreenShareManager.Instance.StopScreenShare();
                }
                
                OnScreenShareStateEvent.Invoke(state);
                VirtualCamera.Instance.LocalFeedRef.gameObject.SetActive(state);
                VirtualCamera.Instance._Fps = 6;
                CameraFeedHolder.transform.localScale = new Vector3(-1, -1, 1);
                VirtualCamera.Instance.LocalFeedRef.transform.localScale = new Vector3(1, -1, 1);
                VirtualCamera.Instance.SetProcessCamera(false);
                ScreenShareManager.Instance.RenderCamer.gameObject.SetActive(state);
                ScreenShareManager.Instance.RenderCamer.enabled = state;
                VirtualCamera.Instance.IsScreenShare = state;
                break;
            case FeedType.Application:
                VirtualCamera.Instance.IsScreenShare = false;
                break;
            case FeedType.None:
                if (state)
                {
                    CameraFeedHolder.texture = BlackTexture;
                    VirtualCamera.Instance._Fps = 1;

                    if (StandaloneCameraFeed)
                    {
                        StandaloneCameraFeed.SetIsOnWithoutNotify(false);
                    }
                }

                VirtualCamera.Instance.IsScreenShare = false;
                break;
            default:
                Debug.LogError("No device Selected");
                break;
        }
        // Forces a keyframe after every change of source.
        VirtualCamera.Instance.ForceKeyframe();
    }

    /// <summary>
    /// Runs only in MobileAR mode. The index is bounds-checked here before use.
    /// </summary>
    void Update()
    {
        if (SupportARManager.Instance.SupportArSystemType != SupportArSystemType.MobileAR)
            return;

        if (allFeedItems.Value.Count == 0 || ActiveDevice < 0 || ActiveDevice >= allFeedItems.Value.Count)
            return;

        switch (allFeedItems.Value[ActiveDevice].FeedType)
        {
            case FeedType.Camera: //CAMERA FEED
                if (!WebCamTexture)
                    return;
                //Process the camera feed here
                CameraFeed = processWebCameraService.ProcessWebCam(CameraFeed, WebCamTexture, CameraFeedHolder);

                break;
            case FeedType.Desktop:

                if (!ScreenShareManager.Instance)
                    return;

                // Reallocates CameraFeed whenever the desktop texture changes size, so the copy
                // below never stretches.
                if (CameraFeed.width != ScreenShareManager.Instance.MainDesktopTexture.width || CameraFeed.height != ScreenShareManager.Instance.MainDesktopTexture.height)
                {
                    CameraFeed = new RenderTexture(ScreenShareManager.Instance.MainDesktopTexture.width, ScreenShareManager.Instance.MainDesktopTexture.height, 0);
                }

                CameraFeedHolder.texture = CameraFeed;
                Graphics.Blit(ScreenShareManager.Instance.MainDesktopTexture, CameraFeed);

                break;
            default:
                // FeedType values not listed here throw. None and Application render nothing each
                // frame.
                throw new ArgumentOutOfRangeException();
            case FeedType.None:
            case FeedType.Application:
                return;
        }
    }
}
