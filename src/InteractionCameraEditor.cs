/*
 * Edits an interaction's camera: a start point of view plus one camera segment per move waypoint,
 * kept together in CameraData as the only entry of Data.interactionsData. Scriptable variables and
 * events drive it. Opening the animation builder resets the editor. Selecting a waypoint moves the
 * camera to the nearest earlier camera-move segment, or back to the start view. Save or clear
 * requests rewrite the selected waypoint's segment and rebuild the segment list. The viewer's
 * set-view event runs a snapshot coroutine that records the start location, renders a 480x270
 * preview and redraws the viewer.
 */
using Frontline.ScriptableData.Events;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Interactions;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Utils;
using DG.Tweening;
using MaterialUI;

public class InteractionCameraEditor : InteractionEditor<InteractionCompoundData>
{

    [SerializeField] private ScriptableEventListener onShowPov;
    private Viewer<AnimationBuilderCameraEditorData, AnimationBuilderCameraEditorEvents> viewer;
    private AnimationBuilderCameraEditorData viewerData;

    [Header("Scriptable Data")]
    [SerializeField] private ScriptableVariable<List<InteractionMoveWaypointEditor>> waypointEditorsVariableList;
    [SerializeField] private ScriptableVariable<InteractionMoveWaypointEditor> currentWaypointEditorsVariable;
    [SerializeField] private ScriptableVariable<bool> hasCameraDefaultLocationVariable;
    /// <summary>
    /// Replaced in InitData by the global variable looked up under "Main Camera Manager".
    /// </summary>
    [SerializeField] private ScriptableVariable<camera> mainCameraManager;
    [SerializeField] private ScriptableVariable<bool> isAnimationBuilderOpen;

    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventListener requestWaypointUpdateEvent;
    [SerializeField] private ScriptableEventListener<bool> requestSetCameraWayPointDataEvent;

    public event Action OnShowPreview;
    public event Action OnHidePreview;
    /// <summary>
    /// True only when CameraData exists and its start location transform is set; ResetEditor copies
    /// this into hasCameraDefaultLocationVariable.
    /// </summary>
    public bool HasPreview
    {
        get
        {
            return CameraData != null && CameraData.GetCameraStartLocation().Item1 != null;
        }
    }

    /// <summary>
    /// Used as the duration of every camera move and DOTween tween started here.
    /// </summary>
    private float cameraSpeed = 0.6f;

    #region Mono Event functions
    private void Awake()
    {
        InitData();
        InitEvents();
    }
    #endregion


    private void InitData()
    {
        GlobalScriptableData.TryToGetScriptableVariable("Main Camera Manager", out mainCameraManager);
        if (Data == null)
        {
            Data = new InteractionCompoundData();
        }
        // Applies the builder's current open state immediately, so a builder that is already open
        // resets the editor on load.
        OnIsAnimationBuilderOpenChanged(isAnimationBuilderOpen.Value);
    }
    private void InitEvents()
    {
        ScriptableDataUtils.Connect(requestWaypointUpdateEvent, this, OnRequestWaypointUpdate);
        ScriptableDataUtils.Connect(requestSetCameraWayPointDataEvent, this, OnRequestSetCameraWayPointData);
        ScriptableDataUtils.Connect(isAnimationBuilderOpen, this, OnIsAnimationBuilderOpenChanged);
        ScriptableDataUtils.Connect(currentWaypointEditorsVariable, this, OnCurrentWaypointEditorsVariableChanged);
    }
    
    private void OnCurrentWaypointEditorsVariableChanged(InteractionMoveWaypointEditor waypointEditor)
    {
        if(waypointEditorsVariableList.Value == null || waypointEditorsVariableList.Value.Count <= 0
            || waypointEditor == null)
        {
            return;
        }
        int waypointEditorIndex = waypointEditorsVariableList.Value.IndexOf(waypointEditor);

        // Takes the editors up to and including the selected one, reversed, so the search runs
        // from the selection backwards. Example: list [A(move), B, C], selecting C searches C, B,
        // A and picks A's segment. If no segment matches, or IndexOf returns -1 so Take(0) is
        // empty, ShowPov returns to the start view.
        Option.Match(waypointEditorsVariableList.Value.Take(waypointEditorIndex + 1)
            .Select(editor => editor.CameraDataSegment).Reverse().LookUp(s => s.IsCameraMove),
            MoveCameraToWaypointPosition, ShowPov);
    }
    
