/*
 * A selectable pivot handle that moves one MovedByPivot object through an ObjectsController and
 * records that object's rotation with a FullRotationTracker. SetObject binds the object, places
 * the pivot from a saved relative transform or from the object's own pose, and resets the tracker.
 * Edit mode turns the controller's control off so the pivot moves alone, pauses rotation tracking
 * and shows the mesh, and leaving edit mode reverses these steps and resets the tracker. Each
 * frame the mesh and collider are scaled by the distance to the camera. GetFullTransform and
 * SetFullTransform save and restore the local pose together with the tracker's axis and angle.
 */
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Interactions;
using SELVEVIK.Tools;
using SELVEVIK_Battlehub.RTCommon;

using Michsky.UI.ModernUIPack;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using RuntimeInspectorNamespace;

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(ObjectsController))]
[RequireComponent(typeof(FullRotationTracker))]
public class MoveablePivot : MonoBehaviour
{
    private float defaultSize = 0.07f;

    /// <summary>
    /// Combined with hidden in UpdateSelectable: the collider is enabled only when the pivot is
    /// selectable and not hidden.
    /// </summary>
    private bool selectable = true;

    private ObjectsController controller;

    private ExposeToEditor exposeToEditor;

    private SphereCollider collider;

    private MeshRenderer meshRenderer;

    [SerializeField]
    private Transform meshHolder;

    [SerializeField]
    private TooltipContent tooltip;

    public MovedByPivot movable { get; private set; }
    private bool hidden;
    /// <summary>
    /// Finds or adds the controller on first access and locks it: external state changes are
    /// refused and control starts off, so IsInPivotEditMode is true for a fresh pivot.
    /// </summary>
    public ObjectsController Controller
    {
        get
        {
            if (controller == null)
            {
                if (!TryGetComponent<ObjectsController>(out controller))
                {
                    controller = gameObject.AddComponent<ObjectsController>();
                }
                controller.DontAllowExternalStateChange(true);
                controller.controlEnabled = false;
            }

            return controller;
        }
    }

    /// <summary>
    /// Found or added on first access; unlike the controller, it gets no further setup.
    /// </summary>
    private ExposeToEditor ExposeToEditor
    {
        get
        {
            if (exposeToEditor == null)
            {
                if (!TryGetComponent<ExposeToEditor>(out exposeToEditor))
                {
                    exposeToEditor = gameObject.AddComponent<ExposeToEditor>();

                }
            }
            //else Already got

            return exposeToEditor;
        }
    }

    /// <summary>
    /// Logs an error and returns null when no SphereCollider is attached.
    /// </summary>
    private SphereCollider Collider
    {
        get
        {
            if (collider == null)
            {
                if (!TryGetComponent<SphereCollider>(out collider))
                {
                    Debug.LogError("No collider");
                }
            }
            return collider;
        }
    }

    /// <summary>
    /// Looks on meshHolder, not on this object; StartEditPivot and StopEditPivot check the result
    /// before they use it.
    /// </summary>
    private MeshRenderer MeshRenderer
    {
        get
        {
            if (meshRenderer == null) 
            {
                if (!meshHolder.TryGetComponent<MeshRenderer>(out meshRenderer))
                {
                    Debug.LogError("No meshRenderer");
                }
            } 
            return meshRenderer;
        }
    }

    private FullRotationTracker rotationTracker;

    public Quaternion StartRotation {  get { return rotationTracker.startRotation; } }

    private Action OnSetFirstWaypoint;

    /// <summary>
    /// Mesh scale per unit of distance to the camera: at 10 units the holder's scale is 0.2 on each
    /// axis.
    /// </summary>
    private static readonly Vector3 meshScaleFactor = 0.02f * Vector3.one;
    /// <summary>
    /// Set by StartEditPivot so that StopEditPivot re-enables and resets the tracker only after an
    /// edit session has actually started.
    /// </summary>
    private bool rotationTrackingState;

    private void Awake()
    {
        // Cached once here, because SetObject, SetRotationTracker and the edit methods read the
        // field directly.
        TryGetComponent<FullRotationTracker>(out rotationTracker);
    }

    private void Start()
    {
        TurnOffMeshHolder();
    }

