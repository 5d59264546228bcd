using SELVEVIK;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Tools;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// the script is designed to set main camera transforms and SELVEVIK camera manager and all needed settings
/// derives from it's parent which is attached to camera game object in the scene tree
/// this task is done on start
/// Sets Main Camera Transform and post effects on start during Start(), also sets as active
/// </summary>
public class SetCameraOnStart : MonoBehaviour
{
    private Camera DummyCamera;
    private Camera MainCamera;
    public bool IsActive = false;



    [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<Transform>  procedureCameraAttachTransform;
    [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<List<camera>> cameras; 
    [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<camera> mainCameraManager;
    private GameObject DummyCameraObject;
    private float zDistance = 3.5f;

    private Dictionary<Camera, int> origCullingMasks = new Dictionary<Camera, int>();

    public static bool setPostProc = true;
    public static List<Camera> additionalCameras = new List<Camera>();

    private void Start()
    {
        if (!GetCameras())
        {
            Debug.LogWarning("Couldn't set cameras");
            return;
        }
        if (IsActive)
        {
            CopyCamera();
        }
        // Runs after the copy so the dummy only marks the start pose and never renders; if the
        // cameras are not found the method returns first and the dummy stays enabled.
        DummyCamera.enabled = false;
    }

    /// <summary>
    /// Copies the dummy camera state (position, layers, and posteffects) to the main camera
    /// also chenges some additional cameras layer masks (stationed cameras , eg for view mask )
    /// </summary>
    private void CopyCamera()
    {
        // The main camera is placed zDistance ahead of the dummy along its view, e.g. 3.5 units
        // forward from the dummy's position.
        mainCameraManager.Value.transform.position = DummyCamera.transform.position + DummyCamera.transform.forward * zDistance;
        mainCameraManager.Value.transform.rotation = DummyCamera.transform.rotation;

        // remove unneeded layers
        int mask = LayersManager.RemoveFromLayerMask(DummyCamera.cullingMask, LayersManager.Layer.IsoLayer, LayersManager.Layer.PartIsoLayer, LayersManager.Layer.DrawingLayer);
        // add all imp layers for the camera to work (as required by functionality)
        mask = LayersManager.AddToLayerMask(mask, LayersManager.Layer.CullingMediumMain, LayersManager.Layer.CullingSmallMain);

        // The main camera keeps the dummy's layers minus the iso, part-iso and drawing layers,
        // plus both main culling layers.
        mainCameraManager.Value.MainCamera.cullingMask = mask;


        // additionalCameras is static, so cameras registered by any component are changed here and
        // restored in OnDestroy.
        foreach (var additionalCamera in additionalCameras)
        {
            if (additionalCamera != null)
            {
                // Only the first original mask is worth keeping; if CopyCamera ran twice this
                // entry would be overwritten with an already changed mask.
                origCullingMasks[additionalCamera] = additionalCamera.cullingMask;

                // remove unneeded layers
                int additionalMask = LayersManager.RemoveFromLayerMask(mask, LayersManager.Layer.SpatialPoint); // removed spatial point as required by fucntionality (spatail points lines handles)
                                                                                                                             // add all imp layers for the camera to work (as required by functionality)
                additionalMask = LayersManager.AddToLayerMask(additionalMask, LayersManager.Layer.DrawingLayer);
                // Additional cameras reuse the main mask without the spatial point layer but with
                // the drawing layer.
                additionalCamera.cullingMask = additionalMask;
            }
        }

        var postLayer = DummyCamera.GetComponent<PostProcessLayer>();


        // disable the dummy post camera
        if (postLayer)
        {
            // Disabled so the dummy's post effects do not apply alongside the main camera's.
            postLayer.enabled = false;
        }

        //add missing
        if (mainCameraManager.Value.MainCamera.gameObject.GetComponent<AudioListener>() == null)
        {
            mainCameraManager.Value.MainCamera.gameObject.AddComponent<AudioListener>();
        }

        // apply post to main camera
        PostProcessLayer _newPostLayer = mainCameraManager.Value.MainCamera.gameObject.GetComponent<PostProcessLayer>();

        // Settings are copied only when both cameras have a PostProcessLayer; otherwise the main
        // camera keeps its own.
        if(_newPostLayer && postLayer)
        {
            // Kept disabled while its settings change and re-enabled one frame later.
            _newPostLayer.enabled = false;
            _newPostLayer.volumeLayer = postLayer.volumeLayer;
            _newPostLayer.debugLayer = postLayer.debugLayer;
            _newPostLayer.antialiasingMode = postLayer.antialiasingMode;

            _newPostLayer.subpixelMorphologicalAntialiasing.quality = postLayer.subpixelMorphologicalAntialiasing.quality;

            _newPostLayer.stopNaNPropagation = postLayer.stopNaNPropagation;
            _newPostLayer.fog.enabled = postLayer.fog.enabled;
            _newPostLayer.fog.excludeSkybox = postLayer.fog.excludeSkybox;

            // Volumes are now blended from the main camera's position, not the dummy's.
            _newPostLayer.volumeTrigger = _newPostLayer.transform;

            // When setPostProc is false the main camera's post layer stays disabled.
            if (setPostProc)
            {
                Functions.instance.CallInXFrames(
                () => _newPostLayer.enabled = true,
                1);
            }
        }
        // The main device, if any, moves to its main location with zero duration.
        SingletonMonoBehavior<UIDataUIManager>.Instance.UIData.SceneData.MainDevice?.MoveToMainLocation(0f);

        // Runs last, after position, rotation and layers are set.
        RuntimeSceneManager.Instance.SetMainCameraStartingPosition();
    }

    /// <summary>
    /// for security and fallback plan, destory all dummy camera childs (incase something was attached by parent storted in scriptable object couldn't load
    /// or some other parent still referenced to it)
    /// and post proces if was assigned by someting
    /// </summary>
    private void ClearDummyCamera()
    {
        foreach (Transform child in DummyCamera.transform)
        {
            // Destroy is deferred to the end of the frame, so children are still present during
            // this loop.
            Destroy(child.gameObject);
        }

        PostProcessLayer newPostLayer = DummyCamera.gameObject.GetComponent<PostProcessLayer>();
        if (newPostLayer != null)
        {
            newPostLayer.enabled = false;
        }
    }

    /// <summary>
    /// get cameras..
    /// </summary>
    /// <returns></returns>
    private bool GetCameras()
    {
        /*
         * get the dummy camera the camera that was setup by the engineer as the start camera position
         */
        DummyCamera = GetCameraDummy();
        // A false result stops Start before the dummy camera is used.
        if (DummyCamera == null)
        {
            return false;  // Early return if dummy camera is null
        }

        // Get the main camera
        MainCamera = GetMainCamera();
        if (MainCamera == null)
        {
            return false; //  Early return if main camera is null
        }

        return true; // Return true if both cameras are successfully retrieved
    }

    private Camera GetCameraDummy()
    {
        // Without a UIData instance the dummy comes from the scriptable transform, which must then
        // be assigned.
        if (SingletonMonoBehavior<UIData>.Instance == null)
        {
            DummyCameraObject = procedureCameraAttachTransform.Value.gameObject;
        }
        else
        {
            try
            {
                DummyCameraObject = SingletonMonoBehavior<UIData>.Instance.SceneData.CameraDummy;
            }
            catch (System.Exception)
            {
                Debug.LogError("Couldn't get camera dummy");
                // The error is logged and then rethrown, so Start is aborted.
                throw;
            }
        }

        if (DummyCameraObject == null)
        {
            return null;
        }
        // Null when the dummy object carries no Camera component.
        return DummyCameraObject.GetComponent<Camera>();
    }

    private camera GetMainCameraManager()
    {
        // The first entry that has a MainCamera; null if none does.
        return cameras.Value.Find((camera) => camera.MainCamera != null);
    }
    private Camera GetMainCamera()
    {
        // Writes the shared variable even when null, so other readers see the failed lookup too.
        mainCameraManager.Value = GetMainCameraManager();
        if (mainCameraManager.Value == null)
        {
            return null;
        }
        return mainCameraManager.Value.MainCamera;
    }

    /// <summary>
    /// restores culling masks
    /// </summary>
    private void OnDestroy()
    {
        // dynamically add back the old camera culling masks
        foreach (var origCullingMask in origCullingMasks)
        {
            var mainCam = origCullingMask.Key;
            var key = origCullingMask.Value;
            // Skips cameras already destroyed; Unity's bool check treats them as missing.
            if (mainCam)
            {
                mainCam.cullingMask = key;
            }
        }


        // The dummy camera object is destroyed together with this component.
        Destroy(DummyCameraObject);
    }
}