    private void MoveCameraToWaypointPosition(InteractionCameraDataSegment segment)
    {
        // If no model is found, or the segment was stored absolute, the stored pose is used as
        // world coordinates.
        var mainModel = GetMainModel();
        (Vector3 position, Quaternion rotation) = !IsRelativeToModel(segment, mainModel)
            ? SetPositionAndRotation(segment)
            : SetRelativePositionAndRotation(segment, mainModel);

        mainCameraManager.Value.MoveToLocation(position, rotation.eulerAngles, segment.ZDistance, cameraSpeed);
    }
    private (Vector3, Quaternion) SetPositionAndRotation(InteractionCameraDataSegment segment)
    {
        return (segment.TargetPosition, segment.TargetRotation);
    }
    /// <summary>
    /// Reverses SetRelativeToModel: a model-local position and rotation become world values using
    /// the model's current transform, so the view follows the model if it was moved.
    /// </summary>
    private (Vector3 position, Quaternion rotation) SetRelativePositionAndRotation(InteractionCameraDataSegment segment, GameObject mainModel)
    {
        Vector3 position = mainModel.transform.TransformPoint(segment.TargetPosition);
        Quaternion rotation = mainModel.transform.rotation * segment.TargetRotation;
        return (position, rotation);
    }

    private bool IsRelativeToModel(InteractionCameraDataSegment segment, GameObject mainModel)
    {
        return mainModel != null && segment.IsRelativeToModel;
    }
    
    /// <summary>
    /// ClearData runs before the flag is written, so HasPreview is false here and the flag is
    /// always reset to false.
    /// </summary>
    public override void ResetEditor()
    {
        ClearData();
        UpdateUI();
        hasCameraDefaultLocationVariable.Value = HasPreview;
    }

    public override bool IsSet()
    {
        return CameraData != null;
    }

    private void OnIsAnimationBuilderOpenChanged(bool isOpen)
    {
        if (isOpen)
        {
            ResetEditor();
        }
    }

    private void OnRequestWaypointUpdate()
    {
        // Segment updates are ignored until a start location exists.
        if (!hasCameraDefaultLocationVariable.Value)
        {
            return;
        }

        UpdateSegmentsData();

    }

    #region Update Data

    private InteractionCameraDataSegment SetCameraSegmentAnimationTime(InteractionMoveWaypointEditor moveWaypointEditor)
    {
        var cameraDataSegment = moveWaypointEditor.CameraDataSegment;
        // Stamps the segment with the waypoint's current duration as it is collected.
        cameraDataSegment.AnimationTime = moveWaypointEditor.GetDuration();
        return cameraDataSegment;
    }

    private void UpdateSegmentsData()
    {
        // Builds one segment per waypoint editor, in waypoint list order, and replaces the old
        // list wholesale.
        List<InteractionCameraDataSegment> currentInteractionCameraDataSegment = new List<InteractionCameraDataSegment>(waypointEditorsVariableList.Value.Count);
        currentInteractionCameraDataSegment.AddRange(waypointEditorsVariableList.Value.Select(SetCameraSegmentAnimationTime)); 
        OverrideCameraData(currentInteractionCameraDataSegment);
        OnDataChanged();
    }

    private void OverrideCameraData(List<InteractionCameraDataSegment> currentInteractionCameraDataSegment)
    {
        // Without CameraData, for example after a reset and before a view is saved, the rebuilt
        // segments are discarded.
        if (CameraData == null)
        {
            return;
        }
        CameraData.CameraDataSegments = currentInteractionCameraDataSegment;
        if (Data == null)
        {
            return;
        }
        // Clearing before adding keeps CameraData as the single entry.
        Data.interactionsData.Clear();
        Data.interactionsData.Add(CameraData);
    }

