using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using SELVEVIK.RuntimeManagment.Managers;
using static ViewersManager;

/// <summary>
/// Manages the preview of an interaction in the interaction editor.
/// </summary>
public class InteractionPreview : MonoBehaviour
{
    [SerializeField] private CustomInteractionEditor interactionEditor;

    private Viewer<AnimationBuilderPreviewPanelData, AnimationBuilderPreviewPanelEvents> viewer;
    private AnimationBuilderPreviewPanelData viewerData;

    public event Action onPreviewChange;

    Dictionary<InteractionMoveWaypointEditor, GameObject> waypointIndicators = new Dictionary<InteractionMoveWaypointEditor, GameObject>();

    private bool isPlaying = false; // Is the current interaction is playing in the preview  playback or playback is paused.
    private bool isWaitingAtEnd = false; // For interaction with no anchor and recall, wait before finishing
    private bool isLooping;
    private bool isPreviewPanelVisible = true;

    Coroutine playCo; // Playback coroutine

    private float currTime;
    private float totalTime;
    protected float TotalTime
    {
        get => totalTime;
        set
        {
            totalTime = value;
            if (viewerData != null)
            {
                // Pushing the duration into the panel data also re-evaluates visibility, so any
                // change to the total time can show or hide the panel. Before the viewer exists,
                // only the field is set.
                viewerData.Duration = value;
                UpdatePreviewVisibility();
            }
        }
    }

    private void Start()
    {
        InitCallbacks();
        InitViewer();
    }

    private void InitViewer()
    {
        // The panel starts hidden. It becomes visible only through UpdatePreviewVisibility or
        // ShowPreviewPanel once there are at least two waypoints.
        viewerData = new() { IsVisible = false, Duration = TotalTime };
        viewerData.waypointsTimes = GetWaypointsDurations();

        var v = viewer = ViewersManager.GetViewer<AnimationBuilderPreviewPanelViewer>();
        var events = v.GetEvents();
        events.OnProcessAnimation += ProcessTime;
        // Pressing play closes the location edit controls, so they do not stay open while the
        // animation moves parts.
        events.OnPlayTogglePressed += interactionEditor.locationEditControls.Close;
        v.Draw(viewerData);
    }

    private List<float> GetWaypointsDurations()
    {
        // A single waypoint gives no segment to animate, so zero or one waypoint editors produce
        // an empty list, the same as any missing editor.
        if (interactionEditor == null || interactionEditor.moveEditor == null || interactionEditor.moveEditor.waypointEditors == null || interactionEditor.moveEditor.waypointEditors.Count <= 1)
        {
            return new List<float>();
        }

        return interactionEditor.moveEditor.waypointEditors.Select((editor) => editor.GetDuration()).ToList();
    }

    /// <summary>
    /// Initialize delegate callbacks to the interaction editor events.
    /// </summary>
    void InitCallbacks()
    {
        interactionEditor.onInteractionChange += RefreshCurrentState;
        interactionEditor.moveEditor.onChange += UpdateWaypointIndications;

        // The total time is recomputed on the pre-change event, before RefreshCurrentState runs on
        // the change event.
        interactionEditor.onInteractionPreChange += UpdateInteractionTime;
    }

    private void OnDestroy()
    {
        // These must match InitCallbacks exactly. Otherwise the editor keeps references to this
        // destroyed component.
        interactionEditor.onInteractionChange -= RefreshCurrentState;
        interactionEditor.moveEditor.onChange -= UpdateWaypointIndications;
        interactionEditor.onInteractionPreChange -= UpdateInteractionTime;
    }

    /// <summary>
    /// Pause playback
    /// </summary>
    void Pause()
    {
        isPlaying = false;
        // Pause can be called when no playback is running. The null check keeps StopCoroutine from
        // receiving null.
        if (playCo != null)
        {
            StopCoroutine(playCo);
            playCo = null;
        }
    }

