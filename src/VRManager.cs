/*
 * Brings a mixed-reality VR session up and down at runtime and keeps the scene's cameras, menus
 * and pointer cue in step with it. ActiveVRSystem runs StartVRSystem, which starts XR, swaps the
 * scene cameras for an MRTK camera rig, activates the toolkit, then binds the menu canvas to the
 * input system's UI raycast camera. StopVRSystem undoes these steps in reverse. The static
 * IsVRSystemInitialing flag blocks overlapping starts.
 */
using SELVEVIK.RuntimeManagment.Extract;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Tools;
using Microsoft.MixedReality.Toolkit;
using Microsoft.MixedReality.Toolkit.Utilities;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.XR;
using UnityEngine.XR.Management;
using Object = UnityEngine.Object;

public class VRManager : MonoBehaviour
{
    public static VRManager Instance;

    public int CanvasUISortingOrder = 10;
    [SerializeField]
    private GameObject VRMainMenuUI;
    [SerializeField]
    private GameObject CameraPlaceHolder;
    
    [SerializeField]
    private GameObject ProcedureUI;
    [SerializeField]

    private GameObject XrUI;
    public Canvas ProcedureUICanvas;
    public Camera UIRayCastCamera;

    [SerializeField]
    private PointerToObject pointerToObject;
    [SerializeField] Canvas cueCanvas;

    private bool startOnVR = false;
    private Vector3 vrCamLocalRotation;
    private Vector3 vrCamLocalPosition;
    private bool isVRCamTransformSet = false;


    public void StartOnVR()
    {
        startOnVR = true;
    }

    public GameObject MrtkToolkitPrefab;
    public GameObject MrtkToolkitGameObject;

    public GameObject MrtkCameraPrefab;
    public GameObject MrtkCameraGameObject;

    public GameObject CamerasParent;

    public static bool IsVRSystemInitialing = false;
    private static bool _IsVRSystemRunning = false;

    public Camera TempCamera;

    /// <summary>
    /// Keeps the first instance as the singleton. A later copy logs an error and leaves Instance
    /// unchanged, though the copy itself stays in the scene.
    /// </summary>
    void Awake()
    {
        if (Instance != null)
        {
            Debug.LogError("Duplicated singleton");
            return;
        }

        Instance = this;
    }

    public class FloatFloatEvent: UnityEvent<float, float>
    {
        
    }

    /// <summary>
    /// Reports false whenever no VRManager has registered, regardless of the stored flag. The
    /// setter writes the flag without that check.
    /// </summary>
    public static bool IsVRSystemRunning
    {
        get
        {
            if (Instance == null)
            {
                return false;
            }

            return _IsVRSystemRunning;
        }
        set => _IsVRSystemRunning = value;
    }

    void Start()
    {
        
    }

    void Update()
    {
    }

    void StartVR()
    {
    }

    void StopVR()
    {
    }
    /// <summary>
    /// Creates the camera rig and toolkit only if they are not already held, then shows the menus
    /// and points them at the current main camera.
    /// </summary>
    private void InstantiatePrefab()
    {
        if (MrtkCameraGameObject == null)
        {
            MrtkCameraGameObject=GameObject.Instantiate(MrtkCameraPrefab);
        }

        if (MrtkToolkitGameObject == null)
        {
            MrtkToolkitGameObject=GameObject.Instantiate(MrtkToolkitPrefab);
        }
        ShowVRMenu(true);
        SetCamera();
    }

    /// <summary>
    /// Runs each setup stage to completion before the next, with end-of-frame waits between them.
    /// IsVRSystemInitialing stays true from the first step to the last, so ActiveVRSystem refuses a
    /// second start meanwhile.
    /// </summary>
    public IEnumerator StartVRSystem()
    {

        IsVRSystemInitialing = true;

        yield return InitDebug();

        yield return new WaitForEndOfFrame();
        //init xr system (Oculus)
        yield return InitXRSubsystems();
        //init 1
        yield return InitMixedRealityPlaySpace();

        yield return new WaitForEndOfFrame();
        //init 2
        yield return InitMixedRealityToolkit();
        
        yield return new WaitForEndOfFrame();
        //init 3
        yield return InitVRMenu();

        yield return new WaitForEndOfFrame();

        IsVRSystemInitialing = false;
    }

