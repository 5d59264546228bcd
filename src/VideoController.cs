/*
 * Drives a VideoPlayer from shared scriptable variables and events, and writes its state back into
 * them. Event listeners for load, rewind, slider and reset, and change callbacks on the playing,
 * muted and volume variables, call into the player; the player's started, loop-point, prepared and
 * error callbacks update videoLength and isVideoPlaying and raise onVideoStart, onVideoFinished
 * and onVideoReadyToPlay. Update copies the playback time into videoProgress every frame. Loading
 * sets the URL and autoplay flag and then requests Prepare; once prepared, the render texture is
 * resized to the video, which then either plays or pauses on an early frame. Every subscription
 * goes through CleanUpEvents before InitEvents, so MakeUnique can rebind to cloned assets without
 * duplicate handlers.
 */
using SELVEVIK;
using SELVEVIK.Tools;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using UnityEngine.Video;

public class VideoController : MonoBehaviour{
    /// <summary>
    /// Its targetTexture is used without null checks in Reset, OnDestroy and
    /// AdjustTargetTextureSize, so one must be assigned.
    /// </summary>
    public VideoPlayer _mediaPlayer;

    // Variables
    [Header("Scriptable Variables")]
    [SerializeField]
    private ScriptableVariable<bool> isVideoPlaying;
    [SerializeField]
    private ScriptableVariable<bool> isVideoMuted;
    [SerializeField]
    private ScriptableVariable<float> videoVolume;
    [SerializeField]
    private ScriptableVariable<float> videoProgress;
    [SerializeField]
    private ScriptableVariable<float> videoLength;

    // Events
    [Header("Scriptable Events")]
    [SerializeField]
    private ScriptableEventListener<string, bool> onVideoLoadingRequest;
    [SerializeField]
    private ScriptableEventListener onRewindVideo;
    [SerializeField]
    private ScriptableEventListener<float> onVideoSliderChanged;
    [SerializeField]
    private ScriptableEventListener onResetVideo;
    [SerializeField]
    private ScriptableEventInvoker onVideoStart;
    [SerializeField]
    private ScriptableEventInvoker onVideoFinished;
    [SerializeField]
    private ScriptableEventInvoker<float> onVideoReadyToPlay;

    private float volume ;

    void Start() {
        // Stops playback and frees the render texture before any handlers are attached.
        Reset();

        // MakeUnique may already have called InitEvents before Start runs; removing handlers first
        // keeps each one attached once.
        CleanUpEvents();
        InitEvents();
    }

    private void InitEvents() {
        PlayingPlayer.started += OnPlayingStart;
        PlayingPlayer.loopPointReached += OnPlayingFinish;
        PlayingPlayer.prepareCompleted += OnPlayerPrepared;
        PlayingPlayer.errorReceived += OnPlayerError;
        onVideoLoadingRequest += OnLoadVideoRequest;

        //Init Volume
        videoVolume.Value = PlayingPlayer.GetDirectAudioVolume(0);
        isVideoMuted.OnValueChanged += OnMuteStateChanged;
        videoVolume.OnValueChanged += OnVolumeChanged;
        isVideoPlaying.OnValueChanged += OnTogglePlay;
        onResetVideo += Reset;
        onVideoSliderChanged += SetVideoSlider;
        onRewindVideo += OnRewindButton;
    }

    private void OnDestroy() {
        CleanUpEvents();
        // Frees the render texture's GPU memory when the controller goes away.
        _mediaPlayer.targetTexture.Release();
    }

    /// <summary>
    /// The VideoPlayer callbacks are removed here too, so calling InitEvents again adds them only
    /// once.
    /// </summary>
    private void CleanUpEvents() {
        PlayingPlayer.started -= OnPlayingStart;
        PlayingPlayer.loopPointReached -= OnPlayingFinish;
        PlayingPlayer.prepareCompleted -= OnPlayerPrepared;
        PlayingPlayer.errorReceived -= OnPlayerError;
        onVideoLoadingRequest -= OnLoadVideoRequest;
        videoVolume.OnValueChanged -= OnVolumeChanged;
        isVideoMuted.OnValueChanged -= OnMuteStateChanged;
        isVideoPlaying.OnValueChanged -= OnTogglePlay;
        onResetVideo -= Reset;
        onVideoSliderChanged -= SetVideoSlider;
        onRewindVideo -= OnRewindButton;
    }

