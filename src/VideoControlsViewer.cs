/*
 * Drives a video player's on-screen controls: play toggles, a seek slider, volume and mute, a
 * rewind button, a time readout and a fading control panel. Playback state is shared with the
 * player through ScriptableVariables and scriptable events, not direct calls. Once the player
 * reports it is ready to play, a per-frame coroutine copies progress into the slider and time
 * text. Dragging the slider pauses playback, sends throttled seek requests and resumes playback on
 * release. The panel fades in on pointer or focus enter, or while the user is interacting, and
 * fades out after a delay when playing without interaction.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using MaterialUI;
using Microsoft.MixedReality.Toolkit.Input;
using UnityEngine.EventSystems;
using static SELVEVIK.ExtensionFuncs.RectTransformExtensionFuncs;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using UnityEngine.Serialization;
using Frontline.ScriptableData.Variables;
using TMPro;

public class VideoControlsViewer : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler
{
    [SerializeField] private CanvasGroup controlsHolderCanvasGroup;
    /// <summary>
    /// Minimum normalized slider change, 3% of the video length, that counts as a real seek when
    /// compared with the last value playback wrote.
    /// </summary>
    private static readonly float SLIDER_SENSETIVITY = 0.03f;
    [SerializeField] private FrontlineButton videoScreenPlayButton;
    [SerializeField] private GameObject playStateIndicator;
    [SerializeField] private GameObject pausedVideoIndicator;
    /// <summary>
    /// Pointer position from the previous Update, used to tell whether the pointer moved.
    /// </summary>
    private Vector3 lastMousePosition;
    private CanvasGroup playStateIndicatorCanvasGroup;
    private RectTransform playButtonRectTransform;

    [Header("Scriptable Variables")] 
    [SerializeField] private ScriptableVariable<bool> isVideoPlaying;
    [SerializeField] private ScriptableVariable<bool> isInteractingWithVideo;
    [SerializeField] private ScriptableVariable<bool> videoMuted;
    [SerializeField] private ScriptableVariable<float> videoVolume;
    [SerializeField] private ScriptableVariable<float> videoProgressSeconds;
    [SerializeField] private ScriptableVariable<float> videoLengthSeconds;
    [SerializeField] private ScriptableVariable<bool> isVideoPlayerOpenVariable;
    private Canvas canvas;

    [SerializeField] private RectTransform videoDisplayRect;
    [FormerlySerializedAs("_videoSeekSlider")] [SerializeField] private Slider videoSeekSlider;
    /// <summary>
    /// Last normalized value written by playback, so user drags can be told apart from programmatic
    /// updates.
    /// </summary>
    private float _setVideoSeekSliderValue;
    private float aspectRatio;
    /// <summary>
    /// Whether playback was running when a drag began; OnVideoSliderUp resumes playback only in
    /// that case.
    /// </summary>
    private bool _wasPlayingOnScrub;
    [FormerlySerializedAs("_audioVolumeSlider")] [SerializeField] private Slider audioVolumeSlider;
    /// <summary>
    /// Volume applied when unmuting; the level before muting is not kept.
    /// </summary>
    private readonly float defaultVolume = 0.6f;
    [SerializeField] private FrontlineButton muteToggle;
    [SerializeField] private FrontlineButton playButton;
    [SerializeField] private FrontlineButton rewindButton;
    [SerializeField] private FrontlineText playbackTimeText;
    [SerializeField] private AspectRatioFitter aspectRatioFitter;

    [Header("Scriptable Events")] 
    [SerializeField] private ScriptableEventInvoker onRewindVideo;
    [SerializeField] private ScriptableEventInvoker onResetVideo;
    [SerializeField] private ScriptableEventInvoker<float> onVideoSliderChanged;
    [SerializeField] private ScriptableEventListener onVideoStart;
    [SerializeField] private ScriptableEventListener onVideoFinished;
    [SerializeField] private ScriptableEventListener<float> onVideoReadyToPlay;
    [SerializeField] private ScriptableEventListener<bool> requestToggleVideoEvent;

    private void Start()
    {
        InitEvents();
        if (PlatformSymbols.IsXRStandAlone)
            gameObject.AddOrGetComponent<MRTKEventsHandler>();
    }

    /// <summary>
    /// Stores the display rect's offsets for ResetDisplayRect. Each handler is removed before it is
    /// added, so calling this again leaves one subscription per event; MakeUnique relies on this
    /// after swapping variables. Connect has no matching removal here, so a flag limits it to one
    /// connection.
    /// </summary>
    private void InitEvents()
    {
        InitAudioVolumeSlider();
        originalMaxOffset = videoDisplayRect.offsetMax;
        originalMinOffset = videoDisplayRect.offsetMin;

        muteToggle.onValueChanged -= OnMuteButton;
        isVideoPlaying.OnValueChanged -= UpdateButtonState;
        rewindButton.clicked -= OnRewindVideo;
        playButton.onValueChanged -= OnPlayStateChanged;
        videoSeekSlider.onValueChanged.RemoveListener(ToggleRewindMode);
        onVideoFinished -= OnVideoFinished;
        onVideoReadyToPlay -= OnVideoReadyToPlay;

        muteToggle.onValueChanged += OnMuteButton;
        isVideoPlaying.OnValueChanged += UpdateButtonState;
        rewindButton.clicked += OnRewindVideo;
        // Hidden until the video ends.
        rewindButton.gameObject.SetActive(false);
        playButton.onValueChanged += OnPlayStateChanged;
        videoSeekSlider.onValueChanged.AddListener(ToggleRewindMode);
        onVideoFinished += OnVideoFinished;
        onVideoReadyToPlay += OnVideoReadyToPlay;
        if (!toggleRequestConnected)
        {
            requestToggleVideoEvent.Connect(this, ToggleScreenPlay);
            toggleRequestConnected = true;
        }
    }

    private bool toggleRequestConnected;

    /// <summary>
    /// Runs on every seek slider change. At exactly 1 (the clamp in UpdateSeekSliderValue yields 1
    /// once progress reaches the length) it shows the finished state. The next change clears that
    /// state, e.g. dragging back to 0.4 brings the play button back.
    /// </summary>
    private void ToggleRewindMode(float value)
    {
        if (wasVideoFinished)
        {
            rewindButton.gameObject.SetActive(false);
            playButton.gameObject.SetActive(true);
            wasVideoFinished = false;
            return;
        }
        if (value == 1)
        {
            OnVideoFinished();
            wasVideoFinished = true;
        }
    }

    /// <summary>
    /// Runs once per frame until coroutines are stopped or the object is destroyed.
    /// </summary>
    IEnumerator UpdateRoutine()
    {
        while (true)
        {
            UpdateSeekSliderValue();
            yield return null;
        }
    }

    /// <summary>
    /// Asks the player to rewind, then swaps the rewind button back for the play button.
    /// </summary>
    private void OnRewindVideo()
    {
        onRewindVideo.Invoke();
        playButton.gameObject.SetActive(true);
        rewindButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opening the viewer always starts paused. The flag is cleared without notifying, so both
    /// toggles are synced by hand without raising their own change events.
    /// </summary>
    private void OnEnable()
    {
        isVideoPlaying.SetWithoutNotify(false);
        SetPausedVideoIndicator(false);
        if (playButton.isOn != isVideoPlaying.Value)
            playButton.SetIsOnWithoutNotify(isVideoPlaying.Value);
        if (videoScreenPlayButton.isOn != isVideoPlaying.Value)
            videoScreenPlayButton.SetIsOnWithoutNotify(isVideoPlaying.Value);
        isVideoPlayerOpenVariable.Value = true;
    }

    private void OnDisable() => isVideoPlayerOpenVariable.Value = false;

    /// <summary>
    /// Skipped when no volume slider is assigned.
    /// </summary>
    private void InitAudioVolumeSlider()
    {
        if (audioVolumeSlider)
        {
            var videoVolume = this.videoVolume.Value;
            audioVolumeSlider.value = videoVolume;
        }
    }

    /// <summary>
    /// Muting sets the slider to 0 and unmuting sets it to 0.6.
    /// </summary>
    public void OnMuteButton(bool state)
    {
        videoMuted.Value = state;
        audioVolumeSlider.value = state ? 0 : defaultVolume;
    }

    /// <summary>
    /// Called on every isVideoPlaying change to keep both toggles and the paused indicator in step.
    /// </summary>
    private void UpdateButtonState(bool isPlaying)
    {
        SetGroupState(playButton, isPlaying);
        SetPausedVideoIndicator(!isPlaying);
    }

    /// <summary>
    /// Sets both the control-bar toggle and the on-screen toggle without notify, so nothing writes
    /// back into isVideoPlaying.
    /// </summary>
    void SetGroupState(FrontlineButton buttons, bool state)
    {
        if (playButton.isOn != state)
            playButton.SetIsOnWithoutNotify(state);
        if (videoScreenPlayButton.isOn != state)
            videoScreenPlayButton.SetIsOnWithoutNotify(state);
    }

    /// <summary>
    /// Writing isVideoPlaying triggers UpdateButtonState; clearing interaction lets
    /// SetFadeOffIfNoInteraction schedule the fade.
    /// </summary>
    public void OnPlayStateChanged(bool state)
    {
        isVideoPlaying.Value = state;
        isInteractingWithVideo.Value = false;
    }

    /// <summary>
    /// Restores stretch anchors and the offsets captured in InitEvents, undoing the centered fixed
    /// size from AdjustVideoDisplay.
    /// </summary>
    private void ResetDisplayRect()
    {
        videoDisplayRect.anchorMin = Vector2.zero;
        videoDisplayRect.anchorMax = Vector2.one;
        videoDisplayRect.offsetMin = originalMinOffset;
        videoDisplayRect.offsetMax = originalMaxOffset;
        videoDisplayRect.ForceUpdateRectTransforms();
    }

    /// <summary>
    /// Example: 75 s of 200 s shows "01:15 / 03:20". The mm field is the minutes component, so 3700
    /// s shows "01:40".
    /// </summary>
    private void UpdatePlaybackTimeText()
    {
        if (playbackTimeText)
        {
            var videoProgressSeconds = TimeSpan.FromSeconds(this.videoProgressSeconds.Value);
            var videoLengthSeconds = TimeSpan.FromSeconds(this.videoLengthSeconds.Value);
            playbackTimeText.text =
                $"{videoProgressSeconds:mm\\:ss} / {videoLengthSeconds:mm\\:ss}";
        }
    }

    /// <summary>
    /// Returns early on an inactive object, since Unity cannot start a coroutine there. The fitter
    /// gets the reciprocal of the argument, e.g. 2 becomes 0.5. The video then shows as paused.
    /// </summary>
    void OnVideoReadyToPlay(float aspectRatio)
    {
        if (!gameObject.activeInHierarchy)
            return;
        aspectRatioFitter.aspectRatio = 1 / aspectRatio;
        StartCoroutine(UpdateRoutine());
        AdjustVideoDisplay();
        OnVideoFinishedLoading?.Invoke();
        playButton.SetIsOnWithoutNotify(false);
        SetPausedVideoIndicator(true);
    }

    /// <summary>
    /// Replaces play with rewind and clears both toggles silently. The finished flag is set one
    /// frame later through Functions.instance.CallInXFrames.
    /// </summary>
    private void OnVideoFinished()
    {
        playButton.gameObject.SetActive(false);
        rewindButton.gameObject.SetActive(true);
        playButton.SetIsOnWithoutNotify(false);
        videoScreenPlayButton.SetIsOnWithoutNotify(false);
        Functions.instance.CallInXFrames(() => wasVideoFinished = true, 1);
    }

    private bool wasVideoFinished = false;

    /// <summary>
    /// Converts the normalized value to seconds, e.g. 0.25 of 240 s sends 60 s. Nothing is sent
    /// unless the slider differs from the last playback value by more than 0.03.
    /// </summary>
    void SetSeekTime()
    {
        if (Mathf.Abs(videoSeekSlider.value - _setVideoSeekSliderValue) > SLIDER_SENSETIVITY)
            onVideoSliderChanged.Invoke(videoSeekSlider.value * videoLengthSeconds.Value);
    }

    private bool IsSeeking; // by default false

    /// <summary>
    /// Sends a seek at most every 0.5 s while dragging; IsinSeek stops a second loop from starting.
    /// When OnVideoSliderUp clears IsSeeking, the loop ends on its next wake and sends a final
    /// seek.
    /// </summary>
    public IEnumerator onSkeed()
    {
        IsinSeek = true;
        isInteractingWithVideo.Value = true;
        while (IsSeeking)
        {
            SetSeekTime();
            yield return new WaitForSeconds(0.5f);
        }

        IsinSeek = false;
        isInteractingWithVideo.Value = false;
        SetSeekTime();
    }

    /// <summary>
    /// Stops playback for the drag after saving the prior state.
    /// </summary>
    public void OnVideoSliderDown()
    {
        IsSeeking = true;
        isInteractingWithVideo.Value = true;
        _wasPlayingOnScrub = isVideoPlaying.Value;
        isVideoPlaying.Value = false;
        OnVideoSeekSlider();
    }

    private bool IsinSeek; // by default false

    /// <summary>
    /// Starts the seek loop only when the slider left the last playback value and no loop is
    /// running.
    /// </summary>
    public void OnVideoSeekSlider()
    {
        if (Math.Abs(videoSeekSlider.value - _setVideoSeekSliderValue) > Mathf.Epsilon)
            if (!IsinSeek)
                StartCoroutine(onSkeed());
    }

    public void OnVideoSliderUp()
    {
        // The seek is sent immediately here rather than waiting for the loop's next wake.
        IsSeeking = false;
        isInteractingWithVideo.Value = false;
        SetSeekTime();
        if (_wasPlayingOnScrub)
        {
            isVideoPlaying.Value = true;
            _wasPlayingOnScrub = false;
        }

        // Set justReleasedSlider when the release sent a seek, so playback can catch up first
        timeSinceLastSliderRelease = 0f;
        justReleasedSlider = Mathf.Abs(videoSeekSlider.value - _setVideoSeekSliderValue) > SLIDER_SENSETIVITY;
    }

    /// <summary>
    /// Centers the rect and shrinks it to fit height/width = aspectRatio inside its current size.
    /// Example: ratio 0.5 with a 400x300 rect gives 0.75 &gt; 0.5, so the height becomes 200. The
    /// zero check avoids dividing by zero in the width branch.
    /// </summary>
    private void AdjustVideoDisplay()
    {
        if (aspectRatio == 0)
            return;
        var rect = videoDisplayRect.rect;
        videoDisplayRect.anchorMin = videoDisplayRect.anchorMax = Vector2.one * 0.5f;
        if (rect.height / rect.width > aspectRatio)
            rect.height = rect.width * aspectRatio;
        else
            rect.width = rect.height / aspectRatio;
        videoDisplayRect.SetWidthHeight(rect.width, rect.height);
    }

    /// <summary>
    /// Waits one frame, then resets the rect and fits it again.
    /// </summary>
    public void ReadjustVideoDisplay() =>
        Functions.instance.CallInXFrames(() =>
        {
            ResetDisplayRect();
            AdjustVideoDisplay();
        }, 1);

    /// <summary>
    /// Shows the mute toggle as on only at volume 0, without calling OnMuteButton.
    /// </summary>
    public void OnAudioVolumeSlider()
    {
        videoVolume.Value = audioVolumeSlider.value;
        muteToggle.SetIsOnWithoutNotify(audioVolumeSlider.value == 0);
        isInteractingWithVideo.Value = false;
    }

    public void Reset()
    {
        onResetVideo.Invoke();
        ResetDisplayRect();
    }

    /// <summary>
    /// Enables or disables all six controls together.
    /// </summary>
    public void SetInteractableState(bool mediaState)
    {
        playButton.interactable = mediaState;
        rewindButton.interactable = mediaState;
        audioVolumeSlider.interactable = mediaState;
        videoSeekSlider.interactable = mediaState;
        muteToggle.interactable = mediaState;
        videoScreenPlayButton.interactable = mediaState;
    }
    /// <summary>
    /// The indicator stays hidden until TogglePlayState flashes it. These two subscriptions live
    /// here, not in InitEvents, so re-initialising does not duplicate them. Panel alpha starts at 1
    /// on mobile and 0 otherwise, and a fade-out is scheduled after 2 s.
    /// </summary>
    private void Awake()
    {
        if (playStateIndicator)
        {
            playStateIndicator.TryGetComponent(out playStateIndicatorCanvasGroup);
            playStateIndicator.gameObject.SetActive(false);
        }
        
        videoScreenPlayButton.onValueChanged += ToggleScreenPlay;
        isInteractingWithVideo.OnValueChanged += SetFadeOffIfNoInteraction;
        controlsHolderCanvasGroup.alpha = ApplicationConfig.IsMobile() ? 1 : 0;
        ToggleFade(false, 2);
        playButtonRectTransform = videoScreenPlayButton.GetComponent<RectTransform>();
        canvas = playButtonRectTransform.GetRootCanvas();
        
    }

    /// <summary>
    /// Pointer tracking runs only during playback.
    /// </summary>
    private void Update()
    {
        if (!isVideoPlaying.Value)
            return;
        
        ShowInterfaceIfPointerMoves();
    }

    /// <summary>
    /// Interaction stays true only while the pointer is over the on-screen play button and has
    /// moved since the last frame. A still pointer or leaving the button clears it, which starts
    /// the 2 s fade-out. The variable is written only on change.
    /// </summary>
    void ShowInterfaceIfPointerMoves()
    {
        bool isMouseOverButton = RectTransformUtility.RectangleContainsScreenPoint(playButtonRectTransform, Input.mousePosition, canvas.worldCamera);
        
        if (isMouseOverButton && Input.mousePosition != lastMousePosition )
        {
            if(!isInteractingWithVideo.Value) 
                isInteractingWithVideo.Value = true;
        }
        else if(isInteractingWithVideo.Value)
        {
            isInteractingWithVideo.Value = false;
        }

        lastMousePosition = Input.mousePosition;
    }

    /// <summary>
    /// The scriptable objects outlive this component, so its handlers are removed from them.
    /// </summary>
    void OnDestroy()
    {
        CleanUpEvents();
        StopAllCoroutines();
    }

    /// <summary>
    /// Also used by MakeUnique, so handlers are not left on the old variables.
    /// </summary>
    void CleanUpEvents()
    {
        isInteractingWithVideo.OnValueChanged -= SetFadeOffIfNoInteraction;
        onVideoFinished -= OnVideoFinished;
        onVideoReadyToPlay -= OnVideoReadyToPlay;
        isVideoPlaying.OnValueChanged -= UpdateButtonState;
    }

    /// <summary>
    /// Starting playback fades the panel out after 2 s, and pausing on mobile shows it at once. The
    /// indicator is flashed before the state is written.
    /// </summary>
    private void ToggleScreenPlay(bool state)
    {
        if (state)
            ToggleFade(false, 2f);
        else if (ApplicationConfig.IsMobile())
            ToggleFade(true, 0f);
        TogglePlayState();
        OnPlayStateChanged(state);
    }
    
    /// <summary>
    /// Reads both variables instead of the argument: shows the panel when paused or interacting,
    /// otherwise fades it after 2 s.
    /// </summary>
    private void SetFadeOffIfNoInteraction(bool state)
    {
        if (!isVideoPlaying.Value || isInteractingWithVideo.Value)
            ToggleFade(true);
        else
            ToggleFade(false, 2f);
    }
    
    /// <summary>
    /// Stops the indicator's previous fade so a fast toggle restarts it. It scales from 1 to 1.2
    /// and fades from 1 to 0 over 0.7 s, then hides.
    /// </summary>
    private void TogglePlayState()
    {
        if (playStateIndicator)
        {
            playStateIndicator.gameObject.SetActive(true);
            playStateIndicatorCanvasGroup.DOKill();
            playStateIndicatorCanvasGroup.transform.DOScale(1.2f, .7f).From(1);
            playStateIndicatorCanvasGroup.DOFade( 0f, .7f)
                .From(1)
                .OnComplete(()=>
                {
                    playStateIndicator.gameObject.SetActive(false);
                });
        }
    }

    /// <summary>
    /// Shown only when requested and not playing.
    /// </summary>
    private void SetPausedVideoIndicator(bool state)
    {
        if (pausedVideoIndicator)
            pausedVideoIndicator.gameObject.SetActive(state && !isVideoPlaying.Value);
    }

    /// <summary>
    /// DOKill cancels any pending fade and its delay, so the latest call wins. Input is enabled
    /// before a fade-in but disabled only after a fade-out finishes, so a hidden panel stops
    /// blocking raycasts.
    /// </summary>
    void ToggleFade(bool state, float delay = 0)
    {
        controlsHolderCanvasGroup.DOKill();
        if (state)
        {
            controlsHolderCanvasGroup.interactable = true;
            controlsHolderCanvasGroup.blocksRaycasts = true;
        }

        controlsHolderCanvasGroup.DOFade(state ? 1 : 0, .3f)
            .SetDelay(delay)
            .OnComplete(() =>
            {
                if (state)
                    return;
                controlsHolderCanvasGroup.interactable = false;
                controlsHolderCanvasGroup.blocksRaycasts = false;
            });
    }
    #region Interface
    public void OnPointerEnter(PointerEventData eventData) => FadeOnEnter();
    public void OnPointerExit(PointerEventData eventData) => FadeOnExit();
    
    public void OnFocusExit(FocusEventData eventData) => FadeOnExit();
    public void OnFocusEnter(FocusEventData eventData) => FadeOnEnter();
    /// <summary>
    /// Mobile ignores pointer and focus; taps drive visibility there.
    /// </summary>
    private void FadeOnEnter()
    {
      if (ApplicationConfig.IsMobile())
           return;
       ToggleFade(true,0);
   }

   /// <summary>
   /// Exit fades only while playing, so paused controls stay up.
   /// </summary>
   private void FadeOnExit()
   {
       if (ApplicationConfig.IsMobile() || !isVideoPlaying.Value)
           return;
       ToggleFade(false,0);
   }
   #endregion
   /// <summary>
   /// Skips while the length is 0, avoiding division by zero, and while dragging, so the slider
   /// does not fight the user. After a release it holds until progress comes within 0.01 of the
   /// slider. Example: released at 0.70 with progress 0.30, the slider stays at 0.70 until playback
   /// catches up. The time text updates regardless.
   /// </summary>
   private void UpdateSeekSliderValue()
   {
       if (videoLengthSeconds.Value > 0 && !IsSeeking)
       {
           float currentProgress = videoProgressSeconds.Value;
           float totalLength = videoLengthSeconds.Value;
           float normalizedProgress = Mathf.Clamp(currentProgress / totalLength, 0, 1);
      
           // Skip updating if the difference between the normalized progress and the slider value is smaller than the threshold
           // and the slider was just released.
           if (justReleasedSlider)
           {
               if (Mathf.Abs(normalizedProgress - videoSeekSlider.value) < 0.01f)
                   justReleasedSlider = false;
           }
           else
           {
               _setVideoSeekSliderValue = normalizedProgress;
               videoSeekSlider.value = normalizedProgress;
           }
       }
       // Update the playback time text
       UpdatePlaybackTimeText();
   }

    #region RefactorEvents

    /// <summary>
    /// Gives this viewer its own state. The interaction variable is cloned with Instantiate, so
    /// fading no longer follows other viewers. The other variables, events and render texture come
    /// from newVariables. Old handlers are removed first, and InitEvents reconnects everything.
    /// </summary>
    public void MakeUnique( VideoController.VideoControllerVariables newVariables)
    {
        CleanUpEvents();

        isInteractingWithVideo = Instantiate(isInteractingWithVideo);
        isInteractingWithVideo.OnValueChanged += SetFadeOffIfNoInteraction;
        isVideoPlaying = newVariables.isVideoPlaying;
        videoMuted = newVariables.isVideoMuted;
        videoVolume = newVariables.videoVolume;
        videoProgressSeconds = newVariables.videoProgress;
        videoLengthSeconds = newVariables.videoLength;

        onVideoReadyToPlay = new ScriptableEventListener<float>(newVariables.onVideoReadyToPlay);
        onVideoFinished = new ScriptableEventListener(newVariables.onVideoFinished);
        onVideoStart = new ScriptableEventListener(newVariables.onVideoStart);

        onResetVideo = new ScriptableEventInvoker(newVariables.onResetVideo);
        onVideoSliderChanged = new ScriptableEventInvoker<float>(newVariables.onVideoSliderChanged);
        onRewindVideo = new ScriptableEventInvoker(newVariables.onRewindVideo);

        videoDisplayRect.GetComponent<RawImage>().texture = newVariables.renderTexture;

        InitEvents();
    }
    #endregion

    /// <summary>
    /// because I dont with to create another overload just to pass a new callback
    /// </summary>
    public System.Action OnVideoFinishedLoading;
    public System.Action OnSliderChanged;

    private float timeSinceLastSliderRelease;
    private bool justReleasedSlider = false;
    /// <summary>
    /// Captured in InitEvents and restored by ResetDisplayRect.
    /// </summary>
    private Vector2 originalMinOffset;
    private Vector2 originalMaxOffset;
}
