/*
 * Keeps a UI list of scene parts picked for an animation, one line per MovedByPivot held in
 * `lines`, and lets the user bundle checked lines into named AnimationBuilderSelectionGroup
 * entries stored in the shared `selectionGroups` variable. Parts arrive by name through scriptable
 * events or by direct AddSelected calls, and leave through RemovePart, ClearSelected or the
 * tool-deletion event. Start wires the component to the parent editor's location, waypoint and
 * pivot events, so the grouping-mode button can be hidden while those editors are active. Before a
 * group is built, the pivot and model transforms of its parts are saved, and deleting the group
 * puts them back. Most changes end in UpdateUI, which refreshes the group button, the visibility
 * of the lines holder and the search-bar flag.
 */
#region

using System.Collections.Generic;
using System.Linq;
using _Scripts.Interactions;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Managers;
using SELVEVIK.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static SELVEVIK.Tools.Functions;

#endregion

public class InteractionSelectedPartsList : MonoBehaviour
{
    [Header("Prefabs")]
    [SerializeField] private InteractionSelectedPartsListLine linePrefab;
    [SerializeField] private GameObject groupHolderPrefab;

    [Header("UI")]
    [SerializeField] private FrontlineButton groupingModeButton;
    [SerializeField] private FrontlineButton groupPartsButton;
    [SerializeField] private FrontlineButton cancelGroupingButton;
    [SerializeField] private FrontlineButton toggleAllPartsCheckbox;
    [SerializeField] private GameObject selectAllPartsHolder;
    [SerializeField] private Transform linesHolder;
    [SerializeField] private ToggleGroup partsToggleGroup;
    [SerializeField] private GameObject groupingActionsHolder;

    [Header("Scriptable variables")]
    [SerializeField] private ScriptableVariable<bool> isEditingGroups;
    [SerializeField] private ScriptableVariable<bool> isEditingWaypoint;
    [SerializeField] private ScriptableVariable<CustomInteractionData> currentInteraction;
    [SerializeField] private ScriptableVariable<bool> isAnimatedPartsSearchBarOpen;

    [Header("Events")]
    [SerializeField] private ScriptableEventListener<string> onPartSelectedEvent;
    [SerializeField] private ScriptableEventListener<string> searchAnimatedPartsEvent;
    [SerializeField] private ScriptableEventListener<List<string>, string> onMultiPartSelectedEvent;
    [SerializeField] private ScriptableEventListener onWaypointDeleted;
    [SerializeField] private ScriptableEventListener setEditorStartStateEvent;
    [SerializeField] private ScriptableEventListener<AddressableSceneObjectData> sceneObject3DDeletedEvent;
    [SerializeField] private ScriptableEventInvoker setOffEditToolPositionStateEvent;

    [Header("Services")]
    [SerializeField] private ToolDeletionService toolDeletionService;

    public ScriptableVariable<List<AnimationBuilderSelectionGroup>> selectionGroups;
    public InteractionPartsSelectEditor parentSelectEditor { get; set; }

    [Header("Lists")]
    public Dictionary<MovedByPivot, InteractionSelectedPartsListLine> lines = new();

    /// <summary>
    /// For each group, the pivot and model transforms each member line's part had when the group
    /// was created. The group's delete handler reads them back to undo any pivot changes.
    /// </summary>
    private readonly Dictionary<AnimationBuilderSelectionGroup, Dictionary<InteractionSelectedPartsListLine, (SerializedTransform pivotTransform, SerializedTransform modelTransform)>> originalPivotsPartsInGroups = new ();
    private ToggleGroup editPivotToggleGroup;
    /// <summary>
    /// Filled as a side effect of GetCheckedPartsCount, so that method must run before checkedParts
    /// is read, as GroupSelectedParts does.
    /// </summary>
    private List<InteractionSelectedPartsListLine> checkedParts;

    public int Count => lines?.Count ?? 0;

