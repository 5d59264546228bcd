/*
 * Manages one named group of part list lines in the animation builder. It registers the group's
 * parts with the pivots manager and keeps the list rows, the shared part selection and pivot-edit
 * mode in step. SetGroup gets the group id and subscribes to the lines, the manager and the
 * editor. Start then wires the buttons, but its loop over items only covers lines that SetGroup
 * has already added. Selecting the group writes its parts' GameObjects into selectedAnimatedParts.
 * The manager's OnGroupSelected broadcast lets every group turn its own toggle on or off.
 * DeleteGroup returns the remaining lines to the ungrouped panel and destroys this object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.ContextMenu;
using RuntimeInspectorNamespace;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AnimationBuilderSelectionGroup : MonoBehaviour
{
    /// <summary>
    /// Raised by DeleteGroup after the lines are handed back but before items is cleared and the
    /// object destroyed, so handlers can still read the group's lines.
    /// </summary>
    public event Action OnGroupDeleted;

    // SERIALIZED FIELDS ////////////////////////
    [SerializeField]
    public FrontlineButton ungroupButton;
    [SerializeField]
    public FrontlineButton selectGroupButton;
    [SerializeField]
    public FrontlineText groupTitleText;
    [SerializeField]
    private FrontlineInputField groupTitleInputField;
    [SerializeField]
    public FrontlineButton editPivotButton;
    [SerializeField]
    public FrontlineButton collapseGroupToggle;
    [SerializeField]
    
    private FrontlineButton openContextMenuButton;
    [SerializeField]
    private ScriptableEventInvoker<Transform, int> onEditPivotEvent;
    /// <summary>
    /// Shared selection. SelectGroup and SetSelectionState replace it with a new list of this
    /// group's part GameObjects.
    /// </summary>
    [SerializeField]
    private ScriptableVariable<List<GameObject>> selectedAnimatedParts;
    [SerializeField]
    private ScriptableEventListener<GameObject> recordTransformUndoRedoEvent;
    [SerializeField]
    private ScriptableVariable<bool> isEditingWaypoint;
    /// <summary>
    /// A HashSet, so adding the same line twice has no effect; removal happens through the lines'
    /// onPartRemoved callbacks.
    /// </summary>
    [HeaderAttribute("Referenced at runtime")]
    public HashSet<InteractionSelectedPartsListLine> items = new HashSet<InteractionSelectedPartsListLine>();

    [ReadOnlyAttribute]
    public Transform ungroupedContentPanel;
    [ReadOnlyAttribute]
    public CustomInteractionEditor interactionEditor;
    [ReadOnlyAttribute]
    public PivotsManager pivotsManager;


    [HeaderAttribute("Events")]
    [SerializeField]
    ScriptableEventListener onWaypointDeleted;

    // OTHER FIELDS ////////////////////////
    public string searchGroupName = null;
    /// <summary>
    /// Set from pivotsManager.CreateGroup in SetGroup and compared against OnGroupSelected ids; it
    /// stays 0 until SetGroup runs.
    /// </summary>
    private int myGroupId;
    public int GroupId => myGroupId;
    /// <summary>
    /// True while this group's pivot toggle is on; SetEditPivotStateExternally only tears down when
    /// this is set.
    /// </summary>
    private bool isEditingPivot = false;
    private ContextMenuItemData[] groupContextMenu;

    private void Start()
    {
        ungroupButton.clicked += DeleteGroup;
        openContextMenuButton.clicked += ShowContextMenu;
        selectGroupButton.onValueChanged += SelectGroup;
        selectGroupButton.onHoverOn.AddListener(() =>
            SetHighlightOn()
        );
        selectGroupButton.onHoverOff.AddListener(() =>
            SetHighlightOff()
        );

        // Only lines already in items get this extra removal handler, which is why SetGroup has to
        // run first.
        foreach (InteractionSelectedPartsListLine line in items)
            line.onPartRemoved += (item) => items.Remove(item);

        editPivotButton.onValueChanged += SetEditPivotState;
        collapseGroupToggle.onValueChanged += ToggleCollapseGroup;
        groupTitleInputField.onEndEdit.AddListener(ChangeGroupName);
        recordTransformUndoRedoEvent.Connect(this, OnRecordTransformUndoRedo);
        isEditingWaypoint.Connect(this, OnEditWaypointChanged);

        // Starts with the collapse toggle on, which ToggleCollapseGroup treats as collapsed.
        collapseGroupToggle.isOn = true;
        SetNameEditingState(false);
        InitiateContextMenu();
    }

    private void ShowContextMenu()
    {
        // Opens the menu built by InitiateContextMenu, anchored to the menu button's
        // RectTransform.
        FrontlineContextMenuManager.OpenContextMenu(null, false, openContextMenuButton.GetComponent<RectTransform>(), false, groupContextMenu);
    }

    private void InitiateContextMenu() {
        // The only entry is Rename, which swaps the title text for the input field.
        groupContextMenu = new ContextMenuItemData[] {
            new ContextMenuItemData{
                Text = () => "Rename",
                Callback = () => SetNameEditingState(true)
            }
        };
    }

    /// <summary>
    /// Runs when the input field finishes editing. If cleaning leaves the name empty, the old title
    /// is kept; the input closes in both cases. Example: "  Arm #2! " becomes "Arm 2", and its
    /// search string is stored as well.
    /// </summary>
    private void ChangeGroupName(string newName)
    {
        newName = CorrectGroupName(newName);
        if (!String.IsNullOrEmpty(newName))
        {
            groupTitleText.text = newName;
            searchGroupName = newName.GetSearchString();
        }

        SetNameEditingState(false);
    }

    /// <summary>
    /// Strips every character that is not an ASCII letter, digit or whitespace, trims the ends and
    /// cuts the result to 299 characters. Example: "Arm #2!" gives "Arm 2", while "#!" gives an
    /// empty string, which ChangeGroupName rejects.
    /// </summary>
    private static string CorrectGroupName(string newName)
    {
        if (String.IsNullOrEmpty(newName))
        {
            return String.Empty;
        }

        newName = Regex.Replace(newName, @"[^a-zA-Z0-9\s]", "");
        newName = newName.Trim();

        if (newName.Length > 299)
        {
            newName = newName.Substring(0, 299);
        }

        return newName;
    }

    /// <summary>
    /// When waypoint editing ends, the group toggle is cleared without calling SelectGroup.
    /// </summary>
    private void OnEditWaypointChanged(bool state)
    {
        if (!state)
        {
            selectGroupButton.SetIsOnWithoutNotify(false);
        }
    }
    /// <summary>
    /// An undo/redo record for any part in this group reselects the group. This goes through
    /// SelectGroup, so it only has an effect while the editor is editing.
    /// </summary>
    private void OnRecordTransformUndoRedo(GameObject obj)
    {
        if (items.Any(item => item.GameObjectRef == obj))
        {
            SelectGroup(true);
        }
    }

    private void OnEnable()
    {
        ToggleCollapseGroup(collapseGroupToggle.isOn);
    }
    /// <summary>
    /// Collapsed turns the icon 90 degrees about Z and hides every line. Expanded resets the icon
    /// and shows the lines.
    /// </summary>
    private void ToggleCollapseGroup(bool isCollapsed)
    {
        collapseGroupToggle.iconRef.transform.localRotation = isCollapsed ? Quaternion.Euler(0f, 0f, 90f) : Quaternion.Euler(0f, 0f, 0f);

        foreach (InteractionSelectedPartsListLine item in items)
        {
            item.gameObject.SetActive(!isCollapsed);
        }
    }

    /// <summary>
    /// The input field is refilled from the stored title every time, so reopening it shows the
    /// current name rather than the last text typed.
    /// </summary>
    private void SetNameEditingState(bool isEditing)
    {
        groupTitleText.gameObject.SetActive(!isEditing);

        groupTitleInputField.text = groupTitleText.text;
        groupTitleInputField.gameObject.SetActive(isEditing);
        groupTitleInputField.Select();
    }

    /// <summary>
    /// Handles pivotsManager.onPivotEditModeChanged. It only reacts when edit mode turns off while
    /// this group is editing its pivot, and then repeats SetEditPivotState(false). The toggles are
    /// set without notification, so SetEditPivotState is not triggered a second time.
    /// </summary>
    private void SetEditPivotStateExternally(bool isEditing)
    {
        if (isEditing || !isEditingPivot)
            return;

        isEditingPivot = false;

        pivotsManager.SelectGroup(myGroupId, false);
        selectGroupButton.SetIsOnWithoutNotify(false);
        editPivotButton.SetIsOnWithoutNotify(false);

        interactionEditor.UpdateInitAnimation(items.Select(line => line.relatedItem).ToList());
        this.onEditPivotEvent.Invoke(transform, 0);
        foreach (Transform child in transform)
        {
            if (child != selectGroupButton.transform)
                child.gameObject.SetActive(true);
        }
    }

    // Called every time user clicks on a toggle
    // Hides other parts of the group 
    // and calls event
    private void SetEditPivotState(bool isEditing)
    {
        // While editing, every child except the select button is hidden so only the header
        // remains, and onEditPivotEvent sends 1. Leaving edit mode refreshes the init animation
        // for the group's parts, sends 0 and shows the children again.
        isEditingPivot = isEditing;

        pivotsManager.SelectGroup(myGroupId, isEditing);
        selectGroupButton.SetIsOnWithoutNotify(isEditing);

        if (isEditing)
        {
            foreach (Transform child in transform)
            {
                if (child != selectGroupButton.transform)
                    child.gameObject.SetActive(false);
            }
            this.onEditPivotEvent.Invoke(transform, 1);
        }
        else
        {
            interactionEditor.UpdateInitAnimation(items.Select(line => line.relatedItem).ToList());
            this.onEditPivotEvent.Invoke(transform, 0);
            foreach (Transform child in transform)
            {
                if (child != selectGroupButton.transform)
                    child.gameObject.SetActive(true);
            }
        }

        this.isEditingPivot = isEditing;
    }

    // Called on creation
    // Adds items to the group
    public void SetGroup(List<InteractionSelectedPartsListLine> lines, ToggleGroup editPivotToggleGroup)
    {
        // The manager creates a pivot group over the lines' related items and returns the id this
        // row uses from then on.
        myGroupId = pivotsManager.CreateGroup(lines.Select(line => line.relatedItem).ToList());

        interactionEditor.UpdateInitAnimation(lines.Select(line => line.relatedItem).ToList());
        // Added waypoints (from the move editor) and deleted waypoints (from the event) both rerun
        // UpdateButtonsVisibility, because an animated part disables ungrouping and pivot editing.
        interactionEditor.moveEditor.OnWaypointAdded += OnWaypointAdded;
        onWaypointDeleted.Connect(this, OnWaypointAdded);

        editPivotButton.group = editPivotToggleGroup;

        pivotsManager.onPivotEditModeChanged += SetEditPivotStateExternally;

        foreach (InteractionSelectedPartsListLine line in lines)
        {
            line.OnGroupClicked += OnLineGroupClicked;
            line.onPartRemoved += OnLineRemoved;

            // Every new member is marked as grouped with wasAnimated false, and it is also
            // subscribed for clicks and removal.
            line.SetGroupState(true, wasAnimated: false);
            items.Add(line);
        }
        // Unsubscribing before subscribing keeps a single handler even if SetGroup is called
        // again.
        pivotsManager.OnGroupSelected -= OnGroupChanged;
        pivotsManager.OnGroupSelected += OnGroupChanged;
    }

    private void OnLineRemoved(InteractionSelectedPartsListLine item)
    {
        // Removing the last line deletes the whole group.
        items.Remove(item);
        if (items.Count == 0)
        {
            DeleteGroup();
        }
    }

    private void OnLineGroupClicked()
    {
        // Clicking a member line marks the group toggle on without running SelectGroup.
        selectGroupButton.SetIsOnWithoutNotify(true);
    }

    private void SelectGroup(bool state)
    {
        // Selection only works while the interaction editor is editing; otherwise the toggle is
        // forced back off. Turning it on tells the manager this group is not in pivot mode and
        // publishes the parts. Turning it off does nothing further.
        if (!interactionEditor.IsEditing())
        {
            selectGroupButton.SetIsOnWithoutNotify(false);
            return;
        }

        if (state)
        {
            pivotsManager.SelectGroup(myGroupId, false);
            selectedAnimatedParts.Value = items.Select(line => line.GameObjectRef).ToList();
        }
    }

    private void OnGroupChanged(int groupId)
    {
        // Every group receives the broadcast. The one whose id matches turns on and publishes its
        // parts, and the others turn off.
        SetSelectionState(groupId == myGroupId);
    }

    private void SetSelectionState(bool state)
    {
        selectGroupButton.SetIsOnWithoutNotify(state);
        if (state)
        {
            selectedAnimatedParts.Value = items.Select(line => line.GameObjectRef).ToList();
        }
    }

    public void SetHighlightOn()
    {
        UpdateHighlightListItem(true);
    }
    public void SetHighlightOff()
    {
        UpdateHighlightListItem(false);
    }

    private void UpdateHighlightListItem(bool highlight)
    {
        foreach (InteractionSelectedPartsListLine line in items)
        {
            // Hovering the select button toggles the highlight on the InteractableObject of each
            // line's related item.
            line.relatedItem.gameObject.GetComponent<SELVEVIK.Tools.InteractableObject>().SetHighlightState(highlight);
        }
    }
    public void DeleteGroup()
    {
        // Pivot edit mode is left first if it is on. Then the manager group is broken and each
        // line for which IsNull() is false is unsubscribed, marked ungrouped with its real
        // animated flag, moved under ungroupedContentPanel, shown and made unselectable.
        if (editPivotButton.isOn)
            editPivotButton.isOn = false;

        pivotsManager.BreakGroup(myGroupId);
        foreach (InteractionSelectedPartsListLine line in items)
        {
            if (!line.IsNull())
            {
                line.OnGroupClicked -= OnLineGroupClicked;
                line.onPartRemoved -= OnLineRemoved;
                var wasPartAnimated = interactionEditor.WasPartAnimated(line.relatedItem);
                line.SetGroupState(false, wasAnimated: wasPartAnimated);
                line.transform.parent = ungroupedContentPanel;
                line.gameObject.SetActive(true);
                line.EnableSelection(false);
            }
        }
        OnGroupDeleted?.Invoke();
        items.Clear();
        pivotsManager.OnGroupSelected -= OnGroupChanged;
        Destroy(gameObject);
    }

    public void UpdateButtonsVisibility(bool canUngroup)
    {
        // Returns without changes if there is no editor or no items. Only the first item is
        // checked: if it was animated, both buttons are disabled whatever the value of canUngroup.
        if (interactionEditor == null || items == null || items.Count == 0)
        {
            return;
        }

        var wasPartAnimated = interactionEditor.WasPartAnimated(items.First().relatedItem);
        ungroupButton.interactable = canUngroup && !wasPartAnimated;
        editPivotButton.interactable = canUngroup && !wasPartAnimated;
    }
    private void OnWaypointAdded()
    {
        UpdateButtonsVisibility(true);
    }
    private void OnDestroy()
    {
        // Releases subscriptions on the editor, the manager and this object's own controls.
        interactionEditor.moveEditor.OnWaypointAdded -= OnWaypointAdded;
        collapseGroupToggle.onValueChanged -= ToggleCollapseGroup;
        editPivotButton.onValueChanged -= SetEditPivotState;
        pivotsManager.onPivotEditModeChanged -= SetEditPivotStateExternally;
    }

    private static string LineToIdentifier(InteractionSelectedPartsListLine item)
    {
        // A part is identified by the GameobjectGUID in its related item's InteractableObject
        // data.
        return item.relatedItem.GetComponent<SELVEVIK.Tools.InteractableObject>().ObjectData.GameobjectGUID;
    }

    /// <summary>
    /// Snapshot of the title and part GUIDs; the part order is the HashSet's enumeration order.
    /// </summary>
    public AnimationGroupData GetGroupData()
    {
        return new AnimationGroupData()
        {
            GroupName = groupTitleText.text,
            Parts = items.Select(LineToIdentifier).ToList()
        };
    }
}
