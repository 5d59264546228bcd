using SELVEVIK;
using SELVEVIK.XR;
using SELVEVIK.RuntimeManagment.VR;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 037's XR pieces: placing the twin in AR (the placer follows the view's ray to the floor and
/// carries the scene root; the place button ends it) and the mixed reality state.
/// </summary>
public class Part037XrTests
{
    [Fact]
    public void ARPlacementCarriesTheModelToWhereTheViewMeetsTheFloor_AndThePlaceButtonLeavesItThere()
    {
        Frontline.ScriptableData.Variables.ScriptableVariable<Transform> mainModel = null;
        using var host = new Part037Host(false, () => new[]
        {
            Part037Host.NamedVariable("All Object Tracking Managers", new System.Collections.Generic.List<ObjectTrackingManager>()),
            Part037Host.NamedVariable("Is Procedure Open Variable", false), Part037Host.NamedVariable("Main Model Start Position", Vector3.zero),
            mainModel = (Frontline.ScriptableData.Variables.ScriptableVariable<Transform>)Part037Host.NamedVariable<Transform>("Main Model Transform"),
        });
        TestHost.NewThemeManager();
        var model = new GameObject("Pump");
        mainModel.Value = model.transform;
        var part = new GameObject("Housing");
        part.transform.SetParent(model.transform, false);
        part.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(-0.5f, 0, -0.5f), new Vector3(0.5f, 1, 0.5f) } };
        part.AddComponent<MeshRenderer>();
        Part037Host.Add<SELVEVIK.Managers.ZeroStateManager>("Zero State", ("ResetOnStart", false)).RuntimeSetup(model);
        var device = model.AddComponent<SELVEVIK.RuntimeManagment.Device>();
        device.MainLocation = new SELVEVIK.RuntimeManagment.Device.Location { Position = model, ZDistance = 10 };
        var root = Part037Host.Add<SceneRoot>("Scene Root");
        model.transform.SetParent(root.transform, false);
        Part037Host.Add<UIData>("UI Data", ("SceneData", new UIData.SceneDataContainer { MainModel = model, MainDevice = device, CameraDummy = new GameObject("Camera Dummy", typeof(Camera)) }));
        new GameObject("UI Data UI Manager").AddComponent<UIDataUIManager>();
        var floor = new GameObject("Floor").AddComponent<BoxCollider>();
        floor.size = new Vector3(100, 0.1f, 100);
        floor.transform.position = new Vector3(0, -0.05f, 0);
        floor.gameObject.layer = 31;

        // The headset's view: 1.6 m up, looking 45 degrees down.
        var view = new GameObject("AR Camera").AddComponent<Camera>();
        view.transform.position = new Vector3(0, 1.6f, 0);
        view.transform.eulerAngles = new Vector3(45, 0, 0);
        var xrObject = new GameObject("XR Manager", typeof(RectTransform));
        xrObject.SetActive(false);
        var xr = xrObject.AddComponent<RuntimeXrManager>();
        xr.SupportArSystemType = SupportXrSystemType.A6;
        xr.RaycastCamera = view;
        xr.ArPlacer = new GameObject("AR Placer");
        // The placement ray meets only the surfaces the headset maps (their layer), not the model.
        xr.RaycastLayerMask = 1 << 31;
        xr.RaycastDefaultDistance = 10f;
        Part037Host.WireAssets(xr);
        Part037Host.NewEvents(xr);
        Part037Host.FillViews(xr);
        // The tracking mode buttons are toggles.
        Part037Host.Get<FrontlineButton>(xr, "manualModeButton").isToggle = true;
        Part037Host.Get<FrontlineButton>(xr, "objectDetectionModeButton").isToggle = true;
        xrObject.SetActive(true);
        Player.RunFrames(3);

        var placing = Part037Host.Asset<Frontline.ScriptableData.Variables.ScriptableVariable<bool>>(xr, "isPlacingAr");
        Part037Host.Asset<Frontline.ScriptableData.Events.ScriptableEvent>(xr, "startARPlacementEvent").Event.Invoke();
        Player.RunFrames(5);
        Assert.True(placing.Value);
        Assert.True(xr.ArPlacementUIHolder.activeSelf);
        Assert.Equal(1.6f, xr.ArPlacer.transform.position.z, 2);
        Assert.Equal(0f, xr.ArPlacer.transform.position.y, 2);
        Assert.Equal(1.6f, root.transform.position.z, 2);

        Part037Host.Get<FrontlineButton>(xr, "placementButton").Click();
        Player.RunFrames(3);
        Assert.False(placing.Value);
        Assert.False(xr.ArPlacementUIHolder.activeSelf);
        Vector3 placed = root.transform.position;
        view.transform.eulerAngles = new Vector3(30, 0, 0);
        Player.RunFrames(3);
        Assert.Equal(placed, root.transform.position);

        // On a phone (mobile AR) the ray starts at the touch point, the screen's middle until a touch:
        // now 30 degrees down, it meets the floor 1.6 / tan(30) m ahead.
        xr.SupportArSystemType = SupportXrSystemType.MobileAR;
        Part037Host.Asset<Frontline.ScriptableData.Events.ScriptableEvent>(xr, "startARPlacementEvent").Event.Invoke();
        Player.RunFrames(5);
        Assert.True(placing.Value);
        Assert.True(Vector3.Distance(new Vector3(0, 0, 2.771f), xr.ArPlacer.transform.position) < 0.01f, xr.ArPlacer.transform.position.ToString());
    }
}
