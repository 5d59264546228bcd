/*
 * Tracks which MovedByPivot objects and which pivot are selected, and which objects form numbered
 * groups. When the left button is released close enough to where it was pressed, it raycasts under
 * the mouse: a pivot it hits is selected, after an optional prePivotChange approval; otherwise the
 * nearest enabled MovedByPivot above the hit object is selected, together with its whole group if
 * it has one. Groups are kept in a dictionary from id to part list, with ids counting up from zero
 * until ResetGroups. Selection changes are passed to the runtime editor selection and announced
 * through the events.
 */
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Tools;


using SELVEVIK_Battlehub.RTCommon;

using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public enum GroupInitiationState
{
    isNotForming,
    waitingForPivot,
    formingOn,
}

public class PivotsManager : MonoBehaviour
{
    /// <summary>
    /// Marks parts that belong to no group; it is never a dictionary key, because group ids start
    /// at 0.
    /// </summary>
    public static readonly int NO_GROUP_ID = -1;

    public MoveablePivot pivotPrefab;
    public RuntimeTool currentTool;

    public Action<bool> onPivotEditModeChanged;

    #region Object Selection Logic
    public event Action<MoveablePivot> onSelectedPivotChanged;
    public event Action<bool> OnPivotsVisibiltyChanged;
    public event Action<List<MovedByPivot>> onSelectedObjectsChanged;
    /// <summary>
    /// Receives the parts about to change and a callback; the clicked pivot is selected only when
    /// the callback receives true.
    /// </summary>
    public Action<List<MovedByPivot>, Action<bool>> prePivotChange;
    public event Action<int> OnGroupSelected;
    public event Action OnResetGroups;

    public List<MovedByPivot> SelectedObjects
    {
        get
        {
            return selectedObjects;
        }
        private set
        {
            // Compares references, so setting the same list again raises nothing, and changes made
            // to the list in place never pass through here.
            if (selectedObjects == value)
                return;

            selectedObjects = value;
            onSelectedObjectsChanged?.Invoke(selectedObjects);
        }
    }

    public MoveablePivot SelectedPivot
    {
        get
        {
            return selectedPivot;
        }
        set
        {
            // CreateGroup, SelectGroup and ClearAll write the field directly, so they raise no
            // onSelectedPivotChanged.
            if (selectedPivot == value)
                return;

            selectedPivot = value;
            onSelectedPivotChanged?.Invoke(selectedPivot);
        }
    }
    #endregion

    private int newPivotGroupID = 0;
    private Dictionary<int, List<MovedByPivot>> groupIdToMovedByPivots = new Dictionary<int, List<MovedByPivot>>();

    private List<MovedByPivot> selectedObjects = new List<MovedByPivot>();

