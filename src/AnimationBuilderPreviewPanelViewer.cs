/*
 * Runs the preview transport bar: a slider holding playback time in seconds, a play/pause toggle,
 * a loop toggle, a time label and a row of waypoint markers. Draw sets visibility, duration and
 * markers, and can force a stop. ToggleAnimation starts or stops a coroutine that moves the slider
 * forward by frame time. Every slider change, from playback or from dragging, goes out through
 * OnProcessAnimation, and a value of 0 raises the finished event. The play/pause toggle's on state
 * means paused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;

public class AnimationBuilderPreviewPanelData
{
    public bool IsVisible;
    public float Duration;
    /// <summary>
    /// Each value becomes the flexibleWidth of one marker in the indicator row.
    /// </summary>
    public List<float> waypointsTimes;
    /// <summary>
    /// Draw resets this to false after acting on it, so passing the same data object again does not
    /// stop playback a second time.
    /// </summary>
    public bool stopAnimation;
}

public class AnimationBuilderPreviewPanelEvents
{
    public Action<float> OnProcessAnimation;
    public Action OnPlayTogglePressed;
}

public class AnimationBuilderPreviewPanelViewer : Viewer<AnimationBuilderPreviewPanelData, AnimationBuilderPreviewPanelEvents>
{
    [Header("UI")]
    [SerializeField] private FrontlineButton playPauseToggle;
    [SerializeField] private FrontlineButton loopToggle;
    [SerializeField] private Slider progressBar;
    [SerializeField] private FrontlineText timeText;
    [SerializeField] private RectTransform waypointsIndicatorsHolder;
    [SerializeField] private LayoutElement waypointsIndicatorPrefab;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isEditingWaypoint;
    [SerializeField] private ScriptableVariable<bool> isAnimationHideAtEnd;
    
    [Header("Events")]
    [SerializeField] private ScriptableEventInvoker onShowPov;
    [SerializeField] private ScriptableEventInvoker finishedAnimationPreviewEvent;

    /// <summary>
    /// The duration lives in the slider's maxValue, which Draw sets.
    /// </summary>
    private float animationDuration => progressBar.maxValue;

    private CanvasGroup canvasGroup;
    private int currentWaypointsCount;
    private bool isLooping;
    private Canvas canvas;

    /// <summary>
    /// Cached so the end-of-preview hold does not allocate a new wait each time it runs.
    /// </summary>
    private readonly WaitForSeconds previewHideAtEndDuration = new WaitForSeconds(0.3f);
    
    private void Start()
    {
        // Starts paused; on means paused throughout this class.
        playPauseToggle.SetIsOnWithoutNotify(true);
        
        playPauseToggle.onValueChanged += ToggleAnimation;
        // The toggle's value is passed as isPause, so the POV event fires only when playback
        // starts.
        playPauseToggle.onValueChanged += InvokePreview;
        isEditingWaypoint.OnValueChanged += StopAnimation;

        loopToggle.onValueChanged += value => isLooping = value;

        // We need to force the slider visual and draggable area to match the progressbar so they start from 0;
        waypointsIndicatorsHolder.offsetMin = new Vector2(0, waypointsIndicatorsHolder.offsetMin.y);
        waypointsIndicatorsHolder.offsetMax = new Vector2(0, waypointsIndicatorsHolder.offsetMax.y);
        canvas = waypointsIndicatorsHolder.GetRootCanvas();
        
        
    }

    private Coroutine playAnimationCoroutine;

    private void Update()
    {
        // Flips the toggle through isOn rather than SetIsOnWithoutNotify, unlike the stop paths
        // that set it silently.
        if (HotkeyManager.IsKeyDown(HotKey.PlayPauseAnimationPreview))
            playPauseToggle.isOn = playPauseToggle.isOn == false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        isEditingWaypoint.OnValueChanged -= StopAnimation;
    }

    private void InvokePreview(bool isPausing)
    {
        if (!isPausing)
            onShowPov.Invoke();
    }

    public override void Draw(AnimationBuilderPreviewPanelData data)
    {
        SetVisibility(data.IsVisible);
        // Runs before maxValue is updated, which is why the data overload of UpdateTimeText reads
        // data.Duration and not the slider.
        UpdateTimeText(data);

        progressBar.maxValue = data.Duration;
        
        DrawWaypointIndicators(data.waypointsTimes);
        
        //Since checking scriptable variable is somehow not reliable, pass this value to data 
        if (data.stopAnimation)
        {
            // A forced stop pauses and rewinds to 0; the slider listener then reports time 0 and
            // raises the finished event.
            ToggleAnimation(true);
            progressBar.value = 0;
            data.stopAnimation = false;
        }
    }

    private void SetVisibility(bool isVisible)
    {
        // The CanvasGroup is looked up lazily and cached; without one, visibility is left
        // unchanged.
        if (canvasGroup == null && TryGetComponent(out canvasGroup) == false)
            return;

        // Hides by alpha and raycast blocking rather than deactivating, so the GameObject stays
        // active.
        canvasGroup.alpha = isVisible ? 1 : 0;
        canvasGroup.blocksRaycasts = isVisible;
        canvasGroup.interactable = isVisible;
    }

    private void DrawWaypointIndicators(List<float> waypointsTimePercentages)
    {
        // Markers are pooled, never destroyed. With 5 times and 3 children, 3 are reused and 2
        // created. With 2 times and 3 children, 2 are reused and the third is hidden.
        int waypointCount = waypointsTimePercentages.Count;

        int waypointsExistingCount = Mathf.Min(waypointCount, waypointsIndicatorsHolder.childCount);
        
        // reuse existing waypoint indicators
        for (int i = 0; i < waypointsExistingCount; i++)
        {
            ReuseWaypointIndicator(i, waypointsTimePercentages[i]);
        }
        
        // create new waypoint indicators
        for (int i = waypointsExistingCount; i < waypointCount; i++)
        {
            CreateWaypointIndicator(waypointsTimePercentages[i]);
        }
        
        // hide extra existing waypoint, wasn't needed
        for (int i = waypointCount; i < waypointsIndicatorsHolder.childCount; i++)
        {
            waypointsIndicatorsHolder.GetChild(i).gameObject.SetActive(false);
        }
        
        // save for action on next update
        currentWaypointsCount = waypointCount;
    }

    private void CreateWaypointIndicator(float durationPercentage)
    {
        var waypointIndicator = Instantiate(waypointsIndicatorPrefab, waypointsIndicatorsHolder);
        waypointIndicator.gameObject.SetActive(true);
        waypointIndicator.flexibleWidth = durationPercentage;
    }
    
    private void ReuseWaypointIndicator(int index, float durationPercentage)
    {
        var waypointIndicator = waypointsIndicatorsHolder.GetChild(index).GetComponent<LayoutElement>();
        waypointIndicator.gameObject.SetActive(true);
        waypointIndicator.flexibleWidth = durationPercentage;
    }

    private void ShowOrCreateMissingWaypointIndicators(int waypointCount)
    {
        // display existing waypoint
        for (int i = currentWaypointsCount; i < waypointsIndicatorsHolder.childCount; i++)
        {
            waypointsIndicatorsHolder.GetChild(i).gameObject.SetActive(true);
        }

        // create missing waypoints
        for (int i = waypointsIndicatorsHolder.childCount; i < waypointCount; i++)
        {
            Instantiate(waypointsIndicatorPrefab, waypointsIndicatorsHolder);
        }
    } 

    private void HideExtraWaypointIndicators(int waypointCount)
    {
        int extraWaypointsCount = currentWaypointsCount - waypointCount;

        for (int i = waypointsIndicatorsHolder.childCount - extraWaypointsCount; i < waypointsIndicatorsHolder.childCount; i++)
        {
            waypointsIndicatorsHolder.GetChild(i).gameObject.SetActive(false);
        }
    }

    protected override void InitEvents()
    {
        events = new AnimationBuilderPreviewPanelEvents();

        // Fires for playback, dragging and code-set values alike; reaching 0 counts as finishing
        // the preview.
        progressBar.onValueChanged.AddListener(val =>
        {
            events.OnProcessAnimation?.Invoke(val);
            if (val == 0)
            {
                finishedAnimationPreviewEvent.Invoke();
            }
        });    
        
        playPauseToggle.onValueChanged += _ => events.OnPlayTogglePressed?.Invoke();
    }

    private void StopAnimation(bool state)
    {
        ToggleAnimation(true);
        progressBar.value = 0;
    }

    /// <summary>
    /// Any running coroutine is stopped first, so at most one plays at a time. Resuming restarts
    /// from the slider's current value.
    /// </summary>
    private void ToggleAnimation(bool isPause)
    {
        if(playAnimationCoroutine != null)
            StopCoroutine(playAnimationCoroutine);
        
        if (isPause == false)
            playAnimationCoroutine = StartCoroutine(playAnimationEnumerator());
        else if (isPause)
            playAnimationCoroutine = null;
        
        playPauseToggle.SetIsOnWithoutNotify(isPause);
    }

    private IEnumerator playAnimationEnumerator()
    {
        // Starts from the current slider value, so a paused or dragged position is where playback
        // resumes.
        float t = progressBar.value;

        do
        {
            // With duration 2 and looping on, once t reaches 2 the slider shows 2 for a frame, t
            // resets, and the next frame shows 0. Without looping, the value equal to the duration
            // ends the loop.
            if (t >= animationDuration)
            {
                progressBar.value = animationDuration;
                t = 0;
            }
            else
            {
                progressBar.value = t;
                // t advances after it is displayed, so the first frame shows the exact starting
                // time.
                t += Time.deltaTime;
            }
            
            UpdateTimeText(progressBar.value, animationDuration);
            
            yield return null;

        } while (isLooping || progressBar.value < animationDuration);

        // To make sure we don't return a value that's longer than the animation
        events.OnProcessAnimation?.Invoke(animationDuration);
        progressBar.value = animationDuration;

        // With hide-at-end on, the final frame is held for 0.3 s before rewinding.
        if (isAnimationHideAtEnd.Value)
        {
            yield return previewHideAtEndDuration;
        }

        progressBar.value = 0;
        finishedAnimationPreviewEvent.Invoke();
        // Returns to paused without notify, so ending playback does not re-enter ToggleAnimation.
        playPauseToggle.SetIsOnWithoutNotify(true);
    }
    
    private void UpdateTimeText(float currTime, float duration)
    {
        // Shows one decimal place, e.g. 1.46 of 3 seconds reads "1.5/3.0".
        timeText.text = $"{currTime:0.0}/{duration:0.0}";
    }

    private void UpdateTimeText(AnimationBuilderPreviewPanelData data)
    {
        UpdateTimeText(progressBar.value, data.Duration);
    }
}
