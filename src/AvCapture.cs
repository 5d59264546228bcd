/*
 * Renders a scene camera into an offscreen buffer, reads the pixels back and hands them to an
 * encoder controller for sending, and answers single-frame requests with one JPEG. FixedUpdate
 * raises ProcessNewFrame on each fixed step, and Update or SetLocalFeedTexture consume it, so a
 * capture runs only after a fixed step has raised the flag again. A capture renders into mRtBuffer
 * and then reads it back in one of two ways: an asynchronous GPU readback whose callbacks copy
 * into one shared byte buffer and encode at Full or Half resolution, or a blocking ReadPixels into
 * mTexture. SetProcessCamera runs Init on first use, and Init sizes the buffers that capture
 * needs. Small data classes follow, along with a service that forwards camera-request flags to a
 * camera implementation.
 */
using System.Collections;
using Debug = UnityEngine.Debug;
using FM.LiveSwitch;
using FM.LiveSwitch.Unity;
using FM.LiveSwitch.Yuv;
using FM.LiveSwitch.Vpx;
using SELVEVIK_Battlehub.Dispatcher;
using System.Collections.Generic;
using static ConferenceApp;
using UnityEngine;
using UnityEngine.Events;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Utils;
using UnityEngine.UI;
using System.Linq;
using System;
using AmazingAssets.TextureAdjustments;
using UnityEngine.Rendering;
using Microsoft.MixedReality.Toolkit;
using Microsoft.MixedReality.Toolkit.Input;
using Unity.Collections;
using EasyEditor;


/// <summary>
/// Awake stores the one instance in Instance, and PostRenderToRenderTexture reads it from there to
/// feed in frames.
/// </summary>
public class VirtualCamera : MonoBehaviour
{

    /// <summary>
    /// QUALITY AND SYSTEM SETTING
    /// </summary>
    public bool WasInit;
    /// <summary>
    /// Static and false until Init sees a handheld device; Update, ProcessFrame,
    /// SetVirtualTextureSize and UpdateMRCTexture do their buffer work only while it is true.
    /// </summary>
    public static bool RequireSeparateRendering=false;


    /// <summary>
    /// Init creates one when none is assigned; every encode, keyframe, statistics and encoder-state
    /// call is forwarded to it.
    /// </summary>
    public EncoderController EncoderControllerRef;

    /// <summary>
    /// Fps of the processing
    /// </summary>
    public int _Fps = 60;

    /// <summary>
    /// width and height of the capture but part are also use as capture on the whole length and not just the capture area
    /// </summary>
    public int _Width = 640;
    public int _Height = 480;
    /// <summary>
    /// Largest output side for the resizer and for Init; Init overwrites it with PcMaxRes.
    /// </summary>
    public int maxSize = 720;
    public int MobileMaxRes = 720;
    public int PcMaxRes = 720;
    public int ArHeasetMaxRes = 720;
    public Camera MRCCamera;
    public int StartFps;
    /// <summary>
    /// Static reference resolution; on non-handheld devices Init takes the aspect from it, and
    /// UpdateMRCTexture multiplies it by MRCCaptureMulti (1280 x 2 = 2560 by 720 x 2 = 1440 with
    /// the defaults).
    /// </summary>
    public static Vector2Int ScreenRes = new Vector2Int(1280, 720);
    /// <summary>
    /// Default 5:3; on handheld devices Init replaces it with the screen's current aspect.
    /// </summary>
    private float fullScreenAspectRatio = 5f / 3f;
    public int MRCCaptureMulti = 2;
    public Texture2D LoadingContentTexture;
    public bool IsTempTextureCreated;
    private byte[] LoadingContentTextureBytes= new byte[0];
    public static RenderTextureFormat MRCRenderTextureFormat = RenderTextureFormat.ARGB32;
    public static bool IsNewFrameReady = false;
    public static VirtualCamera Instance;