    public void TurnOffMeshHolder()
    {
        // Deactivates the whole holder object; the edit methods only switch the MeshRenderer on
        // and off.
        Option.Some(meshHolder).Do(holder => holder.gameObject.SetActive(false));
    }

    public void MoveWithoutMovingObjects(Vector3 pos, Quaternion rot, bool isLocal = false)
    {
        // The controller moves the pivot without moving the controlled objects along with it.
        Controller.MoveWithoutMovingObjects(pos, rot, isLocal);
    }

    public void SetObject(MovedByPivot objToSet, SerializedTransform relativePosition)
    {
        if (objToSet == null)
            return;

        // When the component exists but IsNull reports its game object as gone, the component is
        // destroyed instead of being bound.
        if (objToSet.gameObject.IsNull())
        {
            Destroy(objToSet);
            return;
        }

        movable = objToSet;
        // Clearing and then adding makes the controller drive exactly this one object; the
        // Controller getter has just filled the controller field that the next line uses.
        Controller.controlledObjects.Clear();
        controller.AddControlledObject(objToSet.gameObject);

        // Without a saved offset, the pivot snaps to the object's own position and rotation.
        if (relativePosition != null)
        {
            UpdateTransform(relativePosition);
        }
        else
        {
            MoveWithoutMovingObjects(objToSet.transform.position, objToSet.transform.rotation);
        }

        name = "Pivot_" + objToSet.gameObject.name;
        transform.localScale = Vector3.one;
        // Sharing the object's parent keeps the local values in GetFullTransform and
        // SetFullTransform in the same space as the object's local pose.
        transform.parent = objToSet.transform.parent;

        // Reset after placement so that tracking starts from the new pose.
        rotationTracker.ReSetTracker();
    }

    private void UpdateTransform(SerializedTransform relativePosition)
    {
        // Reverses MovedByPivot.GetPivotRelativePos: the stored offset is turned back into a world
        // position and rotation.
        transform.position = movable.transform.TransformPoint(relativePosition.position.getVector());
        // The relative offset is taken in the object's local space, as MovedByPivot saves it.
        transform.rotation = movable.transform.rotation * Quaternion.Euler(relativePosition.euler.getVector());
    }

    /// <summary>
    /// With control off, dragging moves only the pivot; with notifyGlobally the pivot becomes the
    /// editor selection and listeners hear that edit mode is true.
    /// </summary>
    private void SetPivotEditMode(bool notifyGlobally)
    {
        if (notifyGlobally)
        {
            SceneRefs.instance.RteBase.Selection.Select(null, new GameObject[] { gameObject });
            SceneRefs.instance.pivotsManager.onPivotEditModeChanged?.Invoke(true);
        }
        Controller.SetControl(false, true);
    }

    /// <summary>
    /// With control on, moving the pivot moves the bound object; listeners are told that edit mode
    /// is false.
    /// </summary>
    public void SelectForControlObjects(bool notifyGlobally = true)
    {
        if (notifyGlobally)
        {
            SceneRefs.instance.RteBase.Selection.Select(null, new GameObject[] { gameObject });
            SceneRefs.instance.pivotsManager.onPivotEditModeChanged?.Invoke(false);
        }
        Controller.SetControl(true, true);
    }

    public bool IsInPivotEditMode()
    {
        // Edit mode is defined only by the controller's control flag.
        return !Controller.control;
    }

    /// <summary>
    /// Passing the current edit state re-applies it: in edit mode it stays, otherwise objects stay
    /// under control.
    /// </summary>
    public void TogglePivotEditMode(bool notifyGlobally = true)
    {
        SetPivotEditMode(IsInPivotEditMode(), notifyGlobally);
    }

    /// <summary>
    /// The control state is set first, then tracking and mesh visibility follow it.
    /// </summary>
    public void SetPivotEditMode(bool state, bool notifyGlobally = true)
    {
        Debug.Log("SetPivotEditMode: set to "+state);
        if (state)
        {
            SetPivotEditMode(notifyGlobally);
            StartEditPivot();
        }
        else
        {
            SelectForControlObjects(notifyGlobally);
            StopEditPivot();
        }
    }