    /// <summary>
    /// Stop playback
    /// </summary>
    public void Stop()
    {
        viewerData.stopAnimation = true;
        viewer.Draw(viewerData);
    }

    /// <summary>
    /// UI Hook for toggling loop buttons
    /// </summary>
    void ToggleLooping()
    {
        isLooping = !isLooping;
    }

    /// <summary>
    /// Calculate the total time of the interaction
    /// </summary>
    void UpdateInteractionTime()
    {
        try
        {
            // Setting TotalTime already calls UpdatePreviewVisibility when the panel data exists,
            // so the call below redraws a second time. If GetInteractionTime throws, the old total
            // is kept and the error is only logged.
            TotalTime = interactionEditor.interaction.GetInteractionTime();
            UpdatePreviewVisibility();
        }
        catch (Exception ex)
        {
            Debug.LogError(string.Format("Failed to get interaction time {0}", ex));
        }
    }

    /// <summary>
    /// Process the interaction transformation and trace values at a given point.
    /// </summary>
    /// <param name="t">The time in seconds to process.</param>
    private void ProcessTime(float t)
    {
        // Scrubbing is ignored while the interaction is being edited, so the preview does not move
        // parts the user is placing.
        if (!interactionEditor.IsEditing())
        {
            if (interactionEditor.interaction != null)
            {
                interactionEditor.interaction.ProcessTime(t, false);
            }
        }
    }

    private void MoveCameraToStartPosition()
    {
        var cameraTransform = interactionEditor.interaction.GetCameraStartLocation();
        var pos = cameraTransform.Item1;
        var rotationDuration = cameraTransform.Item2;
        if (pos != null)
        {
            // When the runtime scene manager exists, the camera moves over rotationDuration.
            // Otherwise the main camera is set to the start location at once.
            if (RuntimeSceneManager.Instance != null)
            {
                RuntimeSceneManager.Instance.MainCamera.MoveToLocation(pos.position.getVector(), pos.euler.getVector(), rotationDuration);
                return;
            }

            pos.SetToTransform(Camera.main.transform);
        }
    }

    #region Methods For Preview Panel

    public void RefreshCurrentState()
    {
        if(viewerData == null)
        {
            return;
        }

        // update visibility (related to waypoints count)
        viewerData.waypointsTimes = GetWaypointsDurations();

        // Reset all animated objects to their original state
        if (interactionEditor.moveEditor.waypointEditors == null || interactionEditor.moveEditor.waypointEditors.Count <= 1)
        {
            interactionEditor.partsSelectEditor.MovePartsToOriginalPositions();
        }

        // Any change to the interaction stops playback so the panel does not keep playing stale
        // timings.
        viewerData.stopAnimation = true;
        viewer.Draw(viewerData);
    }

    private void UpdateWaypointIndications()
    {
        if (viewerData == null)
        {
            return;
        }

        // for now only update indications. rest will refresh in outer game events such as stop animation
        viewerData.waypointsTimes = GetWaypointsDurations();
        viewer.Draw(viewerData);
    }

    public void UpdatePreviewVisibility()
    {
        if (viewerData == null)
        {
            return;
        }

        // Both the user's choice and the waypoint count must allow it. Hiding by the user wins
        // even when waypoints exist.
        viewerData.IsVisible = isPreviewPanelVisible && interactionEditor.WaypointsCount > 1;
        UpdateWaypointIndications();
    }

    public void ShowPreviewPanel()
    {
        if (viewerData == null)
        {
            return;
        }

        isPreviewPanelVisible = true;
        viewerData.IsVisible = isPreviewPanelVisible && interactionEditor.WaypointsCount > 1;
        viewer.Draw(viewerData);
    }

    public void HidePreviewPanel()
    {
        if (viewerData == null)
        {
            return;
        }

        isPreviewPanelVisible = false;
        viewerData.IsVisible = false;
        viewer.Draw(viewerData);
    }
    #endregion
}
