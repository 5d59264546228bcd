/*
 * Drives the main camera while a procedure is shown in 3D, reacting to scriptable variables and
 * events rather than being called in a fixed order. A move request goes through
 * MoveCameraAttachedTo, which stores it in moveCameraParams; MoveCamera then tweens the camera
 * through mainCameraManager, and the completion callback clears the pause flag, may reset
 * animation time, runs OnFadeIn and copies the final camera pose onto the attach dummy. Locking
 * attaches the camera to interaction locations, while unlocking saves the free-roam state in
 * startFreeRoamCameraLocation so a later lock without a location can restore it. Many methods
 * return at once on XR standalone builds.
 */
using System;
using System.Threading;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.RuntimeManagment;
using Cysharp.Threading.Tasks;
using SELVEVIK.Procedure;
using SELVEVIK.Tools;
using MaterialUI;
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(menuName = "Scriptable Services/Procedure Camera Service")]
public class ProcedureCameraService : ScriptableObject {
    #region Fields

    #region Scriptable Variables

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<Node> activeProcedureNode;
    [SerializeField] private ScriptableVariable<int> activeInteractionIndex;
    [SerializeField] private ScriptableVariable<bool> isAROpen;
    [SerializeField] private ScriptableVariable<bool> isVROpen;
    [SerializeField] private ScriptableVariable<float> animationCameraTweenTime;
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;
    [SerializeField] private ScriptableVariable<bool> isCameraLocked;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableVariable<bool> waitForCameraTweenToFinish;
    [SerializeField] private ScriptableVariable<bool> isAnimationPausedForCameraTween;
    [SerializeField] private ScriptableVariable<Transform> procedureCameraAttachTransform;
    [SerializeField] private ScriptableVariable<camera> mainCameraManager;
    [SerializeField] private ScriptableVariable<bool> isSDKAnimationPlaying;

    #endregion

    #region Scriptable Events

    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker resetAnimationTimeEvent;
    [SerializeField] private ScriptableEventListener moveCameraToInteractionEvent;
    [SerializeField] private ScriptableEventListener setProcedureCameraPositionEvent;

    [SerializeField]
    private ScriptableEventListener<MoveCameraParams> moveCameraToInteractionParamsEvent;
    [SerializeField] private ScriptableEventListener unlockCameraEvent;

    #endregion

    #region private params
    /// <summary>
    /// Carries one move request from moveCameraToInteractionParamsEvent; OnFadeIn runs after the
    /// move completes, or at once when the move is skipped.
    /// </summary>
    public class MoveCameraParams {
        public GameObject cameraLocation;
        public float ZDistance;
        public float MoveTime;
        public Action OnFadeIn;
    }
    /// <summary>
    /// Pending request shared by MoveCameraAttachedTo, MoveCamera and the completion callback; it
    /// is set when a move starts and set to null when it finishes.
    /// </summary>
    private MoveCameraParams moveCameraParams;
    private Vector3 currentCameraPosition;
    private Vector3 currentCameraEuler;
    #endregion

    #endregion
    public bool IsCameraLocked { get { return isCameraLocked.Value; } }
    #region Events

    private void OnEnable() {
        // On XR standalone nothing is subscribed, so none of the event handlers below ever run
        // there.
        if (PlatformSymbols.IsXRStandAlone)
            return;
        isCameraLocked.OnValueChanged += ToggleCamAttachState;
        isProcedureOpen.OnValueChanged += OnProcedureOpenChanged;
        isSDKAnimationPlaying.OnValueChanged += SetIsAttachedToObject;
        moveCameraToInteractionEvent += MoveCameraToInteraction;
        setProcedureCameraPositionEvent += OnProcedureCameraPositionSet;
        moveCameraToInteractionParamsEvent += MoveCameraAttachedTo;
        unlockCameraEvent += UnlockCamera;
    }