    /// <summary>
    /// Lazily gets or adds one ToggleGroup on this GameObject and shares it with every line and
    /// group. Because allowSwitchOff is true, all pivot-edit toggles can be off at once, while at
    /// most one can be on.
    /// </summary>
    private ToggleGroup EditPivotToggleGroup
    {
        get
        {
            if (editPivotToggleGroup == null)
            {
                editPivotToggleGroup = gameObject.GetOrAddComponent<ToggleGroup>();
                editPivotToggleGroup.allowSwitchOff = true;
            }

            return editPivotToggleGroup;
        }
    }

    #region Initialisation & Destruction
    /// <summary>
    /// These subscriptions are undone in OnDestroy.
    /// </summary>
    private void Awake()
    {
        onPartSelectedEvent += AddSelected;
        onMultiPartSelectedEvent += CreateGroup;
        sceneObject3DDeletedEvent += RemoveTool;
        setEditorStartStateEvent += ClearSelected;
    }

    private void Start()
    {
        isAnimatedPartsSearchBarOpen.Value = false;
        selectionGroups.Value = new List<AnimationBuilderSelectionGroup>();

        // The line prefab is shown or hidden from the callback passed to CallInXFrames, depending
        // on whether an interaction is current.
        Functions.instance.CallInXFrames(() =>
        {
            linePrefab.gameObject.SetActive(currentInteraction.Value != null);
        });

        // Opening the location edit controls hides the grouping-mode button and forces group
        // editing off. Closing them offers the button again.
        parentSelectEditor.manager.locationEditControls.onOpen += () =>
        {
            SupportGroupEditing(false);
            UpdateUI();
        };

        parentSelectEditor.manager.locationEditControls.onClose += () =>
        {
            SupportGroupEditing(true);
            UpdateUI();
        };

        parentSelectEditor.manager.moveEditor.OnWaypointAdded += () =>
        {
            CanSelectPartsForAnimation();
            UpdateUI();
        };

        onWaypointDeleted += OnWaypointDeleted;

        groupPartsButton.clicked += GroupSelectedParts;

        toggleAllPartsCheckbox.onValueChanged += ToggleAllPartCheckboxes;
        groupHolderPrefab.gameObject.SetActive(false);
        isEditingGroups.Value = false;
        // Example: with two waypoint editors, DoWaypointsExist is true, so the grouping-mode
        // button is hidden and isEditingGroups stays false.
        SupportGroupEditing(!DoWaypointsExist());
        CanSelectPartsForAnimation();

        parentSelectEditor.manager.PivotsManager.OnResetGroups += ClearSelected;
        groupingModeButton.clicked += () => isEditingGroups.Value = true;
        cancelGroupingButton.clicked += () => isEditingGroups.Value = false;
        isEditingGroups.OnValueChanged += EnableGroupEditing;
        isEditingWaypoint.OnValueChanged += OnEditWaypoint;

        searchAnimatedPartsEvent.Connect(this, SearchAnimatedPartsLine);

        UpdateUI();
    }

    /// <summary>
    /// An empty search shows every ungrouped line and every group. Otherwise the text is normalised
    /// with GetSearchString and substring-matched against each item's precomputed search name.
    /// Grouped lines are skipped because they sit under their group's object, so they follow the
    /// group's visibility.
    /// </summary>
    private void SearchAnimatedPartsLine(string searchValue)
    {
        if (searchValue.IsNullOrEmpty())
        {
            lines.Values.Where(line => !line.isGrouped).ForEach(line => line.gameObject.SetActive(true));
            selectionGroups.Value.ForEach(group => group.gameObject.SetActive(true));
            return;
        }

        searchValue = searchValue.GetSearchString();
        foreach (var line in lines.Values)
        {
            if (line.isGrouped) continue;

            var nameContains = line.searchName.Contains(searchValue);
            line.gameObject.SetActive(nameContains);
        }

        foreach (var group in selectionGroups.Value)
        {
            var nameContains = group.searchGroupName.Contains(searchValue);
            group.gameObject.SetActive(nameContains);
        }
    }

