/*
 * Gives a scene object 2D selection, dragging and syncing in the immersive room. Awake wires Lean
 * selection events and looks up shared scriptable variables by name. Selecting while a select
 * hotkey is held, or a local creation, starts a coroutine that claims the object for this device
 * and switches its layers. It then loops each frame, copying transform changes into data and
 * syncing at most every 0.2 seconds. Placement type picks the behaviour: TwoD drags by raycast and
 * sticks the object to surfaces, while ThreeD hands it to the runtime editor's move tool. A click
 * with the hotkey held, or a change of the shared selection, deselects, releases the claim and
 * syncs again.
 */
using System;
using System.Collections;
using DG.Tweening;
using Teldazo.Data.ImmersiveRoom;
using Newtonsoft.Json;
using Frontline.ScriptableData;
using Lean.Touch;
using Frontline.ScriptableData.Variables;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Modules.ImmersiveRoom;
using SELVEVIK_Battlehub.RTCommon;
using Microsoft.MixedReality.Toolkit.UI;
using Microsoft.MixedReality.Toolkit.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class SceneObject2D<T> : SceneObject<T> where T : SceneObjectData<T>
{
    [SerializeField] [JsonIgnore] private GraphicRaycaster graphicRaycaster;
    /// <summary>
    /// Layers of the surfaces an object sticks to while dragging in TwoD; OnMouseDown tests every
    /// other layer to find the grab point.
    /// </summary>
    [SerializeField] [JsonIgnore] private LayerMask raycastLayerMask;
    private MoveAxisConstraint moveAxisConstraint;
    private BoundingBox boundingBoxControl;
    private LeanTwistRotateAxis leanTwistRotate;
    private LeanPinchScale leanPinchScale;
    private LeanFinger activeFinger;

    /// <summary>
    /// True from OnSelectIe until deselection; it blocks re-selection and gates the per-frame
    /// update and mouse-down dragging.
    /// </summary>
    private bool isSelected;

    // store layer of scene content object
    private int startLayer;

    // get reference to lean selectable script
    private LeanSelectable leanSelectable;

    private ScriptableVariable<SceneObjectData> selectedSceneObject;
    private ScriptableVariable<int> immersiveRoomPlacementType;
    private ScriptableVariable<bool> blockCameraMovement;
    private ScriptableVariable<string> deviceGUI;
    /// <summary>
    /// Set by OnMouseDown on a hit and recomputed each frame by HandleAttachToObjectsPlacement; the
    /// placement method runs only while this is true.
    /// </summary>
    private bool IsDragging;
    /// <summary>
    /// Grab point relative to the object, projected onto its plane and kept in its local frame, so
    /// the object does not jump to centre under the cursor.
    /// </summary>
    private Vector3 draggingOffset;
    /// <summary>
    /// HandleAttachToObjectsPlacement in TwoD and null in ThreeD; invoked only while dragging.
    /// </summary>
    private Action currentPlacementMethod;
    private Camera immersiveRoomMainCamera;

    /// <summary>
    /// Minimum seconds between transform syncs from SelectionUpdate; at a steady 60 fps this allows
    /// about five syncs per second.
    /// </summary>
    private const float syncTickTime = 0.2f;
    private float lastUserSyncTime;

    private const float changeThreshold = 0.05f;

    /// <summary>
    /// An empty or null guid counts as unclaimed; only a claim by a different device blocks
    /// selection.
    /// </summary>
    private bool IsEditByOtherDevice =>
        !String.IsNullOrEmpty(data.EditByDeviceGuid) &&
        data.EditByDeviceGuid != deviceGUI.Value;

    // add listener to link behaviour functions to lean on select and on select update
    void Awake()
    {
        // Later lines use leanSelectable, boundingBoxControl and moveAxisConstraint without
        // checks, so these components must be present on this object.
        TryGetComponent(out leanSelectable);
        TryGetComponent(out leanTwistRotate);
        TryGetComponent(out leanPinchScale);
        TryGetComponent(out boundingBoxControl);
        TryGetComponent(out moveAxisConstraint);

        leanSelectable.OnSelect.AddListener(OnSelect);
        leanSelectable.OnSelectUpdate.AddListener(OnSelectUpdate);

        startLayer = gameObject.layer;

        // On a failed lookup only an error is logged and the field stays null, so the subscription
        // that follows would throw.
        GlobalScriptableData.GetScriptableVariable<SceneObjectData>("Selected Scene Object")
            .Match(
                variable => selectedSceneObject = variable,
                () => Debug.LogError("Selected Scene Object variable not found in 'Global Scriptable Data'")
            );

        selectedSceneObject.OnValueChanged += OnSelectedSceneObjectChanged;

        GlobalScriptableData.GetScriptableVariable<int>("Immersive Room Placement Type")
            .Match(
                variable => immersiveRoomPlacementType = variable,
                () => Debug.LogError(
                    "Immersive Room Placement Type variable not found in 'Global Scriptable Data'")
            );

        immersiveRoomPlacementType.OnValueChanged += OnPlacementTypChange;


        GlobalScriptableData.GetScriptableVariable<bool>("Block Camera Movement")
            .Match(
                variable => blockCameraMovement = variable,
                () => Debug.LogError(
                    "Block Camera Movement variable not found in 'Global Scriptable Data'")
            );

        GlobalScriptableData.GetScriptableVariable<string>("Device GUID")
            .Match(
                variable => deviceGUI = variable,
                () => Debug.LogError("Device Guid variable not found in 'Global Scriptable Data'")
            );

        // Camera movement stays blocked for the whole of any bounding-box rotate or scale gesture.
        boundingBoxControl.RotateStarted.AddListener(() => blockCameraMovement.Value = true);
        boundingBoxControl.RotateStopped.AddListener(() => blockCameraMovement.Value = false);
        boundingBoxControl.ScaleStarted.AddListener(() => blockCameraMovement.Value = true);
        boundingBoxControl.ScaleStopped.AddListener(() => blockCameraMovement.Value = false);

        // Falls back to Camera.main when the named camera variable is not found.
        immersiveRoomMainCamera = GlobalScriptableData.GetScriptableVariable<Transform>("Immersive Room Main Camera")
            .Select(variable => variable.Value)
            .Select(transform => transform.GetComponent<Camera>())
            .Reduce(() => Camera.main);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (RTEBase.IsSelected(gameObject))
        {
            // Required to unhighlight from selected object
            RTEBase.Select(null);
        }

        // Unsubscribes so the shared variables keep no handler pointing at this destroyed object.
        selectedSceneObject.OnValueChanged -= OnSelectedSceneObjectChanged;
        immersiveRoomPlacementType.OnValueChanged -= OnPlacementTypChange;
    }

    /// <summary>
    /// Selects a freshly created object once without waiting for a hotkey (forceSelect), then
    /// clears the flag so later calls do nothing.
    /// </summary>
    protected void OnLocalCreated()
    {
        if (!data.WasLocallyCreated) return;

        activeFinger = leanSelectable.SelectingFinger;

        OnPlacementTypChange(immersiveRoomPlacementType.Value);

        StartCoroutine(OnSelectIe(activeFinger, true));

        data.WasLocallyCreated = false;
    }

    /// <summary>
    /// Any other value, including null, in the shared selection deselects this object; nothing
    /// happens while data is still null.
    /// </summary>
    private void OnSelectedSceneObjectChanged(SceneObjectData selectedObject)
    {
        if (this.data != null && selectedObject != this.data)
        {
            OnDeSelect();
        }
    }

    // gets called when the object is selected
    private void OnSelect(LeanFinger f)
    {
        // Without interaction or edit rights, Lean's selection is undone at once.
        if (!VirtualMeetingRoomManager.Instance.CanInteract || !CanEdit)
        {
            leanSelectable.Deselect();
            return;
        }

        if (isSelected || IsEditByOtherDevice) return;

        activeFinger = f;

        graphicRaycaster.enabled = true;

        // Ends any running SelectionUpdate loop first, so only one loop runs at a time.
        StopAllCoroutines();
        StartCoroutine(OnSelectIe(f));
    }

    private IEnumerator OnSelectIe(LeanFinger f, bool forceSelect = false)
    {
        // Without forceSelect, nothing changes unless one of the two select hotkeys is held.
        if (!forceSelect && !HotkeyManager.IsKey(HotKey.Immersive_Room_Select_Scene_Object) &&
            !HotkeyManager.IsKey(HotKey.Immersive_Room_Select_Scene_Object_With_Right_PinchA))
            yield break;

        // Children move to the XR_Raycast layer while selected; DeselectFn restores startLayer.
        StaticFunctions.ChangeChildLayers(LayerMask.NameToLayer("XR_Raycast"), gameObject, false);

        if (!isSelected)
        {
            isSelected = true;
            data.EditByDeviceGuid = deviceGUI.Value;
            data.Sync();
        }

        if (selectedSceneObject.Value != this.data)
        {
            selectedSceneObject.Value = this.data;
        }

        // Called again now that isSelected is true, so ThreeD mode also selects the object in the
        // runtime editor.
        OnPlacementTypChange(immersiveRoomPlacementType.Value);

        if (boundingBoxControl)
        {
            boundingBoxControl.Active = true;
        }

        // The per-frame loop runs inside this coroutine until StopAllCoroutines ends it.
        yield return SelectionUpdate();
    }

    public void OnPlacementTypChange(int type)
    {
        switch ((PlacementType)type)
        {
            case PlacementType.TwoD:
                // With no axis flags, hand movement is unconstrained; TwoD dragging goes through
                // raycasts instead.
                moveAxisConstraint.ConstraintOnMovement = 0;

                if (RTEBase.IsSelected(gameObject))
                {
                    RTEBase.Select(null);
                }

                currentPlacementMethod = HandleAttachToObjectsPlacement;
                break;
            case PlacementType.ThreeD:
                // Constraining all three axes blocks hand-driven movement, leaving position
                // changes to the runtime editor's move tool.
                moveAxisConstraint.ConstraintOnMovement = AxisFlags.XAxis | AxisFlags.YAxis | AxisFlags.ZAxis;

                if (isSelected) Handle3DPlacement();
                currentPlacementMethod = null;

                break;
        }
    }

    private void Handle3DPlacement()
    {
        // Waits one frame before selecting in the runtime editor, and does nothing if the object
        // is already selected there.
        this.In(1f).Frames().Call(() =>
        {
            if (RTEBase.IsSelected(gameObject)) return;

            RTEBase.Select(null, new UnityEngine.Object[]
            {
                gameObject
            });
            RTEBase.SetMovementTool(RuntimeTool.Move);
        });
    }

    // Other classes are able to deselect this object by calling this function.
    public void OnDeSelect()
    {
        // Each cleanup step is wrapped so that an exception is logged while the remaining steps
        // and the final Sync still run.
        try
        {
            if (RTEBase.IsSelected(gameObject)) // It might get destroyed from outside
            {
                RTEBase.Select(null);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }

        StopAllCoroutines();

        try
        {
            // deselect if necessary
            if (leanSelectable.IsSelected)
            {
                leanSelectable.Deselect();
            }

            DeselectFn();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }

        isSelected = false;
        IsDragging = false;

        // Releases only a claim held by this device; another device's claim is kept, but Sync runs
        // either way.
        if (data.EditByDeviceGuid == deviceGUI.Value)
        {
            data.EditByDeviceGuid = null;
        }

        data.Sync();
    }

    // gets called from lean on select update, e.g. every frame until deciding to deselect.
    public void OnSelectUpdate(LeanFinger a)
    {
        if (!isSelected) return;
        // Outside ThreeD with TowardsCamera rotation, LookAt aims forward at the camera, and the
        // 180° turn about local Y then reverses the object.
        if (immersiveRoomPlacementType.Value != (int)PlacementType.ThreeD &&
            ObjectControlsManager.Instance.RotationTyp == RotationType.TowardsCamera)
        {
            transform.LookAt(immersiveRoomMainCamera.transform);
            transform.Rotate(new Vector3(0, 180, 0), Space.Self);
        }
    }

    private void DeselectFn()
    {
        StaticFunctions.ChangeChildLayers(startLayer, gameObject, false);

        if (boundingBoxControl)
        {
            boundingBoxControl.Active = false;
        }
    }

    public void OnLeanDeSelect()
    {
        // Because && binds tighter than ||, this returns when the object is not selected or when
        // neither select hotkey is held.
        if (!isSelected || !HotkeyManager.IsKey(HotKey.Immersive_Room_Select_Scene_Object) &&
            !HotkeyManager.IsKey(HotKey.Immersive_Room_Select_Scene_Object_With_Right_PinchA)) return;

        isSelected = false;

        // Clears the shared selection only while it still points at this object, leaving another
        // object's selection alone.
        if (selectedSceneObject.Value == this.data)
        {
            selectedSceneObject.Value = null;
        }

        OnDeSelect();
    }

    private IEnumerator SelectionUpdate()
    {
        // Stays off during the loop; OnSelect enables it again on the next selection.
        graphicRaycaster.enabled = false;

        while (true)
        {
            if (HotkeyManager.IsKeyDown(HotKey.LocateSelection))
            {
                FocusOnMedia();
            }

            // Syncs only on a real change and after more than 0.2 s; a change at 1.10 s following
            // a sync at 1.00 s waits until after 1.20 s.
            if (Time.time - lastUserSyncTime > syncTickTime && IsTransformChanged())
            {
                UpdateData();
                lastUserSyncTime = Time.time;
            }

            if (IsDragging)
            {
                currentPlacementMethod?.Invoke();
            }

            // The click check comes after the yield, so the click that made the selection in this
            // frame does not deselect the object.
            yield return null;

            if (Input.GetMouseButtonDown(0))
                OnLeanDeSelect();
        }
    }

    private bool IsTransformChanged()
    {
        // Unity's Vector3 equality allows differences of about 1e-5, so tiny float drift does not
        // count as a change.
        return transform.localPosition != data.LocalPosition ||
               transform.localEulerAngles != data.LocalEulerAngles ||
               transform.localScale != data.Scale;
    }

    private void FocusOnMedia()
    {
        // boundsInitialized lets the first renderer found replace the empty bounds instead of
        // stretching them to include the origin.
        Bounds bounds = new Bounds();
        bool boundsInitialized = false;

        IncludeRendererBounds(transform, ref bounds, ref boundsInitialized);

        if (boundsInitialized)
        {
            // The duration is scaled by timeScale; for example, at timeScale 2 the tween is given
            // 1 s.
            float animationTimePosition = 0.5f * Time.timeScale;
            // The camera rig's parent moves to the bounds centre, while the camera slides back
            // along its local Z by the fitting distance.
            immersiveRoomMainCamera.transform.parent.DOMove(bounds.center, animationTimePosition);
            immersiveRoomMainCamera.transform.DOLocalMoveZ(-Mathf.Abs(GetZDistance(bounds)), animationTimePosition);
        }
    }

    private static void IncludeRendererBounds(Transform transform, ref Bounds bounds, ref bool boundsInitialized)
    {
        Renderer renderer = transform.GetComponent<Renderer>();
        if (renderer != null)
        {
            if (!boundsInitialized)
            {
                bounds = renderer.bounds;
                boundsInitialized = true;
            }
            else
            {
                bounds.Encapsulate(renderer.bounds);
            }
        }

        // Recurses depth-first, so every descendant renderer adds to the bounds.
        foreach (Transform child in transform)
        {
            IncludeRendererBounds(child, ref bounds, ref boundsInitialized);
        }
    }

    private float GetZDistance(Bounds bounds)
    {
        Vector3 size = bounds.max - bounds.min;
        float maxDim = Mathf.Max(size.x, size.y, size.z);
        float halfFovInRadians = 0.5f * immersiveRoomMainCamera.fieldOfView * Mathf.Deg2Rad;
        // Equals maxDim / tan(halfFov) + maxDim / 2; bounds of 2×1×1 with a 60° FOV give 2/0.577 +
        // 1 ≈ 4.46.
        float distance = (2f * maxDim) / (2 * Mathf.Tan(halfFovInRadians)) + (0.5f * maxDim);
        return distance;
    }

    private void UpdateData()
    {
        data.LocalPosition = transform.localPosition;
        data.LocalEulerAngles = transform.localEulerAngles;
        data.Scale = transform.localScale;
        // OnDataReceived runs before Sync, so local handlers of received data also react to this
        // change.
        data.OnDataReceived();
        data.Sync();
    }

    private void OnMouseDown()
    {
        // Dragging starts only on a selected object in TwoD mode.
        if (!isSelected || immersiveRoomPlacementType.Value != (int)PlacementType.TwoD) return;

        // Bitwise inverse, so every layer except those in raycastLayerMask is tested.
        RayCast(~raycastLayerMask.value, hit =>
        {
            IsDragging = true;
            blockCameraMovement.Value = true;
            draggingOffset = Quaternion.Inverse(transform.rotation) *
                             Vector3.ProjectOnPlane(hit.point - transform.position,
                                 transform.forward);
        });
    }

    private void RayCast(LayerMask layerMask, Action<RaycastHit> onHit)
    {
        // A ray from the camera through the mouse, reaching up to 1000 units; onHit runs only when
        // something is hit.
        Ray ray = immersiveRoomMainCamera.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out RaycastHit hit, 1000, layerMask))
        {
            onHit(hit);
        }
    }

    private void HandleAttachToObjectsPlacement()
    {
        // Dragging lasts while the selecting finger is down; lifting it ends dragging and unblocks
        // the camera.
        IsDragging = leanSelectable.SelectingFinger != null && !leanSelectable.SelectingFinger.Up;

        blockCameraMovement.Value = IsDragging;

        if (!IsDragging) return;

        RayCast(raycastLayerMask, hit =>
        {
            // Turns the object to face into the surface and sets it 0.01 off along the normal,
            // subtracting the rotated offset so the grab point stays under the cursor.
            transform.forward = -hit.normal;
            transform.position = hit.point + hit.normal * 0.01f - transform.rotation * draggingOffset;
        });
    }
}