    private void OnDisable() {
        isCameraLocked.OnValueChanged -= ToggleCamAttachState;
        isProcedureOpen.OnValueChanged -= OnProcedureOpenChanged;
        isSDKAnimationPlaying.OnValueChanged -= SetIsAttachedToObject;
        moveCameraToInteractionEvent -= MoveCameraToInteraction;
        setProcedureCameraPositionEvent -= OnProcedureCameraPositionSet;

        moveCameraToInteractionParamsEvent -= MoveCameraAttachedTo;
        unlockCameraEvent -= UnlockCamera;
    }

    /// <summary>
    /// Called whenever SDK animation playback changes; the camera follows the attach object only
    /// while an animation plays and the camera is locked.
    /// </summary>
    private void SetIsAttachedToObject(bool state) {
        if (PlatformSymbols.IsXRStandAlone)
            return;
   
        // this event fires when the procedure objects SO is loaded in from an SO or from another procedure being closed
        if (procedureCameraAttachTransform.Value == null) return;

        // Offsets are refreshed before IsAttach changes so that attaching keeps the camera's
        // current local distance.
        if (procedureCameraAttachTransform.Value!.TryGetComponent(out AttachToObject attachToObject)) {
            SetAttachToOffsets(attachToObject);
            attachToObject.IsAttach = state && isCameraLocked.Value;
        }
    }
    private (Vector3 position, Vector3 Euler, float BlurDistance) startFreeRoamCameraLocation;

    private void OnProcedureOpenChanged(bool isOpen) {
        if (!IsProcedureIn3D()) return;
        if (isOpen) {
            // Free-roam pose is captured before the move, so a later lock with no interaction
            // location can return to it.
            startFreeRoamCameraLocation = mainCameraManager.Value.GetState();
            MoveCameraToDefaultLocation();
        }
        else {
            SetCamAttachState(false);
        }

    }

    /// <summary>
    /// Snapshots the attach transform's world position and Euler angles into the currentCamera
    /// fields.
    /// </summary>
    private void OnProcedureCameraPositionSet() {
        if (PlatformSymbols.IsXRStandAlone)
            return;
        currentCameraPosition = procedureCameraAttachTransform.Value.position;
        currentCameraEuler = procedureCameraAttachTransform.Value.eulerAngles;
    }

    private void MoveCameraToInteraction() {
        if (PlatformSymbols.IsXRStandAlone)
            return;
        GameObject cameraLocation = null;
        float zDistance = 0;
        // Requires a node, interaction items and an in-range index. The reference check reads the
        // item at the active index.
        if (activeProcedureNode.Value != null &&activeProcedureNode.Value.NodeInteractionItems!=null && activeProcedureNode.Value.NodeInteractionItems.Count>activeInteractionIndex.Value
            && activeProcedureNode.Value.NodeInteractionItems[activeInteractionIndex.Value].InteractionIouiRef) {
            // When UseZDistance is off the distance falls back to 0.01, whereas
            // GetInteractionCameraData uses Mathf.Epsilon for the same case.
            cameraLocation = activeProcedureNode.Value.NodeInteractionItems[activeInteractionIndex.Value]
                .InteractionIouiRef.CameraLocation;
            zDistance = activeProcedureNode.Value.NodeInteractionItems[activeInteractionIndex.Value]
                .InteractionIouiRef.UseZDistance
                ? activeProcedureNode.Value.NodeInteractionItems[activeInteractionIndex.Value].InteractionIouiRef
                    .ZDistance
                : 0.01f;
        }

        if (cameraLocation != null)
            MoveCameraAttachedTo(cameraLocation, zDistance, animationCameraTweenTime.Value, null, false);

    }

    #endregion

    #region Move Camera