    private void OnWaypointDeleted()
    {
        SupportGroupEditing(!DoWaypointsExist());
        CanSelectPartsForAnimation();
        OnEditWaypoint(false);
        UpdateUI();
    }

    /// <summary>
    /// Grouping mode is switched off each time the panel is enabled, so the panel always opens in
    /// plain list mode.
    /// </summary>
    private void OnEnable()
    {
        isEditingGroups.Value = false;
        groupingModeButton.gameObject.SetActive(!isEditingGroups.Value);
        EnableGroupEditing(isEditingGroups.Value);

        UpdateUI();
    }

    private void OnDestroy()
    {
        onPartSelectedEvent -= AddSelected;
        onMultiPartSelectedEvent -= CreateGroup;

        // Emptying the shared list here leaves no dangling group references for other users of
        // selectionGroups.
        selectionGroups.Value.Clear();
        parentSelectEditor.manager.PivotsManager.OnResetGroups -= ClearSelected;
        isEditingGroups.OnValueChanged -= EnableGroupEditing;
        isEditingWaypoint.OnValueChanged -= OnEditWaypoint;
        onWaypointDeleted -= OnWaypointDeleted;

        setEditorStartStateEvent -= ClearSelected;
        sceneObject3DDeletedEvent -= RemoveTool;
    }
    #endregion

    #region Grouping

    /// <summary>
    /// At least two checked ungrouped lines are needed. The default name uses the current group
    /// count: with two groups, the new group is named "Group 2".
    /// </summary>
    private void GroupSelectedParts()
    {
        if (GetCheckedPartsCount() <= 1) return;

        CreateGroup(checkedParts, $"Group {selectionGroups.Value.Count}");
    }

    private void SupportGroupEditing(bool state)
    {
        groupingModeButton.gameObject.SetActive(state);
        if (!state) isEditingGroups.Value = false;
    }

    /// <summary>
    /// Each name is resolved with InteractableObject.Get, and a MovedByPivot is added if the object
    /// has none. Because AddSelected ignores parts that are already listed, lines[movedByPivot]
    /// exists for every part afterwards. A null or empty name falls back to the numbered default.
    /// </summary>
    public void CreateGroup(List<string> parts, string name)
    {
        var groupedLines = new List<InteractionSelectedPartsListLine>();
        foreach (var part in parts)
        {
            var movedByPivot = InteractableObject.Get(part).gameObject.GetOrAddComponent<MovedByPivot>();
            AddSelected(movedByPivot);
            groupedLines.Add(lines[movedByPivot]);
        }

        if (string.IsNullOrEmpty(name))
        {
            name = $"Group {selectionGroups.Value.Count}";
        }
        CreateGroup(groupedLines, name);
    }

    /// <summary>
    /// Nothing happens if the manager refuses the group. Transforms are saved before SetGroup, so
    /// deleting the group restores the state from before grouping. The delete handler also drops
    /// the group from the shared list and the pivots manager, rebuilds the layout, and reports when
    /// no parts or groups remain.
    /// </summary>
    public void CreateGroup(List<InteractionSelectedPartsListLine> lines, string name)
    {
        if (!parentSelectEditor.manager.CanCreateGroup(lines.Select(line => line.GameObjectRef))) return;
        var groupGameObject = Instantiate(groupHolderPrefab, linesHolder);
        var newGroup = groupGameObject.GetComponent<AnimationBuilderSelectionGroup>();
        SavePartsSerializedTransforms(lines, newGroup);

        newGroup.OnGroupDeleted += () =>
        {
            RestorePartsSerializedTransforms(newGroup);
            selectionGroups.Value.Remove(newGroup);
            SceneRefs.instance.pivotsManager.RemoveGroup(newGroup);
            UpdateUI();
            LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
            NotifyIfHasNoParts();
        };

        selectionGroups.Value.Add(newGroup);
        newGroup.gameObject.SetActive(true);
        groupGameObject.name = name;
        newGroup.groupTitleText.text = name;
        newGroup.searchGroupName = name.GetSearchString();
        newGroup.ungroupedContentPanel = linesHolder;
        newGroup.selectGroupButton.group = partsToggleGroup;
        newGroup.interactionEditor = parentSelectEditor.manager;
        newGroup.pivotsManager = parentSelectEditor.manager.PivotsManager;
        newGroup.SetGroup(lines, EditPivotToggleGroup);

        // Member lines lose pivot editing and checkbox selection and are reparented under the
        // group object, which is why search and select-all skip grouped lines.
        foreach (var line in newGroup.items)
        {
            line.EnablePivotEditing(false);
            line.EnableSelection(false);
            line.transform.parent = newGroup.transform;
            line.SetGroupState(true, false);
        }

        // Setting this to false triggers EnableGroupEditing through the OnValueChanged
        // subscription made in Start.
        isEditingGroups.Value = false;
        CheckSearchBarState();
    }