    private VideoPlayer PlayingPlayer {
        get {
            return _mediaPlayer;
        }
    }

    private void SetVideoSlider(float delta){
        // The value is an absolute time in seconds. Example: 12.3 with a length of 10 seeks to 10,
        // and -1 seeks to 0.
        PlayingPlayer.time = Mathf.Clamp(delta, 0, videoLength.Value);
    }

    private void OnTogglePlay(bool state) {
        if (state) {
            OnPlayButton();
        }
        else {
            OnPauseButton();
        }
    }

    private void UpdateButtonState() {
        // Progress within Epsilon of the length means playback is at its end. The flag is set to
        // false before OnPlayingFinish, so that call returns at its flag check without raising
        // onVideoFinished.
        if (System.Math.Abs(videoProgress.Value - videoLength.Value) < Mathf.Epsilon) {
            isVideoPlaying.Value = false;
            OnPlayingFinish(_mediaPlayer);
            return;
        }

        isVideoPlaying.Value = true;
    }

    private void OnPlayButton() {
        Play();
    }

    public void OnPauseButton() {
        PlayingPlayer.Pause();
    }

    private void OnVolumeChanged(float val) {
        SetVolume();
    }

    private void OnMuteStateChanged(bool state) {
        SetVolume();

    }

    public void SetVolume() {
        // Volume and mute are both reapplied to audio track 0 whenever either variable changes.
        PlayingPlayer.SetDirectAudioVolume(0, videoVolume.Value);
        PlayingPlayer.SetDirectAudioMute(0, isVideoMuted.Value);
    }

    public void OnRewindButton() {
        // Pauses, seeks to zero and then plays, so playback restarts from the beginning.
        OnPauseButton();

        PlayingPlayer.time = 0;
        Play();
    }

    private void OnPlayerError(VideoPlayer source, string message) {
        Debug.LogError("Video player error: " + message);
    }

    private void OnPlayerPrepared(VideoPlayer source) {
        AdjustTargetTextureSize(source);
        // Example: a 1920x1080 video gives 1080 / 1920 = 0.5625.
        float ratio = (float) source.height / (float) source.width;
        onVideoReadyToPlay.Invoke(ratio);
        // playOnAwake holds the autoplay flag that OpenMedia stored.
        if (PlayingPlayer.playOnAwake) {
            Play();
        }
        else {
            SetThumbnail();
        }
    }

    private void SetThumbnail() {
        // One frame later, seeks to frame 2 and pauses, leaving that frame in the texture as a
        // still.
        this.CallInXFrames(() =>{
            _mediaPlayer.frame = 2;
            _mediaPlayer.Pause();
        },1);
    }

    private void OnPlayingFinish(VideoPlayer source) {
        // A loop point reached while isVideoPlaying is false is ignored.
        if (!isVideoPlaying.Value) {
            return;
        }

        onVideoFinished.Invoke();
        Stop();
    }

    private void OnPlayingStart(VideoPlayer source) {
        // The length is read here because it is only known once playback has started.
        videoLength.Value = (float) PlayingPlayer.length;
        UpdateButtonState();

        onVideoStart.Invoke();
    }

    // Update is called once per frame
    void Update() {
        videoProgress.Value = (float) PlayingPlayer.time;
    }

    private void Stop() {
        PlayingPlayer.Stop();
    }

    public void Play() {
        _mediaPlayer.Play();
    }

    private void OnLoadVideoRequest(string path, bool isAutoplay) {
        // A playing video is stopped before the new URL is set.
        if (!PlayingPlayer.isPaused) {
            Stop();
        }

        OpenMedia(VideoSource.Url, path, isAutoplay);
    }

