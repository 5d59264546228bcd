using System.Collections.Generic;
using System.Linq;
using Backend;
using Frontline.ScriptableData.Variables;
using InnovationJam.UI.ScriptableData;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The knowledge base's jobs of part 029's files E to L on the main menu the start builds, against
/// the backend stand-in: search and breadcrumbs, the unpublished view and refresh, deleting a twin
/// from its context menu, favourites and recently viewed items, and an item opened from a link.
/// </summary>
public class Part029KnowledgeBaseTests
{
    /// <summary>The main menu after Ana signed in to acme, its projects listed.</summary>
    private static BackendHost NewMainMenu()
    {
        Player.Reset();
        TestHost.FreshDataFolder();
        BackendHost backend = Part029ELHost.StartBackend();
        Part029ELHost.SignIn(backend, "ana@acme.test", "acme");
        ApplicationConfig.RuntimeWorkspace = new Workspace("acme", "Acme Field Service");
        ApplicationConfig.IsLoggedIn = true;
        // The theme's cursor icons, which the pointer's hover shows.
        var theme = Resources.Load<Theme>("Themes/" + UIThemeManager.LightThemeName);
        theme.AppIcons ??= new AppIcons();
        Sprite cursor = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
        theme.AppIcons.HandCursor = new IconPrefab { Name = "hand", Image = cursor };
        theme.AppIcons.InputFieldCursor = new IconPrefab { Name = "beam", Image = cursor };
        Program.RegisterScenes();
        SceneManager.LoadScene(ChangeSceneData.MAIN_SCENE);
        Assert.True(Player.RunUntil(() => Cards().Contains("Pump maintenance"), 3000));
        return backend;
    }

    private static string Name(KnowledgeBaseItemViewer item) => item.GetComponentsInChildren<FrontlineText>(true).First(text => text.name == "itemName").text;

    private static List<string> Cards() => Object.FindObjectsOfType<KnowledgeBaseItemViewer>().Select(Name).ToList();

    private static KnowledgeBaseItemViewer Card(string name) => Object.FindObjectsOfType<KnowledgeBaseItemViewer>().First(item => Name(item) == name);

    private static List<string> Breadcrumbs() => Object.FindObjectOfType<BreadcrumbsViewer>().GetComponentsInChildren<BreadcrumbsItem>().Select(crumb => crumb.Text).ToList();