    /// <summary>
    /// private variable
    /// </summary>
    public Camera _Camera;
    private float mLastSample;
    private Texture2D mTexture;
    private Texture2D Quarter;
    private Texture2D Half;
    /// <summary>
    /// Readback destination shared by both async callbacks; it is reallocated only when the
    /// readback length changes, so frames of equal size reuse it.
    /// </summary>
    private byte[] frameData = new byte[0];
    /// <summary>
    /// Seconds per sample, 1 / fps; 60 fps gives about 0.0167.
    /// </summary>
    private float deltaSample = .05f;

    [HideInInspector]
    public RenderTexture mRtBuffer;
    [HideInInspector]
    public RenderTexture MRCRenderTexture;


    TextureAdjustments_Resize mResize;
    TextureAdjustments_Flip mFlip;

    public RawImage _DebugTarget;

    /// <summary>
    /// CONTROL
    /// ProcessCamera =  true dooes the job 
    /// UseAsyncReadback = use the GPU capture witch is a better performance.
    /// </summary>
    public bool ProcessCamera = false;
    /// <summary>
    /// Taken from SystemInfo.supportsAsyncGPUReadback in Init; it chooses between the GPU readback
    /// callbacks and a blocking ReadPixels into mTexture.
    /// </summary>
    private bool mUseAsyncReadback;
    /// <summary>
    /// Visul representation of the VCAM
    /// Note: is Not receomanded to be used for graphic operations
    /// </summary>
    public RawImage VirtualCameraBackground;
    public RectTransform VirtualCameraBackgroundParent;
    public RectTransform[] CopySizeTo;
    public UnityEvent onInit;
    public RawImage LocalFeedRef;
    public bool IsScreenShare;
    private Material flipMaterial;

    public static event Action OnNewFrameSent;
    /// <summary>
    /// True for both portrait orientations; each Update that passes its early-return checks copies
    /// it to EncoderController.isPortrait.
    /// </summary>
    private static bool ScreenOrientationIsPortrait => Screen.orientation == ScreenOrientation.Portrait ||
                                                       Screen.orientation == ScreenOrientation.PortraitUpsideDown;

    public void ForceScreenShareKeyFrame()
    {
        EncoderControllerRef.ForceScreenShareKeyFrame = true;
    }

    [InspectorAttribute]
    public void SetNewFrameReady()
    {
        IsNewFrameReady = true;
    }

    public Texture2D TestTex;

    /// <summary>
    /// Scales r so its largest side fits maxSize, writes the result into mRtBuffer, queues a
    /// full-resolution GPU readback and then runs ProcessFrame. The resizer is built once, so later
    /// changes to maxSize do not reach it. Clearing ProcessNewFrame makes this the only capture
    /// until the next FixedUpdate.
    /// </summary>
    public void ResizeFrame(RenderTexture r)
    {

        if (mResize == null)
        {
            mResize = new TextureAdjustments_Resize(true)
            {
                maxResolution = maxSize,
                resizeBy = TextureAdjustments_Resize.Enum.ResizeBy.LargestSide
                                                                              
            };
        }

        if (mFlip == null)
        {
            mFlip = new TextureAdjustments_Flip(true)
            {
                vertical = true
            };
        }
        // mRtBuffer is passed by ref, so this call can replace the buffer with another texture.
        mResize.Render(r, ref mRtBuffer);
        
        AsyncGPUReadback.Request(mRtBuffer, 0, TextureFormat.RGBA32, OnAsyncGPUReadbackHigh);
        ProcessFrame();
        ProcessNewFrame = false;
    }
    /// <summary>
    /// Recomputes the sample interval after _Fps changes; an _Fps of 0 gives a float infinity.
    /// </summary>
    public void UpdateFPS()
    {
        deltaSample = 1.0f / _Fps;
    }
    /// <summary>
    /// Called from PostRenderToRenderTexture for each rendered frame: it captures only when a fixed
    /// step has raised ProcessNewFrame, but updates the local preview on every call.
    /// </summary>
    public void SetLocalFeedTexture(RenderTexture texture)
    {
        if (ProcessNewFrame)
        {
            ResizeFrame(texture);
        }
        if (LocalFeedRef != null)
        {
            LocalFeedRef.texture = texture;
        }
    }