    private IEnumerator InitMixedRealityPlaySpace()
    {
        yield return new WaitForEndOfFrame();
        // Deactivates the regular camera hierarchy for the whole session;
        // DeinitMixedRealityPlaySpace turns it back on.
        CamerasParent.SetActive(false);
        yield return new WaitForEndOfFrame(); 
        // Remembers the current main camera so StopVRSystem can re-enable it. If the cache has
        // none, Camera.current is used instead and is left active.
        TempCamera = CameraCache.Main;
        if (TempCamera == null)
        {
            TempCamera = Camera.current;
        }
        else
        {
            TempCamera.gameObject.SetActive(false);
        }

        Debug.Log($"camera {TempCamera.gameObject.name} is {TempCamera.gameObject.activeSelf}");
        Debug.Log($"before camera is loaded");

        if (MrtkCameraGameObject == null)
        {
            MrtkCameraGameObject = GameObject.Instantiate(MrtkCameraPrefab);
        }

        // Gives the rig's camera the scene manager's active layer mask as its culling mask, so it
        // renders the layers the scene manager marks active.
        var componentInChildren = MrtkCameraGameObject.GetComponentInChildren<Camera>();
        if (RuntimeSceneManager.Instance != null)
        {
            LayerMask mask = RuntimeSceneManager.Instance.ActiveCameraLayerMask;
            componentInChildren.cullingMask = (int)RuntimeSceneManager.Instance.ActiveCameraLayerMask;
        }
        else
        if (RuntimeSceneManager.Instance == null)
        {               
            Debug.LogError("RuntimeSceneManager.Instance==null");
        }
        else
        {
            Debug.LogError("RuntimeSceneManager.Instance.ActiveCameraLayerMask == null");
        }

        // Registers the rig camera as the cached main camera, which is what later SetCamera calls
        // read through CameraCache.Main.
        CameraCache.UpdateCachedMainCamera(componentInChildren);
    }

    private IEnumerator DeinitMixedRealityPlaySpace()
    {
        yield return new WaitForEndOfFrame();

        // Destroys the rig but keeps the field reference. Unity's overloaded null check treats a
        // destroyed object as null, so a later start instantiates a fresh rig.
        Destroy(MrtkCameraGameObject);
        CamerasParent.SetActive(true);
        yield return new WaitForEndOfFrame();
    }

    private IEnumerator InitMixedRealityToolkit()
    {
        yield return new WaitForEndOfFrame();
        // Reuses an existing toolkit instance if one is present. Otherwise it instantiates the
        // prefab if needed, enables its component and makes it the active instance.
        if (MixedRealityToolkit.Instance != null)
        {
            MixedRealityToolkit.SetActiveInstance(MixedRealityToolkit.Instance);
        }
        else
        {
            if (MrtkToolkitGameObject == null)
            {
                MrtkToolkitGameObject = GameObject.Instantiate(MrtkToolkitPrefab);
            }
            MixedRealityToolkit mixedRealityToolkit = MrtkToolkitGameObject.GetComponent<MixedRealityToolkit>();
            mixedRealityToolkit.enabled = true;

            // Assigns the profile to itself so the value passes through the ActiveProfile setter
            // again after the component is enabled.
            mixedRealityToolkit.ActiveProfile = mixedRealityToolkit.ActiveProfile;
            MixedRealityToolkit.SetActiveInstance(mixedRealityToolkit);
        }
        yield return new WaitForEndOfFrame();
    }

    private IEnumerator DeinitMixedRealityToolkit()
    {
        yield return new WaitForEndOfFrame();
        if (MixedRealityToolkit.Instance != null && MixedRealityToolkit.Instance.gameObject != null)
        {
            Destroy(MixedRealityToolkit.Instance.gameObject);
        }
        yield return new WaitForEndOfFrame();
    }

