/*
 * Runs the panel for editing where interaction pivots sit. It is opened either from a group view
 * with a LocationEditMode or from a waypoint editor, and it keeps the move, rotation and scale
 * sliders in step with the selected pivot and the runtime editor handles. Shared
 * ScriptableVariables that control which tools are supported are switched between a regular state,
 * where only the no-tool option is allowed, and an editing state, where move and rotate are
 * allowed. lastToolUsed carries the user's tool choice across these switches. The viewer is
 * redrawn from one viewerData instance after each change, so InitViewer must run in Awake before
 * anything reads viewerData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using SELVEVIK;
using SELVEVIK.ContextMenu;
using SELVEVIK.Tools;
using UnityEngine;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Events;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK_Battlehub.RTCommon;
using SELVEVIK_Battlehub.RTHandles;

/// <summary>
/// The serialized references are expected to be assigned in the inspector. Awake deactivates the
/// object, so the panel stays hidden until Open or OpenFromGroupView shows it.
/// </summary>
public class InteractionLocationEditControls : MonoBehaviour{

	[SerializeField]
	private CustomInteractionEditor manager;
	[SerializeField]
	private Vector3Slider moveSlider;
	[SerializeField]
	private Vector3Slider rotationSlider;
	[SerializeField]
	private NumberSlider scaleSlider;
	[SerializeField]
	private GameObject scalePanel;
	[SerializeField]
	private ScriptableVariable<bool> supportNoTool;
	[SerializeField]
	private ScriptableVariable<bool> supportMoveTool;
	[SerializeField]
	private ScriptableVariable<bool> supportRotateTool;
	[SerializeField]
	private ScriptableVariable<bool> supportExtractMode;
	[SerializeField]
	private ScriptableVariable<int> currentTool;
	[SerializeField]
	private ScriptableEventListener<Transform, int> onEditPivotEvent;
	[SerializeField]
	private ScriptableVariable<List<AnimationBuilderSelectionGroup>> selectionGroups;
	[SerializeField]
	private ScriptableVariable<bool> isAnimationBuilderOpen;
	[SerializeField]
	private AnimationBuilderMovementControlsViewer viewer;
	/// <summary>
	/// Only SetCurrentWaypointEditor changes this property, and it moves the OnEditStateChanged
	/// subscription along with the value.
	/// </summary>
	public InteractionMoveWaypointEditor currentWaypointEditor { get; private set; }
	/// <summary>
	/// This is the single state object handed to viewer.Draw. It is mutated in place and then
	/// redrawn, never replaced.
	/// </summary>
	private AnimationBuilderMovementControlsData viewerData;

	public event Action onOpen;
	public event Action onClose;
	/// <summary>
	/// OnScaleChange clamps to these bounds. For example, an input of 150 becomes 100, and the
	/// slider is reset without raising its event again.
	/// </summary>
	const int MAX_SCALE = 100;
	const int MIN_SCALE = 0;
	/// <summary>
	/// This is refreshed with a copy of the selection on every selection change. When it is
	/// non-empty, Open prefers it over all movables.
	/// </summary>
	private List<MovedByPivot> lastSelectedObjects = new List<MovedByPivot>();
	private Color titleDefaultColor;
	[SerializeField]
	private bool canMovePivots = false;
	private RuntimePivotMode currentPivotMode = RuntimePivotMode.Pivot;
	/// <summary>
	/// Defaults to Move. It is only overwritten with a non-None tool, so the editing state can
	/// always restore a real tool.
	/// </summary>
	private RuntimeTool lastToolUsed = RuntimeTool.Move;
	private ContextMenuItemData[] contextMenuItems;
    /// <summary>
    /// OnEditPivotEvent casts the event's integer to this enum. None closes the panel instead of
    /// opening it.
    /// </summary>
    public enum LocationEditMode
    {
        None = 0,
        EditingPivot,
        EditingTool
    }

	/// <summary>
	/// InitViewer runs first because SetEditPivotsToggle and OnCurrentToolChanged both read
	/// viewerData.
	/// </summary>
	void Awake()
	{
		InitViewer();
		InitCallbacks();
		onEditPivotEvent += OnEditPivotEvent;
		SetRegularToolsState();
		gameObject.SetActive(false);
		gameObject.transform.localScale = Vector3.one;
		InitContextMenuItems();
	}

	void Start()
	{
		// A new list is built so that later changes to the manager's collection do not alter the
		// remembered selection.
		manager.PivotsManager.onSelectedObjectsChanged += (selected) => lastSelectedObjects = new List<MovedByPivot>(selected);
		// Selecting parts in the parts list closes the panel through the list-taking Close
		// overload.
		ShowInPartsListManager.instance.OnPartsSelected += Close;
    }
    private void OnDestroy()
    {
		onEditPivotEvent -= OnEditPivotEvent;
		ShowInPartsListManager.instance.OnPartsSelected -= Close;
	}

	void OnEnable()
    {
        // Tool changes reach the viewer only while the panel is enabled.
        currentTool.OnValueChanged += OnCurrentToolChanged;
        gameObject.transform.localScale = Vector3.one;
    }

    private void OnDisable()
    {
        currentTool.OnValueChanged -= OnCurrentToolChanged;
    }

    private void OnCurrentToolChanged(int tool)
    {
        viewerData.CurrentTool = (RuntimeTool)tool;
        viewer.Draw(viewerData);
    }

    /// <summary>
    /// Before resetting currentTool to 0, a nonzero tool is saved into lastToolUsed. For example,
    /// with Rotate active, lastToolUsed becomes Rotate and SetEditingToolsState later restores it.
    /// </summary>
    public void SetRegularToolsState()
	{
		supportNoTool.Value = true;
        supportMoveTool.Value = false;
		supportRotateTool.Value = false;
		supportExtractMode.Value = false;
		if (currentTool.Value != 0)
			lastToolUsed = (RuntimeTool)currentTool.Value;
		currentTool.Value = 0;
	}

	private void SetEditingToolsState()
	{
		supportNoTool.Value = false;
		supportMoveTool.Value = true;
		supportRotateTool.Value = true;
		supportExtractMode.Value = false;
		// Restores the tool saved by SetRegularToolsState or SetTool.
		currentTool.Value = (int)lastToolUsed;
	}

	private void InitViewer()
	{
		viewerData = new AnimationBuilderMovementControlsData
		{
			CurrentTool = RuntimeTool.None,
            CurrentPivotMode = SceneRefs.instance.RteBase.Tools.PivotMode,
			IsEditingPivot = false
		};
		viewer.Draw(viewerData);

		var eventsInstance = viewer.GetEvents();
		eventsInstance.OnPivotModeChanged += SetPivotMode;
		eventsInstance.OnToolChanged += SetTool;
		eventsInstance.OpenOptionsContextMenu += OpenContextMenu;
    }

    void InitCallbacks()
    {
	    // Otherwise this subscription is made when SetCurrentWaypointEditor assigns an editor.
	    if (currentWaypointEditor)
		    currentWaypointEditor.OnEditStateChanged += OnDoneClicked;
        manager.PivotsManager.onSelectedPivotChanged += OnSelectedPivotChanged;
        manager.PivotsManager.OnGroupSelected += OnGroupSelected;
        manager.PivotsManager.onPivotEditModeChanged += OnPivotEditMode;
        // The manager asks CheckPivotChange before changing pivots, which allows the change only
        // for parts that were not animated.
        manager.PivotsManager.prePivotChange += CheckPivotChange;
		// While a handle is dragged, the matching slider follows its target so its values update
		// live. Drop ends the following.
		SceneRefs.instance.rtePositionHandle.ActualBeginDrag.AddListener(() => moveSlider.SetFollowTarget(true));
		SceneRefs.instance.rtePositionHandle.Drop.AddListener(p => moveSlider.SetFollowTarget(false));
		SceneRefs.instance.rteRotationHandle.ActualBeginDrag.AddListener(() => rotationSlider.SetFollowTarget(true));
		SceneRefs.instance.rteRotationHandle.Drop.AddListener(p => rotationSlider.SetFollowTarget(false));
        // A finished slider edit refreshes the handles once, while a slider drag runs the periodic
        // refresh loop between drag start and drag end.
        moveSlider.onValueChangeEnd += OnSliderChange;
        rotationSlider.onValueChangeEnd += OnSliderChange;
        moveSlider.onDragStart += OnSliderDragStart;
        rotationSlider.onDragStart += OnSliderDragStart;
        moveSlider.onDragEnd += OnSliderDragEnd;
        rotationSlider.onDragEnd += OnSliderDragEnd;
        scaleSlider.onValueChanged += OnScaleChange;
    }

    void OnGroupSelected(int groupID)
    {
        SetEditPivotsToggle(false);
        GetGroup(groupID).Do(SelectGroup);
    }

    /// <summary>
    /// Yields nothing when any entry in the group list is null. Otherwise it yields the first group
    /// whose GroupId matches.
    /// </summary>
    private Option<AnimationBuilderSelectionGroup> GetGroup(int groupID)
    {
        return selectionGroups.Value.Some()
            .Where(list => list.All(g => g != null))
            .Select(list => list.FirstOrDefault(g => g.GroupId == groupID));
    }

    /// <summary>
    /// The first pivot becomes the main target and the rest move with it. With pivots A, B and C,
    /// MainTarget is A and GroupedPivots is [B, C]. The scale panel is hidden for groups.
    /// </summary>
    void SelectGroup(AnimationBuilderSelectionGroup animationGroup)
    {
	    var moveablesThroughList = animationGroup.items.
		    Select(line => line.relatedItem.Pivot).ToList();

	    if (!moveablesThroughList.Any())
	    {
		    Debug.LogError("Group has no pivots ");
		    return;
	    }

	    moveSlider.MainTarget = rotationSlider.MainTarget = moveablesThroughList.First().transform;
	    moveablesThroughList.RemoveAt(0);

	    moveSlider.GroupedPivots = rotationSlider.GroupedPivots = moveablesThroughList
		    .Select(pivot => pivot.transform).ToList();
	    scalePanel.SetActive(false);

    }

    /// <summary>
    /// Switches a None tool back to lastToolUsed so a handle is visible. While editing, pivot mode
    /// is forced to Pivot. Leaving edit mode restores the user's choice stored in currentPivotMode.
    /// </summary>
    private void OnPivotEditMode(bool isEditMode)
    {
        if (SceneRefs.instance.RteBase.Tools.Current == RuntimeTool.None)
        {
            SceneRefs.instance.RteBase.Tools.Current = lastToolUsed;
        }
        canMovePivots = isEditMode;
        if (manager.PivotsManager.SelectedPivot != null)
        {
            // In edit mode the offsets are null, so the sliders show the raw pivot transform.
            // Otherwise the position offset is negated, e.g. (1, 0, 2) becomes (-1, 0, -2), and
            // the rotation offset is passed unchanged.
            var isApplied = isEditMode ? default(Vector3?) : -1 * manager.PivotsManager.SelectedPivot.Controller.PosOffset.pos;
            var isAppliedRot = isEditMode ? default(Quaternion?) : manager.PivotsManager.SelectedPivot.Controller.PosOffset.rot;
            moveSlider.SetOffsets(isApplied, isAppliedRot);
            rotationSlider.SetOffsets(isApplied, isAppliedRot);
        }
        SceneRefs.instance.RteBase.Tools.PivotMode = isEditMode ? RuntimePivotMode.Pivot : currentPivotMode;
        if (isEditMode)
            UpdateSliders();
    }

    void OnSelectedPivotChanged(MoveablePivot pivot)
    {
        SetEditPivotsToggle(false);
        UpdateSliders();
    }

    /// <summary>
    /// true ends pivot editing but keeps the panel open, and false closes the panel.
    /// </summary>
    void OnDoneClicked(bool isOn){
        if (isOn)
        {
            SetEditPivotsToggle(false);
            manager.SetPivotEditingState(false);
        }
        else
            Close();
    }

	public void SetEditPivotsToggle(bool state)
	{
		Functions.instance.ExecuteByCondition(() => viewerData != null, () =>
        {
            viewerData.IsEditingPivot = state;
            // The pivot-mode toggle is hidden while pivots are being edited.
            viewerData.IsPivotModeToggleVisible = !state;
            viewerData.CurrentPivotMode = currentPivotMode;
            viewer.Draw(viewerData);
        });
	}

	private void SetPivotMode(RuntimePivotMode mode)
	{
		// The mode is stored so that OnPivotEditMode can restore it after pivot editing.
		currentPivotMode = SceneRefs.instance.RteBase.Tools.PivotMode = mode;
	}

	/// <summary>
	/// Local maps to Pivot mode and global maps to Center mode, updating both the runtime tools and
	/// the stored mode.
	/// </summary>
	private void OnLocalChange(bool isLocal)
	{
		if(isLocal)
		{
            SceneRefs.instance.RteBase.Tools.PivotMode = RuntimePivotMode.Pivot;
            currentPivotMode = RuntimePivotMode.Pivot;
        }
        else
        {
            SceneRefs.instance.RteBase.Tools.PivotMode = RuntimePivotMode.Center;
            currentPivotMode = RuntimePivotMode.Center;
        }
    }

    private void DisableRteTools()
    {
        SceneRefs.instance.RteBase.Tools.Current = RuntimeTool.None;
        // Clearing the runtime selection also removes its handles.
        SceneRefs.instance.RteBase.Selection.Select(null, null, null);
    }

	/// <summary>
	/// Ignored unless rotate is supported, which only SetEditingToolsState turns on. A None tool
	/// does not overwrite lastToolUsed.
	/// </summary>
	private void SetTool(RuntimeTool tool)
	{
		if(!supportRotateTool.Value)
			return;
		currentTool.Value = (int)tool;
		if (tool != RuntimeTool.None)
			lastToolUsed = tool;
		UpdateSliders();
	}

	void OnSliderChange()
	{
		RefreshTransformHandles();
	}

	void OnSliderDragStart()
	{
		// Each drag start begins a refresh loop, and OnSliderDragEnd stops the most recently
		// stored one.
		RefreshTransformHandlesLoopCo = StartCoroutine(RefreshTransformHandlesLoop());
	}

	void OnSliderDragEnd()
	{
		if(RefreshTransformHandlesLoopCo != null)
			StopCoroutine(RefreshTransformHandlesLoopCo);
    }

	Coroutine RefreshTransformHandlesLoopCo;
	IEnumerator RefreshTransformHandlesLoop()
	{
		WaitForSeconds wait30Fps = new WaitForSeconds(0.033f);
		while(true)
		{
			RefreshTransformHandles();
			yield return wait30Fps;
		}
	}

	/// <summary>
	/// Captures the selected objects, clears the selection, and then reselects the same array, so
	/// the handles re-read the moved transforms.
	/// </summary>
	public void RefreshTransformHandles()
	{
		var selectedObjects = SceneRefs.instance.RteBase.Selection.gameObjects;
		SceneRefs.instance.RteBase.Selection.Select(null, null, null);
		SceneRefs.instance.RteBase.Selection.Select(null, selectedObjects, null);
	}

	void OnScaleChange(float value)
	{
		if (value < MIN_SCALE || value > MAX_SCALE)
		{
			value = Mathf.Clamp(value, MIN_SCALE, MAX_SCALE);
			scaleSlider.SetValueWithoutNotify(value);
		}
		// Applies a uniform scale to every selected pivot, so a value of 2 gives (2, 2, 2).
		foreach (var pivot in manager.PivotsManager.SelectedObjects)
		{
			pivot.Pivot.Controller.Scale = (Vector3.one * value);
		}
	}

	/// <summary>
	/// Does nothing when no pivot is selected.
	/// </summary>
	void UpdateSliders()
	{
		if(manager.PivotsManager.SelectedPivot != null)
        {
            var newTarget = manager.PivotsManager.SelectedPivot.transform;
            moveSlider.MainTarget = rotationSlider.MainTarget = newTarget;
            SetScaleSlider();
        }
    }

    /// <summary>
    /// Reads controlledObjects[0] before the visibility check, so it needs at least one controlled
    /// object. The slider is hidden and set to 1 unless the selection is a single object tagged
    /// Tool. It is also hidden while editing pivots, although the value is still set in that case.
    /// A scale saved by the current waypoint editor for that object overrides the controller's x
    /// scale.
    /// </summary>
    private void SetScaleSlider()
    {
        var value = manager.PivotsManager.SelectedPivot.Controller.Scale.x;
        var visible = IsToolSelected();
        scalePanel.gameObject.SetActive(visible && !viewerData.IsEditingPivot);
        var obj = manager.PivotsManager.SelectedPivot.Controller.controlledObjects[0];
        if (!visible)
        {
            scaleSlider.Value = 1;
            return;
        }
        if (currentWaypointEditor != null && currentWaypointEditor.interactionEditor != null && currentWaypointEditor.objectLocations.TryGetValue(obj, out var objectPosition))
        {
            value = objectPosition.scale.x;
        }
        scaleSlider.Value = value;
        
    }

    /// <summary>
    /// True only for exactly one controlled object that carries the Tool tag.
    /// </summary>
    bool IsToolSelected()
    {
        if (manager.PivotsManager.SelectedPivot.Controller.controlledObjects.Count != 1)
            return false;
        return manager.PivotsManager.SelectedPivot.Controller.controlledObjects[0].CompareTag("Tool");
    }

    /// <summary>
    /// Setting the same editor again does nothing. On a change, the previous editor finishes with
    /// the manager's next editor, the done subscription moves over, and the new editor returns its
    /// target to the saved position.
    /// </summary>
    void SetCurrentWaypointEditor(InteractionMoveWaypointEditor waypointEditor)
    {
        if (waypointEditor != currentWaypointEditor)
        {
            OnPrevWaypointEditorUnset(currentWaypointEditor);
            if (currentWaypointEditor != null)
                currentWaypointEditor.OnEditStateChanged -= OnDoneClicked;
            currentWaypointEditor = waypointEditor;
            if (currentWaypointEditor != null)
                currentWaypointEditor.OnEditStateChanged += OnDoneClicked;
            OnNewWaypointEditorSet(currentWaypointEditor);
        }
    }

    void OnPrevWaypointEditorUnset(InteractionMoveWaypointEditor prevWaypointEditor)
    {
        if (prevWaypointEditor != null)
            prevWaypointEditor.OnEditDone(manager.GetNextWaypointEditor(prevWaypointEditor));
    }

    void OnNewWaypointEditorSet(InteractionMoveWaypointEditor newWaypointEditor)
    {
        if(newWaypointEditor != null)
            newWaypointEditor.SetTargetToSavedPosition();
    }

	/// <summary>
	/// The integer is cast and passed on. Any exception while opening is logged and then rethrown.
	/// </summary>
	private void OnEditPivotEvent(Transform parent, int editMode)
	{
		try
		{
			var mode = (LocationEditMode) editMode;
			OpenFromGroupView(parent, mode);
		} catch (Exception)
		{
			Debug.LogError("Edit Mode is out of bounds the the Enum LocationEditMode.");
			throw;
		}
	}

	/// <summary>
	/// None closes the panel. Any other mode enables the movables and enters the editing tool
	/// state. It then shows the panel under the given parent and passes the mode to the manager.
	/// </summary>
	public void OpenFromGroupView(Transform parent, LocationEditMode editMode)
	{
		if (editMode == LocationEditMode.None)
		{
			Close();
			return;
		}
		EnableMovables(true);
		viewerData.IsEditingPivot = true;
		viewerData.CurrentTool = lastToolUsed;
		viewer.Draw(viewerData);
		SetEditingToolsState();
		gameObject.SetActive(true);
		gameObject.transform.localScale = Vector3.one;
		// With worldPositionStays set to false, the local position, rotation and scale are kept
		// relative to the new parent.
		transform.SetParent(parent, false);
		manager.SetPivotEditingState(editMode);
		onOpen?.Invoke();
	}

	/// <summary>
	/// Selects the remembered selection, or all movables when nothing is remembered, and then
	/// places and shows the panel next to the waypoint.
	/// </summary>
	public void Open(InteractionMoveWaypointEditor waypoint)
	{
		SetCurrentWaypointEditor(waypoint);
		EnableMovables(true);
        var selectedObjects = manager.partsSelectEditor.movables.Values.ToList();
        if (lastSelectedObjects.Count > 0)
			selectedObjects = lastSelectedObjects;
		var selectedObjectsWithValidGroups = new List<MovedByPivot>();
		for (int i = 0; i < selectedObjects.Count; i++)
		{
			var currentSelectedObject = selectedObjects[i];
			if (currentSelectedObject == null)
				continue;
			selectedObjectsWithValidGroups.Add(currentSelectedObject);
			// Each object is added to the check list before it is selected. Once HaveSameGroup
			// reports false, the loop ends without selecting that object, so only the leading run
			// passing the check is selected. Null entries are skipped.
			if (!PivotsManager.HaveSameGroup(selectedObjectsWithValidGroups))
				break;
			manager.PivotsManager.SelectObjectCheck(currentSelectedObject, false);
		}
		if(waypoint && transform != null){
			waypoint.PlaceMovementPanel(transform);
			transform.gameObject.SetActive(true);
		}
		viewerData.IsEditingPivot = false;
		// A tool that is already shown is kept, and only None is replaced by lastToolUsed.
		if (viewerData.CurrentTool == RuntimeTool.None)
			viewerData.CurrentTool = lastToolUsed;
		viewer.Draw(viewerData);
		SetEditingToolsState();
		onOpen?.Invoke();
    }

	public void Close(List<InteractableObjectHolder> temp)
    {
	    Close();
    }

	/// <summary>
	/// Order matters here: leave pivot editing, clear the selection, then hide and detach the
	/// panel. Next it finishes the waypoint editor through SetCurrentWaypointEditor(null), clears
	/// the runtime tools, stops the rotation trackers and disables the movables. The regular tool
	/// state is restored only when the animation builder is open.
	/// </summary>
	public void Close(){
		manager.SetPivotEditingState(false);
		viewerData.IsEditingPivot = false;
		viewer.Draw(viewerData);
		manager.PivotsManager.ClearSelectedObjects();
		transform.parent = null;
		gameObject.SetActive(false);
		SetCurrentWaypointEditor(null);
		DisableRteTools();
		manager.PivotsManager.SelectedPivot = null;
		// The array is captured before expired movables are cleared, and null entries are skipped.
		var allMovables = manager.partsSelectEditor.movables.Values.ToArray();
		manager.partsSelectEditor.ClearExpiredMovables();
		for (int i = 0; i < manager.partsSelectEditor.movables.Count; i++)
		{
			var movable = allMovables[i];
            if (movable == null)
                continue;
            movable.Pivot.SetRotationTracker(false);
		}
		EnableMovables(false);
		if(isAnimationBuilderOpen.Value)
			SetRegularToolsState();
		onClose?.Invoke();
    }

	/// <summary>
	/// Entries with a null value are skipped.
	/// </summary>
	private void EnableMovables(bool enabled)
    {
        var allMovables = manager.partsSelectEditor.movables
            .Where(keyPair => keyPair.Value != null);
        foreach (var pair in allMovables)
        {
            pair.Value.enabled = enabled;
        }
    }

    /// <summary>
    /// The callback runs with true only when none of the pivots was animated. Otherwise this method
    /// never invokes it.
    /// </summary>
    private void CheckPivotChange(List<MovedByPivot> pivotsToChange, Action<bool> cb)
    {
	    if (pivotsToChange.Any(manager.WasPartAnimated))
		    return;
	    cb?.Invoke(true);
    }

    public void ClearSelectedObjects()
    {
        lastSelectedObjects.Clear();
    }

	/// <summary>
	/// Paste is visible only when the clipboard contains a '|' and the text before the first '|'
	/// parses as a vector.
	/// </summary>
	private void InitContextMenuItems()
	{
		contextMenuItems = new ContextMenuItemData[]{
			new ContextMenuItemData
			{
				Text = () => "Copy animation values",
				Icon = AppIcons.Type.Duplicate,
				Callback = CopyValues
			},
			new ContextMenuItemData
			{
				Text = () => "Paste animation values",
				Callback = PasteValues,
				IsVisible = () => GUIUtility.systemCopyBuffer.Contains("|") && TryParseVector3(GUIUtility.systemCopyBuffer.Split('|')[0], out _),
			}
		};
	}

	private void OpenContextMenu()
    {
		FrontlineContextMenuManager.OpenContextMenu(null, true, null, false, contextMenuItems);
    }

	/// <summary>
	/// Writes the move vector and the rotation vector as text, joined by a '|'.
	/// </summary>
	private void CopyValues()
	{
		var moveValue = moveSlider.GetVector().ToString();
		var rotationValue = rotationSlider.GetVector().ToString();
		var value = $"{moveValue}|{rotationValue}";
		GUIUtility.systemCopyBuffer = value;
	}

	/// <summary>
	/// Requires exactly two parts, and both must parse. Otherwise nothing is pasted.
	/// </summary>
	private void PasteValues()
	{
		var values = GUIUtility.systemCopyBuffer.Split('|');
		if (values.Length != 2)
			return;
		var moveValue = values[0];
		var rotationValue = values[1];
		var parseMoveValue = TryParseVector3(moveValue, out var moveVector3);
		var parseRotValue = TryParseVector3(rotationValue, out var rotationVector3);
		if(!parseMoveValue || !parseRotValue)
			return;
		moveSlider.OnPasteVectors(moveVector3);
		rotationSlider.OnPasteVectors(rotationVector3);
	}

	/// <summary>
	/// For example, "(1.5, 2, -3)" splits into "1.5", " 2" and " -3". NumberStyles.Float allows the
	/// surrounding spaces, so the result is (1.5, 2, -3). Any count other than three returns false
	/// with a zero vector.
	/// </summary>
	private bool TryParseVector3(string value, out Vector3 result)
	{
		// Expects the "(x, y, z)" form written by CopyValues. Parsing uses the invariant culture,
		// so a dot is always read as the decimal separator.
		var values = value.Trim('(', ')').Split(',');
		if (values.Length != 3)
		{
			result = Vector3.zero;
			return false;
		}

		if (!float.TryParse(values[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var x) ||
		    !float.TryParse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var y) ||
		    !float.TryParse(values[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var z))
		{
			result = Vector3.zero;
			return false;
		}

		result = new Vector3(x, y, z);
		return true;
    }
}