    /// <summary>
    /// Sizes the capture from maxSize and an aspect ratio. On a non-handheld device with ScreenRes
    /// 1280x720 and maxSize 720, the aspect is 1.778 and the height is round(720 / 1.778) = 405. A
    /// portrait ScreenRes of 720x1280 gives an aspect of 0.5625 and a height of 720 * 0.5625 = 405,
    /// so the buffer stays wider than tall. Within Init, only the handheld branch turns on
    /// RequireSeparateRendering, which the buffer setup at the end needs.
    /// </summary>
    void Init()
    {
        deltaSample = 1.0f / StartFps;
        if (EncoderControllerRef == null)
        {
            EncoderControllerRef = new EncoderController();
        }
        maxSize = PcMaxRes;
        mUseAsyncReadback = SystemInfo.supportsAsyncGPUReadback;
        if (mUseAsyncReadback)
        {
            Debug.LogWarning("UseAsyncReadback is active. This increases the FPS but can cause errors on some devices.");
        }

        Debug.Log("SystemInfo.copyTextureSupport " + SystemInfo.copyTextureSupport + " mUseAsyncReadback is :" + mUseAsyncReadback);
        if (SystemInfo.deviceType == DeviceType.Handheld)
        {
            if (SystemInfo.deviceType == DeviceType.Handheld)
            {
                fullScreenAspectRatio = (float)Screen.currentResolution.width / (float)Screen.currentResolution.height;
            }

            _Width = maxSize;
            _Height = Mathf.RoundToInt(_Width / fullScreenAspectRatio);
            // Odd heights are rounded down to even, e.g. 405 becomes 404.
            if (_Height % 2 == 1)
                _Height--;
            RequireSeparateRendering = true;
        }
        else
        {
            _Width = maxSize;
            float aspect = (float)ScreenRes.x / (float)ScreenRes.y;
            if (ScreenRes.x >= ScreenRes.y)
            {
                _Height = Mathf.RoundToInt(_Width / aspect);
            }
            else
            {
                _Height = Mathf.RoundToInt(_Width * aspect);
            }

            if (_Height % 2 == 1)
                _Height--;
        }
        // Falls back to the background image's parent RectTransform, which UpdateRenderBuffer
        // copies its size from.
        if (!VirtualCameraBackgroundParent)
            VirtualCameraBackgroundParent = VirtualCameraBackground.transform.parent.GetComponent<RectTransform>();

        // Order matters here: SetVirtualTextureSize creates mRtBuffer before anything renders into
        // it, and UpdateMRCTexture then points the MRC camera at its own larger target.
        if (RequireSeparateRendering)
        {
            UpdateRenderBuffer();
            SetVirtualTextureSize(_Width, _Height);
            UpdateMRCTexture();
        }

        WasInit = true;

    }
    /// <summary>
    /// Builds a separate target only when the MRC camera exists and differs from _Camera, and shows
    /// that target as the local feed.
    /// </summary>
    private void UpdateMRCTexture()
    {
        if (MRCCamera != null && MRCCamera != _Camera && RequireSeparateRendering)
        {
            MRCRenderTexture = new RenderTexture(Mathf.RoundToInt(ScreenRes.x * MRCCaptureMulti), Mathf.RoundToInt(ScreenRes.y * MRCCaptureMulti), 24, MRCRenderTextureFormat);
            Debug.Log("MRCRenderTexture " + MRCRenderTexture.width + " " + MRCRenderTexture.height);
            MRCRenderTexture.wrapMode = TextureWrapMode.Clamp;
            MRCCamera.targetTexture = MRCRenderTexture;
            LocalFeedRef.texture= MRCRenderTexture;

        }
    }
    /// <summary>
    /// Creates mRtBuffer at _Width by _Height with a 16-bit depth buffer and makes it _Camera's
    /// target; mTexture, the CPU copy, is created only for the blocking readback path.
    /// </summary>
    public void SetVirtualTextureSize(int width, int height)
    {
        if (!RequireSeparateRendering)
            return;

        mRtBuffer = new RenderTexture(_Width, _Height, 16, RenderTextureFormat.ARGB32);
        mRtBuffer.useMipMap = true;
        mRtBuffer.wrapMode = TextureWrapMode.Repeat;
        if (!mUseAsyncReadback)
            mTexture = new Texture2D(_Width, _Height, TextureFormat.RGBA32, false);
        _Camera.targetTexture = mRtBuffer;
        if (_DebugTarget != null)
            _DebugTarget.texture = mRtBuffer;
    }

