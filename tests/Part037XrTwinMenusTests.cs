using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Part037SzHost;

/// <summary>
/// Part 037's twin menus on the headset: the main menu's toggles opening the parts catalog panel
/// (XRDigitalTwinMainMenuViewer, XRPartsCatalogViewer) and x-raying the subsystems, a room's guest
/// losing the menu; the extract panel and the side buttons (XRExtractPanelViewer,
/// XRSideButtonsViewer).
/// </summary>
public class Part037XrTwinMenusTests
{
    private static readonly string[] MenuToggles = { "partsCatalogToggle", "subsystemsToggle", "hotSpotsToggle", "operationsToggle", "proceduresToggle", "bookmarksToggle", "xRayToggle", "extractToggle" };

    [Fact]
    public void TheHeadsetsTwinMenu_OpensThePartsCatalog_XRaysTheSubsystems_AndIsTakenFromARoomsGuest()
    {
        Player.Reset();
        AppManagers();
        Asset<ScriptableVariable<Procedure>>("activeDigitalTwin").Value = new Procedure { ProcedureName = "Pump" };
        Asset<ScriptableVariable<bool>>("supportPartsList").Value = true;
        Asset<ScriptableVariable<bool>>("supportXRay").Value = true;
        var titles = new List<string>();
        var topBar = new ScriptableEventListener<XRTopBarData>(Asset<ScriptableEvent<XRTopBarData>>("drawXRTopBarEvent"));
        topBar += data => titles.Add(data.Title);
        var xrays = new List<bool>();
        var subsystemsXRay = new ScriptableEventListener<bool>(Asset<ScriptableEvent<bool>>("subsystemsXRayChangedEvent"));
        subsystemsXRay += xrays.Add;

        var menu = SceneObject<XRDigitalTwinMainMenuViewer>("Twin Menu", viewer =>
        {
            foreach (string toggle in MenuToggles)
            {
                TestHost.SetField(viewer, toggle, Toggle(toggle, viewer.transform));
            }
        });
        var catalog = SceneObject<XRPartsCatalogViewer>("Parts Catalog");
        Player.Step();
        var partsList = Asset<ScriptableVariable<bool>>("isPartsListOpen");
        GameObject mainMenu = TestHost.Get<GameObject>(menu, "mainMenu");
        Assert.True(mainMenu.activeSelf);
        Assert.Contains("Pump", titles);
        Assert.True(TestHost.Get<FrontlineButton>(menu, "partsCatalogToggle").gameObject.activeSelf);
        Assert.False(TestHost.Get<GameObject>(catalog, "contentHolder").activeSelf);

        TestHost.Get<FrontlineButton>(menu, "partsCatalogToggle").Click();
        Assert.True(partsList.Value);
        Assert.True(TestHost.Get<GameObject>(catalog, "contentHolder").activeSelf);
        TestHost.Get<FrontlineButton>(catalog, "closeButton").Click();
        Assert.False(partsList.Value);
        Assert.False(TestHost.Get<GameObject>(catalog, "contentHolder").activeSelf);
        Player.Step();
        Assert.False(TestHost.Get<FrontlineButton>(menu, "partsCatalogToggle").isOn);

        TestHost.Get<FrontlineButton>(menu, "xRayToggle").Click();
        TestHost.Get<FrontlineButton>(menu, "xRayToggle").Click();
        Assert.Equal(new[] { true, false }, xrays);

        Asset<ScriptableVariable<bool>>("isVirtualRoomRunning").Value = true;
        Assert.False(TestHost.Get<FrontlineButton>(menu, "partsCatalogToggle").gameObject.activeSelf);
        Asset<ScriptableVariable<bool>>("isImmersiveRoomOpen").Value = true;
        Assert.False(mainMenu.activeSelf);
    }

    [Fact]
    public void TheExtractPanelTurnsExtractOnAndFollowsIt_AndTheSideButtonsAskToHideTheModelAndPlaceIt()
    {
        Player.Reset();
        AppManagers();
        var extractPanel = SceneObject<XRExtractPanelViewer>("Extract Panel", viewer => TestHost.SetField(viewer, "toggleExtractButton", Toggle("Extract", viewer.transform)));
        var side = SceneObject<XRSideButtonsViewer>("Side Buttons", viewer => TestHost.SetField(viewer, "showModelButton", Toggle("Show Model", viewer.transform)));
        var hideRequests = new List<bool>();
        var hide = new ScriptableEventListener<bool>(Asset<ScriptableEvent<bool>>("requestHideModelEvent"));
        hide += hideRequests.Add;
        int placements = 0;
        var place = new ScriptableEventListener(Asset<ScriptableEvent>("startARPlacementEvent"));
        place += () => placements++;
        Player.Step();
        var extractOn = Asset<ScriptableVariable<bool>>("isExtractOn");

        Asset<ScriptableVariable<bool>>("isExtractPanelOpen").Value = true;
        Assert.True(TestHost.Get<GameObject>(extractPanel, "contentHolder").activeSelf);
        TestHost.Get<FrontlineButton>(extractPanel, "toggleExtractButton").Click();
        Assert.True(extractOn.Value);
        extractOn.Value = false;
        Player.Step();
        Assert.False(TestHost.Get<FrontlineButton>(extractPanel, "toggleExtractButton").isOn);

        TestHost.Get<FrontlineButton>(side, "showModelButton").Click();
        TestHost.Get<FrontlineButton>(side, "placementButton").Click();
        Assert.Equal(new[] { true }, hideRequests);
        Assert.Equal(1, placements);
        Asset<ScriptableVariable<bool>>("isHidingMesh").Value = false;
        Player.Step();
        Assert.False(TestHost.Get<FrontlineButton>(side, "showModelButton").isOn);
        Assert.Equal(new[] { true }, hideRequests);
    }
}
