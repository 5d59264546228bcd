/*
 * Edits a move interaction as an ordered list of waypoint editors, each holding a pose and a
 * visibility flag per part, and turns them into one InteractionMoveData per selected part. Parts
 * arrive from the manager's parts select editor and get an entry in objectsData;
 * UpdateSegmentsData rebuilds every selected part's segments from the waypoints and copies the
 * entries into Data.interactionsData in selection order. Waypoints are added through the button or
 * a hotkey, and can also be duplicated, edited or removed; the changes end in a segment rebuild, a
 * total-duration event and OnDataChanged. Editing state is shared with other components through
 * scriptable variables and events subscribed in Awake and Start and released in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using RuntimeInspectorNamespace;
using UnityEngine;
using UnityEngine.Events;
using Vector3 = UnityEngine.Vector3;
using Vector3Int = UnityEngine.Vector3Int;
using Frontline;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Events;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Interactions;
using SELVEVIK.Tools;
using HeaderAttribute = UnityEngine.HeaderAttribute;

/// <summary>
/// Data is an InteractionCompoundData whose interactionsData holds one InteractionMoveData per
/// selected part, rebuilt rather than edited in place.
/// </summary>
public class InteractionMoveEditor : InteractionEditor<InteractionCompoundData>
{
    [SerializeField] private FrontlineButton addWaypointsButton;
    [SerializeField] private InteractionMoveWaypointEditor waypointEditorPrefab;
    [SerializeField] private Transform waypointEditorHolder;
    [SerializeField] private ScriptableEventInvoker OnWaypointDeleted;
    /// <summary>
    /// The waypoint list lives in a scriptable variable so other components see the same ordered
    /// list; list order is segment order and also drives the placeholder numbering.
    /// </summary>
    [SerializeField] private ScriptableVariable<List<InteractionMoveWaypointEditor>> waypointEditorsVariableList;
    [SerializeField] private ScriptableVariable<InteractionMoveWaypointEditor> currentWaypointEditorsVariable;
    [SerializeField] private ScriptableEventInvoker requestWaypointUpdateEvent;
    [SerializeField] private ScriptableEventInvoker<float> animationDurationChangedEvent;
    /// <summary>
    /// Entries are created when a part is first selected and kept when it is deselected, so
    /// reselecting a part reuses its old data; only RemoveParts and Clear drop them.
    /// </summary>
    private Dictionary<GameObject, InteractionMoveData> objectsData = new Dictionary<GameObject, InteractionMoveData>();
    /// <summary>
    /// Holds the same list reference passed by onPartsChanged, so Clear and RemoveParts change that
    /// caller's list too.
    /// </summary>
    public List<GameObject> selectedParts;

    [Header("Scriptable Data")]
    [SerializeField] private ScriptableVariable<bool> isEditingWaypoint;
    [SerializeField] private ScriptableEventListener<GameObject> interactableToolCreatedEvent;
    [SerializeField] private ScriptableEventListener<GameObject> updatePartStartingLocationEvent;
    [SerializeField] private ScriptableEventListener finishedAnimationPreviewEvent;
    public event Action OnWaypointAdded;
    public List<InteractionMoveWaypointEditor> waypointEditors { get => waypointEditorsVariableList.Value; set => waypointEditorsVariableList.Value = value; }
    private const string firstPointName = "Starting Point";
    private const string pointName = "Waypoint";

    /// <summary>
    /// Editors already in the shared list are rebound to this editor and renumbered before any new
    /// waypoint is added.
    /// </summary>
    void Awake()
    {
        addWaypointsButton.clicked += OnAddWaypoint;
        finishedAnimationPreviewEvent += OnFinishedAnimationPreview;
        if(waypointEditors == null)
        {
            waypointEditors = new List<InteractionMoveWaypointEditor>();
        }
        foreach(InteractionMoveWaypointEditor waypointEditor in waypointEditors)
        {
            waypointEditor.interactionEditor = this;
        }
        UpdateWaypointsUI();
    }
    
    void ToggleRecordingOutline(bool state)
    {
        manager.recordingOutline.SetActive(state);
    }

    void Update()
    {
        // The hotkey path needs SetPoint held, AddWaypoint pressed this frame and at least one
        // selected part, matching the blocker rule.
        if (HotkeyManager.IsKey(HotKey.SetPoint) && CanEditWaypoints() && HotkeyManager.IsKeyDown(HotKey.AddWaypoint))
        {
            OnAddWaypoint();
        }
    }
    
    /// <summary>
    /// The editing flag is reset before ToggleRecordingOutline is subscribed, so this reset does
    /// not reach the outline through that handler.
    /// </summary>
    void Start()
    {
        manager.partsSelectEditor.onPartsChanged += OnSelectedPartsChanged;
        manager.partsSelectEditor.onHideAtEndChanged += SetHideAtEnd;
        StartCoroutine(RebuildLayout());
        isEditingWaypoint.Value = false;
        isEditingWaypoint.OnValueChanged += ToggleRecordingOutline;
        interactableToolCreatedEvent += CreateNewToolInteractionMoveData;
        updatePartStartingLocationEvent += UpdatePartStartingLocationEvent;
    }

    /// <summary>
    /// On an empty list two waypoints are queued: a non-editing starting point after 1 frame and an
    /// editable waypoint after 5 frames, e.g. "Starting Point" then "Waypoint 1" opened for
    /// editing; otherwise one editable waypoint after 1 frame.
    /// </summary>
    void OnAddWaypoint()
    {
        manager.SetPivotEditingState(false);
        if(waypointEditors.Count > 0)
        {
            Functions.instance.CallInXFrames(() => AddWaypoint(), 1);
        }
        else
        {
            Functions.instance.CallInXFrames(() => AddWaypoint(false), 1);
            Functions.instance.CallInXFrames(() => AddWaypoint(), 5);
        }
    }

    /// <summary>
    /// Creates a waypoint at the end of the list, numbers it by its index, inherits visibility from
    /// the previous waypoint, and either opens it for editing or finishes it at once through
    /// OnEditDone.
    /// </summary>
    public InteractionMoveWaypointEditor AddWaypoint(bool andEdit = true)
    {
        manager.locationEditControls.Close();
        if(waypointEditors == null)
        {
            waypointEditors = new List<InteractionMoveWaypointEditor>();
        }

        InteractionMoveWaypointEditor waypointEditor = Instantiate(waypointEditorPrefab, waypointEditorHolder);
        waypointEditor.interactionEditor = this;
        waypointEditor.SetPlaceholderText(GetPointNameText(waypointEditors.Count));
        waypointEditor.SetAsFirstWaypoint(waypointEditors.Count == 0);
        waypointEditors.Add(waypointEditor);
        if(waypointEditors.Count > 1)
        {
            // IF WP is not the first
            waypointEditor.objectVisibility = new Dictionary<GameObject, bool>(waypointEditors[waypointEditors.Count - 2].objectVisibility);
        }
        
        // The index is looked up on each call, so after inserts or removals this returns the poses
        // of whatever waypoint now precedes it, and null for the first.
        waypointEditor.GetPreviousWaypointLocations += () =>
        {
            int currentIdx = waypointEditors.IndexOf(waypointEditor);
            if (currentIdx == 0)
                return null;
            var prevWaypoint = waypointEditors[currentIdx - 1];
            return prevWaypoint.objectLocations;
        };
        
        StartCoroutine(RebuildLayout());
        if(andEdit)
        {
            EditWaypoint(waypointEditor);
        }
        else
        {
            waypointEditor.OnEditDone(waypointEditor, false);
        }
        manager.ScrollDown();

        return waypointEditor;
    }

    /// <summary>
    /// Removal runs only from the Delete choice; Cancel closes the dialog without changes.
    /// </summary>
    public void RemoveWaypointWithDialog(InteractionMoveWaypointEditor waypoint)
    {
        PopupDialogManager.Show(
            "Attention",
            "Delete", (v, i) =>
        {
            RemoveWaypoint(waypoint);
        },
             "Cancel", _ =>
        {
        },
            null,
            "Are you sure you want to delete this waypoint?"
        );
    }
    
    /// <summary>
    /// With copyCurrent true the waypoint objects are only destroyed, skipping RemoveWaypoint's
    /// events, segment rebuild and layout; with false each goes through RemoveWaypoint.
    /// </summary>
    public void Clear(bool copyCurrent)
    {
        isEditingWaypoint.Value = false;
        // Iterates a copy because RemoveWaypoint removes from waypointEditors while the loop runs.
        List<InteractionMoveWaypointEditor> getWaypointToRemove = new List<InteractionMoveWaypointEditor>(waypointEditors);
        foreach(var waypoint in getWaypointToRemove)
        {
            if (copyCurrent)
            {
                Destroy(waypoint.gameObject);
            }
            else
            {
                RemoveWaypoint(waypoint);
            }
        }

        objectsData.Clear();
        selectedParts.Clear();
        waypointEditors.Clear();
        base.ResetEditor();
    }

    /// <summary>
    /// The waypoint leaves the list before renumbering and rebuilding, so placeholders and segments
    /// reflect the shorter list; the location controls close only if they were showing this
    /// waypoint.
    /// </summary>
    public void RemoveWaypoint(InteractionMoveWaypointEditor waypoint)
    {
        if(manager.locationEditControls.currentWaypointEditor == waypoint)
        {
            manager.locationEditControls.Close();
        }
        waypointEditors.Remove(waypoint);
        Destroy(waypoint.gameObject);
        UpdateWaypointsUI(); // Fix placeholders
        OnWaypointDeleted.Invoke();
        UpdateSegmentsData();
        requestWaypointUpdateEvent.Invoke();
        StartCoroutine(RebuildLayout());
    }

    /// <summary>
    /// exclude is compared by reference; passing null removes every waypoint.
    /// </summary>
    public void DeleteAllWaypoints(InteractionMoveWaypointEditor exclude = null)
    {
        List<InteractionMoveWaypointEditor> getWaypointToRemove = new List<InteractionMoveWaypointEditor>(waypointEditors);
        foreach(InteractionMoveWaypointEditor waypoint in getWaypointToRemove)
        {
            if(waypoint != exclude)
            {
                RemoveWaypoint(waypoint);
            }
        }
    }

    /// <summary>
    /// Example: removing index 1 from three waypoints makes the old index 2 show "Waypoint 1", and
    /// index 0 is always marked as first.
    /// </summary>
    void UpdateWaypointsUI()
    {
        for(int i = 0; i < waypointEditors.Count; ++i)
        {
            waypointEditors[i].SetPlaceholderText(GetPointNameText(i));
            waypointEditors[i].SetAsFirstWaypoint(i == 0);
        }
    }

    private string GetPointNameText(int i)
    {
        return i == 0 ? firstPointName : $"{pointName} {i}";
    }

    /// <summary>
    /// Only parts without an entry get new data; parts left out of the new selection keep their
    /// entry but drop out of Data, since the rebuild walks selectedParts.
    /// </summary>
    void OnSelectedPartsChanged(List<GameObject> newSelectedParts)
    {
        selectedParts = newSelectedParts;

        if(Data == null)
        {
            Data = new InteractionCompoundData();
        }

        foreach(GameObject part in newSelectedParts)
        {
            CreateNewInteractionMoveData(part);
        }
        UpdateWaypointsDoneState();
        UpdateSegmentsData();
        UpdateBlocker();
    }

    /// <summary>
    /// For a newly seen part, each existing waypoint records the part's current pivot local pose,
    /// so the part does not move across waypoints made before it was selected; parts without a
    /// MovedByPivot get no poses or segments.
    /// </summary>
    void CreateNewInteractionMoveData(GameObject part)
    {
        if(objectsData.ContainsKey(part))
            return;
        
        InteractionMoveData data = new InteractionMoveData();
        data.target = new SerializedGameobject(part);
        data.hideAtEnd = manager.partsSelectEditor.HideAtEnd;
        data.moveSegments = new List<InteractionMoveSegment>();
        for(int i = 0; i < waypointEditors.Count; ++i)
        {
            if(manager.partsSelectEditor.movables.ContainsKey(part))
            {
                MovedByPivot movable = manager.partsSelectEditor.movables[part];

                // Each waypoint gets its own SerializedTransform, and the segment below points at
                // that same object.
                waypointEditors[i].objectLocations[part] = new SerializedTransform(movable.Pivot.transform, true, false); 
                waypointEditors[i].objectLocations[part].useAngleAxis = true;
                
                data.moveSegments.Add(
                    new InteractionMoveSegment() 
                    {
                        name = waypointEditors[i].WaypointName,
                        animationTime = waypointEditors[i].GetDuration(), 
                        targetLocation = waypointEditors[i].objectLocations[part]
                    }); 
            }
        }

        objectsData[part] = data;
    }

    /// <summary>
    /// Tool objects follow the same path as selected parts, including the early return when an
    /// entry exists.
    /// </summary>
    private void CreateNewToolInteractionMoveData(GameObject tool)
    {
        CreateNewInteractionMoveData(tool);
    }
    
    private void UpdateWaypointsDoneState()
    {
        foreach(InteractionMoveWaypointEditor waypointEditor in waypointEditors)
        {
            waypointEditor.RefreshDoneUI();
        }
    }

    /// <summary>
    /// The blocker covers the editor whenever no part is selected.
    /// </summary>
    public void UpdateBlocker()
    {
        blocker.gameObject.SetActive(!CanEditWaypoints());
    }

    bool CanEditWaypoints()
    {
        return selectedParts != null && selectedParts.Count > 0;
    }

    /// <summary>
    /// Clears both editing flags, stores each part's pivot offset, then rebuilds segments and
    /// notifies listeners.
    /// </summary>
    public void OnEditWaypointDone(InteractionMoveWaypointEditor waypointEditor)
    {
        editing = false;
        isEditingWaypoint.Value = false;
        UpdatePivotsRelativePositions();
        OnWaypointChanged();
    }

    /// <summary>
    /// Only parts with both an entry and a MovedByPivot get their pivotRelativeTransform refreshed.
    /// </summary>
    private void UpdatePivotsRelativePositions()
    {
        foreach(var selectedPart in selectedParts)
        {
            if(objectsData.ContainsKey(selectedPart) && 
                manager.partsSelectEditor.movables.ContainsKey(selectedPart))
            {
                MovedByPivot movedByPivot = manager.partsSelectEditor.movables[selectedPart];
                objectsData[selectedPart].pivotRelativeTransform = movedByPivot.GetPivotRelativePos();
            }
        }
    }

    /// <summary>
    /// Applies stored pivot offsets back to the movables; parts without a MovedByPivot are skipped.
    /// </summary>
    public void SetPivotsRelativePositions(Dictionary<GameObject, SerializedTransform> pivotsData)
    {
        foreach (var pivotData in pivotsData)
        {
            var part = pivotData.Key;
            if (manager.partsSelectEditor.movables.ContainsKey(part))
            {
                var movedByPivot = manager.partsSelectEditor.movables[part];
                movedByPivot.SetPivotFromRelativePos(pivotData.Value);
            }
        }
    }

    public void OnWaypointChanged()
    {
        UpdateSegmentsData();
        requestWaypointUpdateEvent.Invoke(); // Used when editing the main axis
    }

    /// <summary>
    /// Rebuilds segments in two passes: clear every selected part's list, then walk waypoints in
    /// order and append a segment for each part that waypoint has a pose for, so a part missing
    /// from some waypoint has fewer segments than there are waypoints.
    /// </summary>
    void UpdateSegmentsData()
    {
        foreach(var part in selectedParts)
        {
            if(objectsData.TryGetValue(part, out InteractionMoveData data))
            {
                data.moveSegments.Clear();
            }
        }
        foreach(InteractionMoveWaypointEditor waypointEditor in waypointEditors)
        {
            foreach(var part in selectedParts)
            {
                if(waypointEditor.objectLocations.ContainsKey(part))
                {
                    // A missing visibility flag counts as visible. Example: part P visible in A
                    // and set false in B gives segments [A shown, B hidden].
                    bool isHidden = waypointEditor.objectVisibility.ContainsKey(part) ? !waypointEditor.objectVisibility[part] : false;
                    objectsData[part].moveSegments.Add(
                        new InteractionMoveSegment()
                        {
                            animationTime = waypointEditor.GetDuration(),
                            targetLocation = waypointEditor.objectLocations[part],
                            isHidden = isHidden,
                            name = waypointEditor.WaypointName
                        });
                }
            }
        }

        if (Data != null)
        {
            Data.interactionsData.Clear();
            foreach (var part in selectedParts)
            {
                // The indexer needs an objectsData entry for every selected part; a selected part
                // without one throws KeyNotFoundException here and at the segment add above.
                Data.interactionsData.Add(objectsData[part]);
            }
        }

        // The total is the sum of waypoint durations, e.g. 1.5 and 2 give 3.5.
        animationDurationChangedEvent.Invoke(GetTotalWaypointsTime());

        OnDataChanged();
    }

    /// <summary>
    /// An empty list counts as not set; otherwise every waypoint must report set.
    /// </summary>
    public override bool IsSet()
    {
        bool isSet = false;

        if(waypointEditors != null && waypointEditors.Count > 0)
        {
            isSet = true;
            foreach(InteractionMoveWaypointEditor waypointEditor in waypointEditors)
            {
                if(!waypointEditor.IsSet())
                {
                    isSet = false;
                    break;
                }
            }
        }
        
        return isSet;
    }

    /// <summary>
    /// Applies to every entry, including parts not currently selected.
    /// </summary>
    void SetHideAtEnd(bool hideAtEnd)
    {
        foreach(KeyValuePair<GameObject, InteractionMoveData> kvp in objectsData)
        {
            kvp.Value.hideAtEnd = hideAtEnd;
        }
        OnDataChanged();
    }

    /// <summary>
    /// Clears the editing flag on all waypoints and unselects parts now, then activates the chosen
    /// waypoint one frame later, when it becomes current and the location controls open on it.
    /// </summary>
    public void EditWaypoint(InteractionMoveWaypointEditor waypointEditor)
    {
        waypointEditors.ForEach(w => w.IsEditingWaypoint = false);
        ShowInPartsListManager.Instance.UnselectAllParts();
        this.In(1f).Frames().Call(() =>
        {
            waypointEditor.IsEditingWaypoint = true;
            waypointEditor.OnEditStarted(); 
            onEditStarted?.Invoke(this);
            currentWaypointEditorsVariable.Value = waypointEditor;
            manager.locationEditControls.Open(waypointEditor);
            editing = true;
            isEditingWaypoint.Value = true;
        });
    }

    /// <summary>
    /// Clearing the shared current waypoint and closing the controls ends the preview of its poses.
    /// </summary>
    public override void HidePovPreview()
    {
        currentWaypointEditorsVariable.Value = null;
        manager.locationEditControls.Close();
    }
    
    /// <summary>
    /// Inserts a copy right after the original in both the holder hierarchy and the list, then
    /// opens it. Example: duplicating index 1 of [S, W1, W2] gives [S, W1, copy, W2].
    /// </summary>
    public void DuplicateWaypoint(InteractionMoveWaypointEditor origWaypoint)
    {
        int idx = waypointEditors.IndexOf(origWaypoint);
        if (idx >= 0)
        {
            InteractionMoveWaypointEditor waypoint = Instantiate(waypointEditorPrefab, waypointEditorHolder);
            waypoint.interactionEditor = this;
            waypoint.SetName(origWaypoint.DuplicateName());
            // Each SerializedTransform is copied, so editing the duplicate leaves the original
            // waypoint's poses as they are.
            waypoint.objectLocations = origWaypoint.objectLocations.ToDictionary(pair => pair.Key, pair => new SerializedTransform(pair.Value));
            // Visibility is copied into a new dictionary for the same reason as the poses.
            waypoint.objectVisibility = new Dictionary<GameObject, bool>(origWaypoint.objectVisibility);
            waypoint.SetDuration(origWaypoint.GetDuration());
            
            if (idx != waypointEditors.Count)
            {
                waypoint.transform.SetSiblingIndex(idx + 1);
            }

            waypointEditors.Insert(idx + 1, waypoint);
            UpdateWaypointsUI();
            requestWaypointUpdateEvent.Invoke();
            StartCoroutine(RebuildLayout());

            UpdateSegmentsData();
            EditWaypoint(waypoint);
        }
    }

    /// <summary>
    /// No-op for the first waypoint or one not in the list.
    /// </summary>
    public void SetTargetToSavedPositionOfPreviousPoint(InteractionMoveWaypointEditor currentWaypoint)
    {
        int idx = waypointEditors.IndexOf(currentWaypoint);
        if (idx >= 1)
        {
            waypointEditors[idx - 1].SetTargetToSavedPosition(true);   
        }
    }

    private float GetTotalWaypointsTime()
    {
        float totalTime = 0;
        foreach(InteractionMoveWaypointEditor w in waypointEditors)
        {
            totalTime += w.GetDuration();
        }
        return totalTime;
    }

    /// <summary>
    /// Clear(false) already removes each waypoint through RemoveWaypoint and empties the lists; the
    /// loop after it removes any waypoint still left in the list.
    /// </summary>
    public override void ResetEditor()
    {
        Clear(false);
        isEditingWaypoint.Value = false;
        List<InteractionMoveWaypointEditor> waypointEditorsCopy = new List<InteractionMoveWaypointEditor>(waypointEditors);
        foreach(var waypoint in waypointEditorsCopy)
        {
            RemoveWaypoint(waypoint);
        }
        
        selectedParts.Clear();
        UpdateBlocker();
        base.ResetEditor();
    }

    /// <summary>
    /// True if any waypoint other than exclude exists. Example: [A] with exclude A gives false; [A,
    /// B] gives true.
    /// </summary>
    public bool DoesHaveWaypoints(InteractionMoveWaypointEditor exclude)
    {
        if (waypointEditors != null && waypointEditors.Count > 0 )
        {
            if (waypointEditors.Count > 1 || waypointEditors[0] != exclude)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True as soon as one movable's part is reported changed by its move data.
    /// </summary>
    public bool AreObjectsMovedInWaypoints(List<MovedByPivot> movables)
    {
        foreach (MovedByPivot movable in movables)
        {
            if (DoesObjectHaveWaypoints(movable.gameObject))
            {
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Parts without an entry count as having no waypoints.
    /// </summary>
    bool DoesObjectHaveWaypoints(GameObject gameObj)
    {
        if(objectsData.TryGetValue(gameObj, out var objectData))
        {
            if (objectData.IsChangedInInteraction())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes the part's pose from every waypoint, so after the rebuild it has no segments while
    /// its objectsData entry remains.
    /// </summary>
    public void DeleteObjectWaypoints(GameObject objToDelete)
    {
        foreach (InteractionMoveWaypointEditor waypointEditor in waypointEditors)
        {
            if(waypointEditor.objectLocations.ContainsKey(objToDelete))
            {
                waypointEditor.objectLocations.Remove(objToDelete);
            }
        }
        
        UpdateSegmentsData();
    }

    /// <summary>
    /// Drops the part's entry and its per-waypoint data, then refills Data from the remaining
    /// selection without rebuilding segments, so other parts' segments stay as they were.
    /// </summary>
    public void RemoveParts(List<GameObject> partsToRemove)
    {
        foreach(GameObject part in partsToRemove)
        {
            if(objectsData.ContainsKey(part))
            {
                objectsData.Remove(part);
                foreach(InteractionMoveWaypointEditor waypointEditor in waypointEditors)
                {
                    waypointEditor.RemovePart(part);
                }
            }
            if(selectedParts.Contains(part))
            {
                selectedParts.Remove(part);
            }
        }
        
        if (Data != null)
        {
            Data.interactionsData.Clear();
            foreach (var part in selectedParts)
            {
                Data.interactionsData.Add(objectsData[part]);
            }
        }
        OnDataChanged();
    }

    /// <summary>
    /// Writes the rotation to the open waypoint's pose and to the segment at the same index; an
    /// editor must be open, since currentWaypointEditor is dereferenced.
    /// </summary>
    public void SetInteractionMoveDataRotation(GameObject key, UnityEngine.Quaternion rotation)
    {
        if (manager.locationEditControls.currentWaypointEditor.objectLocations.TryGetValue(key, out var currentWpTransform))
        {
            currentWpTransform.euler.setVector(rotation.eulerAngles);
        }

        var idx = waypointEditors.IndexOf(manager.locationEditControls.currentWaypointEditor);
        if (idx == -1)
            return;

        if (objectsData.TryGetValue(key, out var val))
        {
            // Segment index matches waypoint index only when the part has a pose in every earlier
            // waypoint.
            if (val.moveSegments.Count > idx)
            {
                val.moveSegments[idx].targetLocation.euler.setVector(rotation.eulerAngles);
            }
        }
    }
    
    /// <summary>
    /// A null movable counts as not animated.
    /// </summary>
    public bool WasPartAnimated(MovedByPivot movable)
    {
        return movable != null && WasPartAnimated(movable.gameObject);
    }


    // Checks if a part was moved in existing waypoints(including from tools)
    public bool WasPartAnimated(GameObject gameObject)
    {
        if (!objectsData.TryGetValue(gameObject, out InteractionMoveData partData) || partData.moveSegments == null)
            return false;

        // Check if we have more than 1 moveSegment. If not, then the initial moveSegment does not contain any animation.
        if (partData.moveSegments.Count < 2)
            return false;
        
        // Check if we have any different animations in the moveSegments
        InteractionMoveSegment firstSegment = partData.moveSegments[0];
        // Example: two segments that are equal by Equals give false; any segment unequal to the
        // first gives true.
        bool AnySegmentDiffers = !partData.moveSegments.All(moveSegment => moveSegment.Equals(firstSegment));

        return AnySegmentDiffers;
    }
    
    /// <summary>
    /// Update the initial animation of a part. This is used to update initial animation of a part from a tool.
    /// </summary>
    /// <param name="movable"></param>
    public void UpdateInitAnimation(MovedByPivot movable)
    {
        // Resets every segment of the part to the pivot's current local position and euler angles,
        // with the axis from the rotation without offset and angle 0.
        if (movable.IsNull() || !objectsData.TryGetValue(movable.gameObject, out InteractionMoveData partData) || partData.moveSegments == null)
            return;
        
        foreach (var initSegment in partData.moveSegments)
        {
            initSegment.targetLocation.position.setVector(movable.Pivot.transform.localPosition);
            initSegment.targetLocation.euler.setVector(movable.Pivot.transform.localEulerAngles);
            movable.GetRotationWithoutOffset().ToAngleAxis(out var angle, out var axis);
            initSegment.targetLocation.axis.setVector(axis);
            initSegment.targetLocation.angle = 0;
        }
    }

    /// <summary>
    /// Only the position of each segment is rewritten; rotation and other fields stay as they were,
    /// and parts already animated are refused.
    /// </summary>
    private void UpdatePartStartingLocationEvent(GameObject part)
    {
        if (WasPartAnimated(part))
        {
            Debug.LogError("Trying to set starting location of an already animated part");
            return;
        }

        if (objectsData.TryGetValue(part, out InteractionMoveData data))
        {
            foreach (var moveSegment in data.moveSegments)
            {
                // This writes the pivot's local position, as other segment updates do.
                moveSegment.targetLocation.position = manager.partsSelectEditor.movables.ContainsKey(part)
                    ? manager.partsSelectEditor.movables[part].Pivot.transform.localPosition
                    : part.transform.localPosition;
            }
        }
        else
        {
            Debug.LogError("Part not found in objectsData");
        }
    }

    /// <summary>
    /// Reactivates every selected part after a preview, restoring parts the preview hid.
    /// </summary>
    private void OnFinishedAnimationPreview()
    {
        foreach (var selectedPart in selectedParts)
        {
            selectedPart.SetActive(true);
        }
    }

    /// <summary>
    /// Clearing the shared list empties it for every other holder of the scriptable variable too.
    /// </summary>
    private void OnDestroy()
    {
        isEditingWaypoint.Value = false;
        waypointEditors.Clear();
        isEditingWaypoint.OnValueChanged -= ToggleRecordingOutline;
        interactableToolCreatedEvent -= CreateNewToolInteractionMoveData;
        updatePartStartingLocationEvent -= UpdatePartStartingLocationEvent;
        finishedAnimationPreviewEvent -= OnFinishedAnimationPreview;
    }

    /// <summary>
    /// For each incoming move data, the entry whose part matches its target gets the option flags
    /// copied, then listeners are notified once.
    /// </summary>
    public void SetPartsOptions(IEnumerable<InteractionMoveData> getAllMoveData)
    {
        foreach (var moveData in getAllMoveData)
        {
            objectsData.LookUp(moveData.target.GetGameObject()).Do(d => UpdatePartsOptionsMoveData(d, moveData));
        }
        OnDataChanged();
    }

    /// <summary>
    /// Copies only the breadcrumb and activator options; segments, target and hide flag are left as
    /// they are.
    /// </summary>
    private static void UpdatePartsOptionsMoveData(InteractionMoveData d, InteractionMoveData moveData)
    {
        d.isShowBreadcrumbs = moveData.isShowBreadcrumbs;
        d.canBeActivator = moveData.canBeActivator;
    }
}