    #endregion

    #region CameraWayPointData

    /// <summary>
    /// isSave true captures the live camera pose into the selected waypoint's segment. False swaps
    /// in a fresh default segment, which clears that waypoint's camera move.
    /// </summary>
    private void OnRequestSetCameraWayPointData(bool isSave)
    {
        var cameraDataSegment = currentWaypointEditorsVariable.Value.CameraDataSegment;
        var mainModel = GetMainModel();

        if (isSave)
        {
            SaveRequestedCameraWaypointData(cameraDataSegment, mainModel);
        }
        else
        {
            cameraDataSegment = CreateNewDataSegment();
        }
        currentWaypointEditorsVariable.Value.CameraDataSegment = cameraDataSegment;
        // The segment was assigned to a member of Value rather than to Value itself, so the change
        // is raised explicitly. This editor's own listener then repositions the camera.
        currentWaypointEditorsVariable.Notify();

        UpdateSegmentsData();
    }

    private void SaveRequestedCameraWaypointData(InteractionCameraDataSegment cameraDataSegment, GameObject mainModel)
    {
        UpdateCameraDataSegment(cameraDataSegment, mainModel);
        PopToastMessage("Waypoint set to current view");
    }

    private InteractionCameraDataSegment CreateNewDataSegment()
    {
        return new InteractionCameraDataSegment();
    }

    private GameObject GetMainModel()
    {
        GameObject mainModel = null;
        // Logs an error and returns null when no model exists; callers then fall back to absolute
        // coordinates.
        SELVEVIK.UIData.GetMainModel().Match(model => mainModel = model, () => { Debug.LogError("No model found"); });
        return mainModel;
    }

    private void UpdateCameraDataSegment(InteractionCameraDataSegment segment, GameObject mainModel)
    {
        segment.IsCameraMove = true;
        segment.AnimationTime = currentWaypointEditorsVariable.Value.GetDuration();

        // The manager transform supplies the pose, while the child camera's local z is stored
        // separately as the zoom distance later passed back to MoveToLocation.
        var cameraTransform = mainCameraManager.Value.transform;
        var worldPosition = cameraTransform.position;
        var worldRotation = cameraTransform.rotation;
        segment.ZDistance = mainCameraManager.Value.MainCamera.transform.localPosition.z;

        if (mainModel != null)
        {
            SetRelativeToModel(segment, mainModel, worldPosition, worldRotation);
        }
        else
        {
            SetAbsolutePosition(segment, worldPosition, worldRotation);
        }
    }

    private void SetRelativeToModel(InteractionCameraDataSegment segment, GameObject mainModel, Vector3 worldPosition, Quaternion worldRotation)
    {
        segment.IsRelativeToModel = true;
        // Stores the pose in model space: a camera 2 units in front of a model at x=10 stores a
        // local offset, and it stays 2 units in front after the model moves.
        segment.TargetPosition = mainModel.transform.InverseTransformPoint(worldPosition);
        segment.TargetRotation = Quaternion.Inverse(mainModel.transform.rotation) * worldRotation;
    }

    private void SetAbsolutePosition(InteractionCameraDataSegment segment, Vector3 worldPosition, Quaternion worldRotation)
    {
        segment.IsRelativeToModel = false;
        segment.TargetPosition = worldPosition;
        segment.TargetRotation = worldRotation;
    }

    /// <summary>
    /// Null or empty messages show nothing; others are toasted for 2 seconds and logged.
    /// </summary>
    private void PopToastMessage(string context = "")
    {
        if (string.IsNullOrEmpty(context))
        {
            return;
        }
        ToastManager.ShowInstantly(context, 2f, null);
        Debug.Log(context);
    }
    #endregion


