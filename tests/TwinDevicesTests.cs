using System.Linq;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.Managers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The twin's devices from the start: Ana signed in through the login page opens the seed's twin
/// ("Pump digital twin") from the knowledge base; its device menu lists the pump's components and
/// locations and offers its custom button.
/// </summary>
public class TwinDevicesTests
{
    private static string Name(KnowledgeBaseItemViewer item) => item.GetComponentsInChildren<FrontlineText>(true).First(text => text.name == "itemName").text;

    /// <summary>Clicks the knowledge base's card of that name once it is listed.</summary>
    private static void OpenCard(string name)
    {
        Assert.True(Player.RunUntil(() => Object.FindObjectsOfType<KnowledgeBaseItemViewer>().Any(item => Name(item) == name), 3000));
        var pointer = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
        ExecuteEvents.Execute(Object.FindObjectsOfType<KnowledgeBaseItemViewer>().First(item => Name(item) == name).transform.Find("backgroundButton").gameObject, pointer, ExecuteEvents.pointerClickHandler);
    }

    /// <summary>
    /// The device menu enters the twin's device: its components ("Seal kit", "Fasteners") listed, a
    /// component's row turning on and off with its parts' highlight, and its locations listed; the
    /// pointer over the menu widens it, its operations button opens the operations panel with the
    /// device's custom button "Run pump", which turns on and off.
    /// </summary>
    [Fact]
    public void TheTwinsDeviceListsItsComponentsAndLocations_AndItsCustomButtonActs()
    {
        using var session = new StartSession();
        session.SignIn();
        OpenCard("Pump maintenance");
        OpenCard("Pump digital twin");
        Assert.True(Player.RunUntil(() => GameObject.Find("Housing") != null, 3000));
        Player.RunFrames(30);
        Device pump = GameObject.Find("Pump").GetComponent<Device>();
        DeviceUI menu = Object.FindObjectOfType<DeviceUI>();
        Assert.Same(pump, menu.ActiveDevice);

        SELVEVIK.UI.UIToggle[] rows = menu.transform.Find("Components/List").GetComponentsInChildren<SELVEVIK.UI.UIToggle>();
        Assert.Equal(new[] { "Seal kit", "Fasteners" }, rows.Select(row => row.ButtonHeader.text));
        // The seal kit's row turns on with its part's highlight, and off with it on a second click.
        var highlighted = TestHost.Get<System.Collections.Generic.HashSet<GameObject>>(SELVEVIK.Managers.HighlightManager.Instance, "highlightedObjs");
        GameObject seal = GameObject.Find("Seal");
        StartSession.Click(rows[0]);
        Assert.True(Player.RunUntil(() => rows[0].ToggleRef.isOn && highlighted.Contains(seal), 3000));
        Player.RunFrames(90);
        StartSession.Click(rows[0]);
        Assert.True(Player.RunUntil(() => !rows[0].ToggleRef.isOn && !highlighted.Contains(seal), 3000));
        // The row's sync (once a second) leaves it off.
        Player.RunFrames(90);
        Assert.False(rows[0].ToggleRef.isOn);
        Assert.Equal(new[] { "1. Inlet", "2. Outlet" }, SceneRefs.instance.hotSpotsPanel.transform.Find("Hotspots List").GetComponentsInChildren<FrontlineButton>(true).Select(row => row.textRef.text));

        ExecuteEvents.Execute(menu.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
        StartSession.Click(TestHost.Get<FrontlineButton>(menu, "operationsButton"));
        GameObject operations = menu.GetOperationsPanel();
        Assert.True(Player.RunUntil(() => operations.activeSelf, 3000));
        TeldazoButton run = operations.GetComponentsInChildren<TeldazoButton>().Single();
        Assert.Equal("Run pump", run.textRef.text);
        StartSession.Click(run);
        Assert.True(pump.CustomButtons[0].IsOn);
        StartSession.Click(run);
        Assert.False(pump.CustomButtons[0].IsOn);
    }
}
