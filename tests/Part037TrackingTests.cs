using System.Collections.Generic;
using Microsoft.MixedReality.Toolkit.UI;
using Microsoft.MixedReality.Toolkit.UI.BoundsControl;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.RuntimeManagment.VR;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 037: placing the model in AR: a tracker's manual placement and its end, and content kept on
/// an image target as the device reports the image's pose (the test gives the poses the AR device
/// would); and measuring a distance on the model with two clicks.
/// </summary>
public class Part037TrackingTests
{
    [Fact]
    public void ManualPlacement_ShowsTheTrackersShellToMove_AndEndingThePlacementKeepsThisTrackerAsPlacedAndHidesIt()
    {
        Player.Reset();
        List<string> errors = CollectErrors();
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        SceneObject<UIThemeManager>("UI Theme Manager", themes => SetField(themes, "themes", new List<Theme> { Program.Asset<Theme>(UIThemeManager.LightThemeName) }));
        var xr = SceneObject<RuntimeXrManager>("XR Manager");
        // The twin's main model.
        var pump = new GameObject("Pump");
        pump.AddComponent<SELVEVIK.Tools.InteractableObject>();
        Frontline.ScriptableData.GlobalScriptableData.GetScriptableVariable<Transform>("Main Model Transform").Do(model => model.Value = pump.transform);
        var shell = GameObject.CreatePrimitive(PrimitiveType.Cube);
        shell.name = "Tracking Shell";
        shell.transform.SetParent(pump.transform, false);
        shell.SetActive(false);
        var bounds = new GameObject("Bounds").AddComponent<BoxCollider>();
        bounds.transform.SetParent(pump.transform, false);
        var tracker = SceneObject<ObjectTrackingManager>("Pump Tracker", t =>
        {
            t.BoundsTransform = pump;
            t.RootTransform = t.ObjectPlacer = pump.transform;
            t.BoundsOverride = bounds;
            t.SubMeshes = new[] { shell.GetComponent<MeshFilter>() };
        });
        Player.RunFrames(2);
        Assert.Contains(tracker, SELVEVIK.Static.ApplicationConfig.AllObjectTrackingManagers);
        Assert.NotNull(pump.GetComponent<BoundsControl>());

        // The placement menu's manual placement.
        tracker.SetThisAsActiveTracker();
        tracker.SetManualSate(true);
        Assert.True(tracker.IsTracking);
        Assert.True(shell.activeSelf);
        Assert.NotNull(pump.GetComponent<ObjectManipulator>());

        // The user places the model.
        xr.SetARPlacment(false);

        Assert.True(ObjectTrackingManager.LastManuallyPlacedTracker.Match(placed => placed == tracker, () => false));
        Assert.False(tracker.IsTracking);
        Assert.False(shell.activeSelf);
        Player.RunFrames(1);
        Assert.Null(pump.GetComponent<ObjectManipulator>());
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }

    /// <summary>
    /// The placement settings panel: it opens showing the active tracker's settings, its continuous
    /// tracking switch sets the tracker's, and the placement's end (it shows in the placement HUD) closes it.
    /// </summary>
    [Fact]
    public void PlacementSettings_ShowTheActiveTrackersState_SetItsContinuousTracking_AndCloseWhenThePlacementEnds()
    {
        LoadTwinScene();
        var pump = new GameObject("Pump");
        pump.AddComponent<SELVEVIK.Tools.InteractableObject>();
        Frontline.ScriptableData.GlobalScriptableData.GetScriptableVariable<Transform>("Main Model Transform").Do(model => model.Value = pump.transform);
        var bounds = new GameObject("Bounds").AddComponent<BoxCollider>();
        bounds.transform.SetParent(pump.transform, false);
        var tracker = SceneObject<ObjectTrackingManager>("Pump Tracker", t =>
        {
            t.BoundsTransform = pump;
            t.RootTransform = t.ObjectPlacer = pump.transform;
            t.BoundsOverride = bounds;
            t.SubMeshes = new MeshFilter[0];
            t.DoAutoPlace = true;
        });
        tracker.SetThisAsActiveTracker();
        // AR is open and a placement starts: the placement HUD shows its container with the settings.
        var hud = Object.FindObjectOfType<SELVEVIK.Module.ObjectTargetPlayer.ARPlacementViewer>();
        Get<Frontline.ScriptableData.Variables.ScriptableVariable<bool>>(hud, "isAROpen").Value = true;
        var placing = Get<Frontline.ScriptableData.Variables.ScriptableVariable<bool>>(hud, "isPlacingAr");
        placing.Value = true;
        var panel = hud.GetComponentInChildren<PlacementSettingsViewer>();
        FrontlineButton settings = Get<FrontlineButton>(panel, "settingsToggle"), continuous = Get<FrontlineButton>(panel, "continuousTrackingToggle");
        Assert.True(Get<FrontlineButton>(panel, "autoPlaceToggle").isOn);
        Assert.False(Get<GameObject>(panel, "settingsPanelHolder").activeSelf);

        settings.isOn = true;
        Assert.True(Get<GameObject>(panel, "settingsPanelHolder").activeSelf);
        continuous.isOn = true;
        Assert.True(tracker.IsContinousTracking);

        // The placement ending hides the container and closes the settings.
        placing.Value = false;
        Assert.False(settings.isOn);
        Assert.False(Get<GameObject>(panel, "settingsPanelHolder").activeInHierarchy);
    }