    /// <summary>
    /// Registers the singleton and records the inspector fps as StartFps, which Init later turns
    /// into deltaSample.
    /// </summary>
    void Awake()
    {
        Instance = this;
        StartFps = _Fps;
        flipMaterial = new Material(Shader.Find("Hidden/Amazing Assets/Texture Adjustments/Flip"));
    }


    public void UpdateRenderBuffer(RenderTexture r)
    {
        UpdateRenderBuffer();
    }

    /// <summary>
    /// Resets the rotation to 0 and stretches the background image to its parent's size, then
    /// copies that size and rotation onto each CopySizeTo entry; null or destroyed entries are
    /// skipped.
    /// </summary>
    public void UpdateRenderBuffer()
    {

        Orientation = 0;


        VirtualCameraBackground.rectTransform.sizeDelta = new Vector2(VirtualCameraBackgroundParent.sizeDelta.x, VirtualCameraBackgroundParent.sizeDelta.y);
        VirtualCameraBackground.rectTransform.localEulerAngles = new Vector3(0, 0, Orientation);
        foreach (var copySize in CopySizeTo)
        {
            if (copySize)
            {
                copySize.sizeDelta = VirtualCameraBackground.rectTransform.sizeDelta;
                copySize.localEulerAngles = new Vector3(0, 0, Orientation);
            }
        }
    }


    /// <summary>
    /// Releases the GPU buffer and the CPU copy that this component creates.
    /// </summary>
    void OnDestroy()
    {
        Destroy(mRtBuffer);
        if (mTexture)
        {
            Destroy(mTexture);
        }
    }
    public void ForceKeyframe(ConferenceApp.RequestedRes type)
    {
        EncoderControllerRef.ForceKeyframe(type);
    }
    public void ForceKeyframe()
    {
        EncoderControllerRef.ForceKeyframe();
    }


    public void EncodeDirect(byte[] data, int width, int height, VideoFormat f, RequestedRes id)
    {
        EncoderControllerRef.EncodeDirect(data, width, height, f, id);
    }

    /// <summary>
    /// The encoder is passed by ref, so the controller can replace it.
    /// </summary>
    private void Encode(byte[] data, int width,int height, VideoFormat f,RequestedRes id, ref EncoderBridge encoder, bool overrideEmitName = false, string emitName = "")
    {

        EncoderControllerRef.Encode(data, width, height,f, id, ref encoder, overrideEmitName, emitName);
    }

