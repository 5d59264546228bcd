using System.Collections.Generic;
using System.Linq;
using _Scripts.Modules.Object_Target;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.ObjectTarget;
using SELVEVIK.Module.ObjectTargetPlayer;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Parts 010 and 016: placing the twin in AR. The AR HUD (its modes, placing, the tutorial and
/// reset buttons) and the placement tutorial (which target to aim at, handed on with Continue);
/// the tracking itself is the device's.
/// </summary>
public class Part010ArPlacementTests
{
    private static T Component<T>(string name) where T : Component
    {
        var host = new GameObject(name, typeof(RectTransform));
        host.SetActive(false);
        T component = host.AddComponent<T>();
        Part037Host.FillViews(component);
        Part037Host.WireAssets(component);
        return component;
    }

    private static T Of<T>(Component component, string field) where T : ScriptableObject => Part037Host.Asset<T>(component, field);

    [Fact]
    public void TheTwinsTargetsPutTheHudInObjectMode_TheUserSwitchesToManualAndPlaces_AndAsksForTheTutorial()
    {
        Player.Reset();
        TestHost.NewThemeManager();
        ARPlacementViewer hud = Component<ARPlacementViewer>("AR Placement");
        Get<RectTransform>(hud, "placementMessagePanel").gameObject.AddComponent<CanvasGroup>();
        foreach (string toggle in new[] { "objectDetectionModeButton", "manualModeButton", "showDebugButton", "autoPlaceToggle" })
        {
            Get<FrontlineButton>(hud, toggle).isToggle = true;
        }
        var placements = new List<bool>();
        Of<ScriptableEvent<bool>>(hud, "setARPlacementEvent").Event += placements.Add;
        int resets = 0;
        Of<ScriptableEvent>(hud, "requestTrackingSystemResetEvent").Event += () => resets++;
        hud.gameObject.SetActive(true);
        var mode = Of<ScriptableVariable<string>>(hud, "trackingModeVariable");
        Of<ScriptableVariable<bool>>(hud, "isAROpen").Value = true;

        Of<ScriptableVariable<List<ObjectTargetItem>>>(hud, "objectTargetItemList").Value = new List<ObjectTargetItem> { new ObjectTargetItem { ObjectTargetName = "Pump" } };
        Assert.Equal(ObjectTrackingMode.Object, mode.Value);
        Assert.True(Get<FrontlineButton>(hud, "resetTrackingButton").gameObject.activeSelf);
        Assert.True(Get<FrontlineButton>(hud, "objectPlacementSettingsButton").gameObject.activeSelf);
        Assert.Equal("Match the virtual outline\nto the physical machine.", Get<FrontlineText>(hud, "placementMessageText").text);
        Get<FrontlineButton>(hud, "resetTrackingButton").Click();
        Assert.Equal(1, resets);

        Of<ScriptableVariable<bool>>(hud, "isPlacingAr").Value = true;
        Assert.True(Get<GameObject>(hud, "ViewerContainer").activeSelf);
        Get<FrontlineButton>(hud, "manualModeButton").Click();
        Assert.Equal(ObjectTrackingMode.Manual, mode.Value);
        Assert.False(Get<FrontlineButton>(hud, "resetTrackingButton").gameObject.activeSelf);
        Assert.StartsWith("Press and move the digital twin around", Get<FrontlineText>(hud, "placementMessageText").text);
        Get<FrontlineButton>(hud, "resetTrackingButton").Click();
        Assert.Equal(1, resets);
        Get<FrontlineButton>(hud, "placementButton").Click();
        Assert.Equal(new[] { false }, placements);

        Get<FrontlineButton>(hud, "objectPlacementSettingsButton").Click();
        Assert.Equal(new[] { false, false, true }, placements);
        Assert.True(Of<ScriptableVariable<bool>>(hud, "isTargetSelectionEnabled").Value);
        Assert.True(Of<ScriptableVariable<bool>>(hud, "requiresPlacementTutorial").Value);

        // Without targets the only mode left is placing by hand.
        Of<ScriptableVariable<List<ObjectTargetItem>>>(hud, "objectTargetItemList").Value = new List<ObjectTargetItem>();
        Assert.Equal(ObjectTrackingMode.None, mode.Value);
        Assert.False(Get<FrontlineButton>(hud, "manualModeButton").gameObject.activeSelf);
    }

    [Fact]
    public void TheTutorialOffersTheDefaultTargets_ShowsTheOthersOnRequest_AndContinueHandsOnThePickedOne()
    {
        Player.Reset();
        TestHost.NewThemeManager();
        var pump = new ObjectTargetItem { ObjectTargetName = "Pump", DefaultTracker = true };
        var valve = new ObjectTargetItem { ObjectTargetName = "Valve" };
        PlacementTutorialPanelViewer tutorial = Component<PlacementTutorialPanelViewer>("Placement Tutorial");
        Get<FrontlineButton>(tutorial, "showSubTargetsButton").isToggle = true;
        var dropdown = Get<FrontlineDropdown>(tutorial, "objectTargetDropdown");
        dropdown.itemText = Child("Item Label", dropdown.transform).AddComponent<FrontlineText>();
        var picked = new List<ObjectTargetItem>();
        Of<ScriptableEvent<ObjectTargetItemPropertyChangeData>>(tutorial, "requestSelectObjectTargetItemEvent").Event += data => picked.Add(data.DataToChange);
        Of<ScriptableVariable<List<ObjectTargetItem>>>(tutorial, "objectTargetItemList").Value = new List<ObjectTargetItem> { pump, valve };
        Of<ScriptableVariable<List<ObjectTargetItem>>>(tutorial, "defaultObjectTargetList").Value = new List<ObjectTargetItem> { pump };
        Of<ScriptableVariable<bool>>(tutorial, "isArOpen").Value = true;
        Of<ScriptableVariable<ObjectTargetItem>>(tutorial, "activeObjectTargetItem").Value = pump;
        tutorial.gameObject.SetActive(true);
        var active = Of<ScriptableVariable<bool>>(tutorial, "isPlacementTutorialActive");
        var requires = Of<ScriptableVariable<bool>>(tutorial, "requiresPlacementTutorial");
        requires.Value = true;
        GameObject content = Get<GameObject>(tutorial, "contentHolder");

        // The tracking helper opens the tutorial when AR placement starts.
        active.Value = true;
        Assert.True(content.activeSelf);
        Assert.Equal(new[] { "Pump" }, dropdown.options.Select(option => option.text));
        Assert.False(dropdown.interactable);

        Get<FrontlineButton>(tutorial, "showSubTargetsButton").Click();
        Assert.Equal(new[] { "Pump", "Valve" }, dropdown.options.Select(option => option.text));
        Assert.True(dropdown.interactable);
        dropdown.value = 1;
        Get<FrontlineButton>(tutorial, "continueButton").Click();
        Assert.Equal(new[] { valve }, picked);
        Assert.False(active.Value);
        Assert.False(content.activeSelf);
        Assert.False(requires.Value);

        // Closing AR closes an open tutorial.
        active.Value = true;
        Assert.True(content.activeSelf);
        Of<ScriptableVariable<bool>>(tutorial, "isArOpen").Value = false;
        Assert.False(content.activeSelf);
    }
}
