using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;
using static Part029AdUi;
using static TestHost;

/// <summary>
/// Part 029, the procedure UI: a step drawn by a node viewer (BaseProcedureNodeViewer, through its
/// popup viewer) with its text, its colour as the panel's border and its text-to-speech button, and
/// the breadcrumbs bar whose crumbs give the path to the one clicked.
/// </summary>
public class Part029ProcedureUiTests
{
    [Fact]
    public void BaseProcedureNodeViewer_DrawsTheActiveStepWithItsColourAndItsSpeechButton()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        GameObject popupObject = Child("Procedure Node Popup", canvas, false);
        var viewer = popupObject.AddComponent<ProcedureNodePopupViewer>();
        Fill(viewer);
        WireAssets(viewer);
        var node = (Variable<Node>)Get<Frontline.ScriptableData.Variables.ScriptableVariable<Node>>(viewer, "activeProcedureNodePopup");
        var ttsActive = Get<Frontline.ScriptableData.Variables.ScriptableVariable<bool>>(viewer, "isTTSActive");
        var settings = Get<Frontline.ScriptableData.Variables.ScriptableVariable<ProcedureSettingsData>>(viewer, "activeProcedureSettings");
        settings.Value = new ProcedureSettingsData { AutoTTS = true };
        ttsActive.Value = true;
        popupObject.SetActive(true);
        Player.Step();

        node.Value = new Node { Identifier = "n-1", StepHeader = "Close the valve", StepText = "Turn it <b>clockwise</b>", Color = "#3366CC" };
        Player.RunFrames(3);

        Assert.Equal("Close the valve", Get<FrontlineText>(viewer, "headerText").text);
        Assert.Contains("clockwise", Get<FrontlineText>(viewer, "descriptionText").text);
        var panel = Get<FrontlineCustomImage>(viewer, "panelImage");
        Assert.True(panel.enableBorder);
        ColorUtility.TryParseHtmlString("#3366CC", out Color color);
        Assert.Equal(new Color(color.r - .1f, color.g - .1f, color.b - .1f, color.a), panel.borderColor);
        Assert.True(Get<FrontlineButton>(viewer, "textToSpeechPlayButton").gameObject.activeSelf);

        ttsActive.Value = false;
        Assert.False(Get<FrontlineButton>(viewer, "textToSpeechPlayButton").gameObject.activeSelf);
    }

    [Fact]
    public void BreadcrumbsViewer_TheCrumbsOfAPathGiveThePathUpToTheOneClicked()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        GameObject crumbPrefab = Child("Crumb", null);
        var crumb = crumbPrefab.AddComponent<BreadcrumbsItem>();
        Fill(crumb);
        Player.AsPrefab(crumbPrefab);
        GameObject barObject = Child("Breadcrumbs", canvas, false);
        var bar = barObject.AddComponent<BreadcrumbsViewer>();
        SetField(bar, "breadcrumbsItemPrefab", crumb);
        barObject.SetActive(true);
        var chosen = new List<string[]>();
        bar.GetEvents().OnPathSelected += chosen.Add;

        bar.Draw(new BreadcrumbsData { path = new List<(string, string)> { ("p-1", "Pumps"), ("f-2", "Station 3"), ("f-7", "Valves") } });
        Player.Step();

        BreadcrumbsItem[] items = barObject.GetComponentsInChildren<BreadcrumbsItem>();
        Assert.Equal(new[] { "Pumps", "Station 3", "Valves" }, items.Select(item => item.Text));
        Assert.Equal(new[] { true, true, false }, items.Select(item => item.interactable));

        var pointer = new PointerEventData(EventSystem.current);
        items[1].OnPointerEnter(pointer);
        items[1].OnPointerUp(pointer);
        // Released away from a crumb, nothing is chosen.
        items[0].OnPointerUp(pointer);

        Assert.Equal(new[] { "p-1", "f-2" }, chosen.Single());
    }
}