    bool isLandscape = false;
    bool wasInitRect;
    public int Orientation;
    public UnityEventBool OnProcessCameraChange;
    [SerializeField] private ScriptableVariable<bool> OnProcessCameraChangeVar;
    public bool SendUpsideDown;
    /// <summary>
    /// Re-lays out the background only on the first call or when the frame switches between
    /// landscape and not. For example, a 720x404 buffer sets isLandscape on the first call, and
    /// later 720x404 frames return at once.
    /// </summary>
    private void UpdateImageRect(RenderTexture r)
    {
        if (isLandscape == r.width > r.height && wasInitRect)
            return;
        isLandscape = r.width > r.height;
        wasInitRect = true;
        Orientation = 0;
        VirtualCameraBackground.rectTransform.sizeDelta = new Vector2(VirtualCameraBackgroundParent.sizeDelta.x, VirtualCameraBackgroundParent.sizeDelta.y);
        VirtualCameraBackground.rectTransform.localEulerAngles = new Vector3(0, 0, Orientation);
        foreach (var copySize in CopySizeTo)
        {
            if (copySize)
            {
                copySize.sizeDelta = VirtualCameraBackground.rectTransform.sizeDelta;
                copySize.localEulerAngles = new Vector3(0, 0, Orientation);
            }
        }
    }
    /// <summary>
    /// Runs Init on first use. It raises the change event and variable only when the state differs,
    /// but the encoder receives the state on every call, even a repeated one.
    /// </summary>
    public void SetProcessCamera(bool state)
    {
        Debug.Log(string.Format("setProcessCamera {0}", state));
        if(WasInit==false)
        {
            Init();
        }
        IsNewFrameReady = true;
        if (state != ProcessCamera)
        {
            Debug.Log(string.Format("SetProcessCamera new:{0}  ProcessCamera old:{1}", state, ProcessCamera));
            ProcessCamera = state;
            OnProcessCameraChange.Invoke(state);
            if (OnProcessCameraChangeVar)
                OnProcessCameraChangeVar.Value = state;
        }

        EncoderControllerRef.SetEncoderState(state);
    }

    public void ToggleProcessCamera()
    {
        SetProcessCamera(!ProcessCamera);
    }

    /// <summary>
    /// Callback for mip level 1, which is half of each side (720x404 becomes 360x202). It copies
    /// the pixels into frameData and encodes them as RequestedRes.Half, and a failed request drops
    /// the frame. Without multicast the emit name is overridden with High; with multicast there is
    /// no override.
    /// </summary>
    private void OnAsyncGPUReadbackMid(AsyncGPUReadbackRequest req)
    {
        if (req.hasError)
        {
            Debug.LogError("AsyncGPUReadbackRequest has returned an error. Skipping frame.");
            return;
        }
        NativeArray<byte> data = req.GetData<byte>();
        var width = req.width;
        var height = req.height;


        if (frameData == null || frameData.Length != data.Length)
        {
            frameData = new byte[data.Length];
        }

        data.CopyTo(frameData);
        if (DoMultiCast)
        {
            EncoderControllerRef.EncodeCustomEncoder(frameData, width, height, VideoFormat.Rgba, RequestedRes.Half, false, "");
        }
        else
        {
            EncoderControllerRef.EncodeCustomEncoder(frameData, width, height, VideoFormat.Rgba, RequestedRes.Half, true, "High");
        }
    }
    /// <summary>
    /// Works like the mip-1 callback, but reads mip 0 and encodes as RequestedRes.Full.
    /// </summary>
    private void OnAsyncGPUReadbackHigh(AsyncGPUReadbackRequest req)
    {
        if (req.hasError)
        {
            Debug.LogError("AsyncGPUReadbackRequest has returned an error. Skipping frame.");
            return;
        }

        NativeArray<byte> data = req.GetData<byte>();
        var width = req.width;
        var height = req.height;


        if (frameData == null || frameData.Length != data.Length)
        {
            frameData = new byte[data.Length];
        }

        data.CopyTo(frameData);
        if (DoMultiCast)
        {
            EncoderControllerRef.EncodeCustomEncoder(frameData, width, height, VideoFormat.Rgba, RequestedRes.Full, false, "");
        }
        else
        {
            EncoderControllerRef.EncodeCustomEncoder(frameData, width, height, VideoFormat.Rgba, RequestedRes.Full, true, "High");
        }
    }