    /// <summary>What the input module does for a click: press, release, click (right: the context menu).</summary>
    private static void Click(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
    {
        var pointer = new PointerEventData(EventSystem.current) { button = button };
        ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerEnterHandler);
        ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerClickHandler);
    }

    private static void Open(string card) => Click(Card(card).transform.Find("backgroundButton").gameObject);

    [Fact]
    public void SearchAndBreadcrumbs_FindItemsAcrossTheProjectsFolders_AndACrumbLeadsBack()
    {
        using BackendHost backend = NewMainMenu();
        Open("Pump maintenance");
        Assert.True(Player.RunUntil(() => Cards().Contains("Daily checks"), 3000));
        Assert.Equal(new[] { "Acme Field Service", "Pump maintenance" }, Breadcrumbs());
        Open("Daily checks");
        Assert.True(Player.RunUntil(() => Cards().Contains("Replace the pump seal"), 3000));
        Player.Step();
        Assert.Equal(new[] { "Acme Field Service", "Pump maintenance", "Daily checks" }, Breadcrumbs());
        Click(Object.FindObjectOfType<BreadcrumbsViewer>().GetComponentsInChildren<BreadcrumbsItem>()[1].gameObject);
        Assert.True(Player.RunUntil(() => Cards().Contains("Pump manual") && !Cards().Contains("Replace the pump seal"), 3000));

        Object.FindObjectOfType<TopBarViewer>().GetComponentsInChildren<FrontlineInputField>(true).First(field => field.name == "SearchInputfield").text = "PUMP seal";
        Assert.True(Player.RunUntil(() => !Cards().Contains("Pump manual"), 3000));
        Assert.Contains("Replace the pump seal", Cards());
        Assert.DoesNotContain("Daily checks", Cards());
    }

    private static void OpenProject()
    {
        Open("Pump maintenance");
        Assert.True(Player.RunUntil(() => Cards().Contains("Pump manual") && Cards().Contains("Pump digital twin"), 3000));
    }

    /// <summary>A right click on the card, then the context menu's option, as the user picks it.</summary>
    private static void PickOption(string card, string option)
    {
        ExecuteEvents.Execute(Card(card).gameObject, new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Right }, ExecuteEvents.pointerUpHandler);
        Assert.True(Player.RunUntil(() => Object.FindObjectsOfType<ContextMenuItemViewer>().Any(), 3000));
        ContextMenuItemViewer item = Object.FindObjectsOfType<ContextMenuItemViewer>()
            .Single(viewer => viewer.GetComponentsInChildren<FrontlineText>(true).Any(text => text.text == option));
        item.transform.Find("backgroundButton").GetComponent<FrontlineButton>().Click();
    }

    [Fact]
    public void UnpublishedViewAndRefresh_ShowTheDraftsWithTheirTitles_AndWhatTheServerGainedMeanwhile()
    {
        using BackendHost backend = NewMainMenu();
        OpenProject();
        Open("Daily checks");
        Assert.True(Player.RunUntil(() => Cards().Contains("Replace the pump seal"), 3000));
        Assert.DoesNotContain("Bearing check (draft)", Cards());

        Program.Asset<ScriptableVariable<bool>>("viewUnpublishedData").Value = true;
        Assert.True(Player.RunUntil(() => Cards().Contains("Bearing check (draft)"), 3000));
        Assert.Contains(Object.FindObjectOfType<KnowledgeBasePageViewer>().GetComponentsInChildren<FrontlineText>(true), text => text.text == "Interactive flows and Media*");

        backend.Store.Add("items", new JObject { ["Workspace"] = "acme", ["ProcedureIdentifier"] = "i-valve", ["ProcedureName"] = "Valve check", ["ProjectRef"] = "p-pumps", ["ParentFolder"] = "f-checks", ["ProcedureType"] = 0 });
        Click(Object.FindObjectOfType<KnowledgeBasePageViewer>().transform.Find("refreshPageButton").gameObject);
        Assert.True(Player.RunUntil(() => Cards().Contains("Valve check"), 3000));
    }

    [Fact]
    public void ContextMenu_AFavouriteIsAddedAndListed_AndADeletedTwinGoesFromTheServerTheProjectAndTheFavourites()
    {
        using BackendHost backend = NewMainMenu();
        OpenProject();
        var favourites = Object.FindObjectsOfType<QuickAccessPanelViewer>().Single(viewer => viewer.name.Contains("Favorites"));

        PickOption("Pump digital twin", "Add to favorites");
        Assert.True(Player.RunUntil(() => backend.Store.All("favorites").Any(), 3000));
        Assert.Equal("i-twin", (string)backend.Store.All("favorites").Single()["ProcedureIdentifier"]);
        Assert.Contains(favourites.GetComponentsInChildren<FrontlineText>(true), text => text.text == "Pump digital twin");

        var popups = new List<SELVEVIK.Data.PopupData>();
        Program.Asset<Frontline.ScriptableData.Events.ScriptableEvent<SELVEVIK.Data.PopupData>>("showChoiceMessagePopupEvent").Event += popups.Add;
        PickOption("Pump digital twin", "Delete");
        Assert.True(Player.RunUntil(() => popups.Any(), 3000));
        // The user confirms in the popup.
        ((SELVEVIK.Data.PopupOption)popups.Single().Options.Single(option => option.Option == "Delete")).OnClick();

        Assert.True(Player.RunUntil(() => !Cards().Contains("Pump digital twin"), 3000));
        Assert.True((bool)backend.Store.Find("items", item => (string)item["ProcedureIdentifier"] == "i-twin")["IsDeleted"]);
        Assert.True(Player.RunUntil(() => !backend.Store.All("favorites").Any(), 3000));
    }

    [Fact]
    public void ItemFromALink_OpensInItsProject_AsMedia_AndIsRecentlyViewed_WhileASecondLinkWaits()
    {
        using BackendHost backend = NewMainMenu();
        var opened = new List<Procedure>();
        Program.Asset<Frontline.ScriptableData.Events.ScriptableEvent<Procedure>>("openProcedureEvent").Event += opened.Add;
        var items = SceneUIManager.GetController<KnowledgeBaseItemsController>();

        // As the deep link manager hands it on.
        Procedure given = null;
        items.OpenRemoteItem("i-manual", "acme", procedure => given = procedure);
        items.OpenRemoteItem("i-seal", "acme");

        Assert.True(Player.RunUntil(() => opened.Any(), 3000));
        Player.RunFrames(30);
        Assert.Equal(new[] { "Pump manual" }, opened.Select(procedure => procedure.ProcedureName));
        Assert.Equal("i-manual", given.ProcedureIdentifier);
        Assert.Equal("Pump maintenance", ApplicationConfig.ActiveProject.ProjectName);
        var recent = Object.FindObjectsOfType<QuickAccessPanelViewer>().Single(viewer => !viewer.name.Contains("Favorites"));
        Assert.Contains(recent.GetComponentsInChildren<FrontlineText>(true), text => text.text == "Pump manual");
    }

    [Fact]
    public void AViewLinkOpensItsItemInTheMainMenu()
    {
        // The login scene's deep link manager and scene connector, which stay on into the main menu.
        using var session = new StartSession();
        session.SignIn();
        var opened = new List<Procedure>();
        Program.Asset<Frontline.ScriptableData.Events.ScriptableEvent<Procedure>>("openProcedureEvent").Event += opened.Add;
        var errors = TestHost.CollectErrors();

        DeepLinkManager.Instance.linkActivated("https://app.vendor.example/links/view/acme/i-manual");

        Assert.True(Player.RunUntil(() => opened.Any(), 3000));
        Assert.Equal("Pump manual", opened.Single().ProcedureName);
        Assert.DoesNotContain(errors, error => error.Contains("DeepLinkManager"));
    }

    [Fact]
    public void ProcedureWithAWebModel_RunsInTheBrowsersViewer_WithTheSessionsToken()
    {
        using BackendHost backend = NewMainMenu();
        backend.Store.Add("items", new JObject
        {
            ["Workspace"] = "acme", ["ProcedureIdentifier"] = "i-web", ["ProcedureName"] = "Impeller swap", ["ProjectRef"] = "p-pumps",
            ["ParentFolder"] = "root", ["ProcedureType"] = 0, ["AllowRun"] = "both", ["ThreeDModelsConnected"] = new JArray("i-twin"),
            ["ThreeDFilesWebgl"] = new JObject { ["FileId"] = "webgl-7" }
        });
        Program.Asset<ScriptableVariable<bool>>("viewUnpublishedData").Value = true;
        OpenProject();
        Assert.True(Player.RunUntil(() => Cards().Contains("Impeller swap"), 3000));
        Player.OpenedURLs.Clear();

        Open("Impeller swap");
        Player.RunFrames(10);
        var start3D = Object.FindObjectOfType<ItemLoadingPageViewer>().transform.Find("start3DProcedureButton");
        Assert.Equal("Run in Web", start3D.GetComponent<FrontlineButton>().textRef.text);
        Click(start3D.gameObject);
        Player.RunFrames(5);

        Assert.Equal(new[] { $"https://acme.dev.viewer.example/deep/view/acme/i-web?token={ApplicationConfig.ApplicationToken}" }, Player.OpenedURLs);
    }

    [Fact]
    public void TwinMaps_ADownloadedTwinsFileIsMappedAndKept_AndAMapWhoseFileIsGoneIsDroppedOnTheProjectsNextOpening()
    {
        using BackendHost backend = NewMainMenu();
        OpenProject();
        var items = SceneUIManager.GetController<KnowledgeBaseItemsController>();
        var twin = new Procedure { ProcedureIdentifier = "i-twin", LastUpdate = "2024-03-01T10:00:00Z" };
        var gone = new Procedure { ProcedureIdentifier = "i-old-twin", LastUpdate = "2024-02-01T10:00:00Z" };
        System.IO.File.WriteAllText(System.IO.Path.Combine(Application.persistentDataPath, "file-twin-2"), "bundle");

        // As the loader reports each finished download.
        items.SaveFile(twin, new FileData { _id = "file-twin-2", FileName = "pump.bundle" });
        items.SaveFile(gone, new FileData { _id = "file-deleted", FileName = "old.bundle" });
        string mapsFile = System.IO.Path.Combine(Application.persistentDataPath, "p-pumpsu-anaFrontlineDigitalTwinMap");
        Assert.Equal(new[] { "i-old-twin", "i-twin" }, ProjectFileManager.AllFrontlineDigitalTwinMap.Select(map => map.ProcedureId).OrderBy(id => id));
        Assert.Contains("file-twin-2", System.IO.File.ReadAllText(mapsFile));

        Program.Asset<ScriptableVariable<Project>>("activeProject").Value = ApplicationConfig.ActiveProject;

        Assert.Equal(new[] { "i-twin" }, items.GetDigitalTwinMap().Keys);
        Assert.Equal(new[] { "i-twin" }, ProjectFileManager.AllFrontlineDigitalTwinMap.Select(map => map.ProcedureId));
        Assert.DoesNotContain("file-deleted", System.IO.File.ReadAllText(mapsFile));
    }
}
