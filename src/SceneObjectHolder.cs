/*
 * Controls selection and placement of a single object in a virtual meeting room, using Lean Touch
 * gestures and a Mixed Reality Toolkit bounding box. Each frame, Update chooses 2D or 3D handling
 * from the room manager's placement type or the per-object Is3DObject flag. Twist rotation and
 * pinch scaling are enabled only on handheld devices outside VR. Selection arrives through the
 * isMediaSelected listener: OnSelect registers the holder with the room manager, then a delayed
 * coroutine checks whether the touch was a hold rather than a swipe or tap before marking it
 * selected. Deselection restores the starting layer and turns the bounding box off.
 */
using Frontline;
using Frontline.Data;
using Newtonsoft.Json;
using SELVEVIK.Modules.ImmersiveRoom;
using SELVEVIK.RuntimeManagment.VR;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using SELVEVIK.Data;

using Lean.Touch;
using Microsoft.MixedReality.Toolkit.UI;
using Microsoft.MixedReality.Toolkit.Utilities;
using System;
using System.Collections;


public class SceneObjectHolder : MonoBehaviour
{
    /// <summary>
    /// Specifies the axis of rotation for a scene object.
    /// </summary>
    [Serializable]
    public enum AxisOption
    {
        X,
        Y,
        Z
    }

    [Header("UI")] public Canvas CanvasRef;
    public LeanSelectable LeanSelectableRef;
    public BoxCollider BoxCollider2DRef;
    public LeanTwistRotateAxis LeanTwistRotate;
    public LeanPinchScale LeanPinchScale;
    public BoundingBox BoundingBoxControl;
    public Transform ModelHolder;
    public MoveAxisConstraint MoveAxisConstraint;
    public float LerpPower = 1;

    [Header("Data")] public bool Is3DObject;

    public float TranslateAmount3D = 0.01f;

    public bool IsSelected = false;
    public bool LookAtUser = false;

    public bool IsObjectManipulated;

    public Vector3 RaycastHitVector = Vector3.up;

    public bool IsObjectDragged;

    /// <summary>
    /// Set by OnSceneObjectUpdated and checked by Update every frame.
    /// </summary>
    public bool WasExternalUpdated = false;

    /// <summary>
    /// Refreshed only when UpdateDistance is called.
    /// </summary>
    public float DistanceFromtCamera;

    /// <summary>
    /// Captured in Start and restored after a 3D drag ends and on deselect, because dragging moves
    /// the object's children onto the raycast-ignore layer.
    /// </summary>
    public int StartLayer;

    [Header("Events")] [SerializeField] private Frontline.ScriptableData.Events.ScriptableEventListener<bool> isMediaSelected;


    /// <summary>
    /// The finger that started the selection; ToggleMediaSelection and Handle3DPlacement read it.
    /// </summary>
    public LeanFinger ActiveFinger;
    public VirtualRoomLibItem VirtualRoomLibItemRef;
    public UnityEventBool OnSelectedLockState;


    private void Awake()
    {
        // Subscribing here and unsubscribing in OnDestroy stops the listener from calling into a
        // destroyed object.
        isMediaSelected += ToggleMediaSelection;
    }

    private void OnDestroy()
    {
        isMediaSelected -= ToggleMediaSelection;
    }

    /// <summary>
    /// True selects using the stored ActiveFinger. False takes the Lean deselect path, which also
    /// clears the room manager's selection.
    /// </summary>
    private void ToggleMediaSelection(bool state)
    {
        if (state)
        {
        OnSelect(ActiveFinger);
        }
        else
        {
            OnLeanDeSelect();
        }
            
    }

    /// <summary>
    /// Fills in references not assigned in the inspector from the same GameObject. LeanPinchScale
    /// is not looked up here, which is why it is null-checked wherever it is used.
    /// </summary>
    private void Start()
    {
        StartLayer = gameObject.layer;
        if (!LeanSelectableRef)
        {
            LeanSelectableRef = GetComponent<LeanSelectable>();
        }

        if (!MoveAxisConstraint)
            MoveAxisConstraint = GetComponent<MoveAxisConstraint>();

        if (!LeanTwistRotate)
            LeanTwistRotate = GetComponent<LeanTwistRotateAxis>();
    }


    private void Update()
    {
        if (WasExternalUpdated)
            HandleExternalUpdates();
        // The 3D path runs if either the whole room or this object alone is set to 3D.
        if (VirtualMeetingRoomManager.Instance.PlacementType == PlacementType.ThreeD || Is3DObject)
            Handle3DPlacement();
        else
            Handle2DPlacement();
    }

