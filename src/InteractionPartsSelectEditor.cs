/*
 * Tracks which scene parts are picked for the interaction being edited, and keeps for each one a
 * MovedByPivot component in movables and a saved transform in globalOrignalPositions so the part
 * can be moved back later. Parts come in from the parts catalog select button or from the
 * interactableToolCreated event. They pass through OnPartsSelectedInPartsCatalog into SelectParts
 * and UpdateSelectedParts, which add pivots, store positions, raise onPartsChanged and refresh the
 * selected parts list. ResetEditor and the ClearSelectedParts overloads undo this: they rebuild
 * selectedParts from the saved-position keys, may move parts back, then clear the selection and
 * destroy pivot objects. Scriptable bool variables tie the catalog and toolbox buttons to panel
 * state in both directions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Lists.SceneObjects;
using SELVEVIK.Managers;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using MaterialUI;
using Microsoft.MixedReality.Toolkit;

public class InteractionPartsSelectEditor : MonoBehaviour
{
    /// <summary>
    /// Several methods replace this list outright (RemoveDestroyedParts, ResetAllParts,
    /// ClearSelectedParts with a list), so a reference held elsewhere can go stale.
    /// </summary>
    [SerializeField] private List<GameObject> selectedParts = new();
    /// <summary>
    /// Values can become Unity-null once their component is destroyed, which is why
    /// UpdateSelectedPartsList and ClearExpiredMovables test for null.
    /// </summary>
    public readonly Dictionary<GameObject, MovedByPivot> movables = new();
    /// <summary>
    /// Holds the first transform captured for each part. RemoveDestroyedParts and ResetAllParts
    /// treat its keys as the full set of parts to reset, and ResetAllParts leaves it filled.
    /// </summary>
    private Dictionary<GameObject, SerializedTransform> globalOrignalPositions = new();
    /// <summary>
    /// Filled by SetPositionsAndSaveOriginal only for parts not already present, so the earliest
    /// value wins; SetOriginalCADPosition empties it.
    /// </summary>
    private Dictionary<GameObject, SerializedTransform> globalCADOrignalPositions = new(); // the original original positions which save the position of the part before it went through processing. This is used for the startWhenLoaded behaviour
    /// <summary>
    /// Per-edit snapshot, written by SetCurrentEditOriginalPositions and read by
    /// RestoreCurrentEditOriginalPositions.
    /// </summary>
    private Dictionary<GameObject, SerializedTransform> currentEditOriginalPositions = new();
    [HideInInspector] public CustomInteractionEditor manager;
    [SerializeField] private GameObject completeToggle;
    [SerializeField] private FrontlineButton selectPartButton;
    [SerializeField] public InteractionSelectedPartsList selectedPartsList;
    [SerializeField] private CanvasGroup blocker;
    [SerializeField] private FrontlineButton clearSelectPartsButton;
    [SerializeField] private FrontlineButton partsCatalogButton;
    [SerializeField] private FrontlineButton toolBoxButton;
    [SerializeField] ScriptableVariable<bool> isPartsListOpen;
    [SerializeField] ScriptableVariable<bool> isAnimationHideAtEnd;
    [SerializeField] ScriptableVariable<bool> isMediaLibraryPanelOpen;
    [SerializeField] ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableEventInvoker resetToolsEvent;
    [SerializeField] private ScriptableEventInvoker setOffEditToolPositionStateEvent;
    [SerializeField] private ScriptableEventListener<GameObject> interactableToolCreated;
    /// <summary>
    /// Writing here changes the scriptable variable, and its OnValueChanged subscription then
    /// raises onHideAtEndChanged.
    /// </summary>
    public bool HideAtEnd { get { return isAnimationHideAtEnd.Value; } set { isAnimationHideAtEnd.Value = value; } }
    public event Action<List<GameObject>> onPartsChanged;
    public event Action onEditStarted;
    public event Action<bool> onHideAtEndChanged;
    public event Action<bool> onUseAsTriggerChanged;
    /// <summary>
    /// Set from copyCurrent in ResetEditor; while true, MovePartsToOriginalPositions does not move
    /// parts through their pivots.
    /// </summary>
    private bool IsCreatedWithSameSetup;
    /// <summary>
    /// Unity runs Awake before OnEnable, so the subscription from InitCallbacks is already in place
    /// and opening the list here also turns the catalog button on.
    /// </summary>
    void OnEnable()
    {
        if (!isPartsListOpen.Value)
        {
            isPartsListOpen.Value = true;
        }
    }

    /// <summary>
    /// The global edit-mode flag set here is cleared again in OnDestroy.
    /// </summary>
    void Awake()
    {
        ApplicationConfig.interactionEditMode = true;
        selectedPartsList.parentSelectEditor = this;
        InitCallbacks();
    }

    /// <summary>
    /// Closes the media library, forces the catalog button on and lists any parts already
    /// serialized in selectedParts.
    /// </summary>
    void Start()
    {
        isMediaLibraryPanelOpen.Value = false;
        TogglePartsCatalogButton(true);
        UpdateSelectedPartsList(selectedParts);
    }

    private void InitCallbacks()
    {
        isAnimationHideAtEnd.OnValueChanged += OnHideAtEndToggle;

        clearSelectPartsButton.clicked += RemoveAllParts;
        // Together with the isPartsListOpen subscription below, this keeps the button and the
        // variable matching whichever side changes first.
        partsCatalogButton.onValueChanged += (bool val) =>
        {
            isPartsListOpen.Value = val;
        };
        toolBoxButton.onValueChanged += (bool val) =>
        {
            isMediaLibraryPanelOpen.Value = val;
        };
        isMediaLibraryPanelOpen.OnValueChanged += OnIsMediaLibraryPanelOpen;
        isPartsListOpen.OnValueChanged += TogglePartsCatalogButton;
        // clickedItems is read when the button is clicked, not when this handler is attached.
        selectPartButton.clicked += () => OnAddSelectionClicked(ShowInPartsListManager.instance.clickedItems);
        interactableToolCreated += OnInteractableToolCreated;
    }

    /// <summary>
    /// A newly created tool goes down the same path as a single part picked in the catalog.
    /// </summary>
    private void OnInteractableToolCreated(GameObject tool)
    {
        var parts = new List<GameObject>();
        parts.Add(tool);
        OnPartsSelectedInPartsCatalog(parts);
    }

    /// <summary>
    /// The list passed in only decides between adding and showing a toast; the parts themselves are
    /// reread from the manager's clickedItems.
    /// </summary>
    private void OnAddSelectionClicked(List<InteractableObjectHolder> items)
    {
        if (items != null && items.Count > 0)
            OnPartsSelectedInPartsCatalog(ShowInPartsListManager.instance.clickedItems.Select(item => item.GameObjectRef).ToList());
        else
            ToastManager.ShowInstantly("There are no selected parts to add.");
    }

    /// <summary>
    /// Runs whenever isPartsListOpen changes, so the catalog button always shows the panel's open
    /// state.
    /// </summary>
    void TogglePartsCatalogButton(bool state)
    {
        partsCatalogButton.isOn = state;
    }

    void OnHideAtEndToggle(bool val)
    {
        onHideAtEndChanged?.Invoke(val);
    }
    void OnUseAsTriggerChange(bool val)
    {
        onUseAsTriggerChanged?.Invoke(val);
    }
    /// <summary>
    /// Only this class sets it; OnPartsSelectedInPartsCatalog sets it to false.
    /// </summary>
    public bool editingParts { get; private set; }

    //--------------------------------Select Parts-------------------------------
    void ShowPartsClearingPopup(Action onOk) // a warning that for clearing all the parts
    {
        var clearingMessage = "Clearing the selected parts will remove the existing waypoints.\nAre you sure you want to continue?";
        PopupDialogManager.Show("Attention", "Continue",
        (v, i) => { onOk?.Invoke(); }, "Cancel", v => { }, null, clearingMessage, true);
    }

    /// <summary>
    /// Continue runs onOk, while Cancel closes the parts list panel and removes all highlights.
    /// </summary>
    void ShowWarning(List<GameObject> partsToDelete, Action onOk) // a warning that some of the parts will need to be deleted if the try deleting
    {
        var warningMessage = "Some parts were unselected and therefore their animations will be removed.\nAre you sure you want to continue?";
        PopupDialogManager.Show("Attention", "Continue",
        (v, i) => { onOk?.Invoke(); }, "Cancel", v =>
        {
            SceneRefs.instance.partsListAndSubsystems.GetComponent<Panel>().ClosePanel();
            HighlightManager.Instance.UnHighlightAll();
        }, null, warningMessage, true);
    }

    /// <summary>
    /// Highlight cleanup is put off three frames. The parts are then added, after which the catalog
    /// selection and clicked items are cleared and undo history is emptied.
    /// </summary>
    private void SelectParts(List<GameObject> newParts)
    {
        Functions.instance.CallInXFrames(ForceHighlightAll, 3); // This lags for some reason and makes the process slow
        ShowInPartsListManager.instance.highLightOnHover = true;
        UpdateSelectedParts(newParts);
        ShowInPartsListManager.instance.UnselectAllParts();
        ShowInPartsListManager.instance.ClearClickedItems();
        UndoRedoManager.TryToClear();
    }

    /// <summary>
    /// Removes highlights rather than adding them: it unhighlights everything and destroys every
    /// XRHighlight component found in the scene.
    /// </summary>
    private void ForceHighlightAll()
    {
        HighlightManager.Instance.UnHighlightAll();
        foreach (var highlight in FindObjectsOfType<XRHighlight>())
        {
            Destroy(highlight);
        }
    }

    /// <summary>
    /// Example: selected {A,B}, partsToKeep {A}, new selection {A,C}. B is excluded from nothing,
    /// so its pivot is hidden and its saved transform applied, and its components are destroyed.
    /// selectedParts becomes {A}, newParts is {C}, and SelectParts adds C. The preview is stopped
    /// first.
    /// </summary>
    private void DeletePartsAndSelect(List<GameObject> newSelectedParts, List<GameObject> partsToKeep, List<GameObject> partsToDelete)
    {
        manager.preview.Stop();
        MovePartsToOriginalPositions(partsToKeep, true); // reset the parts that will not be deleted to their original position
        DestroyAllPivotsAndMovables(partsToKeep);
        ClearSelectedParts(partsToKeep);
        manager.moveEditor.RemoveParts(partsToDelete);
        manager.HighlightEditor.RemoveParts(partsToDelete);
        var newParts = new List<GameObject>();
        foreach (var item in newSelectedParts)
        {
            if (!selectedParts.Contains(item)) // find out which parts where unselected
                newParts.Add(item);
        }
        SelectParts(newParts);
    }

    /// <summary>
    /// Parts already selected are filtered out, so none are added twice. A null list stays null
    /// through ?. and UpdateSelectedParts then returns early.
    /// </summary>
    private void OnPartsSelectedInPartsCatalog(List<GameObject> newSelectedParts)
    {
        editingParts = false;
        SelectParts(newSelectedParts?.Where(part => !selectedParts.Contains(part)).ToList());
        // Undo history is cleared once more a frame later, after the immediate clear inside
        // SelectParts.
        Functions.instance.CallInXFrames(() => UndoRedoManager.TryToClear(), 1);
    }

    /// <summary>
    /// Only parts with a movables entry are handled. A saved transform is applied through the pivot
    /// and also directly to the transform. Then the pivot object is destroyed and both dictionary
    /// entries are removed.
    /// </summary>
    public void RemovePivotsAndResetPosition(List<GameObject> parts)
    {
        foreach (var item in parts)
        {
            if (movables.ContainsKey(item))
            {
                // Restore part's position
                if (globalOrignalPositions.ContainsKey(item))
                {
                    movables[item].MoveTo(globalOrignalPositions[item]);
                    globalOrignalPositions[item].SetToTransform(item.transform);

                }
                Destroy(movables[item].Pivot.gameObject);
                movables.Remove(item);
                globalOrignalPositions.Remove(item);
            }
        }
    }

    /// <summary>
    /// With disablePivots the pivot is hidden and the saved transform is written straight onto the
    /// part, even if it has no movable. Without it, the part is moved through MoveTo unless
    /// IsCreatedWithSameSetup is set. Parts with no saved transform are skipped.
    /// </summary>
    public void MovePartsToOriginalPositions(List<GameObject> excludeParts = null, bool disablePivots = false)
    {
        if (selectedParts == null) { return; }
        foreach (var item in selectedParts)
        {
            if (excludeParts != null && excludeParts.Contains(item)) { continue; }
            if (globalOrignalPositions.ContainsKey(item))
            {
                if (movables.ContainsKey(item))
                {
                    if (disablePivots) { movables[item].Pivot.gameObject.SetActive(false); }
                    else
                    {
                        if (!IsCreatedWithSameSetup)
                        {
                            movables[item].MoveTo(globalOrignalPositions[item]);
                        }
                    }
                }
                if (disablePivots)
                    globalOrignalPositions[item].SetToTransform(item.transform);
            }
        }
    }

    /// <summary>
    /// Adds no pivots. It only marks catalog holders as selected when asked, using just the
    /// GameObject of each pair, then refreshes the list and UI for the current selectedParts. A
    /// null list does nothing.
    /// </summary>
    public void UpdateSelectedPartsWithPivots(List<(GameObject, SerializedTransform)> newSelectedParts, bool updateInPartsList = false)
    {

        var selectedItems = new List<MovedByPivot>();
        if (newSelectedParts != null)
        {
            if (updateInPartsList)
            {
                UpdateAllHoldersSelectionState(newSelectedParts);
            }
            UpdateSelectedPartsList(selectedParts);
            UpdateUI();
        }
    }

    /// <summary>
    /// Never overwrites, so the first captured transform stays the reference one.
    /// </summary>
    void StorePartOriginalPositionIfNeeded(GameObject part)
    {
        if (!globalOrignalPositions.ContainsKey(part))
        {
            globalOrignalPositions[part] = new SerializedTransform(part.transform, true);
        }
    }

    /// <summary>
    /// An existing non-null movable is reactivated and added to selectedItems. A part with no entry
    /// gets a new component. A key whose value is Unity-null falls through both checks and nothing
    /// happens.
    /// </summary>
    void SelectPart(GameObject part, List<MovedByPivot> selectedItems, SerializedTransform pivotRelativePosition)
    {
        if (movables.ContainsKey(part) && movables[part] != null)
        {
            SelectExistingMovable(selectedItems, part);
            return;
        }
        if (!movables.ContainsKey(part))
        {
            SelectNewMovableAndInitPivot(part, pivotRelativePosition);
        }
    }

    /// <summary>
    /// Unlike the existing-movable path, the new component is not added to any selectedItems list.
    /// </summary>
    void SelectNewMovableAndInitPivot(GameObject part, SerializedTransform pivotRelativePosition)
    {
        MovedByPivot newMoveable = part.AddComponent<MovedByPivot>();
        newMoveable.pivotRelativePosition = pivotRelativePosition;
        var pivot = newMoveable.Pivot;
        movables[part] = newMoveable;
    }

    void SelectExistingMovable(List<MovedByPivot> selectedItems, GameObject part)
    {
        selectedItems.Add(movables[part]);
        movables[part].Pivot.gameObject.SetActive(true);
    }

    /// <summary>
    /// Only sets the flag to true; holders missing from the new list keep whatever flag they
    /// already had.
    /// </summary>
    private static void UpdateAllHoldersSelectionState(List<(GameObject, SerializedTransform)> newSelectedParts)
    {
        foreach (InteractableObjectHolder item in RuntimeSceneManager.Instance.allSceneInteractableObjects) // add the selected flag to the part holder
        {
            if (newSelectedParts.Select(pair => pair.Item1).Contains(item.GameObjectRef))
            {
                item.IsSelected = true;
            }
        }
    }

    /// <summary>
    /// newParts is not checked against selectedParts here, so callers must drop duplicates
    /// (OnPartsSelectedInPartsCatalog does this). Positions are captured before anything can move
    /// the parts.
    /// </summary>
    public void UpdateSelectedParts(List<GameObject> newParts, bool updateInPartsList = false) // refresh the selected parts
    {
        if (newParts == null) { return; }
        foreach (var part in selectedParts) // first, show the pivots of the current parts and save their position
        {
            if (movables.ContainsKey(part) && movables[part] != null)
            {
                movables[part].Pivot.gameObject.SetActive(true);
            }
            if (!globalOrignalPositions.ContainsKey(part))
            {
                globalOrignalPositions[part] = new SerializedTransform(part.transform, true);
            }
        }

        foreach (var part in newParts) // then, iterate all of the new parts and save their position, create pivot scripts for them and etc)
        {
            // GetOrAddComponent reuses a MovedByPivot already on the part and replaces any
            // dictionary entry for it.
            movables[part] = part.GetOrAddComponent<MovedByPivot>();
            movables[part].Pivot.gameObject.SetActive(true);
            // The pivot is shown while the component itself stays disabled until something enables
            // it.
            movables[part].enabled = false;
            if (!globalOrignalPositions.ContainsKey(part))
            {
                globalOrignalPositions[part] = new SerializedTransform(part.transform, true);
            }
        }
        // finally, save the new parts onto selectedParts
        selectedParts.AddRange(newParts);

        // Listeners get the live list, not a copy.
        onPartsChanged?.Invoke(selectedParts);

        UpdateSelectedPartsList(selectedParts);
        UpdateUI();
    }

    /// <summary>
    /// Only parts with a movables entry are listed, and Unity-null entries get a fresh disabled
    /// component first. An empty list still triggers the layout rebuild.
    /// </summary>
    void UpdateSelectedPartsList(List<GameObject> selectedObjects)
    {
        if (selectedObjects.Count > 0)
        {
            foreach (var part in selectedObjects.Where(selected => movables.ContainsKey(selected)))
            {
                if (movables[part] == null)
                {
                    MovedByPivot movable = part.AddComponent<MovedByPivot>();
                    movable.enabled = false;
                    movables[part] = movable;
                }
                selectedPartsList.AddSelected(movables[part]);
            }
        }

        StartCoroutine(RebuildLayout());
    }
    /// <summary>
    /// Rebuilds layout one frame later, for this object, its parent and the manager.
    /// </summary>
    IEnumerator RebuildLayout()
    {

        yield return null;

        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform.parent as RectTransform);
        LayoutRebuilder.ForceRebuildLayoutImmediate(manager.transform as RectTransform);
    }

    bool IsSet()
    {
        return selectedParts.Count > 0;
    }

    /// <summary>
    /// completeToggle is shown only while at least one part is selected.
    /// </summary>
    public void UpdateUI()
    {
        if (completeToggle)
            completeToggle.gameObject.SetActive(IsSet());
        manager.moveEditor.UpdateBlocker();
    }

    /// <summary>
    /// Existing entries are left alone, even ones that are Unity-null.
    /// </summary>
    void InitSelectedMovables()
    {
        foreach (var part in selectedParts) // when press start, get all the parts to be in motion mode
        {
            if (!movables.ContainsKey(part))
            {
                var movable = part.GetOrAddComponent<MovedByPivot>();
                movable.enabled = false;
                movables[part] = movable;
            }
        }
    }

    /// <summary>
    /// Order matters: destroyed parts are pruned first, then the transform counted as original is
    /// chosen, then parts are reset and cleared. With copyCurrent true, current transforms become
    /// the new originals and parts stay put. With false, the stored earlier transforms are restored
    /// and parts are moved back to them.
    /// </summary>
    public void ResetEditor(bool copyCurrent, bool partsChanged = true)
    {
        IsCreatedWithSameSetup = copyCurrent;
        if (SceneObjectsListManager.Instance)
        {
            SceneObjectsListManager.Instance.UnselectAll();
            SceneObjectsListManager.Instance.Refresh(false, false);
        }

        selectedPartsList.ResetList();

        RemoveDestroyedParts();
        SetOriginalPositions(copyCurrent);
        ResetAllParts(!copyCurrent, partsChanged);
        ClearSelectedParts(null, copyCurrent: copyCurrent, partsChanged: partsChanged);
        HideAtEnd = false;
        UpdateUI();
    }

    void SetOriginalPositions(bool copyCurrent)
    {
        if (copyCurrent)
        {
            SetPositionsAndSaveOriginal();
        }
        else
        {
            SetOriginalCADPosition();
        }
    }

    /// <summary>
    /// Example: part A is picked at P0, then ResetEditor(true) runs with A at P1, so the stored
    /// earlier value is P0 and the original is P1. A later ResetEditor(false) makes the original P0
    /// again, clears the store, and ResetAllParts moves A to P0.
    /// </summary>
    void SetOriginalCADPosition()
    {
        foreach (var original in globalCADOrignalPositions)
        {
            if (original.Key.IsNull()) continue;
            globalOrignalPositions[original.Key] = original.Value;
        }
        globalCADOrignalPositions.Clear();
    }

    /// <summary>
    /// Keys are copied because entries are overwritten inside the loop.
    /// </summary>
    void SetPositionsAndSaveOriginal()
    {
        foreach (var part in globalOrignalPositions.Keys.ToList())
        {
            if (!globalCADOrignalPositions.ContainsKey(part))
                globalCADOrignalPositions[part] = globalOrignalPositions[part];
            globalOrignalPositions[part] = new SerializedTransform(part.transform, true);
        }
    }

    /// <summary>
    /// Iterates backwards over a copy of the keys so that removing entries from the dictionary is
    /// allowed; ResetAllParts reassigns selectedParts afterwards.
    /// </summary>
    void RemoveDestroyedParts()
    {
        selectedParts = globalOrignalPositions.Keys.ToList();
        for (int i = selectedParts.Count - 1; i >= 0; i--)
        {
            if (selectedParts[i].IsNull())
            {
                globalOrignalPositions.Remove(selectedParts[i]);
            }
        }
    }

    /// <summary>
    /// onPartsChanged reports every part that has a saved transform before the selection is
    /// cleared. globalOrignalPositions is kept so a later reset can use it again.
    /// </summary>
    void ResetAllParts(bool resetPositions, bool partsChanged = true)
    {
        selectedParts = globalOrignalPositions.Keys.ToList();
        if (resetPositions)
        {
            foreach (var part in selectedParts)
            {
                // GetOrAddComponent lets parts whose movable was already destroyed still be moved.
                part.GetOrAddComponent<MovedByPivot>().MoveTo(globalOrignalPositions[part]);
            }
        }
        if (partsChanged) onPartsChanged?.Invoke(selectedParts);
        selectedParts.Clear();
        movables.Clear();
        DestroyAllPivotsAndMovables();
    }

    /// <summary>
    /// Will destroyed all moveable/pivot scripts of selected parts. Could set an exclude array that tell you if you want to remove the scripts from all the parts or only from the some
    /// </summary>
    /// <param name="excludedParts">Saya what part you dont want to remove from the movement (the scripts in them)</param>
    void DestroyAllPivotsAndMovables(List<GameObject> excludedParts = null)
    {
        // While a procedure is open, every movable and pivot is left in place.
        if (isProcedureOpen.Value)
            return;
        // Passing true includes inactive objects, so hidden pivots are found too. The search
        // covers the whole scene, not just this editor's parts.
        var allMovables = FindObjectsOfType<MovedByPivot>(true).ToList();
        var allPivots = FindObjectsOfType<MoveablePivot>(true).ToList();
        if (excludedParts != null)
        {
            allMovables = allMovables.Where(movablePivot => !excludedParts.Contains(movablePivot.gameObject)).ToList();
            // Each pivot is matched to a part through its movable's GameObject.
            allPivots = allPivots.Where(movablePivot => !excludedParts.Contains(movablePivot.movable.gameObject)).ToList();
        }
        for (int i = 0; i < allMovables.Count; i++)
        {
            Destroy(allMovables[i]);
        }
        for (int i = 0; i < allPivots.Count; i++)
        {
            Destroy(allPivots[i].gameObject);
        }
    }

    /// <summary>
    /// Destroys the pivot objects but leaves the dictionary entries.
    /// </summary>
    void DisablePivots()
    {
        foreach (var movableEntry in movables)
        {
            Destroy(movableEntry.Value.Pivot.gameObject);
        }
    }

    /// <summary>
    /// Asks for confirmation only when the move editor has waypoints.
    /// </summary>
    public void RemoveAllParts()
    {
        if (manager.moveEditor.waypointEditors.Count > 0)
        {
            ShowPartsClearingPopup(() => ClearSelectedParts());
        }
        else ClearSelectedParts();
    }

    /// <summary>
    /// UI groups and tools are reset right away, while the actual clear and OnNoSelectedParts are
    /// put off through In(1f).Frames(). A call with no arguments resolves to this overload.
    /// </summary>
    public void ClearSelectedParts(bool partsChanged = true) // first here, reset the selected parts list
    {
        setOffEditToolPositionStateEvent.Invoke();
        selectedPartsList.ClearGroups();
        resetToolsEvent.Invoke();
        this.In(1f).Frames().Call(() =>
        {
            ClearSelectedParts(excludedParts: null, partsChanged: partsChanged);
            SceneRefs.instance.customInteractionEditor.OnNoSelectedParts();
        });
    }

    /// <summary>
    /// A null list clears and resets everything. A non-null list keeps only those parts in the
    /// selection and the UI, with no reset. The layout is rebuilt ten frames later at three levels.
    /// </summary>
    public void ClearSelectedParts(List<GameObject> excludedParts, bool copyCurrent = false, bool partsChanged = true)
    {
        if (excludedParts == null)
        {
            selectedParts.Clear();
            selectedPartsList.ClearSelected();
            ResetAllParts(!copyCurrent, partsChanged);

        }
        else
        {
            // The caller's list is taken by reference, so a later AddRange in UpdateSelectedParts
            // changes that list too.
            selectedParts = excludedParts;
            selectedPartsList.ClearSelected(excludedParts);
        }

        Functions.instance.CallInXFrames(() =>
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(selectedPartsList.transform as RectTransform);
            var animation = selectedPartsList.transform.parent;
            LayoutRebuilder.ForceRebuildLayoutImmediate(animation as RectTransform);
            LayoutRebuilder.ForceRebuildLayoutImmediate(animation.parent as RectTransform);
        },
        10);
    }

    /// <summary>
    /// Turns off control on every part's pivot controller; entries and components stay.
    /// </summary>
    public void RemoveAllPivotsAndMovables()
    {
        var keys = movables.Keys.ToList();
        for (int i = keys.Count - 1; i >= 0; i--)
        {
            var key = keys[i];
            movables[key].Pivot.Controller.control = false;
        }
    }

    /// <summary>
    /// true hides the blocker and lets input reach the controls below it; false shows it and blocks
    /// raycasts.
    /// </summary>
    public void SetCanSelectParts(bool state)
    {
        blocker.alpha = state ? 0 : 1;
        blocker.interactable = !state;
        blocker.blocksRaycasts = !state;
    }

    /// <summary>
    /// Works only on selected parts that carry a MovedByPivot, selecting their pivots for control
    /// when changeSelection is true.
    /// </summary>
    public void SetPivotsVisibility(bool areVisible, bool changeSelection = true)
    {
        foreach (var part in selectedParts)
        {
            if (part.TryGetComponent(out MovedByPivot mP)) // checks if the part has movable asset, if yes then the part doesnt get referenced
            {
                if (changeSelection)
                {
                    mP.Pivot.SelectForControlObjects(true);
                }
            }
        }
    }

    /// <summary>
    /// A null or empty list returns before anything is cleared, even for a new setup. Otherwise
    /// entries are added, and existing keys are overwritten.
    /// </summary>
    public void SetCurrentEditOriginalPositions(bool isEntirelyNewSetup, List<GameObject> objectsToAdd)
    {
        if (objectsToAdd == null || objectsToAdd.Count == 0)
            return;
        if (isEntirelyNewSetup)
            currentEditOriginalPositions.Clear();
        foreach (GameObject newObj in objectsToAdd)
        {
            currentEditOriginalPositions[newObj] = new SerializedTransform(newObj.transform, true);
        }
    }

    /// <summary>
    /// Snapshots are applied through each part's movable, not by setting the transform directly.
    /// </summary>
    public void RestoreCurrentEditOriginalPositions()
    {
        foreach (var (obj, trs) in currentEditOriginalPositions)
        {
            // If we not have pivot for this part or have no serialzed part orgin we skip this part (only can be on "delete rest" approach)
            movables
                .LookUp(obj)
                .Where(p => trs != null)

                .Do(p => p.MoveTo(trs));
        }
    }

    /// <summary>
    /// Updates the toolbox button without raising its change notification, so the handler in
    /// InitCallbacks does not write the value back.
    /// </summary>
    void OnIsMediaLibraryPanelOpen(bool val)
    {
        toolBoxButton.SetIsOnWithoutNotify(val);
    }

    /// <summary>
    /// Removes the four subscriptions that were made with named methods.
    /// </summary>
    void OnDestroy()
    {
        // The edit-mode flag set in Awake is cleared here, but button handlers are
        // not unsubscribed.
        ApplicationConfig.interactionEditMode = false;
        isAnimationHideAtEnd.OnValueChanged -= OnHideAtEndToggle;
        isPartsListOpen.OnValueChanged -= TogglePartsCatalogButton;
        isMediaLibraryPanelOpen.OnValueChanged -= OnIsMediaLibraryPanelOpen;
        interactableToolCreated -= OnInteractableToolCreated;
    }
    /// <summary>
    /// Removes entries whose component was destroyed; the keys are copied first because the
    /// dictionary changes during the loop.
    /// </summary>
    public void ClearExpiredMovables()
    {
        foreach (var key in movables.Keys.ToList())
        {
            if (movables[key] == null)
            {
                movables.Remove(key);
            }
        }
    }
}