    public void OpenMedia(VideoSource source, string pathToFile, bool isAutoplay) {
        _mediaPlayer.source = source;
        _mediaPlayer.url = pathToFile;
        _mediaPlayer.playOnAwake = isAutoplay;
        
        // Prepare is handed to Functions.instance.ExecuteByCondition, with the GameObject being
        // active in the hierarchy as the condition.
        Functions.instance.ExecuteByCondition(()=>gameObject.activeInHierarchy,() => {
            _mediaPlayer.Prepare();
        });
    }

    private void AdjustTargetTextureSize(VideoPlayer videoPlayer) {
        Texture videoSource = videoPlayer.texture;
        RenderTexture videoTarget = videoPlayer.targetTexture;
        // Unity cannot resize a created RenderTexture, so it is released, resized and created
        // again.
        videoTarget.Release();
        videoTarget.width = videoSource.width;
        videoTarget.height = videoSource.height;
        videoTarget.Create();
    }

    public void Reset() {
        Stop();

        // Reset Texture
        _mediaPlayer.targetTexture.DiscardContents();
        _mediaPlayer.targetTexture.Release();
    }

    public void OnMuteButton(bool state) {
        isVideoMuted.Value = state;
    }

    #region Unique Instance

    /// <summary>
    /// Replaces the shared variables with Instantiate clones and calls MakeUnique on each event,
    /// then returns them so other code can bind to this controller alone. CleanUpEvents must run
    /// before the swap, so that handlers come off the shared assets, and InitEvents after it, so
    /// they attach to the copies.
    /// </summary>
    public VideoControllerVariables MakeUnique() {
        var ret = new VideoControllerVariables();

        CleanUpEvents();
        ret.isVideoPlaying= isVideoPlaying = Instantiate(isVideoPlaying);
        ret.isVideoMuted = isVideoMuted  = Instantiate(isVideoMuted);
        ret.videoVolume = videoVolume  = Instantiate(videoVolume);
        ret.videoProgress = videoProgress  = Instantiate(videoProgress);
        ret.videoLength = videoLength = Instantiate(videoLength);
            
        onVideoLoadingRequest.MakeUnique();
        onRewindVideo .MakeUnique();
        onVideoSliderChanged .MakeUnique();
        onResetVideo .MakeUnique();
        onVideoStart .MakeUnique();
        onVideoFinished .MakeUnique();
        onVideoReadyToPlay .MakeUnique();

        ret.onVideoLoadingRequest = onVideoLoadingRequest;
        ret.onRewindVideo = onRewindVideo;
        ret.onVideoSliderChanged = onVideoSliderChanged;
        ret.onResetVideo = onResetVideo;
        ret.onVideoStart = onVideoStart;
        ret.onVideoFinished = onVideoFinished;
        ret.onVideoReadyToPlay = onVideoReadyToPlay;

        // MakeUnique Texture
        _mediaPlayer.targetTexture = MakeUniqueRenderTexture(_mediaPlayer.targetTexture);
        ret.renderTexture = _mediaPlayer.targetTexture;
        
        

        InitEvents();

        return ret;
    }

    private RenderTexture MakeUniqueRenderTexture(RenderTexture source) {
        return Instantiate(source);
    }
    #endregion

    /// <summary>
    /// Holds the per-instance copies returned by MakeUnique.
    /// </summary>
    public class VideoControllerVariables {
        public ScriptableVariable<bool> isVideoPlaying;
        public ScriptableVariable<bool> isVideoMuted;
        public ScriptableVariable<float> videoVolume;
        public ScriptableVariable<float> videoProgress;
        public ScriptableVariable<float> videoLength;
        public ScriptableEventListener<string, bool> onVideoLoadingRequest;
        public ScriptableEventListener onRewindVideo;
        public ScriptableEventListener<float> onVideoSliderChanged;
        public ScriptableEventListener onResetVideo;
        public ScriptableEventInvoker onVideoStart;
        public ScriptableEventInvoker onVideoFinished;
        public ScriptableEventInvoker<float> onVideoReadyToPlay;
        public RenderTexture renderTexture;
    }
}