    private void MoveCameraAttachedTo(MoveCameraParams moveCameraParams) {
        if (PlatformSymbols.IsXRStandAlone)
            return;
        // setNodePD is not passed and defaults to true, so when a node is active the animation
        // time is reset after the move.
        MoveCameraAttachedTo(moveCameraParams.cameraLocation, moveCameraParams.ZDistance, moveCameraParams.MoveTime, moveCameraParams.OnFadeIn);
    }
    private void MoveCameraAttachedTo(GameObject cameraLocation, float ZDistance, float MoveTime = 0, Action OnFadeIn = null, bool setNodePD = true) {
        if (PlatformSymbols.IsXRStandAlone)
            return;
        moveCameraParams = new MoveCameraParams { cameraLocation = cameraLocation, ZDistance = ZDistance, OnFadeIn = OnFadeIn, MoveTime = MoveTime };
        // With no location, AR open or the camera unlocked, the tween is skipped but the
        // completion callback still runs, so OnFadeIn and the dummy sync still happen.
        if (!cameraLocation || isAROpen.Value || !isCameraLocked.Value ) {
            OnCameraMovementFinished(setNodePD).Invoke();
            return;
        }
        MoveCamera(setNodePD);
    }

    private void MoveCamera( bool setNodePD) {
        if (PlatformSymbols.IsXRStandAlone)
            return;
        // Pauses the animation during the tween; the completion callback sets this back to false.
        isAnimationPausedForCameraTween.Value = true;
        mainCameraManager.Value.MoveToLocation( moveCameraParams.cameraLocation,moveCameraParams.ZDistance, moveCameraParams.MoveTime, true, OnCameraMovementFinished(setNodePD));
    }

    /// <summary>
    /// The returned closure reads moveCameraParams when it runs, not when it is created, so it acts
    /// on whatever request is stored at completion.
    /// </summary>
    private Action OnCameraMovementFinished(bool setNodePD) {
        return () => {
            isAnimationPausedForCameraTween.Value = false;
            if (activeProcedureNode.Value != null &setNodePD) {
                resetAnimationTimeEvent.Invoke();
            }

            moveCameraParams?.OnFadeIn?.Invoke();
            moveCameraParams = null;
            MoveCameraDummy();
        };
    }

    /// <summary>
    /// Copies the main camera's final pose onto the AttachToObject target, so that target records
    /// where the camera ended up.
    /// </summary>
    private void MoveCameraDummy() {
        if (PlatformSymbols.IsXRStandAlone)
            return;
        if (!procedureCameraAttachTransform.Value.TryGetComponent(out AttachToObject attachToObject)) return;
        var dummyTransform = attachToObject.AttachedToObject.transform;
        dummyTransform.position = mainCameraManager.Value.MainCamera.transform.position;
        dummyTransform.rotation = mainCameraManager.Value.MainCamera.transform.rotation;
    }
    /// <summary>
    /// Reverse of MoveCameraDummy: it sends the camera back to the dummy's stored pose with zero
    /// move time.
    /// </summary>
    public void MoveToCameraDummy() {
        if (PlatformSymbols.IsXRStandAlone)
            return;
        if (!procedureCameraAttachTransform.Value.TryGetComponent(out AttachToObject attachToObject)) return;
        var dummyTransform = attachToObject.AttachedToObject.transform;
        mainCameraManager.Value.MoveToLocation( dummyTransform.position,dummyTransform.eulerAngles, 0, 0, true);
    }

    /// <summary>
    /// Sets the lock flag through SetWithoutNotify instead of Value and does nothing else, such as
    /// attaching or moving the camera.
    /// </summary>
    public void SetCameraLocked(bool state) {
        isCameraLocked.SetWithoutNotify(state);
    }
    
    public void CancelMovement() {
        mainCameraManager.Value.CancelMovement();
    }

    #endregion