    /// <summary>
    /// ToDictionary throws if the same line appears twice in the list. A later group created for
    /// the same group key overwrites the saved entry.
    /// </summary>
    private void SavePartsSerializedTransforms(List<InteractionSelectedPartsListLine> lines, AnimationBuilderSelectionGroup group)
    {
        var partsInGroup = lines.ToDictionary(line => line, line => (
            new SerializedTransform(line.relatedItem.Pivot.transform),
            new SerializedTransform(line.relatedItem.transform)
        ));
        originalPivotsPartsInGroups[group] = partsInGroup;
    }

    /// <summary>
    /// Groups with no saved entry are ignored, and lines whose objects were destroyed compare equal
    /// to null under Unity's rules and are skipped.
    /// </summary>
    private void RestorePartsSerializedTransforms(AnimationBuilderSelectionGroup group)
    {
        if (!originalPivotsPartsInGroups.TryGetValue(group, out var partsInGroup))
            return;

        foreach (var (line, transforms) in partsInGroup)
        {
            if (line == null) continue;
            RestoreTransform(line, transforms);
        }
    }

    /// <summary>
    /// The pivot gets back only its position and Euler angles, while the part itself is moved
    /// through MoveTo using the full saved model transform.
    /// </summary>
    private void RestoreTransform(InteractionSelectedPartsListLine line, (SerializedTransform pivotTransform, SerializedTransform modelTransform) transforms)
    {
        var pivot = line.relatedItem.Pivot;
        pivot.transform.position = transforms.pivotTransform.position.getVector();
        pivot.transform.eulerAngles = transforms.pivotTransform.euler.getVector();
        line.relatedItem.MoveTo(transforms.modelTransform);
    }

    /// <summary>
    /// Only ungrouped lines with their checkbox on count. Example: two ungrouped checked lines and
    /// one checked grouped line give 2.
    /// </summary>
    private int GetCheckedPartsCount()
    {
        checkedParts = lines.Values.Where(line => !line.isGrouped && line.toggleCheckbox.isOn).ToList();
        return checkedParts.Count;
    }
    #endregion

    #region Handling lists

    /// <summary>
    /// The part name is resolved to its InteractableObject, and that object's MovedByPivot, added
    /// if missing, is passed on to the public overload.
    /// </summary>
    private void AddSelected(string selectedPart)
    {
        Option.Some(selectedPart).Select(InteractableObject.Get).Do(m => AddSelected(m.gameObject.GetOrAddComponent<MovedByPivot>()));
    }
    