    [Fact]
    public void ImageTarget_PutsItsContentAtTheFoundImageWithItsOffset_AndFollowsTheImageOnlyWhilePlacing()
    {
        Player.Reset();
        var xr = SceneObject<RuntimeXrManager>("XR Manager");
        var content = new GameObject("Valve Panel").transform;
        var target = SceneObject<ImageTargetManager>("Valve Image", image => image.AttachedTransform = content);
        // The panel stands a metre in front of the printed image.
        content.position = new Vector3(0, 0, 1);

        // The device finds the image five metres to the right, turned a quarter to the right.
        target.OnTargetFound(new Vector3(5, 0, 0), new Vector3(0, 90, 0));
        Assert.True(content.position == new Vector3(6, 0, 0), content.position.ToString());

        xr.IsPlacingArContent = true;
        target.OnPoseUpdated(new Vector3(0, 0, 5), Vector3.zero);
        Assert.True(content.position == new Vector3(0, 0, 6), content.position.ToString());

        xr.IsPlacingArContent = false;
        target.OnPoseUpdated(new Vector3(9, 9, 9), Vector3.zero);
        Assert.True(content.position == new Vector3(0, 0, 6), content.position.ToString());
    }

    [Fact]
    public void MeasureTool_TheFirstClickFixesTheStart_TheSecondTheEnd_AndTheDistanceIsShown()
    {
        Player.Reset();
        Player.SetScreen(800, 600);
        var camera = new GameObject("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        // A wall of the model, two units in front of the origin.
        var wall = GameObject.CreatePrimitive(PrimitiveType.Cube);
        wall.transform.position = new Vector3(0, 0, 2);
        wall.transform.localScale = new Vector3(20, 20, 1);
        var marker = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        marker.layer = (int)LayersManager.Layer.SpatialPoint;
        Player.AsPrefab(marker);
        var label = new GameObject("Label").transform;
        var tool = SceneObject<MeasureTool>("Measure Tool", measure =>
        {
            measure.pointPrefab = marker;
            measure.sizeText = Child("Size", label).AddComponent<TMPro.TextMeshPro>();
            measure.OnChange = new UnityEngine.Events.UnityEvent();
        });

        // The toolbar's measure toggle, then the pointer moves over the wall and clicks twice.
        tool.ToggleMeasure(true);
        Player.SetMouse(new Vector2(400, 300));
        Player.PressMouseButton(0);
        Player.Step();
        Player.ReleaseMouseButton(0);
        Player.Step();
        Player.SetMouse(new Vector2(600, 300));
        Player.Step();
        Player.PressMouseButton(0);
        Player.Step();
        Player.ReleaseMouseButton(0);
        // The pointer leaves; the ended measure stays.
        Player.SetMouse(new Vector2(100, 100));
        Player.RunFrames(2);

        Assert.True(tool.startPoint.transform.position == new Vector3(0, 0, 1.5f), tool.startPoint.transform.position.ToString());
        float distance = tool.endPoint.transform.position.x;
        Assert.True(distance > 0 && tool.endPoint.transform.position.z == 1.5f);
        Assert.Equal(distance.ToString("0.000"), tool.sizeText.text);
        Assert.True(tool.measureLine.activeSelf);
    }
}