    #region Camera Lock
    /// <summary>
    /// Applies a lock state end to end: flag, attach object, manual-movement condition, then either
    /// a move to the interaction location or a restore or nudge of the free-roam camera.
    /// </summary>
    public void SetCamAttachState(bool state) {
        if (PlatformSymbols.IsXRStandAlone)
            return;
        if (isCameraLocked.Value != state)
        {
            // If this write raised OnValueChanged, ToggleCamAttachState would call back into
            // SetCamAttachState.
            isCameraLocked.SetWithoutNotify(state);
        }

        if (procedureCameraAttachTransform.Value.TryGetComponent(out AttachToObject attachToObject)) {
            SetAttachToOffsets(attachToObject);
            // Same rule as SetIsAttachedToObject: attached only while locked and while an SDK
            // animation plays.
            attachToObject.IsAttach = isCameraLocked.Value && isSDKAnimationPlaying.Value;
        }
        
        // Manual camera movement is allowed only while unlocked; the condition is registered under
        // this service as its key.
        mainCameraManager.Value.canMoveController.setCondition(this, !isCameraLocked.Value);
        mainCameraManager.Value.ForceCameraLockState( !isCameraLocked.Value);
        if (isCameraLocked.Value) {
            GameObject cameraLocation=null;
            float zDistance = 0;
            if (activeProcedureNode.Value != null) {
                (cameraLocation,zDistance) = GetInteractionCameraData();
            }

            if (cameraLocation != null) {
                MoveCameraAttachedTo(cameraLocation, zDistance);
            }
            else {
                // No interaction location, so the camera returns to the pose saved when the
                // procedure opened or the camera was last unlocked.
                mainCameraManager.Value.RestoreState(startFreeRoamCameraLocation);
            }
        }
        else {
            startFreeRoamCameraLocation = mainCameraManager.Value.GetState();
            // Only a camera sitting exactly at local z 0 is pulled back; any other depth is kept
            // as it is.
            if (mainCameraManager.Value.MainCamera.transform.localPosition.z != 0)
                return;
            var targetCameraPos = mainCameraManager.Value.MainCamera.transform.localPosition;

            if ( activeProcedureNode.Value?.customInteraction != null || (activeProcedureNode.Value?.NodeInteractionItems?.Count > 0))
                targetCameraPos.z = -(mainCameraManager.Value.min_distance *2);

            mainCameraManager.Value.MainCamera.transform.localPosition = targetCameraPos;
        }
    }
    /// <summary>
    /// The offset is the negated camera local position, e.g. local (0, 0, -1) gives offset (0, 0,
    /// 1), applied in local space.
    /// </summary>
    private void SetAttachToOffsets(AttachToObject attachToObject) {
        attachToObject.IsWorldSpace = false;
        attachToObject.PositionOffset = -mainCameraManager.Value.MainCamera.transform.localPosition;
    }
    /// <summary>
    /// Ignores the event argument and flips whatever the lock flag reads at that moment.
    /// </summary>
    private void ToggleCamAttachState(bool state) {
        ToggleCamAttachState();
    }
    private void UnlockCamera() {
        SetCamAttachState(false);
    }
    private void ToggleCamAttachState() {
        // Toggling happens only when the active mod allows camera moves and the digital twin is
        // open.
        if (!ProcedureModsManager.ActiveMod.Features.MOVE_CAMERA_TO_LOCATION || !IsProcedureIn3D()) {
            return;
        }

        SetCamAttachState(!isCameraLocked.Value);
    }

    #endregion

    #region helper methods

    /// <summary>
    /// The target position is the location plus zDistance along world Z; because Mathf.Epsilon is
    /// tiny, almost any difference counts. A missing transform or location returns false.
    /// </summary>
    public bool CameraNeedsMoving(GameObject cameraLocation, float zDistance) {
        // true if the procedure camera is not at its desired location
        if (!procedureCameraAttachTransform.Value || !cameraLocation)
            return false;

        if ((procedureCameraAttachTransform.Value.position - (cameraLocation.transform.position + new Vector3(0, 0, zDistance))).magnitude > Mathf.Epsilon)
            return true;
        return (procedureCameraAttachTransform.Value.eulerAngles - cameraLocation.transform.eulerAngles).magnitude > Mathf.Epsilon;
    }

