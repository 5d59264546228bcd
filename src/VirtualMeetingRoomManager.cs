/*
 * Runs the immersive meeting room scene. It overrides and later restores shared scriptable flags,
 * adopts the scene camera, and places the loaded environment under SceneRoot. Awake forces AR
 * support off, sets the digital-twin flag from the environment address and requests a scene reset
 * when UIData exists. Start publishes the singleton, caches UIData, initializes every model
 * library and marks the room connected, in that order because the libraries read
 * Instance.uiDataRef. Once connected, each frame it handles the locate hotkey, re-sorts canvas
 * order by camera distance and refreshes the camera; OnDestroy unhooks handlers and restores the
 * flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Frontline.Data;
using Teldazo.Data.ImmersiveRoom;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Utils;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.Data.Avatars;
using SELVEVIK.Data.Users;
using SELVEVIK.Modules.ImmersiveRoom;
using SELVEVIK.RuntimeManagment;
using SELVEVIK_Battlehub.RTCommon;
using RuntimeInspectorNamespace;
using SFB;
using UnityEngine;
using Microsoft.MixedReality.Toolkit.Utilities;
using UnityEngine.Events;
using Object = UnityEngine.Object;


/// <summary>
/// Manages the virtual meeting room features
/// </summary>
public class VirtualMeetingRoomManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start rather than Awake, and cleared in OnDestroy only if it still points to
    /// this instance.
    /// </summary>
    public static VirtualMeetingRoomManager Instance;

    [Header("Data")] public bool IsPointerOn;

    public bool CanInteract = true;
    /// <summary>
    /// Stays false until FinalizeInitialization, and Update does nothing before then.
    /// </summary>
    public bool IsConnected;
    public int RaycastIgnoreLayer;
    public float MinDistanceFromCamera = 1;
    public Vector3 InitialPlacementDistance;
    /// <summary>
    /// Zoom in\Out speed
    /// </summary>
    public float ForwadBackScale = .001f;

    public float SendUserInfoEvery = .2f;
    public float RemoveUserIdle = 3;
    public float UpdateCanvasDistanceEvery = .5f;
    public float UpdateScenesEvery = .2f;
    
    [Header("Scriptable Variables")] [SerializeField]
    private ScriptableVariable<bool> isChatOpen;

    [SerializeField] private ScriptableVariable<bool> isPointerShowing;
    [SerializeField] private ScriptableVariable<bool> isMicMuted;
    [SerializeField] private ScriptableVariable<bool> isMediaPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isEditingObject;
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomOpen;
    [SerializeField] private ScriptableVariable<ImmersiveRoomProperties> currentImmersiveRoomProperties;
    [SerializeField] private ScriptableVariable<AppUser> activeUser;
    [SerializeField] private ScriptableVariable<bool> blockCameraMovement;
    [SerializeField] private ScriptableVariable<List<camera>> sceneCamerasListVariable;
    [SerializeField] private ScriptableVariable<Transform> immersiveRoomMainCamera;
    [SerializeField] private ScriptableVariable<bool> supportShowDigitalTwinEnvironment;
    [SerializeField] private ScriptableVariable<Transform> immersiveRoomEnvironmentTransform;
    [SerializeField] private ScriptableVariable<bool> isHostInImmersiveRoom;
    [SerializeField] private ScriptableVariable<List<camera>> sceneCameraListVariable;
    [SerializeField] private ScriptableVariable<bool> supportAr;

    [Header("Scriptable Events")] [SerializeField]
    private ScriptableEventInvoker<ResetSceneConfig> requestResetSceneEvent;
    
    [SerializeField] private ScriptableVariable<bool> isArOpen;

    [Header("Other")] public Transform SceneRoot;
    public camera cameraRig;
    public Device.Location MoveToLocation;

    public ObjectControlsManager ObjectControlsManager;
    public SceneObjectHolder ActiveSceneObjectHolder;
    public List<SceneObjectHolder> RoomSceneObjectsHolders;
    public List<SceneObjectHolder> selectedObjectHolders;
    public VirtualRoomModelLibrary VirtualRoomModelLibraryRef;
    public ModelImportSettings ImportSettings;
    public SceneObjectsPrefabList SceneObjectsPrefabListRef;
    public PlacementType PlacementType;
    public TextAndDrawEditor TextAndDrawEditor;

    public AvatarType ThisAvatarType;
    public Transform VideoWallHolder;

    public UIData uiDataRef;

    private Camera MainCamera;

    private float lastSync;
    private float lastCanvasSync;
    public Color[] AvailableColors;

    [SerializeField] private GameObject transformHandles;
    private float LstUserSyncTime;

    public LayerMask IgnoreLayermask;


    [Header("Events")] public UnityEvent OnJoinedRoom;
    public UnityEvent OnIsSitePrepEvent;
    public UnityEvent OnObjectDeSelected;
    public UnityEvent OnObjectSelected;
    /// <summary>
    /// The supportAr value found in Awake, written back in OnDestroy after being forced off for the
    /// room's lifetime.
    /// </summary>
    private bool supportArOriginalValue;
    private FileInfo f;

    private void Awake()
    {
        supportArOriginalValue = supportAr.Value;
        supportAr.Value = false;
        isMicMuted.OnValueChanged += SetMuteState;
        RTEBase.OnStartMovingObjects += BlockCamera;
        RTEBase.OnStopMovingObjects += UnBlockCamera;
        isArOpen.Connect(this,OnArStateChanged);
        // Applied once directly so environment visibility matches the AR state from the start.
        OnArStateChanged(isArOpen.Value);
        // The digital-twin environment is supported only when the room has no environment address
        // of its own.
        supportShowDigitalTwinEnvironment.Value = string.IsNullOrEmpty(currentImmersiveRoomProperties.Value.EnvironmentAddress);
        InitMainCamera();
        RemoveTransformHandles();

        if (UIData.HasInstance)
        {
            var config = new ResetSceneConfig
            {
                InvokeOnReset = false,
                ResetCamera = true,
                ResetAR = true,
                ResetUndoRedo = true
            };
            requestResetSceneEvent.Invoke(config);
        }
    }

    private void OnArStateChanged(bool state)
    {
        // Hides the environment while AR is open and shows it when closed. Does nothing if no
        // environment is registered.
        if (immersiveRoomEnvironmentTransform.Value)
            immersiveRoomEnvironmentTransform.Value.gameObject.SetActive(!state);
    }

    public void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
        immersiveRoomEnvironmentTransform.OnValueChanged -= InitEnvironment;
        // On leaving, the digital-twin flag is turned back on and the room and host flags are
        // turned off.
        supportShowDigitalTwinEnvironment.Value = true;
        isMicMuted.OnValueChanged -= SetMuteState;
        isImmersiveRoomOpen.Value = false;
        isHostInImmersiveRoom.Value = false;
        RTEBase.OnStartMovingObjects -= BlockCamera;
        RTEBase.OnStopMovingObjects -= UnBlockCamera;
        SceneObjectData.ClearDictionaries();
        supportAr.Value = supportArOriginalValue;
    }


    private void BlockCamera()
    {
        blockCameraMovement.Value = true;
    }

    private void UnBlockCamera()
    {
        blockCameraMovement.Value = false;
    }

    private IEnumerator Start()
    {
        // Instance and uiDataRef must be set before InitializeVirtualRoomModelLibrary, because
        // each library's Init reads them.
        Instance = this;
        InitializeConfigAndUI();
        InitializeVirtualRoomModelLibrary();
        FinalizeInitialization();

        immersiveRoomEnvironmentTransform.OnValueChanged += InitEnvironment;
        if (immersiveRoomEnvironmentTransform.Value != null)
        {
            InitEnvironment(immersiveRoomEnvironmentTransform.Value);

        }

        // Waits one frame. If no environment has arrived by then, the camera moves to the start
        // location here; otherwise InitEnvironment already moved it.
        yield return null;
        if (immersiveRoomEnvironmentTransform.Value == null)
        {
            MoveCameraToStartLocation();
        }
    }

    private void InitEnvironment(Transform environmentTransform)
    {
        // A cleared variable passes null, which is ignored.
        if (!environmentTransform)
        {
            return;
        }
        // Reparents the environment under SceneRoot and resets its local transform, so it sits
        // exactly at the root's origin with unit scale.
        environmentTransform.parent = SceneRoot;
        environmentTransform.localPosition = Vector3.zero;
        environmentTransform.localRotation = Quaternion.identity;
        environmentTransform.localScale = Vector3.one;

        MoveCameraToStartLocation();
    }

    private void InitMainCamera()
    {
        if (UIData.HasInstance)
        {
            // With UIData present, the local rig is destroyed and the first camera in the shared
            // list is used. The list must hold at least one entry.
            if (!RuntimeInspectorUtils.IsNull(cameraRig))
                Destroy(cameraRig.gameObject);
            cameraRig = sceneCamerasListVariable.Value[0];
            MainCamera = cameraRig.MainCamera;
            // XR standalone builds do not publish the main camera transform.
            if (!PlatformSymbols.IsXRStandAlone)
            {
                immersiveRoomMainCamera.Value = MainCamera.transform;
            }
        }
        else
        {
            // Without UIData, one frame later a one-item camera list is built from the camera
            // component above the published main camera transform. That transform must be set by
            // then.
            this.In(1).Frames().Call(() =>
            {
                List<camera> sceneCamerasListVariableValue = new List<camera>();
                sceneCamerasListVariableValue.Add(immersiveRoomMainCamera.Value.GetComponentInParent<camera>());
                sceneCameraListVariable.Value = sceneCamerasListVariableValue;
            });

        }
    }

    private void RemoveTransformHandles()
    {
        if (UIData.Instance != null)
        {
            Destroy(transformHandles);
        }
    }

    private void Update()
    {
        if (!IsConnected)
        {
            return;
        }

        if (Time.time - lastSync > UpdateScenesEvery)
        {
            lastSync = Time.time;
        }

        if (HotkeyManager.IsKeyDown(HotKey.LocateSelection))
        {
            FocusOnMedia();
        }

        SortCanvas();
        SetMainCamera();
        HandlePointer();
    }

    private void FocusOnMedia()
    {
        List<Transform> transforms = selectedObjectHolders.Select(holder => holder.transform).ToList();
        MoveToTransform(transforms);
    }

    private void MoveToTransform(List<Transform> transformsToLocate, float time = .5f)
    {
        // With nothing selected the camera stays where it is.
        if (transformsToLocate == null || transformsToLocate.Count == 0)
        {
            return;
        }

        Bounds boundsToTransform = new Bounds();
        bool boundsInitialized = false;

        foreach (Transform transform in transformsToLocate)
        {
            IncludeRendererBounds(transform, ref boundsToTransform, ref boundsInitialized);
        }

        // If no renderer was found anywhere in the hierarchies, the camera is not moved.
        if (boundsInitialized)
        {
            cameraRig.MoveToLocation(boundsToTransform.center, Vector3.forward, GetZDistance(boundsToTransform), time);
        }
    }

    private static void IncludeRendererBounds(Transform transform, ref Bounds bounds, ref bool boundsInitialized)
    {
        Renderer renderer = transform.GetComponent<Renderer>();
        if (renderer != null)
        {
            // The first renderer seeds the bounds. A default Bounds sits at the origin with zero
            // size, and encapsulating into it would stretch the box to include the origin.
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
        // Recurses through all descendants, so objects whose renderers sit on children still
        // count.
        foreach (Transform child in transform)
        {
            IncludeRendererBounds(child, ref bounds, ref boundsInitialized);
        }
    }

    private float GetZDistance(Bounds bounds)
    {
        Vector3 objectSize = bounds.max - bounds.min;
        float maxDimension = Mathf.Max(objectSize.x, objectSize.y, objectSize.z);

        // Calculate the distance in Z needed to fit the object
        float halfFov = 0.5f * Mathf.Deg2Rad * (cameraRig.MainCamera.fieldOfView);
        float tanHalfFov = Mathf.Tan(halfFov);
        // This reduces to maxDimension / tan(halfFov) plus half the size as margin. For example, a
        // 60° field of view and a largest side of 2 give 2 / 0.577 + 1 ≈ 4.46.
        float distance = 2 * maxDimension / (2 * tanHalfFov) + .5f * maxDimension;

        return distance;
    }

    private void InitializeConfigAndUI()
    {
        uiDataRef = UIData.Instance;
    }

    public void SetMuteState(bool isMute)
    {
        RemoteConnectionInterface.Instance.SetMuteState(isMute);
    }

    private void InitializeVirtualRoomModelLibrary()
    {
        // Finds only active library objects, each of which rebuilds its items from UIData.
        VirtualRoomModelLibrary[] virtualRoomModelLibraryList = Object.FindObjectsOfType<VirtualRoomModelLibrary>();
        foreach (var virtualRoomModelLibrary in virtualRoomModelLibraryList)
        {
            virtualRoomModelLibrary.Init();
        }
    }

    private void FinalizeInitialization()
    {
        IsConnected = true;
        OnJoinedRoom.Invoke();
        // If either remote call throws, the error is only logged. A throw from EnableMinmize also
        // skips the mute subscription.
        try
        {
            RemoteConnectionManager.Instance.EnableMinmize(false);
            RemoteConnectionInterface.OnMuteStateChangedEvent += OnMuteStateChanged;
        }
        catch (Exception e)
        {
            Debug.Log($"Failed {e}");
        }

    }

    private void OnMuteStateChanged(bool state)
    {
        // Uses SetWithoutNotify rather than the Value setter that SetMuteState listens on, so
        // remote mute changes update the flag only.
        isMicMuted.SetWithoutNotify(state);
    }

    public Vector3 GetMainCameraPosition()
    {
        return MainCamera.transform.position;
    }

    private void SetMainCamera()
    {
        if (!MainCamera)
        {
            MainCamera = CameraCache.Main;
        }
    }

    private void HandlePointer()
    {
        if (IsPointerOn)
        {
            // The listed avatar types take no action. Any other value throws
            // ArgumentOutOfRangeException every frame while IsPointerOn is set.
            switch (ThisAvatarType)
            {
                case AvatarType.Laser:
                    break;
                case AvatarType.Touch:
                    break;
                case AvatarType.Pen:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    private void SortCanvas()
    {
        // Runs at most once per UpdateCanvasDistanceEvery seconds.
        if (Time.time - lastCanvasSync > UpdateCanvasDistanceEvery)
        {
            lastCanvasSync = Time.time;
            foreach (var sceneObjectHolder in RoomSceneObjectsHolders)
            {
                sceneObjectHolder.UpdateDistance();
            }

            // Sorted farthest first, so the farthest canvas gets order 0 and nearer ones draw on
            // top. For example, distances 5, 2, 8 give orders 1, 2, 0.
            List<SceneObjectHolder> infoPannels =
                RoomSceneObjectsHolders.OrderByDescending(holder => holder.DistanceFromtCamera).ToList();
            for (int i = 0; i < infoPannels.Count; i++)
            {
                if (infoPannels[i].CanvasRef)
                {
                    infoPannels[i].CanvasRef.sortingOrder = i;
                }
            }
        }
    }

    private void ToggleMediaPanel(bool state)
    {
        isMediaPanelOpen.Value = state;
    }

    public void SetActiveSceneObjectHolder(SceneObjectHolder sceneObject)
    {
        // Reselecting the current holder does nothing, so OnObjectSelected fires only on a change.
        // The previous holder is deselected first, and selectedObjectHolders is not touched.
        if (sceneObject == ActiveSceneObjectHolder)
            return;
        if (ActiveSceneObjectHolder)
            ActiveSceneObjectHolder.OnDeSelect();
        ActiveSceneObjectHolder = sceneObject;
        OnObjectSelected.Invoke();
    }

    public void DeselectObject()
    {
        if (ActiveSceneObjectHolder)
            ActiveSceneObjectHolder.OnDeSelect();
        // Only the active holder leaves the multi-selection; other selected holders remain.
        if (selectedObjectHolders.Contains(ActiveSceneObjectHolder))
            selectedObjectHolders.Remove(ActiveSceneObjectHolder);
        ActiveSceneObjectHolder = null;
        OnObjectDeSelected.Invoke();
        isEditingObject.Value = false;
    }

    public void AddNewPDFFile()
    {
        ExtensionFilter[] extensionList = new[]
        {
            new ExtensionFilter("Video Files", "pdf"),
        };
        StandaloneFileBrowser.OpenFilePanelAsync("Media File",
            Application.dataPath, extensionList, false, (string[] links) =>
            {
                // Cancelling or returning an empty path ends silently.
                if (links == null || links.Length == 0 || links[0] == "")
                {
                    return;
                }
        
                FileInfo f = new FileInfo(links[0]);
                ToggleMediaPanel(false);
            });
    }

    private void MoveCameraToStartLocation()
    {
        // When no position is configured, it falls back to a scene object found by name.
        if (MoveToLocation.Position == null)
        {
            MoveToLocation.Position = GameObject.Find("Room Environment Location");
        }

        // Moves only when both the camera rig and a target exist.
        if (cameraRig && MoveToLocation.Position)
        {
            cameraRig.MoveToLocation(MoveToLocation.Position, MoveToLocation.ZDistance, 0, true);
        }
    }
}