    /// <summary>
    /// Runs from the base Start. It draws the viewer with its initial button text and wires the
    /// viewer's view-editing events to this editor.
    /// </summary>
    protected override void InitCallbacks()
    {
        viewerData = new AnimationBuilderCameraEditorData
        {
            EditPointOfViewButtonText = "Save view"
        };
        viewer = ViewersManager.GetViewer<AnimationBuilderCameraEditorViewer>();
        viewer.Draw(viewerData);

        AnimationBuilderCameraEditorEvents viewerEvents = viewer.GetEvents();
        viewerEvents.OnShowFocusedPointOfView += ShowPovPreview;
        viewerEvents.OnHideFocusedPointOfView += HidePovPreview;
        viewerEvents.OnSetPointOfView += OnEditPovDone;
        viewerEvents.OnShowPreviewDone += OnSnapshotFinished;
        // Removed again in OnDestroy.
        onShowPov += ShowPov;
    }

    /// <summary>
    /// Drops every subscriber to both preview events.
    /// </summary>
    public void ClearPreviewEvents()
    {
        OnShowPreview = null;
        OnHidePreview = null;
    }

    #region Mono
    private void OnDestroy()
    {
        onShowPov -= ShowPov;
        ClearData();
    }

    private void ClearData()
    {
        currentWaypointEditorsVariable.Value = null;
        CameraData = null;
        data = null;
    }
    #endregion

    /// <summary>
    /// Nulled by ClearData and recreated by either SetCameraStartLocation overload.
    /// </summary>
    private InteractionCameraData CameraData = new InteractionCameraData();
    /// <summary>
    /// Does nothing without CameraData. Uses the runtime camera manager when present; otherwise it
    /// tweens Camera.main directly over cameraSpeed seconds.
    /// </summary>
    private void ShowPov()
    {
        if (CameraData != null)
        {
            if (RuntimeSceneManager.Instance != null && RuntimeSceneManager.Instance.MainCamera != null)
            {
                RuntimeSceneManager.Instance.MainCamera.MoveToLocation(CameraData.cameraStartLocation.position, CameraData.cameraStartLocation.euler, CameraData.ZDistance,
                    moveTime: cameraSpeed);
            }
            else
            {
                var cameraTransform = Camera.main.transform;
                cameraTransform.DOMove(CameraData.cameraStartLocation.position.getVector(), cameraSpeed); // post play mode
                cameraTransform.DORotate(CameraData.cameraStartLocation.euler.getVector(), cameraSpeed);
            }
        }
    }


    public void TakeSnapshot(Action onSetData = null)
    {
        StartCoroutine(TakeSnapshotCoroutine(onSetData));
    }

    IEnumerator TakeSnapshotCoroutine(Action onSetData = null)
    {
        var mainCamera = GetMainCamera();

        // The pose is recorded when the request is made, before waiting for the end of the frame.
        SerializedTransform snapshotCameraLocation =
            new SerializedTransform(mainCamera.transform, true, false);

        yield return new WaitForEndOfFrame();
        int originalCullingMask = mainCamera.cullingMask;
        // After the wait, the current pose is saved so it can be restored, and the camera is put
        // back to the requested pose. The UI layer is then excluded from the culling mask, so the
        // preview and the stored start location use the requested view without UI.
        SerializedTransform initialBeforeTakeSnapshotCameraLocation = new SerializedTransform(mainCamera.transform, true, false);
        mainCamera.cullingMask = ~(1 << LayerMask.NameToLayer("UI"));
        snapshotCameraLocation.SetToTransform(mainCamera.transform, false, false, false);
        SetCameraStartLocation(mainCamera);

        // Runs before the render, so listeners see the new start location; the mask and pose are
        // restored only after capture.
        onSetData?.Invoke();
        CaptureTexture(mainCamera, out var snapshot);

        mainCamera.cullingMask = originalCullingMask;
        initialBeforeTakeSnapshotCameraLocation.SetToTransform(mainCamera.transform, false, false, false);

        // Sprite covers the whole texture with a centred pivot.
        viewerData.PreviewImage = Sprite.Create(snapshot, new Rect(0f, 0f, snapshot.width, snapshot.height), new Vector2(0.5f, 0.5f));
        viewer.Draw(viewerData);
    }

