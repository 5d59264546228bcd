using Frontline.ScriptableData;
using Microsoft.MixedReality.Toolkit.UI;
using Newtonsoft.Json;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 029, the XR and AR helpers: the placement tutorial skipped through its holder
/// (ObjectTrackingHelper, ObjectTrackingHelperRefHolder), a room object turned to read right from
/// the camera (ObjectMirroringResolver), an object moved by a controller drag
/// (ManipulationManager) or a hand (ObjectmanipulatorExtender), and a frame's camera matrices sent
/// between devices (Matrix4x4ConverterFixed).
/// </summary>
public class Part029XrToolsTests
{
    [Fact]
    public void ObjectTrackingHelper_SkippingThePlacementTutorialEndsItAndRecordsWhen()
    {
        Player.Reset();
        var assets = new Part029Assets();
        GameObject helperObject = new GameObject("Object Tracking Helper");
        helperObject.SetActive(false);
        var helper = assets.Wire(helperObject.AddComponent<ObjectTrackingHelper>());
        helper.RequiresTuorial = true;
        GameObject holderObject = new GameObject("Placement Tutorial Holder");
        holderObject.SetActive(false);
        var holder = assets.Wire(holderObject.AddComponent<ObjectTrackingHelperRefHolder>());
        bool done = false;
        holder.OnTotrialDone.AddListener(() => done = true);
        helperObject.SetActive(true);
        holderObject.SetActive(true);
        Player.Step();
        PlayerPrefs.DeleteKey("LastPlacementTutorial");

        Raise(assets.ByName["skipPlacementTutorialEvent"]);

        Assert.True(done);
        Assert.False(helper.RequiresTuorial);
        Assert.True(PlayerPrefs.HasKey("LastPlacementTutorial"));
        Assert.True(assets.Variable<bool>("isPlacementTutorialPanelOpen").Value);
    }

    [Fact]
    public void ObjectMirroringResolver_MirrorsAnObjectTheCameraSeesFromTheFront()
    {
        Player.Reset();
        Transform camera = new GameObject("Room Camera").transform;
        GlobalScriptableData.GetScriptableVariable<Transform>("Immersive Room Main Camera").Reduce(() => null).Value = camera;
        var board = new GameObject("Whiteboard").AddComponent<ObjectMirroringResolver>();
        board.transform.localScale = new Vector3(2, 1, 1);

        camera.position = new Vector3(0, 0, 3);
        Player.Step();
        Assert.Equal(-2f, board.transform.localScale.x);

        camera.position = new Vector3(0, 0, -3);
        Player.Step();
        Assert.Equal(2f, board.transform.localScale.x);
    }

    [Fact]
    public void ManipulationManager_APushAwayMovesTheObjectAwayFromTheViewer()
    {
        Player.Reset();
        var camera = new GameObject("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -5);
        var manager = new GameObject("Handle").AddComponent<ManipulationManager>();
        manager.ManipulatedTransform = new GameObject("Panel").transform;
        int started = 0, ended = 0;
        manager.OnManipulationStartEvent = new UnityEngine.Events.UnityEvent();
        manager.OnManipulationEndedEvent = new UnityEngine.Events.UnityEvent();
        manager.OnManipulationStartEvent.AddListener(() => started++);
        manager.OnManipulationEndedEvent.AddListener(() => ended++);

        manager.ManipulateStarted();
        manager.ManipulationUpdated(new Vector3(0, 0, 2));
        manager.ManipulateEnded();

        Assert.Equal((1, 1), (started, ended));
        Assert.Equal(new Vector3(0, 0, 1), manager.ManipulatedTransform.position);
    }

    [Fact]
    public void ObjectmanipulatorExtender_LocksTheActiveMenuWhileAHandMovesTheObject()
    {
        Player.Reset();
        var assets = new Part029Assets();
        var menu = assets.Wire(new GameObject("Main Menu").AddComponent<MainMenuControl>());
        ArStandaloneAppManager.ActiveMainMenuControl = menu;
        GameObject model = new GameObject("Model");
        var manipulator = model.AddComponent<ObjectManipulator>();
        model.AddComponent<ObjectmanipulatorExtender>();
        Player.Step();

        manipulator.OnManipulationStarted.Invoke(new Microsoft.MixedReality.Toolkit.UI.ManipulationEventData());

        Assert.True(assets.Variable<bool>("isXrMainUiLocked").Value);
    }

    [Fact]
    public void Matrix4x4ConverterFixed_ACamerasMatricesCrossToThePeerUnchanged()
    {
        var frame = new SupportARFrameInformation
        {
            Camera2WorldMatrix = Matrix4x4.TRS(new Vector3(1, 2, 3), Quaternion.Euler(0, 30, 0), Vector3.one),
            ProjectionMatrix = Matrix4x4.Perspective(60, 16f / 9f, 0.1f, 100)
        };

        var received = JsonConvert.DeserializeObject<SupportARFrameInformation>(JsonConvert.SerializeObject(frame));

        Assert.Equal(frame.Camera2WorldMatrix, received.Camera2WorldMatrix);
        Assert.Equal(frame.ProjectionMatrix, received.ProjectionMatrix);
    }
}