    private IEnumerator InitVRMenu()
    {
        yield return new WaitForEndOfFrame();
        // Shows the menus first, then waits frame by frame, with no timeout, until MRTK's input
        // system exists and its focus provider has a UI raycast camera.
        ShowVRMenu(true);
        if (ProcedureUICanvas == null)
            ProcedureUICanvas = ProcedureUI.GetComponent<Canvas>();

        yield return new WaitUntil(() => CoreServices.InputSystem != null);
        yield return new WaitUntil(() => CoreServices.InputSystem.FocusProvider.UIRaycastCamera != null); 
        UIRayCastCamera = CoreServices.InputSystem.FocusProvider.UIRaycastCamera;
        // Sorting order comes from CanvasUISortingOrder, which defaults to 10, and is reset to 0
        // when the menu is torn down.
        ProcedureUICanvas.sortingOrder = CanvasUISortingOrder;
        ProcedureUICanvas.worldCamera = UIRayCastCamera; //important for ScreenSpace - Camera render , otherwise bad events
        SetCamera();
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Mirrors InitVRMenu in reverse: drops the sorting order and raycast camera binding, then
    /// hides the menus.
    /// </summary>
    private IEnumerator DeinitVRMenu()
    {
        yield return new WaitForEndOfFrame();
        if (ProcedureUICanvas == null)
            ProcedureUICanvas = ProcedureUI.GetComponent<Canvas>();
        ProcedureUICanvas.sortingOrder = 0;
        ProcedureUICanvas.worldCamera = null;
        ShowVRMenu(false);
        yield return new WaitForEndOfFrame();
    }

    public int InitDebugCont = 0;
    /// <summary>
    /// Logs the counter before incrementing it, so the first call logs 0 and the next logs 1.
    /// </summary>
    private IEnumerator InitDebug()
    {
        Debug.Log(string.Format("InitDebug {0}", InitDebugCont++));
        yield return new WaitForEndOfFrame();
    }


    private IEnumerator InitXRSubsystems()
    {
        // Waits for the XR loader to initialize, then starts its subsystems. The active loader is
        // started only when initialization produced one, and the log reports whether
        // initialization completed.
        yield return XRGeneralSettings.Instance.Manager.InitializeLoader();
        XRGeneralSettings.Instance.Manager.StartSubsystems();
        if (XRGeneralSettings.Instance.Manager.activeLoader != null)
        {
            XRGeneralSettings.Instance.Manager.activeLoader.Start();
        }
        Debug.Log(string.Format("xr loaded {0}", XRGeneralSettings.Instance.Manager.isInitializationComplete));
    }

    public void ShowVRMenu(bool state)
    {
        VRMainMenuUI.SetActive(state);
        XrUI.SetActive(state);
        ProcedureUI.SetActive(state);
    }
    /// <summary>
    /// A plain bool argument binds to the overload above, so this one runs only for a bool? value.
    /// Null flips the XR and procedure UIs from XrUI's current state (active becomes inactive) and
    /// never touches VRMainMenuUI.
    /// </summary>
    public void ShowVRMenu(bool? state)
    {
        if (!state.HasValue)
        {
            var b = XrUI.activeSelf;
            XrUI.SetActive(!b);
            ProcedureUI.SetActive(!b);
        }
        else
        {
            XrUI.SetActive(state.Value);
            ProcedureUI.SetActive(state.Value);
        }

    }
    /// <summary>
    /// Points the main menu's MainMenuControl and LookAt at the cached main camera. Does nothing
    /// unless both the camera and VRMainMenuUI exist, and skips whichever component is absent.
    /// </summary>
    void SetCamera()
    {
        Camera main = CameraCache.Main;
        if (main && VRMainMenuUI)
        {
            if (VRMainMenuUI.TryGetComponent<MainMenuControl>(out MainMenuControl menuControl))
            {
                menuControl.MainViewCamera = main;
            }

            if (VRMainMenuUI.TryGetComponent<LookAt>(out LookAt lookAt))
            {
                lookAt.LookAtTarget = main.transform;
            }
        }


    }

    public void SetVRCameraCullingMask()
    {
    }
    /// <summary>
    /// Applies the scale to the rig first, then places it through the yaw-only overload.
    /// </summary>
    public void SetVRLocation(GameObject VRPosition,Vector3 scale)
    {
        if (MrtkCameraGameObject == null)
        {
            Debug.LogWarning($"MrtkCameraGameObject == null");
            return;
        }

        MrtkCameraGameObject.transform.localScale = scale;
        SetVRLocation(VRPosition,false);
    }
    public void SetVRLocation(GameObject VRPosition, bool useRotation=false)
    {
        if (MrtkCameraGameObject == null)
        {
            Debug.LogWarning($"MrtkCameraGameObject == null");
            return;
        }

        if (!VRPosition)
        {
            Debug.LogWarning($"VRPosition == null");
            return;
        }

        
        // Lowers the rig by the head height so a head that far above the rig origin lands on
        // VRPosition. For example, a marker at (2, 1.8, 5) puts the rig at (2, 0.41, 5).
        float headHeight = 1.39f;
        Vector3 headHeightVector = new Vector3(0, headHeight, 0);

        Vector3 camMinusPos = VRPosition.transform.position - headHeightVector;

        MrtkCameraGameObject.transform.position = camMinusPos;

        // With useRotation off only yaw is copied, so a marker at (30, 90, 10) gives the rig (0,
        // 90, 0) and it stays level.
        if (useRotation)
        {
            MrtkCameraGameObject.transform.eulerAngles = VRPosition.transform.eulerAngles;
        }
        else
        {
            MrtkCameraGameObject.transform.eulerAngles = new Vector3(0, VRPosition.transform.eulerAngles.y, 0);
        }
    }

    /// <summary>
    /// Zeroes position and rotation relative to the rig's parent, not in world space.
    /// </summary>
    public void ResetPlayerLocation()
    {
        MrtkCameraGameObject.transform.localPosition = Vector3.zero;
        MrtkCameraGameObject.transform.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// A missing or destroyed cue clears the pointer target, the same as HideCue.
    /// </summary>
    public void ShowCue(GameObject cue)
    {
        if (cue)
        {
            pointerToObject.LookAtObject = cue.transform;
        }
        else
        {
            pointerToObject.LookAtObject = null;
        }

    }

    public void HideCue()
    {
        pointerToObject.LookAtObject = null;
    }

    private VRSystem GetSystem()
    {
        return null;
    }

    /// <summary>
    /// Ignores the request only while a start is in progress; otherwise the start sequence runs
    /// again whatever the current state.
    /// </summary>
    public void ActiveVRSystem()
    {
        if (IsVRSystemInitialing == true)
        {
            Debug.Log("VRSystem is initialing");
            return;
        }

            StartCoroutine(StartVRSystem());
    }

    public void DeactiveVRSystem()
    {
        StartCoroutine(StopVRSystem());
    }


    public IEnumerator StopVRSystem()
    {
        // Clears the initialising flag at once, then tears down the menu, camera rig and toolkit,
        // the reverse of StartVRSystem.
        IsVRSystemInitialing = false;
        yield return new WaitForEndOfFrame();
        yield return DeinitVRMenu();
        yield return new WaitForEndOfFrame();
        yield return DeinitMixedRealityPlaySpace();
        yield return new WaitForEndOfFrame();
        yield return DeinitMixedRealityToolkit();
        yield return new WaitForEndOfFrame();

        // XR subsystems are stopped and the loader deinitialized only if XR initialization had
        // completed. The saved scene camera and extract tools are then restored when those objects
        // exist.
        if (XRGeneralSettings.Instance.Manager.isInitializationComplete)
        {
            XRGeneralSettings.Instance.Manager.StopSubsystems();
            XRGeneralSettings.Instance.Manager.DeinitializeLoader();
        }

        if(TempCamera)
        {
            TempCamera.gameObject.SetActive(true);
        }

        if (ExtractManager.Instance)
        {
            ExtractManager.Instance.SetExtractToolsState(false);
            ExtractManager.Instance.ResetAllExtractTools();
        }
    }

    /// <summary>
    /// Returns true when the XR manager holds at least one active loader. Any exception while
    /// reading it is logged and treated as false.
    /// </summary>
    public static bool IsVRSystemActiveLoader()
    {
        try
        {
            if (XRGeneralSettings.Instance.Manager.activeLoaders.Count == 0)
            {
                return false;
            }

            return true;
        }
        catch (Exception ex)
        {
            Debug.LogError("Error in IsVRConnectedAndInitialized " + ex.Message);
            return false;
        }
    }

}