    private void Handle2DPlacement()
    {
        LeanTwistRotate.enabled = SystemInfo.deviceType == DeviceType.Handheld
                                  && !RuntimeXrManager.Instance.IsVrActive
                                  && ObjectControlsManager.Instance.RotationTyp == RotationType.Rotate;

        if (LeanPinchScale)
            LeanPinchScale.enabled = SystemInfo.deviceType == DeviceType.Handheld
                                     && !RuntimeXrManager.Instance.IsVrActive
                                     && ObjectControlsManager.Instance.ScaleType == ScaleType.Scale;

        // In Towards mode a pinch moves the object along the line to the camera instead of scaling
        // it. The step is direction × (Result−1) × ForwadBackScale × deltaTime. With Result 1.2, a
        // scale of 5 and a deltaTime of 0.02, the object moves 0.02 units toward the camera. A
        // Result below 1 moves it away.
        switch (ObjectControlsManager.Instance.ScaleType)
        {
            case ScaleType.Scale:
                if (LeanPinchScale)
                    if (LeanPinchScale.enabled !=
                        (ObjectControlsManager.Instance.ScaleType == ScaleType.Scale))
                        LeanPinchScale.enabled =
                            ObjectControlsManager.Instance.ScaleType == ScaleType.Scale;
                break;

            case ScaleType.Towards:
                float Result = LeanGesture.GetPinchScale(0);

                // If fingers spread while the object is already closer than MinDistanceFromCamera,
                // Result becomes 0, giving a factor of −1. With the numbers above, that pushes the
                // object 0.1 units away.
                if (Result > 1 && Vector3.Distance(transform.position,
                        VirtualMeetingRoomManager.Instance.GetMainCameraPosition()) <
                    VirtualMeetingRoomManager.Instance.MinDistanceFromCamera)
                    Result = 0;

                transform.position += (VirtualMeetingRoomManager.Instance.GetMainCameraPosition() -
                                       transform.position).normalized * ((Result - 1) *
                    VirtualMeetingRoomManager.Instance.ForwadBackScale *
                    Time.deltaTime);

                break;
            case ScaleType.None:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void Handle3DPlacement()
    {
        LeanTwistRotate.enabled = SystemInfo.deviceType == DeviceType.Handheld
                                  && !RuntimeXrManager.Instance.IsVrActive
                                  && ObjectControlsManager.Instance.RotationTyp == RotationType.Rotate;


        // Pinch scaling is always off in 3D placement.
        if (LeanPinchScale)
            LeanPinchScale.enabled = false;

        if (ActiveFinger == null)
            return;

        if (!ActiveFinger.Up)
        {
            // While the finger is down, the object moves only when the swipe distance in scaled
            // pixels exceeds Lean's threshold and the finger is active and not a tap. It then
            // moves TranslateAmount3D along world forward each frame, for example 0.01 per frame
            // at 60 fps, or 0.6 units per second.
            if (!(ActiveFinger.SwipeScreenDelta.magnitude * LeanTouch.ScalingFactor >
                  LeanTouch.Instance.SwipeThreshold) ||
                ActiveFinger.Tap || !ActiveFinger.IsActive || ActiveFinger.Up)
                return;

            // Putting the hierarchy on the ignore layer lets raycasts pass through the object
            // while it is dragged.
            if (gameObject.layer != VirtualMeetingRoomManager.Instance.RaycastIgnoreLayer)
                StaticFunctions.ChangeChildLayers(VirtualMeetingRoomManager.Instance.RaycastIgnoreLayer,
                    gameObject);
            transform.Translate(Vector3.forward * TranslateAmount3D, Space.World);
        }

        // On release the original layer is restored and the drag flag is cleared.
        if (ActiveFinger.Up)
        {
            StaticFunctions.ChangeChildLayers(StartLayer, gameObject);

            SetDragState(false);
        }
    }

    private void HandleExternalUpdates()
    {
    }


    public void SetIsObjectManipulated(bool state)
    {
        IsObjectManipulated = state;
    }

    public void SetDragState(bool state)
    {
        IsObjectDragged = state;
    }

    public void UpdateDistance()
    {
        DistanceFromtCamera = Vector3.Distance(VirtualMeetingRoomManager.Instance.GetMainCameraPosition(),
            transform.position);
    }


    public void InitSelf()
    {
    }

    public void UpdateInfo()
    {
    }

    public void OnSceneObjectUpdated() => WasExternalUpdated = true;


    private void OnSelect(LeanFinger f)
    {
        // When the room disallows interaction, Lean's own selection is undone so the object does
        // not look selected.
        if (!VirtualMeetingRoomManager.Instance.CanInteract)
        {
            LeanSelectableRef.Deselect();
            return;
        }

        if (IsSelected)
            return;
        ActiveFinger = f;
        // Cancels any pending hold check from an earlier touch before starting a new one.
        StopAllCoroutines();
        StartCoroutine(OnSelectIe(f));
        VirtualMeetingRoomManager.Instance.selectedObjectHolders.Add(this);
    }

    /// <summary>
    /// After 0.3 s, a finger that moved less than the swipe threshold and was not a tap counts as a
    /// hold and selects the object. Otherwise nothing changes here, although OnSelect has already
    /// added the holder to the manager's selectedObjectHolders.
    /// </summary>
    IEnumerator OnSelectIe(LeanFinger f)
    {
        yield return new WaitForSeconds(0.3f);
        if (f.SwipeScreenDelta.magnitude * LeanTouch.ScalingFactor < LeanTouch.Instance.SwipeThreshold && !f.Tap)
        {
            IsSelected = true;
            VirtualMeetingRoomManager.Instance.SetActiveSceneObjectHolder(this);
            OnPlacementTypChange();
            if (this.BoundingBoxControl)
                this.BoundingBoxControl.Active = true;
            UpdateBoundingHandles();

            if (VirtualRoomLibItemRef)
            {
                // Copies the library item's scale limits onto the bounding box. This needs
                // BoundingBoxControl to be assigned and to carry a MinMaxScaleConstraint
                // component.
                BoundingBoxControl.GetComponent<MinMaxScaleConstraint>().ScaleMinimum = VirtualRoomLibItemRef.ScaleConstraints.MinScale;
                BoundingBoxControl.GetComponent<MinMaxScaleConstraint>().ScaleMaximum = VirtualRoomLibItemRef.ScaleConstraints.MaxScale;
            }
        }
    }

    private void UpdateBoundingHandles()
    {
    }

    public void OnPlacementTypChange()
    {
        // TwoD clears every movement-constraint flag. ThreeD sets the X, Y and Z flags and first
        // reports the lock state as false.
        switch (VirtualMeetingRoomManager.Instance.PlacementType)
        {
            case PlacementType.TwoD:
                MoveAxisConstraint.ConstraintOnMovement = 0;

                break;
            case PlacementType.ThreeD:
                OnSelectedLockState.Invoke(false);
                MoveAxisConstraint.ConstraintOnMovement = AxisFlags.ZAxis | AxisFlags.XAxis | AxisFlags.YAxis;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// DeselectFn runs only when Lean still holds the selection, but IsSelected is cleared in both
    /// cases.
    /// </summary>
    public void OnDeSelect()
    {
        if (LeanSelectableRef.IsSelected)
        {
            LeanSelectableRef.Deselect();
            DeselectFn();
        }

        IsSelected = false;
    }

    private void DeselectFn()
    {
        OnSelectedLockState.Invoke(false);
        StaticFunctions.ChangeChildLayers(StartLayer, gameObject);
        if (this.BoundingBoxControl)
            this.BoundingBoxControl.Active = false;
    }

    public void OnLeanDeSelect()
    {
        VirtualMeetingRoomManager.Instance.DeselectObject();
        DeselectFn();
    }

    /// <summary>
    /// Applies only to selected 2D objects with LookAtUser and TowardsCamera rotation. LookAt
    /// points the forward axis at the camera, then the 180° world-Y turn reverses it so the object
    /// faces the camera like a billboard.
    /// </summary>
    public void OnSelectUpdate()
    {
        if (!IsSelected)
            return;

        if (LookAtUser &&
            VirtualMeetingRoomManager.Instance.PlacementType != PlacementType.ThreeD
            && ObjectControlsManager.Instance.RotationTyp == RotationType.TowardsCamera
            && !Is3DObject)
        {
            transform.LookAt(Camera.main.transform);
            transform.Rotate(new Vector3(0, 180, 0), Space.World);
        }

        return;
    }

    /// <summary>
    /// The event receives the inverse: locking (true) invokes OnSelectedLockState with false.
    /// </summary>
    public void SetLockState(bool state)
    {
        OnSelectedLockState.Invoke(!state);
        UpdateBoundingHandles();
    }


    /// <summary>
    /// The int maps to AxisOption as 0 = X, 1 = Y, 2 = Z. Other values match no case.
    /// </summary>
    public void RotateAtAxis(int axis)
    {
        switch ((AxisOption)axis)
        {
            case AxisOption.X:
                break;

            case AxisOption.Y:
                break;

            case AxisOption.Z:
                break;
        }
    }
}
