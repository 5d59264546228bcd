using Frontline.ScriptableData.Events;
using SELVEVIK.RuntimeManagment.Managers;
using UnityEngine;

/// <summary>The start's builder of the digital twin scene (build index 4, "DigitalTwinViewerScene", loaded additively).</summary>
public static partial class Program
{
    /// <summary>
    /// What the twin scene holds: the camera rig (the engine camera with the project's camera
    /// controller), the scene's references (SceneRefs, whose canvas the twin editor opens in), the
    /// runtime scene manager and the exit controller that closes the scene. A part adds its objects in
    /// <see cref="AddDigitalTwinViewerObjects"/>.
    /// </summary>
    public static void BuildDigitalTwinViewerScene()
    {
        GameObject cameras = new GameObject("Cameras");
        GameObject cameraObject = Child("Main Camera", cameras.transform);
        cameraObject.AddComponent<Camera>();
        var cameraRig = cameraObject.AddComponent<SELVEVIK.RuntimeManagment.camera>();
        var canvas = new GameObject("Digital Twin Canvas", typeof(RectTransform)).AddComponent<Canvas>();

        var runtime = new GameObject("Runtime Scene Manager").AddComponent<RuntimeSceneManager>();
        runtime.MainCamera = cameraRig;
        runtime.ActiveCamera = cameraRig;

        var refs = new GameObject("Scene Refs").AddComponent<SceneRefs>();
        refs.runtimeSceneManager = runtime;
        refs.mainCanvas = canvas;
        refs.camerasHolder = cameras;

        var exit = new GameObject("Exit Digital Twin").AddComponent<ExitDigitalTwinController>();
        Wire(exit, "onExitDigitalTwin", new ScriptableEventListener(Asset<ScriptableEvent>("Exit Digital Twin Event")));

        AddDigitalTwinViewerObjects(canvas);
        Complete(DigitalTwinViewerSceneName);
    }

    /// <summary>The objects the parts' jobs add to the twin scene, beside the frame above.</summary>
    private static void AddDigitalTwinViewerObjects(Canvas canvas)
    {
        // Part 029 A-D: the twin's devices.
        new GameObject("Device Manager").AddComponent<DeviceManager>();
        // Part 029 M-Q: the twin's placement (tracking helper and the tutorial's holder) and the
        // tools a procedure's interactions use.
        new GameObject("Object Tracking Helper").AddComponent<ObjectTrackingHelper>();
        Add<ObjectTrackingHelperRefHolder>(canvas.gameObject, "Placement Tutorial");
        new GameObject("Procedure Tools").AddComponent<ProcedureToolInteractionController>();
        // Part 037 A-F: the twin's UI, explode, animation builder and tools.
        AddPart037TwinObjects(canvas);
    }
}