    /// <summary>
    /// Renders the camera once into a temporary 480x270 target with a 24-bit depth buffer. The
    /// pixels are read while that target is active, then the camera target and the active target
    /// are reset and the render texture is destroyed. The returned Texture2D stays alive for the
    /// sprite.
    /// </summary>
    private static void CaptureTexture(Camera mainCamera, out Texture2D snapshot)
    {
        int width = 480;
        int height = 270;
        RenderTexture rt = new RenderTexture(width, height, 24);
        mainCamera.targetTexture = rt;
        mainCamera.Render();
        snapshot = new Texture2D(width, height, TextureFormat.RGB24, false);
        RenderTexture.active = rt;
        snapshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        snapshot.Apply();
        mainCamera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);
    }

    /// <summary>
    /// Re-enables the save button once the viewer reports that the preview was shown.
    /// </summary>
    private void OnSnapshotFinished()
    {
        viewerData.CanEditPointOfView = true;
        viewerData.EditPointOfViewButtonText = "Save view";
        viewerData.PreviewImage = null;
        viewer.Draw(viewerData);
    }

    private void ShowPovPreview()
    {
        OnShowPreview?.Invoke();
    }

    public override void HidePovPreview()
    {
        OnHidePreview?.Invoke();
    }

    /// <summary>
    /// Disables the button and shows the saving text until OnSnapshotFinished restores it. The
    /// snapshot then stores the start location and raises the data change.
    /// </summary>
    public void OnEditPovDone()
    {
        viewerData.CanEditPointOfView = false;
        viewerData.EditPointOfViewButtonText = "Saving view...";
        viewer.Draw(viewerData);
        editing = false;

        TakeSnapshot(UpdateOnDataChange);
    }

    public static Camera GetMainCamera()
    {
        // With a RuntimeSceneManager, the Camera comes from its camera manager; otherwise
        // Camera.main is used.
        if (RuntimeSceneManager.Instance != null)
        {
            return RuntimeSceneManager.Instance.MainCamera.MainCamera;
        }

        return Camera.main;
    }

    private void UpdateOnDataChange()
    {
        OnDataChanged();
        OnHidePreview?.Invoke();
    }

    /// <summary>
    /// Start location comes from the camera's parent, the rig transform, and the zoom from the
    /// camera's local z, matching UpdateCameraDataSegment. Ignored when the camera is null.
    /// </summary>
    private void SetCameraStartLocation(Camera camera)
    {
        if (camera == null)
        {
            return;
        }
        if (CameraData == null)
        {
            CameraData = new InteractionCameraData();
        }
        CameraData.cameraStartLocation.SetFromTransform(camera.transform.parent);
        CameraData.ZDistance = camera.transform.localPosition.z;

        if (Data == null)
        {
            Data = new InteractionCompoundData();
        }
        Data.interactionsData.Clear();
        Data.interactionsData.Add(CameraData);
        hasCameraDefaultLocationVariable.Value = true;
    }

    /// <summary>
    /// Item1 is the start transform and Item2 the zoom distance; a null transform is ignored. A
    /// fresh InteractionCameraData replaces the existing one, so earlier segments are not carried
    /// over.
    /// </summary>
    public void SetCameraStartLocation((SerializedTransform, float) startLocation)
    {
        if (startLocation.Item1 != null)
        {
            CameraData = new InteractionCameraData();
            CameraData.cameraStartLocation = startLocation.Item1;
            CameraData.ZDistance = startLocation.Item2;

            if (Data == null)
            {
                Data = new InteractionCompoundData();
            }

            Data.interactionsData.Clear();
            Data.interactionsData.Add(CameraData);
            hasCameraDefaultLocationVariable.Value = true;
            ShowPov();
            OnDataChanged();
        }
    }


    protected override void UpdateUI()
    {
        base.UpdateUI();
        // viewerData is created in InitCallbacks, so drawing is skipped until then; layout is
        // rebuilt a frame later.
        if (viewerData == null)
        {
            return;
        }
        viewerData.HasPointOfView = IsSet();
        viewer.Draw(viewerData);
        StartCoroutine(RebuildLayout());
    }



}