    /// <summary>
    /// Stores its result in waitForCameraTweenToFinish as well as returning it. Only the first
    /// interaction item is checked, not the active index.
    /// </summary>
    private bool ShouldWaitForCamTweenFinish() {
        if (isAROpen.Value || isVROpen.Value || !IsProcedureIn3D()) {
            waitForCameraTweenToFinish.Value = false;
            return false;
        }

        // With no interaction items, or no reference on the first item, the result defaults to
        // waiting.
        if (activeProcedureNode.Value?.NodeInteractionItems == null || activeProcedureNode.Value.NodeInteractionItems.Count <= 0) {
            waitForCameraTweenToFinish.Value = true;
            return true;
        }

        if (activeProcedureNode.Value.NodeInteractionItems[0].InteractionIouiRef == null) {
            waitForCameraTweenToFinish.Value = true;
            return true;
        }

        return waitForCameraTweenToFinish.Value =
            !activeProcedureNode.Value.NodeInteractionItems[0].InteractionIouiRef.DontWaitForCameraTween;
    }
    private TweenerCore<float, float, FloatOptions> zDistTween;

    /// <summary>
    /// With the feature on, locking may already start a move to the interaction location or a
    /// restore; the main device move then replaces the stored request.
    /// </summary>
    private void MoveCameraToDefaultLocation() {
        if (ProcedureModsManager.ActiveMod.Features.MOVE_CAMERA_TO_LOCATION) {
            SetCamAttachState(true);
            Device mainDevice = SingletonMonoBehavior<UIDataUIManager>.Instance.GetMainDevice();
            if (mainDevice != null && mainDevice.MainLocation != null) {
                MoveCameraAttachedTo(mainDevice.MainLocation.Position,mainDevice.MainLocation.ZDistance);
            }
        }
        else {
            if (isCameraLocked.Value)
                SetCamAttachState(false);
            // Feature off: the camera is unlocked first, then moved by the main device with a time
            // of 0.
            SingletonMonoBehavior<UIDataUIManager>.Instance.UIData.SceneData.MainDevice?.MoveMainCameraToMainLocation(0);
        }

    }
    /// <summary>
    /// One lazily created GameObject reused as the target for custom interactions; every call
    /// overwrites its transform.
    /// </summary>
    private GameObject interactionCameraLocationTmp;
    /// <summary>
    /// A custom interaction takes precedence over the interaction items. An empty item reference
    /// shows a toast and returns (null, 0), which callers treat as having no location.
    /// </summary>
    public (GameObject cameraLocationRef,float zDist) GetInteractionCameraData() {

        GameObject cameraLocation = null;
        float zDistance = 0;
        if (activeProcedureNode.Value?.customInteraction != null) {
            var (location, zDist) = activeProcedureNode.Value.customInteraction.GetCameraStartLocation();
            if (location!=null) {
                if (interactionCameraLocationTmp == null)
                    interactionCameraLocationTmp = new GameObject("CameraLocation");
                
                cameraLocation = interactionCameraLocationTmp;
                location.SetToTransform(cameraLocation.transform,false);
                zDistance = zDist;
            }
        }
        else if (activeProcedureNode.Value?.NodeInteractionItems!=null && activeInteractionIndex.Value < activeProcedureNode.Value.NodeInteractionItems.Count) {
            InteractiveIOUI intItem = activeProcedureNode.Value.NodeInteractionItems[activeInteractionIndex.Value].InteractionIouiRef;
            if (!intItem) {
                ToastManager.Show("No interaction found, Make sure the node has a valid interaction");
            }
            else {
                cameraLocation = intItem.GetCameraLocation();
                zDistance = intItem.UseZDistance ? intItem.ZDistance : Mathf.Epsilon;
            }
        }
        
        return (cameraLocation,zDistance);
    }
    #endregion

    #region Checks

    /// <summary>
    /// "3D" here means only that the digital twin is open.
    /// </summary>
    private bool IsProcedureIn3D() {
        return isDigitalTwinOpen.Value;
    }
    

    #endregion
}
