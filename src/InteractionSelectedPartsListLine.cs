/*
 * Represents one part in an interaction's selected-parts list as a UI row bound to a MovedByPivot
 * through Set. Awake wires buttons, scriptable variables and events, and scene manager callbacks,
 * and OnDestroy removes the manager, variable and event subscriptions it added directly. Pivot and
 * tool-position editing run through a shared toggle group and pivotsManager notifications. Part
 * selection is accepted only while isEditingWaypoint is true, and grouped rows hide their per-part
 * controls. Set must run before any handler that reads relatedItem or parentList, including the
 * delayed search name.
 */
using System;
using System.Linq;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Tools;
using Microsoft.MixedReality.Toolkit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Utils;

public class InteractionSelectedPartsListLine : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] public FrontlineButton toggleCheckbox;
    [SerializeField] public FrontlineButton editPivotButton;
    [SerializeField] public FrontlineButton editToolPositionButton;
    [SerializeField] public FrontlineButton selectPartButton;
    [SerializeField] private FrontlineButton locatePartButton;
    [SerializeField] private FrontlineButton removePartButton;
    [SerializeField] private FrontlineButton partOptionsButton;
    [SerializeField] private Transform moveToolsHolder;
    [SerializeField] private ScriptableVariable<bool> isEditingGroups;
    [SerializeField] private ScriptableVariable<System.Collections.Generic.List<GameObject>> selectedAnimatedParts;
    [SerializeField] private ScriptableVariable<bool> isEditingWaypoint;

    [Header("Events")]
    [SerializeField] private ScriptableEventListener onWaypointDeleted;
    [SerializeField] private ScriptableEventInvoker<Transform, int> onEditPivotEvent;
    [SerializeField] private ScriptableEventListener setOffEditToolPositionStateEvent;
    [SerializeField] private ScriptableEventListener<GameObject> editToolStartingLocationEvent;
    [SerializeField] private ScriptableEventInvoker<GameObject> updatePartStartingLocationEvent;
    [SerializeField] private ScriptableEventInvoker<GameObject> locateObjectInPartsCatalogEvent;
    [SerializeField] private ScriptableEventListener<GameObject> recordTransformUndoRedoEvent;
    [SerializeField] private ScriptableEventInvoker unSelectAllPartsEvent;
    [SerializeField] private ScriptableEventInvoker<string, RectTransform> openPartOptionsPanelEvent;

    /// <summary>
    /// The part this row stands for; it is assigned only in Set, and GameObjectRef and most
    /// handlers dereference it without checking.
    /// </summary>
    public MovedByPivot relatedItem;


    private InteractionSelectedPartsList parentList;

    public GameObject GameObjectRef => relatedItem.gameObject;

    public event Action<InteractionSelectedPartsListLine> onPartRemoved;
    public event Action<InteractableObject> onToolRemoved;

    public event Action OnGroupClicked;
    /// <summary>
    /// This is a plain delegate field rather than an event, so any holder may replace it, and it
    /// fires on every checkbox change whatever the new value.
    /// </summary>
    public Action onPartCheckboxChanged;

    /// <summary>
    /// While true, the edit buttons and checkbox are hidden and external pivot edit-mode changes
    /// are ignored.
    /// </summary>
    public bool isGrouped { get; private set; } = false;

    public string searchName;

    /// <summary>
    /// True while this row has pivot or tool-position editing switched on; it lets an external
    /// editing-off notice be recognised as ending this row's edit.
    /// </summary>
    private bool isEditingPivot = false;
    private bool isTool = false;
    /// <summary>
    /// Set when tool-position editing starts and cleared once updatePartStartingLocationEvent has
    /// been raised, so the starting location is pushed at most once per edit.
    /// </summary>
    private bool wasStartingPositionAnimated = false;
    /// <summary>
    /// Takes the new on/off value whenever this row's own edit toggles change. When true, the next
    /// SetPivotEditToFalseExternally call only clears it and returns without resetting anything.
    /// </summary>
    private bool skipFirstSetFalseExternally = false;

    #region Unity functions

    private void Awake()
    {
        selectPartButton.onValueChanged += OnSelectButtonClicked;
        onWaypointDeleted += OnWaypointDeleted;
        isEditingWaypoint.OnValueChanged += OnWaypointEditChanged;

        selectPartButton.onHoverOn.AddListener(SetHighlightOn);
        selectPartButton.onHoverOff.AddListener(SetHighlightOff);

        toggleCheckbox.onValueChanged += HandleOnPartCheckboxChanged;
        locatePartButton.clicked += LocateSelectedPart;
        // For tools the InteractableObject is reported before onPartRemoved, passed on as
        // GetComponent returns it.
        removePartButton.clicked += () =>
        {
            if (isTool)
            {
                onToolRemoved?.Invoke(relatedItem.gameObject.GetComponent<InteractableObject>());
            }

            onPartRemoved?.Invoke(this);
        };
        partOptionsButton.clicked += onPartOptionsButtonClicked;

        editPivotButton.onValueChanged += SetEditPivotState;
        editToolPositionButton.onValueChanged += SetEditToolPositionState;
        setOffEditToolPositionStateEvent += SetOffEditToolPositionState;
        moveToolsHolder.gameObject.SetActive(false);

        // These manager subscriptions are undone in OnDestroy only if SceneRefs.instance still
        // exists at that point.
        SceneRefs.instance.pivotsManager.onPivotEditModeChanged += SetEditPivotStateExternally;

        SceneRefs.instance.customInteractionEditor.moveEditor.onEditStarted += UpdatePivotButton;
        SceneRefs.instance.customInteractionEditor.moveEditor.OnWaypointAdded += UpdatePivotButton;
        SceneRefs.instance.customInteractionEditor.moveEditor.onChange += UpdatePivotButton;

        editToolStartingLocationEvent += OnEditToolStartingLocationEvent;

        SetCheckboxState(isEditingGroups.Value);
        isEditingGroups.OnValueChanged += SetCheckboxState;

        ScriptableDataUtils.Connect(recordTransformUndoRedoEvent, this, OnRecordTransform);

        SetAllowSwitchOffState();

        // relatedItem is assigned by Set, not in Awake, so the search string is computed one frame
        // later; this relies on Set having been called within that frame.
        this.In(1f).Frames().Call(() =>
        {
            searchName = relatedItem.gameObject.name.GetSearchString();
        });
    }
    #endregion Unity functions

    /// <summary>
    /// Parts without an InteractableObject get no options panel; otherwise the part's GUID and this
    /// button's rect are sent with the event.
    /// </summary>
    private void onPartOptionsButtonClicked()
    {
        var interactableObject = relatedItem.gameObject.GetComponent<InteractableObject>();
        if (interactableObject == null) return;

        openPartOptionsPanelEvent.Invoke(interactableObject.ObjectData.GameobjectGUID, partOptionsButton.transform as RectTransform);
    }

    /// <summary>
    /// An undo/redo transform record for this part selects its row without a toast. Grouped rows
    /// ignore it, and outside waypoint editing the row is deselected instead.
    /// </summary>
    private void OnRecordTransform(GameObject target)
    {
        if (target != relatedItem.gameObject || isGrouped) return;

        OnListItemClicked(true, false);
    }

    private void OnDestroy()
    {
        // Passing false ends this row's edit as an external notice would, provided the row was
        // editing, is not grouped and has no pending skip flag.
        SetEditPivotStateExternally(false);
        if (SceneRefs.instance)
        {
            SceneRefs.instance.pivotsManager.onPivotEditModeChanged -= SetEditPivotStateExternally;

            SceneRefs.instance.customInteractionEditor.moveEditor.onEditStarted -= UpdatePivotButton;
            SceneRefs.instance.customInteractionEditor.moveEditor.OnWaypointAdded -= UpdatePivotButton;
            SceneRefs.instance.customInteractionEditor.moveEditor.onChange -= UpdatePivotButton;
        }

        isEditingWaypoint.OnValueChanged -= OnWaypointEditChanged;
        isEditingGroups.OnValueChanged -= SetCheckboxState;
        setOffEditToolPositionStateEvent -= SetOffEditToolPositionState;

        onWaypointDeleted -= OnWaypointDeleted;

        editToolStartingLocationEvent -= OnEditToolStartingLocationEvent;
    }

    private void OnEditToolStartingLocationEvent(GameObject obj)
    {
        // Unlike the SetIsOnWithoutNotify calls elsewhere, this goes through isOn, and only for
        // the part whose starting location is being edited.
        if (relatedItem.gameObject == obj)
        {
            editToolPositionButton.isOn = true;
        }
    }

    #region Pivot setting functions

    private void SetEditPivotStateExternally(bool isEditing)
    {
        if (NeedToTurnOffPivotEditing(isEditing))
        {
            SetPivotEditToFalseExternally();
        }
    }

    /// <summary>
    /// Example: isEditing false, isEditingPivot true and isGrouped false give true. Any true
    /// isEditing, or a row that was not editing, gives false.
    /// </summary>
    private bool NeedToTurnOffPivotEditing(bool isEditing)
    {
        var comingFromOtherPart = !isEditing && isEditingPivot;
        return isGrouped == false && comingFromOtherPart;
    }

    private void SetPivotEditToFalseExternally()
    {
        if (skipFirstSetFalseExternally)
        {
            skipFirstSetFalseExternally = false;
            return;
        }

        InvokeSetToolStartingPosition();

        isEditingPivot = false;
        // The toggles are reset without notification so SetEditPivotState and
        // SetEditToolPositionState are not re-entered.
        editPivotButton.SetIsOnWithoutNotify(false);
        editToolPositionButton.SetIsOnWithoutNotify(false);
        parentList.parentSelectEditor.manager.UpdateInitAnimation(new[] { relatedItem });
        onEditPivotEvent.Invoke(moveToolsHolder, 0);
        SceneRefs.instance.pivotsManager.ClearAll();
    }

    private void InvokeSetToolStartingPosition()
    {
        if (isTool && wasStartingPositionAnimated && !relatedItem.IsNull())
        {
            updatePartStartingLocationEvent.Invoke(relatedItem.gameObject);
            wasStartingPositionAnimated = false;
        }
    }

    private void SetCheckboxState(bool state)
    {
        toggleCheckbox.gameObject.SetActive(state == true && isGrouped == false);
    }

    private void SetOffEditToolPositionState()
    {
        // Acts only when this row is a tool currently in an edit; other rows ignore the broadcast.
        if (!isEditingPivot || !isTool) return;

        SetEditToolPositionState(false);
    }

    private void SetEditToolPositionState(bool isEditing)
    {
        // Only switching on marks the starting position as edited; switching off leaves the flag
        // for InvokeSetToolStartingPosition to consume.
        if (isEditing) wasStartingPositionAnimated = true;
        skipFirstSetFalseExternally = isEditing;

        SetEditPivotState(isEditing, false, InteractionLocationEditControls.LocationEditMode.EditingTool);
    }

    private void SetEditPivotState(bool isEditing)
    {
        skipFirstSetFalseExternally = isEditing;
        // Pivot editing passes true for unlockPivotFromModel and the EditingPivot mode, while tool
        // editing passes false and EditingTool.
        SetEditPivotState(isEditing, true, InteractionLocationEditControls.LocationEditMode.EditingPivot);
    }

    private void SetEditPivotState(bool isEditing, bool unlockPivotFromModel,
        InteractionLocationEditControls.LocationEditMode editMode)
    {
        isEditingPivot = isEditing;


        if (isEditing)
        {
            // All parts are unselected at once, but selecting this part in the pivots manager,
            // showing the tools and announcing the mode wait one frame.
            unSelectAllPartsEvent.Invoke();
            this.In(1f).Frames().Call(() =>
            {
                SceneRefs.instance.pivotsManager.ClearAll();
                SceneRefs.instance.pivotsManager.SelectObjectCheck(relatedItem, true);
                moveToolsHolder.gameObject.SetActive(true);
                onEditPivotEvent.Invoke(moveToolsHolder, (int)editMode);
            });
        }
        else
        {
            // Ending an edit refreshes this part's initial animation, resets the tools with mode
            // 0, clears pivot selection and hides the tools. Last, it pushes any edited tool
            // starting position.
            parentList.parentSelectEditor.manager.UpdateInitAnimation(new[] { relatedItem });
            onEditPivotEvent.Invoke(moveToolsHolder, 0);
            SceneRefs.instance.pivotsManager.ClearAll();
            moveToolsHolder.gameObject.SetActive(false);
            InvokeSetToolStartingPosition();
        }
    }

    #endregion Pivot setting functions

    #region Checkbox functions

    private void HandleOnPartCheckboxChanged(bool isChanged)
    {
        onPartCheckboxChanged?.Invoke();
    }

    #endregion Checkbox functions

    #region UI functions

    public void Set(MovedByPivot relatedItem, InteractionSelectedPartsList parentList, ToggleGroup editPivotToggleGroup)
    {
        this.parentList = parentList;
        this.relatedItem = relatedItem;
        isTool = relatedItem.gameObject.CompareTag("Tool");

        SetSettingButtonsStates(true);
        // The part must carry an InteractableObject, and its ObjectData name becomes the row
        // label.
        text.text = relatedItem.gameObject.GetComponent<InteractableObject>().ObjectData.Name;

        // Both edit toggles join the given ToggleGroup, which allows at most one of its toggles to
        // be on.
        editPivotButton.group = editPivotToggleGroup;
        editToolPositionButton.group = editPivotToggleGroup;
    }

    private void SetSettingButtonsStates(bool activeState)
    {
        // An ungrouped row shows exactly one edit button, chosen by isTool, and grouped rows show
        // neither. The visible button is interactable only if activeState is true and the part has
        // not been animated; for example, a tool with activeState true but wasAnimated true shows
        // a disabled button.
        var wasAnimated = SceneRefs.instance.customInteractionEditor.WasPartAnimated(relatedItem);

        editToolPositionButton.gameObject.SetActive(isTool && !isGrouped);
        editPivotButton.gameObject.SetActive(!isTool && !isGrouped);

        if (isTool)
        {
            editToolPositionButton.interactable = activeState && !wasAnimated;
        }
        else
        {
            editPivotButton.interactable = activeState && !wasAnimated;
        }
    }

    private void SetHighlightOn()
    {
        UpdateHighlightListItem(true);
    }

    private void SetHighlightOff()
    {
        UpdateHighlightListItem(false);
    }

    private void UpdateHighlightListItem(bool highlight)
    {
        if (relatedItem == null)
        {
            return;
        }

        if (relatedItem.gameObject.TryGetComponent<InteractableObject>(out var interactableObject))
        {
            interactableObject.SetHighlightState(highlight);
        }
    }

    private void OnWaypointEditChanged(bool state)
    {
        // When waypoint editing starts, the row stays selected only if its part is the current
        // selection or nothing is selected. Edit buttons stay disabled until editing stops.
        SetAllowSwitchOffState();
        SelectPartToAnimate(isEditingWaypoint.Value && IsPartLastSelected());
        SetSettingButtonsStates(!state);
    }

    private void OnWaypointDeleted()
    {
        // A deleted waypoint is handled as waypoint editing ending for this row, after which the
        // buttons are recomputed from the part's animated state.
        OnWaypointEditChanged(false);
        UpdatePivotButton();
    }

    private bool IsPartLastSelected()
    {
        // An empty or null selection counts as a match, so every row qualifies when editing begins
        // with nothing selected.
        return selectedAnimatedParts.Value == null ||
               selectedAnimatedParts.Value.Count == 0 ||
               selectedAnimatedParts.Value.Any(part => part == GameObjectRef);
    }

    private void OnSelectButtonClicked(bool state)
    {
        OnListItemClicked(state, true);
    }

    private void OnListItemClicked(bool state, bool showToast)
    {
        // Outside waypoint editing a user click gets a toast, and the row is deselected in either
        // case.
        if (!isEditingWaypoint.Value)
        {
            if (showToast)
            {
                MaterialUI.ToastManager.ShowInstantly("Select parts when editing a waypoint");
            }

            SelectPartToAnimate(false);
            return;
        }

        SelectPartToAnimate(state);
    }

    private void SelectPartToAnimate(bool state)
    {
        if (state)
        {
            // Grouped rows keep their toggle visually off but still set the selection and raise
            // OnGroupClicked.
            selectPartButton.SetIsOnWithoutNotify(!isGrouped);
            // The shared selection is replaced by a new one-element list, so selecting a row drops
            // any previously selected part.
            selectedAnimatedParts.Value = new System.Collections.Generic.List<GameObject> { GameObjectRef };
            parentList.parentSelectEditor.manager.PivotsManager.SelectObjectCheck(relatedItem, false);
            SetHighlightOn();

            if (isGrouped)
            {
                OnGroupClicked?.Invoke();
            }
        }
        else
        {
            selectPartButton.SetIsOnWithoutNotify(false);
            SetHighlightOff();
        }

        selectPartButton.ApplyStyle();
    }

    #endregion UI functions

    #region External controllers

    public void SetGroupState(bool state, bool wasAnimated)
    {
        isGrouped = state;

        // Grouping, or an already animated part, disables the edit buttons and hides the checkbox;
        // for example, state false with wasAnimated true still does both.
        SetSettingButtonsStates(!state && !wasAnimated);
        toggleCheckbox.gameObject.SetActive(!state && !wasAnimated);
    }

    private void SetAllowSwitchOffState()
    {
        if (selectPartButton.group)
        {
            // While a waypoint is being edited the group cannot have every toggle off, so one row
            // stays selected.
            selectPartButton.group.allowSwitchOff = !isEditingWaypoint.Value;
        }
    }

    public bool GetGroupState()
    {
        return isGrouped;
    }

    public void EnableSelection(bool enable)
    {
        var wasAnimated = parentList.parentSelectEditor.manager.WasPartAnimated(relatedItem);

        // The checkbox is checked and shown only when enabling, ungrouped and not animated; here
        // the animated state comes from parentList's manager rather than SceneRefs.
        toggleCheckbox.isOn = enable && isGrouped == false && wasAnimated == false;
        if (toggleCheckbox != null)
        {
            toggleCheckbox.gameObject.SetActive(enable == true && isGrouped == false && wasAnimated == false);
        }
    }

    public void EnablePivotEditing(bool enable)
    {
        if (GetGroupState())
            return;

        if (editPivotButton == null)
            return;

        if (!enable)
        {
            editPivotButton.isOn = false;
        }

        SetSettingButtonsStates(enable);
    }

    #endregion External controllers

    #region Pivot buttons

    private void UpdatePivotButton(InteractionEditorBase obj)
    {
        UpdatePivotButton();
    }

    private void UpdatePivotButton()
    {
        var wasAnimated = SceneRefs.instance.customInteractionEditor.WasPartAnimated(relatedItem);
        SetSettingButtonsStates(!isGrouped && !wasAnimated);
    }

    #endregion Pivot buttons

    #region Utility

    private void LocateSelectedPart()
    {
        var part = relatedItem.gameObject;
        MoveToTransform(part.transform);

        locateObjectInPartsCatalogEvent.Invoke(part);
    }

    private static void MoveToTransform(Transform transformToLocate, float time = 0.5f)
    {
        // Frames the part by its full bounds: the camera targets the bounds centre from the
        // distance GetZDistance derives, over time seconds (0.5 by default).
        var bounds = Functions.GetObjectFullSize(transformToLocate);
        var target = bounds.center;
        var distance = Functions.GetZDistance(bounds);
        RuntimeSceneManager.Instance.MoveCamTopoition(target, distance, time);
    }
    #endregion Utility
}
