using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.Managers;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 037's subsystems list in the twin's parts and subsystems menu: the main device's
/// subsystems and their components as a collapsed tree, a subsystem's switch entering it through
/// the subsystems manager (SubsystemsList, SubSystemListItemViewer).
/// </summary>
public class Part037SubsystemsListTests
{
    /// <summary>A prefab asset of the script, its elements blank, as the list's fields name one.</summary>
    private static T Prefab<T>(string name, System.Action<T> elements = null) where T : Component
    {
        var root = new GameObject(name, typeof(RectTransform));
        T viewer = root.AddComponent<T>();
        Part037SzHost.Complete(viewer);
        elements?.Invoke(viewer);
        Player.AsPrefab(root);
        return viewer;
    }

    [Fact]
    public void TheListShowsTheSubsystemsTree_AndASubsystemsSwitchEntersIt()
    {
        using var host = new Part037Host(false, Part037TwinRuntimeTests.TwinGlobals);
        Part037TwinRuntimeTests.Twin twin = Part037TwinRuntimeTests.NewTwin();
        var main = twin.Model.gameObject.AddComponent<Device>();
        main.DeviceCompenents = new Device.DeviceCompenent[0];
        main.MainLocation = new Device.Location { Name = "Overview", Position = new GameObject("Overview Target"), ZDistance = 10, CameraSpeedTime = 0.2f,
            OnMoveToLocation = new UnityEngine.Events.UnityEvent(), OnMoveFromLocation = new UnityEngine.Events.UnityEvent() };
        var seal = new Device.DeviceCompenent { CompenentName = "Seal ring", CompenentParts = new[] { twin.Seal.gameObject } };
        var cartridge = Part037Host.Add<Device>("Seal Cartridge", ("DeviceElements", new List<GameObject> { twin.Seal.gameObject }),
            ("DeviceCompenents", new[] { seal }), ("MainLocation", main.MainLocation));
        UIData.Instance.SceneData.MainDevice = main;
        main.SubDevices = new List<Device> { cartridge };
        var subsystems = Part037Host.Scene<SubSystemsManager>("Sub Systems Manager");
        Player.RunFrames(2);

        // The list in the menu's subsystems panel, its switches invoking the manager's events.
        var listObject = new GameObject("Subsystems List", typeof(RectTransform));
        listObject.SetActive(false);
        var list = listObject.AddComponent<SubsystemsList>();
        list.Parameters.Content = TestHost.Child("Content", listObject.transform).GetComponent<RectTransform>();
        list.Parameters.ItemPrefab = Prefab<RecyclableItemHolderViewer>("Subsystem Row", row =>
        {
            var collapse = Part037Host.Get<FrontlineButton>(row, "collapseToggle");
            collapse.isToggle = true;
            collapse.iconRef = TestHost.Child("Icon", collapse.transform).AddComponent<FrontlineIcon>();
        }).GetComponent<RectTransform>();
        // The row's switch is a toggle in the prefab; each row's drawing makes it a toggle or a button.
        Part037Host.Set(list, "viewerPrefab", Prefab<SubSystemListItemViewer>("Subsystem Item", item => Part037Host.Get<TeldazoButton>(item, "turnOnSystemButton").isToggle = true));
        Part037Host.Set(list, "onSubsystemToggleChanged", new ScriptableEventInvoker<Device, bool>(Part037Host.Asset<ScriptableEvent<Device, bool>>(subsystems, "onSubSystemStateChanged")));
        Part037Host.Set(list, "activeDevice", Part037Host.Asset<ScriptableVariable<Device>>(subsystems, "activeDevice"));
        Part037Host.WireAssets(list);
        listObject.SetActive(true);
        Player.RunFrames(3);

        SubSystemListItemViewer Row(string name) => list.GetComponentsInChildren<SubSystemListItemViewer>().Single(row => Part037Host.Get<TeldazoText>(row, "nameText").text == name);
        Assert.Equal(new[] { "Seal Cartridge" }, list.GetItems().Select(item => item.Name));
        Part037Host.Get<FrontlineButton>(Row("Seal Cartridge").GetComponentInParent<RecyclableItemHolderViewer>(), "collapseToggle").Click();
        Player.RunFrames(2);
        Assert.Equal(new[] { "Seal Cartridge", "Seal ring" }, list.GetItems().Select(item => item.Name));

        Part037Host.Get<TeldazoButton>(Row("Seal Cartridge"), "turnOnSystemButton").OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
        Player.RunFrames(2);
        Assert.Same(cartridge, Part037Host.Asset<ScriptableVariable<Device>>(subsystems, "activeDevice").Value);
        Assert.True(Part037Host.Get<TeldazoButton>(Row("Seal Cartridge"), "turnOnSystemButton").isOn);
        Assert.False(Part037Host.Get<TeldazoButton>(Row("Seal ring"), "turnOnSystemButton").isToggle);
    }
}
