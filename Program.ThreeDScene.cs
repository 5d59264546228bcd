using SELVEVIK.RuntimeManagment.Managers;
using UnityEngine;

/// <summary>The start's builder of the 3D scene (build index 2): a 3D procedure, the procedure editor's preview.</summary>
public static partial class Program
{
    /// <summary>
    /// What the 3D scene holds: its camera rig, event system and canvas, the runtime scene manager,
    /// and the procedure runtime that plays the procedure there (the flow controller, the session
    /// manager, the step panel and the player controls). A part adds its objects in
    /// <see cref="AddThreeDObjects"/>.
    /// </summary>
    public static void BuildThreeDScene()
    {
        Canvas canvas = SceneFrame();
        var cameraRig = Camera.main.gameObject.AddComponent<SELVEVIK.RuntimeManagment.camera>();
        var runtime = new GameObject("Runtime Scene Manager").AddComponent<RuntimeSceneManager>();
        runtime.MainCamera = cameraRig;
        runtime.ActiveCamera = cameraRig;

        AppManagers();
        GameObject procedures = new GameObject("Procedure Runtime");
        Add<ProcedureFlowController>(procedures);
        Add<ProcedureSessionRuntimeManager>(procedures);
        var node = Add<ProcedureNodeViewer>(canvas.gameObject, "Procedure Node");
        Part<PictureTaker>(node, "pictureTaker");
        node.is3DProcedure = true;
        // A typed step's hint shows in the field's placeholder.
        Part<FrontlineInputField>(node, "userInputField");
        PlayerControls(canvas);

        AddThreeDObjects(canvas);
        UIManagers(ThreeDSceneName, canvas);
        Complete(ThreeDSceneName);
    }

    /// <summary>The objects the parts' jobs add to the 3D scene, beside the frame above.</summary>
    private static void AddThreeDObjects(Canvas canvas)
    {
        // Part 037: the step's media panel (pictures, videos, PDFs of the active node), its
        // full-screen video page, and the cache of spoken steps.
        GameObject media = Child("Node Media Viewer", canvas.transform, false);
        media.AddComponent<UnityEngine.UI.VerticalLayoutGroup>();
        var viewer = media.AddComponent<NodeMediaViewer>();
        viewer.VideoControlsViewer = Child("Video Controls", media.transform, false).AddComponent<VideoControlsViewer>();
        viewer.nextMediaButtons = new System.Collections.Generic.List<FrontlineButton> { Add<FrontlineButton>(media, "Next") };
        viewer.backMediaButtons = new System.Collections.Generic.List<FrontlineButton> { Add<FrontlineButton>(media, "Back") };
        viewer.OnLoadAttachment = new UnityEngine.Events.UnityEvent();
        media.AddComponent<VideoPlayPage>().newParent = canvas.transform;
        media.SetActive(true);
        new GameObject("TTS Cache").AddComponent<SELVEVIK.TTSCache>();

        // Part 032: the procedures' script engine.
        FLCodeObjects();
        // Part 037 S-Z: the static interactions.
        AddPart037SZThreeDObjects();
        // Part 037 G-O: the cloud speech service the step's text-to-speech asks, and the device's
        // operations panel (its custom buttons).
        new GameObject("Google Cloud Network Manager").AddComponent<GoogleCloudNetworkManager>();
        OperationsPanel(canvas);
        // The editor's preview: the procedure set before the scene loads plays on start.
        AddProcedurePreviewObjects(canvas);
    }

    /// <summary>Part 037 G-O: the operations panel with its custom button's prefab.</summary>
    private static void OperationsPanel(Canvas canvas)
    {
        Wire(Add<OperationsPanelViewer>(canvas.gameObject, "Operations Panel"), "customButtonPrefab", Prefab<OperationsCustomButtonViewer>("Custom Button", viewer =>
        {
            var button = viewer.transform.Find("button").GetComponent<FrontlineButton>();
            button.textRef = Child("Text", button.transform).AddComponent<FrontlineText>();
        }));
    }
}