    /// <summary>
    /// A part that is already listed is ignored. A new line starts with the same checked state as
    /// the select-all checkbox, so adding parts while all are selected keeps them all selected.
    /// </summary>
    public void AddSelected(MovedByPivot selectedItem)
    {
        if (lines.ContainsKey(selectedItem)) return;

        var line = Instantiate(linePrefab, linesHolder);
        lines[selectedItem] = line;
        line.Set(selectedItem, this, EditPivotToggleGroup);
        line.gameObject.SetActive(true);

        line.onPartCheckboxChanged += SetGroupPartsButtonState;
        line.onPartCheckboxChanged += SetSelectionCheckboxState;
        line.onToolRemoved += RemoveToolPart;
        line.onPartRemoved += RemovePart;

        line.toggleCheckbox.isOn = toggleAllPartsCheckbox.isOn;
        line.selectPartButton.group = partsToggleGroup;
        UpdateUI();
    }

    /// <summary>
    /// Deleting the tool from the media library may leave the list empty, hence the check
    /// afterwards.
    /// </summary>
    private void RemoveToolPart(InteractableObject interactable)
    {
        if (interactable == null)
        {
            Debug.LogError("Interactable is null");
            return;
        }

        toolDeletionService.DeleteItemFromMediaLibrary(interactable);
        NotifyIfHasNoParts();
    }

    /// <summary>
    /// All returns true on an empty dictionary, so with no lines the select-all box shows as on.
    /// Any grouped line makes the result false.
    /// </summary>
    private void SetSelectionCheckboxState()
    {
        var AllPartsSelected = lines.Values.All(line => line.toggleCheckbox.isOn && !line.isGrouped);
        toggleAllPartsCheckbox.SetIsOnWithoutNotify(AllPartsSelected);
    }

    /// <summary>
    /// One waypoint editor does not count. Two or more make this true.
    /// </summary>
    private bool DoWaypointsExist()
    {
        return parentSelectEditor.manager.moveEditor.waypointEditors.Count > 1;
    }
    #endregion

    #region Miscellaneous

    /// <summary>
    /// Lines are cleared before groups. Each group's delete handler restores its parts' transforms
    /// as it goes.
    /// </summary>
    public void ResetList()
    {
        ClearSelected();
        ClearGroups();
        UpdateUI();
    }

    private void UpdateUI()
    {
        SetGroupPartsButtonState();
        linesHolder.gameObject.SetActive(lines.Count > 0);
        CheckSearchBarState();
    }

    public void ClearSelected()
    {
        ClearSelected(null);
    }

    /// <summary>
    /// Null removes every line. Otherwise lines whose GameObjectRef is in excludedParts survive,
    /// and the dictionary is rebuilt with only those entries. Example: with lines for A, B and C
    /// and excludedParts [B], the lines for A and C are destroyed and only B remains.
    /// </summary>
    public void ClearSelected(List<GameObject> excludedParts)
    {
        var removingLines = lines.Values.Where(line => excludedParts == null || !excludedParts.Contains(line.GameObjectRef));
        foreach (var line in removingLines)
        {
            Destroy(line.gameObject);
        }

        if (excludedParts == null)
        {
            lines.Clear();
        }
        else
        {
            lines = lines.Where(line => excludedParts.Contains(line.Value.GameObjectRef))
                .ToDictionary(line => line.Key, line => line.Value);
        }

        SetGroupPartsButtonState();
    }

    /// <summary>
    /// Iterating over a copy keeps the loop valid if deleting a group removes it from
    /// selectionGroups, as the OnGroupDeleted handler set in CreateGroup does.
    /// </summary>
    public void ClearGroups()
    {
        foreach (var selectionGroup in new List<AnimationBuilderSelectionGroup>(selectionGroups.Value))
        {
            selectionGroup.DeleteGroup();
        }

        selectionGroups.Value.Clear();
    }

    #endregion

    #region Lines actions

    private void RemoveTool(AddressableSceneObjectData toolData)
    {
        RemovePartByGameObject(toolData.AddressableObject);
    }

    /// <summary>
    /// Only objects that carry a MovedByPivot and are currently listed are removed. Other objects
    /// are ignored.
    /// </summary>
    private void RemovePartByGameObject(GameObject partToRemove)
    {
        if (partToRemove.TryGetComponent(out MovedByPivot movedByPivot) &&
            lines.ContainsKey(movedByPivot))
        {
            RemovePart(lines[movedByPivot]);
        }
    }