    /// <summary>
    /// Both overloads do nothing without an MRC camera; this one takes a quaternion, the other
    /// Euler angles in degrees.
    /// </summary>
    public void SetMRCCameraTransform(Vector3 pos, Quaternion rot)
    {

        if (MRCCamera== null)
        {
            return;
        }

        MRCCamera.transform.position = pos;
        MRCCamera.transform.rotation = rot;
    }
    public void SetMRCCameraTransform(Vector3 pos, Vector3 rot)
    {
        if (MRCCamera == null)
        {
            return;
        }

        MRCCamera.transform.position = pos;
        MRCCamera.transform.eulerAngles =  rot;
    }
    public bool ProcessNewFrame;
    public bool DoMultiCast;
    public float LastStatisticUpdate;
    public int QuarterSubscribers;
    public int HalfSubscribers;
    public int FullSubscribers;
    /// <summary>
    /// Marks a frame as due on every fixed step, which caps captures at the fixed-step rate. Once
    /// more than a second has built up, it asks the encoder to refresh its averages. Inside
    /// FixedUpdate, Time.deltaTime returns the fixed step length.
    /// </summary>
    public void FixedUpdate()
    {
        mLastSample += Time.deltaTime;
        ProcessNewFrame = true;
        LastStatisticUpdate += Time.deltaTime;

        if (LastStatisticUpdate > 1f)
        {
            EncoderControllerRef.UpdateAvarages();
            LastStatisticUpdate = 0f;
        }
    }
    /// <summary>
    /// Captures here only in separate-rendering mode, while processing and while not screen
    /// sharing; otherwise capture is left to SetLocalFeedTexture.
    /// </summary>
    void Update()
    {
        if (!ProcessCamera || IsScreenShare || !RequireSeparateRendering)
        {
            return;
        }

        if (ProcessNewFrame)
        {
            ProcessFrame();
            ProcessNewFrame = false;
        }
        EncoderController.isPortrait = ScreenOrientationIsPortrait;

    }

    /// <summary>
    /// RenderCamera sets this when it has to swap _Camera's target, and ProcessFrame then restores
    /// the saved targets.
    /// </summary>
    private bool DoNeedSwitchBackRT;
    private RenderTexture oldTargetTexture;
    private RenderTexture oldActiveTexture;


    /// <summary>
    /// Renders the MRC camera first, then renders _Camera into mRtBuffer, and starts readback. With
    /// multicast it reads once for each resolution that has subscribers, without multicast it does
    /// one full-size readback, and without async support it does a blocking ReadPixels encoded at
    /// Full. The frame announcement and the hand-off of mRtBuffer to ConferenceApp, with the
    /// mirrored value 0, run even when separate rendering is off.
    /// </summary>
    private void ProcessFrame()
    {

        mLastSample = 0;
        if (RequireSeparateRendering)
        {
            if (MRCCamera != null && MRCCamera != _Camera)
            {
                if (RequireSeparateRendering)
                {
                    MRCCamera.Render();
                }

            }


            RenderCamera();

            UpdateImageRect(mRtBuffer);

            if (mUseAsyncReadback)
            {
                if (DoMultiCast)
                {
                    ProcessSubscribers();
                }
                else
                {
                    ProcessHighGPU();

                }

            }
            else
            {
                // ReadPixels copies from RenderTexture.active, so the buffer is made active first.
                RenderTexture.active = mRtBuffer;
                if (mTexture != null)
                {
                    mTexture.ReadPixels(new Rect(0, 0, mRtBuffer.width, mRtBuffer.height), 0, 0, false);
                    mTexture.Apply();
                }
                    
                EncodeDirect(mTexture.GetRawTextureData(), mTexture.width, mTexture.height, VideoFormat.Rgba, RequestedRes.Full);
            }


            if (DoNeedSwitchBackRT)
            {
                _Camera.targetTexture = oldTargetTexture;
                RenderTexture.active = oldActiveTexture;
            }

        }
        OnNewFrameEvent();
        bool sendMirrored = false;
        ConferenceApp.Instance.OnLocalFrameUpdate(mRtBuffer, sendMirrored ? 1 : 0);

    }
    /// <summary>
    /// Ignored while the camera is not processing; otherwise one still is captured for the
    /// requesting connection in a coroutine.
    /// </summary>
    public virtual void OnHighResRequest(ConnectionId sid)
    {

        Debug.LogError(string.Format(" OnHighResRequest {0} {1}", sid,ProcessCamera));
        if (!ProcessCamera)
            return;
        StartCoroutine(OnCaptureRequestIe(sid));
    }
    /// <summary>
    /// Encodes whatever VirtualCameraBackground currently shows as a JPEG at quality 90, along with
    /// frame information from SupportARManager and the texture's size; a texture of any other type
    /// sends nothing.
    /// </summary>
    public IEnumerator OnCaptureRequestIe(ConnectionId sid)
    {
        var img = VirtualCameraBackground;
        Debug.LogError(string.Format(" img.texture {0} {1}", img.texture , img.texture.GetType().ToString()));
        if (img.texture is WebCamTexture)
        {
            Debug.LogError(" IMG is WebCamTexture");
            var tex = new Texture2D(img.texture.width, img.texture.height, TextureFormat.ARGB32, false);
            tex.SetPixels(((WebCamTexture)img.texture).GetPixels());
            tex.Apply();

            var info = new SupportARFrameInformation();
            SupportARManager.Instance.CreateFrameInfo(info);
            info.Resolution = new Vector2Int(img.texture.width, img.texture.height);

            SendHighResFrame(sid, info, tex.EncodeToJPG(90));
        }
        else if(img.texture is RenderTexture)
        {
            Debug.LogError(" IMG is RenderTexture");
            var tex = ((RenderTexture)img.texture);

            // ReadPixels copies from the active render texture, so the displayed texture is made
            // active first.
            RenderTexture.active= tex;
            var texture2D = new Texture2D(tex.width, tex.height, TextureFormat.RGBA32, false);
            if (texture2D != null)
            {
                texture2D.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0, false);
                texture2D.Apply();
            }

            var info = new SupportARFrameInformation();
            SupportARManager.Instance.CreateFrameInfo(info);
            info.Resolution = new Vector2Int(tex.width, tex.height);
            SendHighResFrame(sid, info, texture2D.EncodeToJPG(90));

        }

