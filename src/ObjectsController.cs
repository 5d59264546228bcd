/*
 * Keeps a set of GameObjects rigidly attached to this transform without parenting them. Each
 * object's position and rotation are stored as an offset relative to the controller, and every
 * LateUpdate, in edit mode as well, the objects are moved to reapply those offsets. Offsets are
 * captured again when the list changes, when the controller is moved through
 * MoveWithoutMovingObjects, or when control is switched back on in interaction edit mode. Offsets
 * can also be stored per custom interaction named in ApplicationConfig and swapped in when that
 * interaction becomes active. Enabling or disabling the controller toggles the objects' active
 * state, and a static action sets control on every subscribed controller.
 */
using SELVEVIK_Battlehub.Utils;
using SELVEVIK.Static;
using RuntimeInspectorNamespace;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class ObjectsController : MonoBehaviour
{
    public List<GameObject> controlledObjects;
    /// <summary>
    /// Snapshot of the list, compared entry by entry in OnValidate to detect edits.
    /// </summary>
    private List<GameObject> prevControlledObjects;
    /// <summary>
    /// Last seen value of control; a mismatch with control is what triggers offset capture.
    /// </summary>
    private bool prevControl;

    /// <summary>
    /// GUID kept unique among the scene's controllers by SetIdentifier.
    /// </summary>
    [HideInInspector]
    [ReadOnly, SerializeField]
    private string identifier;

    /// <summary>
    /// Each object's activeSelf when it was added, restored when the controller is enabled or
    /// destroyed.
    /// </summary>
    public Dictionary<GameObject, bool> controlledObjectsOriginalState = new Dictionary<GameObject, bool>();
    [SerializeField] bool DrawBoundaries = true;
    /// <summary>
    /// Offsets currently applied by UpdateControlledObject; objects without an entry are not moved.
    /// </summary>
    Dictionary<GameObject, OffsetData> offsets = new Dictionary<GameObject, OffsetData>();
    /// <summary>
    /// Offset sets keyed by interaction name, saved outside interaction edit mode and loaded by
    /// UpdateControlledObjects.
    /// </summary>
    Dictionary<string, Dictionary<GameObject, OffsetData>> IntercatBasedOffset = new Dictionary<string, Dictionary<GameObject, OffsetData>>();


    [Serializable]
    public class OffsetData
    {
        public Vector3 pos;
        public Quaternion rot;

        /// <summary>
        /// pos is the controlled position in the controller's local space, scale included, and rot
        /// satisfies controller.rotation * rot = controlled.rotation: a controller at (1,0,0) with
        /// no rotation and unit scale and an object at (1,2,0) give pos (0,2,0).
        /// </summary>
        public static OffsetData GetFromObjects(GameObject controller, GameObject controlled)
        {
            return new OffsetData
            {
                pos = controller.transform.InverseTransformPoint(controlled.transform.position),
                rot = Quaternion.Inverse(controller.transform.rotation) * controlled.transform.rotation
            };
        }
    }

    /// <summary>
    /// Turn this off to disable the controller. 
    /// For example, when you want to only move the pivot.
    /// </summary>
    [Tooltip("Turn this off to disable the controller. \nFor example, when you want to only move the pivot.")]
    public bool control = true;

    /// <summary>
    /// Gates the activation toggling in OnEnable and OnDisable.
    /// </summary>
    [HideInInspector]
    public bool controlEnabled = true;

    private bool allowExternalChanges = true;

    /// <summary>
    /// Broadcast that sets control on each controller subscribed in Start.
    /// </summary>
    public static System.Action<bool> SetAllControllers;
    public static bool AllControllersState = true;
    /// <summary>
    /// Mirrors an offset for outside readers: the last captured one, or the first of a loaded
    /// interaction set.
    /// </summary>
    public OffsetData PosOffset;
    public Vector3 Rotation;
    /// <summary>
    /// Applied as local scale to controlled objects tagged "Tool".
    /// </summary>
    private Vector3 _scale = Vector3.one;
    /// <summary>
    /// Name of the interaction whose offsets are loaded; starts empty so the first active
    /// interaction with a stored set is loaded.
    /// </summary>
    string ActiveCustomData = "";

    public Vector3 Scale
    {
        get
        {
            return _scale;
        }
        set
        {
            _scale = value;
        }
    }
    private void Start()
    {
        SetAllControllers += SetControl;
    }
    /// <summary>
    /// Changes control without capturing offsets directly; the next LateUpdate sees control differ
    /// from prevControl and handles the switch.
    /// </summary>
    void SetControl(bool val)
    {
        AllControllersState = val;
        control = val;

    }
  
    /// <summary>
    /// Overwrites the offset of every non-null controlled object with its current pose relative to
    /// the controller.
    /// </summary>
    void SetOffsets()
    {
        foreach (var item in controlledObjects)
        {
            if (item != null)
            {
                OffsetData prevOffset = item == null ? null : OffsetData.GetFromObjects(gameObject, item);
                if (offsets.ContainsKey(item))
                {
                    Debug.Log(string.Format("Prev Offsets {0}: {1} {2}", gameObject.name, offsets[item].pos, offsets[item].rot.eulerAngles));
                }
                offsets[item] = prevOffset;
                // PosOffset and Rotation are rewritten on each pass, so they end up holding the
                // last object's offset.
                PosOffset.pos = prevOffset.pos;
                PosOffset.rot = prevOffset.rot;
                Rotation = PosOffset.rot.eulerAngles;
                Debug.Log(string.Format("ActiveCustomInteraction {0}  :New Offsets  {1}: {2} {3} ", ApplicationConfig.ActiveCustomInteraction, gameObject.name, prevOffset.pos, prevOffset.rot.eulerAngles));

            }


        }
        // Outside interaction edit mode, a separate dictionary is stored under the active
        // interaction so later captures into offsets leave it unchanged.
        if (!ApplicationConfig.interactionEditMode && ApplicationConfig.ActiveCustomInteraction != null)
        {

            IntercatBasedOffset[ApplicationConfig.ActiveCustomInteraction] = new Dictionary<GameObject, OffsetData>(offsets);
        }
        control = true;
    }
    /// <summary>
    /// Runs on inspector edits: list changes are handled only for scene objects, not prefab assets,
    /// and a change of control is pushed to every controller in the hierarchy below, itself
    /// included.
    /// </summary>
    void OnValidate()
    {
        if (!gameObject.IsPrefab())
        {
            if (DidControlledObjectsChanged())
            {
                OnControllerObjectsChanged();
            }
        }

        if (control != prevControl)
        {
            SetOffsetsIfControlChanged();
            // Set control for children
            foreach (ObjectsController child in transform.GetComponentsInChildren<ObjectsController>())
            {
                child.control = control;
            }
        }
    }

    /// <summary>
    /// Nested entries are removed before offsets are captured, duplicates are dropped afterwards,
    /// and the original active state is recorded only for live objects.
    /// </summary>
    private void OnControllerObjectsChanged()
    {
        ValidateList();
        SetOffsets();
        SetIdentifier();
        controlledObjects = controlledObjects.Distinct().ToList();

        foreach (var obj in controlledObjects.Where(o => o))
        {
            controlledObjectsOriginalState[obj] = obj.activeSelf;
        }
    }

    /// <summary>
    /// Records the active state but captures no offset, so the object is not moved until offsets
    /// are captured; AddControllerObject does both.
    /// </summary>
    public void AddControlledObject(GameObject controlledObject)
    {
        controlledObjects.Add(controlledObject);
        controlledObjectsOriginalState[controlledObject] = controlledObject.activeSelf;
    }
    private void ValidateList()
    {
        // If the list contains an object and its parent
        // It might cause recursion when changing a child's transform
        for (int i = controlledObjects.Count - 1; i >= 0; --i)
        {
            // An empty slot, as a new one added in the inspector, has no transform and is skipped.
            var parents = controlledObjects.Where(o => o && controlledObjects[i] && o != controlledObjects[i]
                                                        && o.transform.IsChildOf(controlledObjects[i].transform)).ToList();

            // An entry that lies under entry i is removed: for [A, B] with B a child of A, the
            // pass at i = 0 removes B and logs an error. IsChildOf is true for the object itself,
            // hence the inequality check.
            if (parents.Count > 0)
            {
                foreach (var parent in parents)
                {
                    Debug.LogError("Cant add the object '" + parent.name + "' to the list because its parent is already in the list.");
                    controlledObjects.Remove(parent);
                }
                // Removals can shrink the list below i, so i is clamped to keep the next index in
                // range.
                i = Math.Min(i, controlledObjects.Count);
            }
        }
    }

    /// <summary>
    /// LateUpdate runs after all Update calls, so the followers land on the controller's final pose
    /// for the frame.
    /// </summary>
    void LateUpdate()
    {
        if (controlledObjects != null)
        {
            SetOffsetsIfControlChanged();

            if (control)
            {
                UpdateControlledObjects();
            }
        }
    }
    /// <summary>
    /// Does the same work as LateUpdate on demand, for callers that need the objects placed
    /// immediately.
    /// </summary>
    public void ForceMoveObjects()
    {

        if (controlledObjects != null)
        {
            SetOffsetsIfControlChanged();

            if (control)
            {
                UpdateControlledObjects();
            }
        }
    }

    /// <summary>
    /// Compares entries by reference, in order; the snapshot is replaced only when a change is
    /// found, and a null list counts as unchanged.
    /// </summary>
    private bool DidControlledObjectsChanged()
    {
        bool didChange = false;

        if (controlledObjects != null)
        {
            if (prevControlledObjects == null)
            {
                didChange = true;
            }
            else if (prevControlledObjects.Count != controlledObjects.Count)
            {
                didChange = true;
            }
            else
            {
                for (int i = 0; i < controlledObjects.Count; ++i)
                {
                    if (controlledObjects[i] != prevControlledObjects[i])
                    {
                        didChange = true;
                        break;
                    }
                }
            }

            if (didChange)
            {
                prevControlledObjects = new List<GameObject>(controlledObjects);
            }
        }

        return didChange;
    }
    /// <summary>
    /// The controller moves and its offsets are captured again at once, so the next update puts
    /// every object back at the same world pose.
    /// </summary>
    public void MoveWithoutMovingObjects(Vector3 pos, Quaternion rot, bool isLocal = false)
    {
        if (!isLocal)
        {
            transform.position = pos;
            transform.rotation = rot;
        }
        else
        {
            transform.localPosition = pos;
            transform.localRotation = rot;
        }
        SetOffsets();
    }

    public void MoveWithoutMovingObjects(Vector3 pos, Vector3 euler, bool isLocal = false)
    {
        if (!isLocal)
        {
            transform.position = pos;
            transform.eulerAngles = euler;
        }
        else
        {
            transform.localPosition = pos;
            transform.localEulerAngles = euler;
        }
        SetOffsets();
    }

    public void AddControllerObject(GameObject gameObj)
    {
        AddControlledObject(gameObj);
        OnControllerObjectsChanged();
    }
    public void RemoveControllerObject(GameObject gameObj)
    {
        controlledObjects.Remove(gameObj);
        OnControllerObjectsChanged();
    }
    /// <summary>
    /// The stored set for a newly active interaction is assigned itself rather than copied, so
    /// later captures write into that stored set.
    /// </summary>
    public void UpdateControlledObjects()
    {

        if (ApplicationConfig.ActiveCustomInteraction != null && ActiveCustomData != ApplicationConfig.ActiveCustomInteraction && IntercatBasedOffset.ContainsKey(ApplicationConfig.ActiveCustomInteraction))
        {
            ActiveCustomData = ApplicationConfig.ActiveCustomInteraction;
            offsets = IntercatBasedOffset[ApplicationConfig.ActiveCustomInteraction];
            PosOffset = offsets.Values.First();
        }
        // An empty offset table with objects present is filled lazily, for example after
        // ClearOffsets.
        if (controlledObjects.Count > 0)
        {
            if (offsets == null || offsets.Count == 0)
            {
                SetOffsets();
            }
        }
        // Iterates backward because UpdateControlledObject may remove destroyed entries.
        for (int i = controlledObjects.Count - 1; i >= 0; --i)
        {
            GameObject controlledObject = controlledObjects[i];
            UpdateControlledObject(controlledObject);
        }

    }
    /// <summary>
    /// Entries that IsNull reports as gone are dropped from both tables; others get world rotation
    /// controller.rotation * offset.rot and position TransformPoint(offset.pos).
    /// </summary>
    private void UpdateControlledObject(GameObject controlledObject)
    {
        if (controlledObject.IsNull())
        {
            offsets.Remove(controlledObject);
            if (controlledObjects.Contains(controlledObject))
            {
                controlledObjects.Remove(controlledObject);
            }
        }
        else if (offsets.ContainsKey(controlledObject))
        {
            OffsetData offset = offsets[controlledObject];

            controlledObject.transform.rotation = gameObject.transform.rotation * offset.rot;
            controlledObject.transform.position = gameObject.transform.TransformPoint(offset.pos);
            if (controlledObject.gameObject.CompareTag("Tool"))
            {
                controlledObject.transform.localScale = Scale;
            }
        }
    }
    /// <summary>
    /// Objects go back to their recorded original states rather than all being forced active.
    /// </summary>
    void OnEnable()
    {
        // Restore activity for all controlled objects
        if (controlEnabled)
        {
            SetControlledObjectsEnabled(true, controlledObjects);
        }
    }

    void OnDisable()
    {
        // Set activity for all controlled objects

        if (controlEnabled)
        {
            SetControlledObjectsEnabled(false, controlledObjects);
        }
    }

    /// <summary>
    /// Unsubscribing stops the static action from calling back into a destroyed component; objects
    /// are left in their original states.
    /// </summary>
    void OnDestroy()
    {
        SetAllControllers -= SetControl;
        if (controlledObjects != null)
        {
            SetControlledObjectsEnabled(true, controlledObjects);
        }
    }
    /// <summary>
    /// Duplicated controllers would share an identifier, so a clash with any other controller in
    /// the scene produces a new GUID.
    /// </summary>
    private void SetIdentifier()
    {
        if (string.IsNullOrEmpty(identifier))
        {
            identifier = Guid.NewGuid().ToString();
        }
        else
        {
            foreach (ObjectsController obj in FindObjectsOfType<ObjectsController>())
            {
                if (obj != this && obj.identifier == identifier)
                {
                    identifier = Guid.NewGuid().ToString();
                    break;
                }
            }
        }
    }

    private void SetControlledObjectsEnabled(bool enabled, List<GameObject> controlledObjects)
    {
        if (controlledObjects != null)
        {
            foreach (GameObject controlledObject in controlledObjects)
            {
                if (controlledObject != null)
                {
                    ActivateControlledObject(enabled, controlledObject);
                }
            }
        }
    }
    /// <summary>
    /// Leaves the broadcast, so SetAllControllers no longer changes this controller's control.
    /// </summary>
    public void DontAllowExternalStateChange(bool state = true)
    {
        allowExternalChanges = false;
        control = state;
        SetAllControllers -= SetControl;
    }
    /// <summary>
    /// Disabling always deactivates; enabling restores the recorded state, so an object switched
    /// off by hand stays off, and an unrecorded object becomes active.
    /// </summary>
    private void ActivateControlledObject(bool enabled, GameObject controlledObject)
    {
        if (controlledObject.IsNull())
        {
            return;
        }

        if (!enabled)
        {
            // If object is going to be disabled...

            controlledObject.SetActive(enabled);
        }
        else
        {
            // If object is going to be enabbled, restore its activity to its original state
            // It might have been disabled manually by the user

            bool originalState;
            if (controlledObjectsOriginalState.TryGetValue(controlledObject, out originalState))
            {
                controlledObject.SetActive(originalState);
            }
            else
            {
                controlledObject.SetActive(enabled);
            }
        }
    }

    /// <summary>
    /// Set the value of 'control'.
    /// Also, 'setOffsets' is true by default.
    /// Set to false if you want to change the value without changing any of the offsets.
    /// </summary>
    /// <param name="control"></param>
    /// <param name="setOffsets"></param>
    public void SetControl(bool control, bool setOffsets = true)
    {
        // With setOffsets false, prevControl is synced so the next LateUpdate does not treat this
        // change as a switch and capture offsets.
        this.control = control;
        if (setOffsets)
        {
            SetOffsetsIfControlChanged();
        }
        else
        {
            prevControl = control;
        }
    }

    /// <summary>
    /// Offsets are captured only when control turns on in interaction edit mode, so objects moved
    /// while control was off keep their new poses relative to the controller.
    /// </summary>
    private void SetOffsetsIfControlChanged()
    {
        if (prevControl != control)
        {
            prevControl = control;
            if (control && ApplicationConfig.interactionEditMode)
                SetOffsets();
        }
    }

    /// <summary>
    /// With the table empty, the next UpdateControlledObjects captures the offsets again from the
    /// current poses.
    /// </summary>
    public void ClearOffsets()
    {
        offsets.Clear();
    }
}