    /// <summary>
    /// Handlers are detached before the line is destroyed, and the entry is found again through the
    /// MovedByPivot on its GameObjectRef. After that, the preview is stopped, and the part is
    /// dropped from the interaction editor and the pivots manager before the UI and layout are
    /// refreshed.
    /// </summary>
    public void RemovePart(InteractionSelectedPartsListLine lineToRemove)
    {
        if (lineToRemove == null) return;
        setOffEditToolPositionStateEvent.Invoke();

        HighlightManager.Instance.UnHighlightObject(lineToRemove.relatedItem.gameObject);
        lineToRemove.onPartRemoved -= RemovePart;
        lineToRemove.onToolRemoved -= RemoveToolPart;

        Destroy(lineToRemove.gameObject);
        lines.Remove(lineToRemove.GameObjectRef.GetComponent<MovedByPivot>());
        SetGroupPartsButtonState();

        SceneRefs.instance.customInteractionEditor.preview.Stop();
        SceneRefs.instance.customInteractionEditor.RemoveParts(new List<GameObject> { lineToRemove.relatedItem.gameObject });
        SceneRefs.instance.pivotsManager.RemovePart(lineToRemove.relatedItem);
        ShowInPartsListManager.instance.UnselectAllParts();
        UpdateUI();
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
        NotifyIfHasNoParts();
    }

    /// <summary>
    /// The editor is told only when there are neither loose lines nor groups.
    /// </summary>
    private void NotifyIfHasNoParts()
    {
        if (lines.Count > 0 || selectionGroups.Value.Count > 0) return;

        SceneRefs.instance.customInteractionEditor.OnNoSelectedParts();
    }

    /// <summary>
    /// Example: with three lines, two of them checked and ungrouped, the button is enabled. With
    /// one checked line it stays disabled.
    /// </summary>
    private void SetGroupPartsButtonState()
    {
        groupPartsButton.interactable = GetCheckedPartsCount() > 1;
        groupPartsButton.interactable &= Count > 1;
    }

    /// <summary>
    /// While a waypoint is being edited, group buttons are hidden. The change is applied through
    /// CallInXFrames rather than at once.
    /// </summary>
    public void OnEditWaypoint(bool state)
    {
        Functions.instance.CallInXFrames(() =>
        {
            foreach (var group in selectionGroups.Value)
                group.UpdateButtonsVisibility(!state);
        });
    }

    /// <summary>
    /// Grouping mode shows the grouping actions and select-all controls, enables line checkboxes,
    /// and hides group buttons. Leaving the mode reverses each of these.
    /// </summary>
    public void EnableGroupEditing(bool state)
    {
        groupingModeButton.gameObject.SetActive(!state);

        groupingActionsHolder.gameObject.SetActive(state);
        selectAllPartsHolder.gameObject.SetActive(state);

        foreach (var line in lines.Values)
            line.EnableSelection(state);

        foreach (var group in selectionGroups.Value)
            group.UpdateButtonsVisibility(!state);

        toggleAllPartsCheckbox.gameObject.SetActive(state);
    }

    public bool CanSelectPartsForAnimation()
    {
        return DoWaypointsExist();
    }

    /// <summary>
    /// Grouped lines keep their checkbox state.
    /// </summary>
    private void ToggleAllPartCheckboxes(bool state)
    {
        foreach (var line in lines.Values.Where(line => !line.GetGroupState()))
            line.toggleCheckbox.isOn = state;
    }

    /// <summary>
    /// The search bar is flagged open while there is at least one loose line or group to search.
    /// </summary>
    private void CheckSearchBarState()
    {
        isAnimatedPartsSearchBarOpen.Value = lines.Values.Count > 0 || 
                                             selectionGroups.Value.Count > 0;
    }

    #endregion
}