        // The only yield sits at the end, so the whole capture runs in the frame in which the
        // coroutine starts.
        yield return null;
    }
    /// <summary>
    /// Packs one message: a leading byte 4, the JSON length as a 4-byte int in the machine's byte
    /// order, the UTF-8 JSON of frameInfo, then the image bytes. A 120-byte JSON with a 50,000-byte
    /// JPEG gives 1 + 4 + 120 + 50,000 = 50,125 bytes.
    /// </summary>
    public static void SendHighResFrame(ConnectionId sid,SupportARFrameInformation frameInfo, byte[] r)
    {
        var toCalcBytes = new List<byte>(0);
        toCalcBytes.Add(4);
        var frameJson = System.Text.Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(frameInfo));
        toCalcBytes.AddRange(System.BitConverter.GetBytes(frameJson.Length));

        toCalcBytes.AddRange(frameJson);
        toCalcBytes.AddRange(r);
        Debug.LogError(string.Format(" SendHighResFrame {0} {1}", sid,toCalcBytes.Count));
        ConferenceApp.Instance.Send(toCalcBytes.ToArray(), true, sid);
    }

    /// <summary>
    /// Writes a static member, so the value is shared rather than held per camera.
    /// </summary>
    public void SetBitRate(int bit)
    {
        Encoderbase.Bitrate = bit;
    }
    /// <summary>
    /// Multicast path: it first stamps EncoderController with the current real time. It then starts
    /// a full-size readback when any subscriber wants Full, and a mip-1 readback when any wants
    /// Half.
    /// </summary>
    void ProcessSubscribers()
    {
        EncoderController.realtimeSinceStartup = Time.realtimeSinceStartup;
        if (FullSubscribers > 0)
        {
            ProcessHighGPU();
        }
        if (HalfSubscribers > 0)
        {
            AsyncGPUReadback.Request(mRtBuffer, 1, TextureFormat.RGBA32, OnAsyncGPUReadbackMid);
        }
    }

    /// <summary>
    /// Recounts subscribers per requested resolution across ConferenceApp's videos. Entries whose
    /// view holder is local are skipped, and entries without a view holder are counted.
    /// </summary>
    public void UpdateAllSubscribers()
    {
        QuarterSubscribers = 0;
        HalfSubscribers = 0;
        FullSubscribers = 0;
        foreach (var vd in ConferenceApp.Instance.AllVideosData)
        {
            if (vd.RemoteViewHolderRef != null && vd.RemoteViewHolderRef.IsLocal)
                continue;

            if (vd.RequestedRes == ConferenceApp.RequestedRes.Quarter)
            {
                QuarterSubscribers++;
            }
            else if (vd.RequestedRes == ConferenceApp.RequestedRes.Half)
            {
                HalfSubscribers++;
            }
            else if (vd.RequestedRes == ConferenceApp.RequestedRes.Full)
            {
                FullSubscribers++;
            }
        }
    }

    void ProcessHighGPU()
    {
        AsyncGPUReadback.Request(mRtBuffer, 0, TextureFormat.RGBA32, OnAsyncGPUReadbackHigh);
    }

    /// <summary>
    /// Queues the raising of OnNewFrameSent on the current dispatcher instead of invoking the
    /// listeners directly here.
    /// </summary>
    public static void OnNewFrameEvent()
    {
        Dispatcher.Current.BeginInvoke(() => OnNewFrameSent?.Invoke());
    }

    /// <summary>
    /// Saves _Camera's target and the active render texture before pointing the camera at
    /// mRtBuffer, so ProcessFrame can put both back.
    /// </summary>
    void RenderCamera()
    {
        if (_Camera.targetTexture != mRtBuffer)
        {
            oldTargetTexture = _Camera.targetTexture;
            oldActiveTexture = RenderTexture.active;
            _Camera.targetTexture = mRtBuffer;
            DoNeedSwitchBackRT = true;
        }

        _Camera.Render();
    }
}