    private Vector2 clickStartPos;
    private float clickMoveThreshold;
    private MoveablePivot selectedPivot;
    private MoveablePivot currHoveredPivot;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            clickStartPos = Input.mousePosition;
        }

        if (Input.GetMouseButtonUp(0))
        {
            //Checking if mouse moved since click to operate as longpress instead of clicking
            if ((((Vector2)Input.mousePosition - clickStartPos).magnitude <= clickMoveThreshold))
                CheckHits();
        }

        if (HotkeyManager.IsKeyDown(HotKey.LocateSelection))
        {
            // With nothing selected, it locates whatever the parts list has marked as clicked.
            if (selectedObjects?.Count > 0)
                ShowInPartsListManager.Instance.LocateSelection(SelectedObjects.Select(movable => movable.transform).ToList());
            else
                ShowInPartsListManager.Instance.LocateSelection(ShowInPartsListManager.Instance.clickedItems);
        }
    }

    private void CheckHits()
    {
        GameObject go;
        var (minPivot, gameObject) = RaycastPivots();
        go = gameObject;

        //If a pivot is clicked, select the group
        if (minPivot != null)
        {
            // With a handler present, selection waits for its callback and may happen later or not
            // at all.
            if (prePivotChange != null)
            {
                prePivotChange.Invoke(new List<MovedByPivot> { minPivot.movable }, (bool res) =>
                {
                    if (res)
                        SelectPivot(minPivot);
                });
            }
            else
                SelectPivot(minPivot);
        }
        else //If no pivot then check for part
        {
            MovedByPivot selected = null;
            if (go != null)
            {
                // Walks up from the hit object to the first enabled MovedByPivot; a disabled one
                // is passed over and the search continues with its parent.
                for (Transform transform = go.transform; selected == null && transform != null; transform = transform.parent)
                {
                    transform.gameObject.TryGetComponent(out selected);
                    if (selected != null && selected.enabled == false)
                        selected = null;
                }

                if (selected != null)
                    SelectObjectCheck(selected);
            }
        }
    }

    private (MoveablePivot, GameObject) RaycastPivots()
    {
        float minDistpiv = float.MaxValue;
        MoveablePivot minHitobjpiv = null;
        float minDistobj = float.MaxValue;
        GameObject minHitobj = null;

        // Casts a ray from the active runtime camera through the mouse position.
        RaycastHit[] allHits = Physics.RaycastAll(RuntimeSceneManager.Instance.ActiveCamera.MainCamera.ScreenPointToRay(Input.mousePosition));

        for (int i = 0; i < allHits.Length; i++)
        {
            var hit = allHits[i];
            // Any hit tagged UI, at any distance, cancels the whole click.
            if (hit.collider.gameObject.CompareTag("UI"))
            {
                return (null, null);
            }
            MoveablePivot obj;
            // Pivots and other colliders are tracked apart; a disabled pivot is neither picked as
            // a pivot nor counted as an object.
            if (hit.collider.gameObject.TryGetComponent(out obj))
            {
                if (hit.distance < minDistpiv)
                {
                    if (obj.enabled)
                    {
                        minDistpiv = hit.distance;
                        minHitobjpiv = obj;
                    }
                }
            }
            else if (hit.distance < minDistobj)
            {
                minDistobj = hit.distance;
                minHitobj = hit.collider.gameObject;
            }
        }

        return (minHitobjpiv, minHitobj);
    }

    /// <summary>
    /// Expects a non-empty list. With two or more parts, every part's pivot moves to the shared
    /// center using the first part's rotation. Returns the id it used: 0 for the first group, then
    /// 1.
    /// </summary>
    public int CreateGroup(List<MovedByPivot> parts)
    {
        selectedObjects = new List<MovedByPivot>(parts);
        selectedPivot = parts[0].Pivot;
        var center = SelectedPivot.SetToCenterOfObjects(selectedObjects);
        foreach (var part in selectedObjects)
        {
            if (center.HasValue)
            {
                part.Pivot.MoveWithoutMovingObjects(center.Value, selectedObjects[0].transform.rotation);
            }

            part.GroupId = newPivotGroupID;
        }

        // Stores its own copy, so later changes to the selection do not change the group.
        groupIdToMovedByPivots[newPivotGroupID] = new List<MovedByPivot>(selectedObjects);

        newPivotGroupID++;

        return newPivotGroupID - 1;
    }

    public void BreakGroup(int groupId)
    {
        if (groupId == NO_GROUP_ID)
            return;

        // An id that is not in the dictionary throws KeyNotFoundException.
        foreach (var part in groupIdToMovedByPivots[groupId])
        {
            part.GroupId = NO_GROUP_ID;
        }

        groupIdToMovedByPivots.Remove(groupId);
    }

    #region Selection of MovedByPivot objects

    private void SelectPivot(MoveablePivot pivot)
    {
        SelectedPivot = pivot;

        // Re-applies the pivot's current mode without a global notice, then updates the editor
        // selection and sends the edit-mode event with false itself.
        pivot.TogglePivotEditMode(false);
        SceneRefs.instance.RteBase.Selection.Select(selectedObject: null,
            objects: selectedObjects.Select(x => x.Pivot.gameObject).ToArray(), markAsPreviouslySelected: selectedObjects.Select(x => x.gameObject).ToArray());
        SceneRefs.instance.pivotsManager.onPivotEditModeChanged?.Invoke(false);
    }

    public void SelectGroup(int groupToSelect, bool editPivot = false)
    {
        if (groupToSelect == NO_GROUP_ID)
            return;

        ClearSelectedObjects();
        // Rebuilds the selection in stored group order, with the first part's pivot as the
        // selected pivot and rotation tracking turned on for every part.
        selectedPivot = groupIdToMovedByPivots[groupToSelect][0].Pivot;
        foreach (var groupPart in groupIdToMovedByPivots[groupToSelect])
        {
            SelectGroupOfPart(groupPart, true);
        }
        DisableMoveGizmos();
        SceneRefs.instance.pivotsManager.onPivotEditModeChanged?.Invoke(editPivot);
        OnGroupSelected?.Invoke(groupToSelect);
    }

    public void DisableMoveGizmos()
    {
        SceneRefs.instance.RteBase.Selection.Select(selectedObject: null,
            objects: selectedObjects.Select(x => x.Pivot.gameObject).ToArray(), markAsPreviouslySelected: selectedObjects.Select(x => x.gameObject).ToArray());
    }

    public static bool HaveSameGroup(List<MovedByPivot> items)
    {
        // Fewer than two items count as one group even when ungrouped; otherwise the first must be
        // grouped and every id must match, so [3,3] gives true and [-1,-1] gives false.
        if (items.Count < 2)
            return true;

        if (items.Count > 0)
        {
            var id = items[0].GroupId;
            if (id == NO_GROUP_ID)
                return false;

            return items.TrueForAll(x => x.GroupId == id);
        }

        return false;
    }

    public void SelectObjectCheck(MovedByPivot selected, bool isEditingPivot = false)
    {
        // A part whose id is not in the dictionary, including an ungrouped part, selects only
        // itself; the change event fires on both paths.
        if (groupIdToMovedByPivots.ContainsKey(selected.GroupId))
        {
            SelectGroup(selected.GroupId, isEditingPivot);
        }
        else
        {
            SelectObject(isEditingPivot, selected);
        }

        onSelectedObjectsChanged?.Invoke(selectedObjects);
    }

    /// <summary>
    /// Unlike the public overload, this one sets SelectedPivot through the property, updates the
    /// editor selection and raises the edit-mode event.
    /// </summary>
    private void SelectObject(bool editPivot, MovedByPivot selected)
    {
        ClearSelectedObjects();
        selectedObjects.Add(selected);
        SelectedPivot = selected.Pivot;
        SelectedPivot.SetRotationTracker(true);
        SceneRefs.instance.RteBase.Selection.Select(selected, objects: selectedObjects.Select(x => x.Pivot.gameObject).ToArray(),
            markAsPreviouslySelected: selectedObjects.Select(x => x.gameObject).ToArray());
        SceneRefs.instance.pivotsManager.onPivotEditModeChanged?.Invoke(editPivot);
    }

    /// <summary>
    /// Only rebuilds the list; apart from the OnGroupSelected call made while clearing, it raises
    /// no events and leaves the editor selection as it is.
    /// </summary>
    public void SelectObject(MovedByPivot selected, bool setRotationTracker = true)
    {
        ClearSelectedObjects();
        SelectGroupOfPart(selected, setRotationTracker);
    }

    private void SelectGroupOfPart(MovedByPivot selected, bool setRotationTracker)
    {
        selectedObjects.Add(selected);
        selected.Pivot.SetRotationTracker(setRotationTracker);
    }

    public void RemovePart(MovedByPivot unSelected)
    {
        selectedObjects.Remove(unSelected);

        // The part is dropped from every group list too, and its GroupId is cleared.
        groupIdToMovedByPivots.Values.ForEach(list => list.Remove(unSelected));
        unSelected.GroupId = NO_GROUP_ID;
        // After the last selected part is removed, the editor selection is reset from the now
        // empty list.
        if (selectedObjects.Count == 0)
            DisableMoveGizmos();
    }

    public void RemoveGroup(AnimationBuilderSelectionGroup group)
    {
        // Removes only the dictionary entry; the parts keep their GroupId, which SelectObjectCheck
        // then no longer finds.
        groupIdToMovedByPivots.LookUp(group.GroupId).Do(_ => groupIdToMovedByPivots.Remove(group.GroupId));
    }

    public void ClearSelectedObjects()
    {
        selectedObjects.Clear();
        // Sends NO_GROUP_ID so that listeners treat no group as selected.
        OnGroupSelected?.Invoke(NO_GROUP_ID);
    }

    public void ClearAll()
    {
        // Clears without raising any event, unlike ClearSelectedObjects.
        selectedObjects.Clear();
        selectedPivot = null;
    }

    public bool IsSelected(MovedByPivot item)
    {
        return selectedObjects.Contains(item);
    }

    public void ResetGroups()
    {
        foreach (var part in groupIdToMovedByPivots.Values.SelectMany(x => x))
        {
            part.GroupId = NO_GROUP_ID;
        }


        groupIdToMovedByPivots.Clear();
        // Ids start again at 0 after a reset.
        newPivotGroupID = 0;
        OnResetGroups?.Invoke();
    }

    #endregion
}