    public void Unselect()
    {
        if (SceneRefs.instance.RteBase != null)
        {
            SceneRefs.instance.RteBase.Selection.Select(null, null);
        }
    }

    /// <summary>
    /// Sets pivot to be in the center of bounds for selected objects.
    /// If these objects are grouped (pivot is present) moves the whole pivot Game Object.
    /// </summary>
    /// <param name="selectedObjects"></param>
    public Vector3? SetToCenterOfObjects(List<MovedByPivot> selectedObjects)
    {
        // Adds up the bounds centers of the non-null objects and averages them; for example,
        // centers (0,0,0) and (2,0,4) give (1,0,2).
        Vector3 center = Vector3.zero;
        int activeObjectCount = 0;
        foreach (var selectedObject in selectedObjects)
        {
            if (selectedObject != null)
            {
                Bounds localBounds = Functions.GetObjectFullSize(selectedObject.transform);
                center += localBounds.center;
                activeObjectCount++;
            }
        }
        // With a single object, the pivot stays where it is and null is returned.
        if (selectedObjects.Count > 1)
        {
            center /= activeObjectCount;
            // The rotation comes from the first entry of the list.
            MoveWithoutMovingObjects(center, selectedObjects[0].transform.rotation);
            return center;
        }
        return null;
    }

    public void SetRotationTracker(bool track)
    {
        this.rotationTracker.enabled = track;
    }

    private void SetSelectable(bool selectable)
    {
        this.selectable = selectable;
        UpdateSelectable();
    }

    private void UpdateSelectable()
    {
        Collider.enabled = !hidden && selectable;
    }

    void Update()
    {
        KeepSameScreenSize();
    }

    private void KeepSameScreenSize()
    {
        // Scaling by distance to Camera.main keeps the handle at about the same size on screen for
        // that camera.
        float distToCam = Vector3.Distance(transform.position, Camera.main.transform.position);
        meshHolder.localScale = meshScaleFactor * distToCam;

        // The radius follows the holder's world x scale, so the click area grows and shrinks with
        // the mesh.
        Collider.radius = 0.5f * meshHolder.lossyScale.x;
    }

    public SerializedTransform GetFullTransform()
    {
        // Local position and euler restore the pose, while the tracker's axis and angle are kept
        // for SetFullTransform to pass back to the tracker.
        var objPivotFullTransform = new SerializedTransform();
        objPivotFullTransform.position.setVector(transform.localPosition);

        objPivotFullTransform.axis.setVector(rotationTracker.rotationAxis);
        objPivotFullTransform.angle = rotationTracker.fullAngle;
        objPivotFullTransform.euler.setVector(transform.localEulerAngles);

        return objPivotFullTransform;
    }

    public void SetFullTransform(SerializedTransform serializedTransform, Quaternion startRotation, bool resetPosition = false)
    {
        transform.localPosition = serializedTransform.position.getVector();
        transform.localRotation = Quaternion.Euler(serializedTransform.euler.getVector());
        
        var axis = serializedTransform.axis.getVector();
        // resetPosition restarts tracking from the restored pose; otherwise the tracker is seeded
        // with startRotation and the saved angle and axis.
        if (resetPosition)
        {
            rotationTracker.ReSetTracker();
        }
        else
        {
            rotationTracker.SetFullAxisAngle(startRotation, serializedTransform.angle, axis);
        }
        // Applies the new pivot pose to the controlled objects.
        Controller.UpdateControlledObjects();
    }

    private void OnDestroy()
    {
        // Destroys the MovedByPivot component this pivot drives, not that object's game object.
        Destroy(movable);
    }

    public void StartEditPivot()
    {
        // Tracking is paused so that moving the pivot on its own does not add to the tracked
        // rotation.
        rotationTrackingState = true;
        rotationTracker.enabled = false;
        if (MeshRenderer)
        {
            MeshRenderer.enabled = true;
        }
    }

    public void StopEditPivot()
    {
        // Does nothing unless StartEditPivot ran since the last stop.
        if (!rotationTrackingState) return;
        rotationTrackingState = false;
        rotationTracker.enabled = true;
        rotationTracker.ReSetTracker();
        if (MeshRenderer)
        {
            MeshRenderer.enabled = false;
        }
    }
}
