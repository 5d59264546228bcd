/*
 * Keeps the saved state of one waypoint in a move interaction: a transform and a visibility flag
 * for each part. It mirrors the waypoint's name, duration and editing state into a WaypointViewer
 * on the same GameObject and passes the viewer's button events on to the owning
 * InteractionMoveEditor. During editing, OnEditDone copies each selected part's pivot transform
 * into objectLocations and recomputes the next waypoint's angle and axis. SetTargetToSavedPosition
 * pushes saved transforms back onto the pivots. Awake must run before any member that reads
 * viewerData.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using System;
using System.Collections.Generic;
using SELVEVIK.Tools;
using Microsoft.MixedReality.Toolkit;
using UnityEngine;

public class InteractionMoveWaypointEditor : MonoBehaviour
{
    /// <summary>
    /// Maps each part to its saved transform. OnEditDone writes entries here, SetFromData replaces
    /// the whole dictionary, and IsSet, UpdateNextWayPoint and SetTargetToSavedPosition read it.
    /// </summary>
    public Dictionary<GameObject, SerializedTransform> objectLocations = new Dictionary<GameObject, SerializedTransform>();
    /// <summary>
    /// True means the part is shown; entries are stored as the inverse of the hidden flag.
    /// </summary>
    public Dictionary<GameObject, bool> objectVisibility = new Dictionary<GameObject, bool>();

    public InteractionMoveEditor interactionEditor;
    private Viewer<WaypointData, WaypointEvents> viewer;
    private WaypointData viewerData;

    public InteractionCameraDataSegment CameraDataSegment = new InteractionCameraDataSegment();

    [SerializeField] private ScriptableVariable<bool> currentPartIsHidden;
    [SerializeField] private ScriptableVariable<List<GameObject>> selectedAnimatedParts;
    [SerializeField] private ScriptableVariable<List<AnimationBuilderSelectionGroup>> selectionGroups;
    [SerializeField] private ScriptableEventListener<bool> partIsHiddenChangedEvent;

    /// <summary>
    /// Falls back to the placeholder when Name is empty, which is how OnNameChange stores a blank
    /// entry.
    /// </summary>
    public string WaypointName => !string.IsNullOrEmpty(viewerData.Name) ? viewerData.Name : viewerData.PlaceholderName;
    /// <summary>
    /// The setter redraws the viewer so the displayed duration follows every change.
    /// </summary>
    private float Duration { get => viewerData.duration; set { viewerData.duration = value; if (viewer) viewer.Draw(viewerData); } }
    public float GetDuration()
    {
        if (viewerData != null)
        {
            return Duration;
        }

        // viewerData is null until Awake runs InitViewer, so 0 is returned before then.
        return 0;
    }
    public void SetDuration(float duration)
    {
        Duration = duration;
    }

    public bool IsEditingWaypoint;

    private void Awake()
    {
        // Requires a WaypointViewer on this GameObject; it is fetched once and used for every
        // later Draw.
        InitViewer();
        selectedAnimatedParts.OnValueChanged += OnAnimatedPartSelected;
        partIsHiddenChangedEvent += CurrentPartIsHiddenOnValueChanged;
    }

    private void OnDestroy()
    {
        // Removes the same two handlers that Awake added.
        selectedAnimatedParts.OnValueChanged -= OnAnimatedPartSelected;
        partIsHiddenChangedEvent -= CurrentPartIsHiddenOnValueChanged;
    }

    private void CurrentPartIsHiddenOnValueChanged(bool isHidden)
    {
        if (!IsEditingWaypoint)
            return;
        // Only takes effect while editing; every selected part gets the same flag, so hidden=true
        // stores false for each one.
        selectedAnimatedParts.Value.ForEach(part => { objectVisibility[part] = !isHidden; });
    }

    private void InitViewer()
    {
        viewerData = new WaypointData();
        viewer = GetComponent<WaypointViewer>();
        viewer.Draw(viewerData);
        var events = viewer.GetEvents();
        events.OnEditWaypoint += OnEditClicked;
        events.OnNameChanged += OnNameChange;
        events.OnDurationChanged += OnDurationChange;
        events.OnDeleteWaypoint += OnDeleteConfirmed;
        events.OnDuplicateWaypoint += Duplicate;
    }

    /// <summary>
    /// Reselecting parts resyncs the hidden toggle with the newly selected part's stored
    /// visibility.
    /// </summary>
    private void OnAnimatedPartSelected(List<GameObject> part) => SetHiddenValueOnEditStart();
    
    public event Action onNameChange;
    private bool isFirst;
    private string waypointName;

    /// <summary>
    /// Supplied by the owner; the result is null when nothing is subscribed, and
    /// SetTargetToSavedPosition then treats the waypoint as having no predecessor.
    /// </summary>
    public event Func<Dictionary<GameObject, SerializedTransform>> GetPreviousWaypointLocations;
    public event Action<bool> OnEditStateChanged;

    private void OnNameChange(string name)
    {
        // A blank or whitespace name is stored as "" and redrawn so the placeholder appears; a
        // real name is not redrawn here.
        if (string.IsNullOrWhiteSpace(name))
        {
            viewerData.Name = "";
            viewer.Draw(viewerData);
        }
        else
        {
            viewerData.Name = name;
        }

        // The owner is notified before the onNameChange listeners.
        interactionEditor.OnWaypointChanged();
        onNameChange?.Invoke();
    }
    private void OnDurationChange(float duration)
    {
        Duration = duration;
        interactionEditor.OnWaypointChanged();
    }
    
    private void Duplicate() => interactionEditor.DuplicateWaypoint(this);

    /// <summary>
    /// Turning editing on hands this waypoint to the owner, and turning it off hides the
    /// point-of-view preview; OnEditStateChanged fires in both cases.
    /// </summary>
    private void OnEditClicked(bool isOn)
    {
        viewerData.isEditing = isOn;
        if (isOn)
        {
            interactionEditor.EditWaypoint(this);
        }
        else
        {
            interactionEditor.HidePovPreview();
        }
        OnEditStateChanged?.Invoke(isOn);
    }

    public void OnEditStarted()
    {
        // SetAllControllers is called with true only when all controllers are already in that
        // state.
        if (ObjectsController.AllControllersState)
        {
            ObjectsController.SetAllControllers?.Invoke(true);
        }

        SetHiddenValueOnEditStart();
    }

    private void SetHiddenValueOnEditStart()
    {
        // Does nothing unless editing and at least one part is selected.
        if (!IsEditingWaypoint || selectedAnimatedParts.Value.IsNull() || selectedAnimatedParts.Value.Count == 0)
            return;

        // Only the first selected part is consulted; a part with no stored visibility is treated
        // as shown, so hidden becomes false.
        if (objectVisibility.TryGetValue(selectedAnimatedParts.Value[0], out bool currentPartIsHiddenValue))
        {
            currentPartIsHidden.Value = !currentPartIsHiddenValue;
        }
        else
        {
            currentPartIsHidden.Value = false;
        }
    }

    private void SetDoneUI(bool done)
    {
        // Done means not editing, so the flag is the inverse.
        viewerData.isEditing = !done;
        viewer.Draw(viewerData);
    }

    public void RefreshDoneUI()
    {
        // The waypoint counts as done once any selected part has a saved location.
        SetDoneUI(IsSet());
    }

    /// <summary>
    /// A cancel skips the done UI and the location capture but still restores control and notifies
    /// the owner; all of this happens only when selectedParts is non-null.
    /// </summary>
    public void OnEditDone(InteractionMoveWaypointEditor nextWaypointEditor, bool canceled = false)
    {
        if (!canceled)
        {
            SetDoneUI(true);
        }

        if (interactionEditor.selectedParts != null)
        {
            foreach (var part in interactionEditor.selectedParts)
            {
                if (interactionEditor.manager.partsSelectEditor.movables.ContainsKey(part))
                {
                    MovedByPivot movedByPivot = interactionEditor.manager.partsSelectEditor.movables[part];
                    movedByPivot.Pivot.Controller.SetControl(true, false);
                    if (!canceled)
                    {
                        SerializedTransform locationData = movedByPivot.Pivot.GetFullTransform();
                        // Scale comes from the controller and overrides the value returned by
                        // GetFullTransform.
                        locationData.scale = movedByPivot.Pivot.Controller.Scale;
                        objectLocations[part] = locationData;
                    }
                }
            }

            if (nextWaypointEditor != null)
            {
                // Runs after this waypoint's locations are updated, because the next waypoint's
                // delta is computed from them.
                UpdateNextWayPoint(nextWaypointEditor, interactionEditor.selectedParts);
            }

            interactionEditor.OnEditWaypointDone(this);
        }
    }

    /// <summary>
    /// For parts saved in both waypoints, this stores the next waypoint's rotation relative to this
    /// one as an angle and axis, keeping its whole turns. Example: if ToAngleAxis yields 270 and
    /// the next stored angle is 450, then 450/360 truncates to 1, and the new angle is 360 + (-90)
    /// = 270.
    /// </summary>
    private void UpdateNextWayPoint(InteractionMoveWaypointEditor nextWaypointData, List<GameObject> selectedParts)
    {
        if (nextWaypointData.objectLocations == null)
        {
            return;
        }

        foreach (var part in selectedParts)
        {
            if (nextWaypointData.objectLocations.ContainsKey(part) && objectLocations.ContainsKey(part))
            {
                var qTarget = Quaternion.Euler(nextWaypointData.objectLocations[part].euler.getVector());
                Quaternion delta = Quaternion.Inverse(Quaternion.Euler(objectLocations[part].euler.getVector())) * qTarget;
                delta.ToAngleAxis(out float auxAngle, out Vector3 auxAxis);
                int auxRotations = (int)nextWaypointData.objectLocations[part].angle / 360;

                nextWaypointData.objectLocations[part].angle = 360 * auxRotations + AngleTo180Range(auxAngle);
                nextWaypointData.objectLocations[part].axis = new SerializedVector3(auxAxis);
            }
        }
    }

    /// <summary>
    /// Makes a single adjustment, so only inputs in (-540, 540) end in [-180, 180]; for example,
    /// 200 becomes -160.
    /// </summary>
    private float AngleTo180Range(float angle)
    {
        if (angle > 180)
        {
            return angle - 360;
        }

        if (angle < -180)
        {
            return angle + 360;
        }

        return angle;
    }


    public void SetTargetToSavedPosition(bool resetPosition = false)
    {
        bool hasSelectedParts = false;
        // Invoked once, before the loop, so every part shares the same snapshot of the previous
        // waypoint's locations.
        var previousWaypointLocations = GetPreviousWaypointLocations?.Invoke();
        foreach (var part in interactionEditor.selectedParts)
        {
            if (objectLocations.ContainsKey(part) && interactionEditor.manager.partsSelectEditor.movables.ContainsKey(part))
            {
                var partAngleAxis = objectLocations[part];
                Quaternion qWorldDefault = Quaternion.Euler(partAngleAxis.euler.getVector());
                // With a previous waypoint, the part's reference orientation is that waypoint's
                // rotation rather than this one's. Parts with no entry there keep this one's
                // rotation.
                if (previousWaypointLocations != null && previousWaypointLocations.TryGetValue(part, out var previousLocation))
                    qWorldDefault = Quaternion.Euler(previousLocation.euler.getVector());

                interactionEditor.manager.partsSelectEditor.movables[part].Pivot.SetFullTransform(
                    objectLocations[part], qWorldDefault, resetPosition || previousWaypointLocations == null);
                interactionEditor.manager.partsSelectEditor.movables[part].Pivot.Controller.Scale = objectLocations[part].scale;
                interactionEditor.manager.partsSelectEditor.movables[part].Pivot.Controller.SetControl(true, false);
                hasSelectedParts = true;
            }
        }

        // If no selected part had both a saved location and a movable pivot, the owner falls back
        // to the previous waypoint, and the handle refresh is skipped.
        if (!hasSelectedParts)
        {
            interactionEditor.SetTargetToSavedPositionOfPreviousPoint(this);
            return;
        }
        
        interactionEditor.manager.locationEditControls.RefreshTransformHandles();
    }

    public void PlaceMovementPanel(Transform movementPanel)
    {
        viewerData.movementPanel = movementPanel;
        viewer.Draw(viewerData);
        // The panel is set for this single Draw only, so later redraws do not place it again.
        viewerData.movementPanel = null;
    }

    private void OnDeleteConfirmed()
    {
        interactionEditor.RemoveWaypoint(this);
    }

    public void SetAsFirstWaypoint(bool isFirst)
    {
        this.isFirst = isFirst;
        // The first waypoint hides the duration area.
        viewerData.showDurationSetArea = !this.isFirst;
        RefreshDoneUI();
    }

    public void SetPlaceholderText(string text)
    {
        viewerData.PlaceholderName = text;
        viewer.Draw(viewerData);
    }

    public void SetName(string name)
    {
        // This writes the placeholder, not Name, so a name the user entered still wins in
        // WaypointName.
        viewerData.PlaceholderName = name;
        viewer.Draw(viewerData);
    }

    public string DuplicateName()
    {
        // For example, "Start" becomes "Start (Duplicate)".
        return WaypointName + " (Duplicate)";
    }

    public bool IsSet()
    {
        bool isSet = false;
        foreach (var part in interactionEditor.selectedParts)
        {
            if (objectLocations.ContainsKey(part))
            {
                isSet = true;
                break;
            }
        }

        return isSet;
    }

    public void SetFromData(string name, float duration, Dictionary<GameObject, SerializedTransform> objectLocations, Dictionary<GameObject, bool> objectVisibility, InteractionCameraDataSegment cameraDataSegment = null)
    {
        viewerData.Name = name;
        Duration = duration;
        // Both dictionaries are kept by reference, so later changes made by the caller show up
        // here.
        this.objectLocations = objectLocations;
        this.objectVisibility = objectVisibility;
        // A null segment is replaced by an empty one so CameraDataSegment is never null after this
        // call.
        CameraDataSegment = cameraDataSegment ?? new InteractionCameraDataSegment();
        RefreshDoneUI();
    }

    public void RemovePart(GameObject part)
    {
        // Only the saved location is removed; the part's visibility entry stays.
        if (objectLocations.ContainsKey(part))
        {
            objectLocations.Remove(part);
        }
    }
}
