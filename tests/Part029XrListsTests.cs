using System.Collections.Generic;
using Frontline.Modules.XR;
using Frontline.ScriptableData.Events;
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Part029AdUi;
using static TestHost;

/// <summary>
/// Part 029 (subfolders): the headset's project list (one toggle a project, the active one on, and
/// a click on another selecting it) and its settings panel (the captions' language).
/// </summary>
public class Part029XrListsTests
{
    [Fact]
    public void TheProjectsList_ShowsTheProjects_AndAClickSelectsOne()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        GameObject itemObject = new GameObject("XR Project Item", typeof(RectTransform));
        itemObject.SetActive(false);
        var item = itemObject.AddComponent<XRProjectItemViewer>();
        Fill(item);
        var button = Get<FrontlineButton>(item, "projectButton");
        button.isToggle = true;
        button.textRef = Child("Name", button.transform).AddComponent<FrontlineText>();
        Player.AsPrefab(itemObject);
        itemObject.SetActive(true);

        GameObject listObject = Child("XR Projects List", canvas, false);
        var list = listObject.AddComponent<XRProjectsListViewer>();
        list.Parameters.Content = (RectTransform)Child("Content", listObject.transform).transform;
        list.Parameters.ItemPrefab = (RectTransform)itemObject.transform;
        Dictionary<string, ScriptableObject> assets = WireAssets(list);
        var pumps = new Project { ProjectIdentifier = "p-pumps", ProjectName = "Pumps" };
        var valves = new Project { ProjectIdentifier = "p-valves", ProjectName = "Valves", ProjectDescription = "Valve lines" };
        ((Variable<Project>)assets["activeProject"]).Value = pumps;
        ((Variable<Dictionary<string, Project>>)assets["allProjects"]).Value = new Dictionary<string, Project> { ["p-pumps"] = pumps, ["p-valves"] = valves };
        var selected = new List<Project>();
        ((ScriptableEvent<Project>)assets["onProjectSelectedEvent"]).Event += selected.Add;
        listObject.SetActive(true);
        Player.RunFrames(3);

        XRProjectItemViewer[] items = list.Parameters.Content.GetComponentsInChildren<XRProjectItemViewer>();
        Assert.Equal(new[] { "Pumps", "Valves" }, System.Array.ConvertAll(items, shown => Get<FrontlineButton>(shown, "projectButton").textRef.text));
        Assert.True(Get<FrontlineButton>(items[0], "projectButton").isOn);
        Assert.False(Get<FrontlineButton>(items[1], "projectButton").isOn);

        Click(Get<FrontlineButton>(items[1], "projectButton"));
        Assert.Same(valves, Assert.Single(selected));
    }

    [Fact]
    public void TheSettingsPanel_ListsTheLanguagesWithTheirFlags_SetsTheCaptionsOne_AndClosesForTheChat()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        GameObject panelObject = Child("XR Settings", canvas, false);
        var panel = panelObject.AddComponent<XRSettingsPanelViewer>();
        Dictionary<string, ScriptableObject> assets = Fill(panel);
        var french = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        french.name = MultiLanguage.LanguageToKey[MultiLanguage.Language.FRENCH];
        SetField(panel, "flags", new List<Sprite> { french });
        ((Variable<bool>)assets["isSettingsPanelOpen"]).Value = true;
        panelObject.SetActive(true);
        var languages = Get<FrontlineDropdown>(panel, "languageButton");
        Assert.Equal("French", languages.options[(int)MultiLanguage.Language.FRENCH].text);
        Assert.Same(french, languages.options[(int)MultiLanguage.Language.FRENCH].image);
        Assert.True(Get<GameObject>(panel, "settingsPanelHolder").activeSelf);

        languages.value = (int)MultiLanguage.Language.GERMAN;
        Assert.Equal((int)MultiLanguage.Language.GERMAN, ((Variable<int>)assets["selectedLanguage"]).Value);
        ((Variable<bool>)assets["isChatOpen"]).Value = true;
        Assert.False(Get<GameObject>(panel, "settingsPanelHolder").activeSelf);
    }
}
