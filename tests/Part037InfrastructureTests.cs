using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.ContextMenu;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;
using ApplicationConfig = SELVEVIK.Static.ApplicationConfig;

/// <summary>
/// Part 037: the debug screens (shown one at a time, and a server address typed there used by the
/// sign-in against the backend's stand-in), the filter that keeps HTML and overlong text out of a
/// text field, and the more-options menu (its items as the state allows, the flow editor's link).
/// </summary>
public class Part037InfrastructureTests
{
    [Fact]
    public void DebugScreens_ShowOneScreenAtATime_AndACustomServerAddressIsWhereTheSignInGoes()
    {
        Player.Reset();
        using var backend = StartBackend();
        ApplicationConfig.ServerEndPoint = "http://127.0.0.1:9";
        ApplicationConfig.ActiveDomain = "acme";
        var logs = SceneObject<LogsMan>("Logs Man");
        Assert.Same(logs, LogsMan.instance);
        Assert.False(logs.gameObject.activeSelf);
        logs.gameObject.SetActive(true);

        logs.ShowInspector();
        logs.ShowLogs();
        Assert.Equal((true, false), (Get<GameObject>(logs, "LogsScreen").activeSelf, Get<GameObject>(logs, "InspectorScreen").activeSelf));

        // The address typed into the debug screen's server field.
        logs.SetCustomURL(backend.Address);
        bool? signedIn = null;
        LoginNetworkManager.Login("ana@acme.test", "ana-pass-1").Then(ok => signedIn = ok).Fail(_ => signedIn = false);

        Assert.True(Player.RunUntil(() => signedIn != null, 3000));
        Assert.True(signedIn);
    }

    [Fact]
    public void HtmlTextFilter_TakesTheTagsOutOfATextField_AndCutsOnlyATextLongerThanItsLines()
    {
        Player.Reset();
        var field = new GameObject("Step Text").AddComponent<TextMeshProUGUI>();
        var filter = field.gameObject.AddComponent<HtmlTextFilter>();
        filter.MaxCharactersPerLine = 10;
        filter.MaxLine = 2;
        Player.RunFrames(1);

        field.text = "<b>Close</b> both <i>valves</i> before opening";
        Player.RunFrames(2);
        Assert.Equal("Close both valves be...", field.text);

        // Its tags make it longer than two lines, its words do not.
        field.text = "<color=#FF0000><b>Stop</b></color>";
        Player.RunFrames(2);
        Assert.Equal("Stop", field.text);
    }

    [Fact]
    public void MoreOptions_ListsTheItemsTheStateAllows_AndTheFlowEditorItemOpensTheProceduresPage()
    {
        Player.Reset();
        SceneObject<UIThemeManager>("UI Theme Manager", themes => SetField(themes, "themes", new List<Theme> { Program.Asset<Theme>(UIThemeManager.LightThemeName) }));
        // The context menu as its scene holds it: a canvas with a content child and the menu's prefab.
        var item = SceneObject<ContextMenuItemViewer>("Context Menu Item");
        Player.AsPrefab(item.gameObject);
        var menu = SceneObject<ContextMenuViewer>("Context Menu", viewer => SetField(viewer, "contextMenuItemPrefab", item));
        Player.AsPrefab(menu.gameObject);
        var menuCanvas = new GameObject("Context Menu Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        Child("Content", menuCanvas.transform);
        FrontlineContextMenuManager.IsSmallMobile = () => false;
        SceneObject<FrontlineContextMenuManager>("Context Menu Manager", manager =>
        {
            SetField(manager, "contextMenuCanvas", menuCanvas);
            SetField(manager, "contextMenuItemPrefab", menu);
        });
        SceneObject<MoreOptionsPanelController>("More Options");
        // Ana of acme, who may edit procedures, runs one.
        ApplicationConfig.ActiveUser = new AppUser { id = "u-ana", permissionsKeys = new List<string> { "edit_procedures" } };
        Program.Asset<ScriptableVariable<Workspace>>("activeWorkspace").Value = new Workspace("acme");
        Program.Asset<ScriptableVariable<Procedure>>("activeProcedure").Value = new Procedure { ProcedureIdentifier = "i-seal", ProjectRef = "p-pumps" };
        Program.Asset<ScriptableVariable<bool>>("isProcedureOpen").Value = true;
        Player.RunFrames(1);

        // The top bar's more-options button, clicked.
        var topBar = new GameObject("Top Bar", typeof(RectTransform)).AddComponent<Canvas>();
        Program.Asset<ScriptableEvent<RectTransform>>("openMoreOptionsPanelEvent").Event.Invoke(Child("More Options Button", topBar.transform).GetComponent<RectTransform>());
        Player.RunFrames(2);

        var items = menuCanvas.GetComponentsInChildren<ContextMenuItemViewer>().ToDictionary(viewer => viewer.name);
        Assert.Contains("Open procedure flow editor Option", items.Keys);
        Assert.DoesNotContain("Reset Scene Option", items.Keys);
        items["Open procedure flow editor Option"].GetComponentInChildren<FrontlineButton>().Click();
        Assert.Equal("https://acme.flow-editor.example/edit/acme/p-pumps/i-seal/", Player.OpenedURLs.Last());
    }
}