/// <summary>
/// Serializable frame metadata; sid defaults to an empty string rather than null.
/// </summary>
[Serializable]
public class FrameInfo
{
    public string sid = "";
    public int Rotation;
    public int Width;
    public int Height;
    public int frameId;
    public SELVEVIK.Data.Users.AppUserShort User;
    public double TimeStamp;
}

[Serializable]
public class DataMessage
{
    public string sid = "";
    public double TimeStamp;
}


/// <summary>
/// Bundles the arguments of one encode call: pixels, size, rotation, format, resolution and the
/// emit-name override.
/// </summary>
public class QueuedEncoderFrame
{
    public byte[] Data;
    public int width;
    public int height;

    public int rotation;

    public VideoFormat VideoFormat;
    public RequestedRes RequestedRes;
    public bool overrideEmitName;
    public string emitName = "";


}

/// <summary>
/// Forwards two boolean flags to a camera implementation: the remote-support camera request and the
/// object-tracking camera request.
/// </summary>
public class XRCameraService : MonoBehaviour
{
    public static XRCameraService Instance;

    public CameraImplementationBase cameraImplementation;

    [SerializeField] ScriptableVariable<bool> OnProcessCameraChangeVar;
    [SerializeField] ScriptableVariable<bool> OnProcessObjectTrackingCameraChangeVar;

    /// <summary>
    /// Adds a new GenericCameraImplementation, replacing any implementation assigned in the
    /// inspector, and then subscribes both flags so that later changes reach it.
    /// </summary>
    void Start()
    {
        Instance = this;
        cameraImplementation = gameObject.AddComponent<GenericCameraImplementation>();
        OnProcessCameraChangeVar.Connect(this, OnProcessCameraChange);
        OnProcessObjectTrackingCameraChangeVar.Connect(this, OnProcessObjectTrackingCameraChange);
    }

    void OnProcessObjectTrackingCameraChange(bool state)
    {
        cameraImplementation.SetObjectTrackingCameraRequest(state);
    }

    void OnProcessCameraChange(bool state)
    {
        cameraImplementation.SetRemoteSupportCameraRequest(state);
    }
}
