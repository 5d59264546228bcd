using System.Collections.Generic;
using System.Linq;
using SELVEVIK;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The digital twin viewer's jobs from the start: Ana signed in through the login page opens the
/// seed's twin ("Pump digital twin", i-twin, its file file-twin "pump.welsania") from the
/// knowledge base.
/// </summary>
public class TwinViewerJobsTests
{
    private static string Name(KnowledgeBaseItemViewer item) => item.GetComponentsInChildren<FrontlineText>(true).First(text => text.name == "itemName").text;

    /// <summary>Clicks the knowledge base's card of that name once it is listed.</summary>
    private static void OpenCard(string name)
    {
        Assert.True(Player.RunUntil(() => Object.FindObjectsOfType<KnowledgeBaseItemViewer>().Any(item => Name(item) == name), 3000));
        var pointer = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
        ExecuteEvents.Execute(Object.FindObjectsOfType<KnowledgeBaseItemViewer>().First(item => Name(item) == name).transform.Find("backgroundButton").gameObject, pointer, ExecuteEvents.pointerClickHandler);
    }

    /// <summary>Opens the seed's twin from its project's cards and waits for its model in the twin scene.</summary>
    private static GameObject OpenTwin()
    {
        OpenCard("Pump maintenance");
        OpenCard("Pump digital twin");
        Assert.True(Player.RunUntil(() => GameObject.Find("Housing") != null, 3000));
        Player.RunFrames(30);
        return GameObject.Find("Pump");
    }

    private static Canvas MainMenuCanvas() => TestHost.Get<Canvas>(SceneUIManager.Instance, "mainCanvas");

    /// <summary>
    /// The seed's twin opens over the main menu with its own model and device as the scene's (its
    /// menu offering the parts catalog and the hotspots, the search separator ','); exit shows the
    /// main menu again; reopened with the backend's file gone, it loads from the copy kept.
    /// </summary>
    [Fact]
    public void TheSeedsTwinOpensWithItsOwnModelAndDevice_ExitShowsTheMainMenu_AndAReopenLoadsTheDevicesCopy()
    {
        using var session = new StartSession();
        session.SignIn();
        GameObject pump = OpenTwin();
        Assert.Equal(Program.DigitalTwinViewerSceneName, SceneManager.GetActiveScene().name);
        Assert.Same(pump, UIData.Instance.MainModel);
        Assert.Same(pump.GetComponent<SELVEVIK.RuntimeManagment.Device>(), TestHost.Get<SELVEVIK.RuntimeManagment.Device>(SELVEVIK.RuntimeManagment.Managers.SubSystemsManager.Instance, "mainDevice"));
        Assert.False(MainMenuCanvas().gameObject.activeInHierarchy);
        // The menu offers the parts catalog (the user's permissions) and the hotspots (the twin's device has locations).
        var menu = Object.FindObjectOfType<DigitalTwinMainMenuViewer>();
        Assert.True(TestHost.Get<FrontlineButton>(menu, "partsCatalogToggle").gameObject.activeSelf && TestHost.Get<FrontlineButton>(menu, "hotSpotsToggle").gameObject.activeSelf);
        Assert.Equal(",", TestHost.Get<FrontlineInputField>(Object.FindObjectOfType<SELVEVIK.Runtime.SearchSettings.SearchSettingsPanelViewer>(true), "separatorInputField").text);
        // Escape in the twin logs nothing.
        List<string> errors = TestHost.CollectErrors();
        Player.PressKey(KeyCode.Escape);
        Player.Step();
        Player.ReleaseKey(KeyCode.Escape);
        Player.RunFrames(3);
        Assert.Empty(errors);

        StartSession.Click(TestHost.Get<FrontlineButton>(menu, "exitButton"));
        Assert.True(Player.RunUntil(() => !SceneManager.GetSceneByName(Program.DigitalTwinViewerSceneName).isLoaded && MainMenuCanvas().gameObject.activeInHierarchy, 3000));
        Assert.Null(GameObject.Find("Housing"));

        // The backend no longer has the file: the reopen reads the copy the first open kept.
        lock (session.Backend.Store)
        {
            session.Backend.Store.Remove("files", file => (string)file["_id"] == "file-twin");
        }
        OpenCard("Pump digital twin");
        Assert.True(Player.RunUntil(() => GameObject.Find("Housing") != null && UIData.Instance.MainModel == GameObject.Find("Pump"), 3000));
    }

    private static T Control<T>(Component owner, string field) where T : Object => TestHost.Get<T>(owner, field);

    /// <summary>
    /// The twin's main menu acts on the twin's own parts and locations: the x-ray (offered for the
    /// twin's device) makes its parts see-through and back, the slicer cuts the twin's model, and
    /// the hotspots list the device's locations, their panel's arrow flying the camera to the next.
    /// </summary>
    [Fact]
    public void TheXRayTheSlicerAndTheHotspots_ActOnTheTwinsOwnPartsAndLocations()
    {
        using var session = new StartSession();
        session.SignIn();
        GameObject pump = OpenTwin();
        var menu = Object.FindObjectOfType<DigitalTwinMainMenuViewer>();
        var housing = pump.transform.Find("Housing").GetComponent<MeshRenderer>();
        Material steel = housing.sharedMaterial;

        FrontlineButton xRay = Control<FrontlineButton>(menu, "xRayToggle");
        Assert.True(xRay.gameObject.activeSelf);
        StartSession.Click(xRay);
        Assert.True(Player.RunUntil(() => housing.sharedMaterial != steel, 3000));
        Assert.True(housing.sharedMaterial.color.a < 1);
        StartSession.Click(xRay);
        Assert.True(Player.RunUntil(() => housing.sharedMaterial == steel, 3000));

        var slicer = Object.FindObjectOfType<CrossSectionHelper>();
        StartSession.Click(Control<FrontlineButton>(menu, "slicerToggle"));
        Assert.True(Player.RunUntil(() => slicer.Activated, 3000));
        Assert.Same(pump, slicer.targetModel);
        Assert.True(slicer.crossSection.gameObject.activeSelf);
        // The second click turns it off, and it stays off.
        Player.RunFrames(3);
        Assert.True(Control<FrontlineButton>(menu, "slicerToggle").isOn);
        StartSession.Click(Control<FrontlineButton>(menu, "slicerToggle"));
        Player.RunFrames(3);
        Assert.False(slicer.Activated);
        Assert.False(slicer.crossSection.gameObject.activeSelf);

        StartSession.Click(Control<FrontlineButton>(menu, "hotSpotsToggle"));
        HotSpotsPanel panel = SceneRefs.instance.hotSpotsPanel;
        // The list is drawn again as it opens; the rows it had go at the frame's end.
        Assert.True(Player.RunUntil(() => panel.gameObject.activeSelf, 3000));
        Player.Step();
        Assert.Equal(new[] { "1. Inlet", "2. Outlet" }, panel.transform.Find("Hotspots List").GetComponentsInChildren<FrontlineButton>().Select(row => row.textRef.text));
        Transform rig = SELVEVIK.RuntimeManagment.Managers.RuntimeSceneManager.Instance.ActiveCamera.transform;
        Vector3 outlet = GameObject.Find("Outlet").transform.position;
        StartSession.Click(Control<FrontlineButton>(panel, "nextArrow"));
        Assert.True(Player.RunUntil(() => rig.position == outlet, 3000));
    }

    /// <summary>The cursor on the part and a click, as the engine hands them to it; waits for the selection to change.</summary>
    private static void ClickPart(GameObject part)
    {
        var before = ShowInPartsListManager.instance.clickedItems.ToList();
        part.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
        Player.PressMouseButton(0);
        Player.Step();
        Player.ReleaseMouseButton(0);
        Assert.True(Player.RunUntil(() => !ShowInPartsListManager.instance.clickedItems.SequenceEqual(before), 3000));
        Player.RunFrames(3);
    }

    /// <summary>Opens the parts list's tools menu and picks the option.</summary>
    private static void PickTool(string option)
    {
        StartSession.Click(Control<FrontlineButton>(SceneRefs.instance.partsListAndSubsystems, "toolsButton"));
        Player.RunFrames(2);
        StartSession.Click(Object.FindObjectsOfType<ContextMenuItemViewer>().Single(item => item.name == option + " Option").GetComponentInChildren<FrontlineButton>());
        Player.RunFrames(3);
    }

    private static IEnumerable<string> Selected() => Program.Asset<Frontline.ScriptableData.Variables.ScriptableVariable<Dictionary<string, GameObject>>>("selectedPartsGameObject").Value.Values.Select(part => part.name).OrderBy(name => name);

    /// <summary>The part clicked with the right button, as the engine hands it to it; the part's menu opens.</summary>
    private static void RightClickPart(GameObject part)
    {
        part.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
        Player.PressMouseButton(1);
        Player.Step();
        Player.ReleaseMouseButton(1);
        Assert.True(Player.RunUntil(() => Object.FindObjectsOfType<ContextMenuItemViewer>().Length > 0, 3000));
    }

    /// <summary>
    /// The parts tree and the parts tools on the twin's parts: the tree lists the pump once, the one
    /// on screen, whose row's eye hides it and shows it again; a bolt picked, "Select similar parts"
    /// adds the other bolt (the same mesh) and the part's menu's "X-Ray selected parts" makes both
    /// see-through; "Select by volume" opens its panel, whose range picks the parts of that size
    /// (the impeller and the seal); the housing picked, its menu's "Explode Selected Parts" and the
    /// explode panel's slider move its parts out.
    /// </summary>
    [Fact]
    public void TheTreeListsThePartsOnScreenOnce_AndThePartsToolsActOnThem()
    {
        using var session = new StartSession();
        session.SignIn();
        GameObject pump = OpenTwin();
        Player.SetMouse(new Vector2(400, 300));
        ClickPart(GameObject.Find("Bolt A"));
        Assert.Equal(new[] { "Bolt A" }, Selected());
        StartSession.Click(Control<FrontlineButton>(Object.FindObjectOfType<DigitalTwinMainMenuViewer>(), "partsCatalogToggle"));

        var tree = Object.FindObjectOfType<SELVEVIK.Lists.SceneObjects.SceneObjectsListManager>();
        SELVEVIK.Lists.SceneObjects.SceneObjectListItem[] Rows() => tree.Parameters.Content.GetComponentsInChildren<SELVEVIK.Lists.SceneObjects.SceneObjectListItem>();
        Assert.True(Player.RunUntil(() => Rows().Length > 0, 3000));
        // Opened down to the picked bolt.
        Assert.Equal(new[] { "Pump", "Housing", "Bolt A", "Bolt B" }, Rows().Select(row => row.ItemName.text));
        GameObject housing = pump.transform.Find("Housing").gameObject;
        int layer = housing.layer;
        StartSession.Click(Rows()[0].visibilityToggle);
        Assert.True(Player.RunUntil(() => housing.layer != layer, 3000));
        StartSession.Click(Rows()[0].visibilityToggle);
        Assert.True(Player.RunUntil(() => housing.layer == layer, 3000));

        PickTool("Select similar parts");
        Assert.True(Player.RunUntil(() => Selected().SequenceEqual(new[] { "Bolt A", "Bolt B" }), 3000));
        var bolt = GameObject.Find("Bolt B").GetComponent<MeshRenderer>();
        Material steel = bolt.sharedMaterial;
        RightClickPart(GameObject.Find("Bolt A"));
        PickOption("X-Ray selected parts");
        Assert.True(Player.RunUntil(() => bolt.sharedMaterial != steel && bolt.sharedMaterial.color.a < 1, 3000));

        PickTool("Select by volume");
        var panel = Object.FindObjectOfType<SELVEVIK.Runtime.SelectionTools.FindPartsByVolumePanelViewer>();
        Assert.True(Control<GameObject>(panel, "panelHolder").activeSelf);
        Control<UnityEngine.UI.Slider>(panel, "minVolumeSlider").value = 30;
        Control<UnityEngine.UI.Slider>(panel, "maxVolumeSlider").value = 70;
        StartSession.Click(Control<FrontlineButton>(panel, "selectButton"));
        Assert.True(Player.RunUntil(() => Selected().SequenceEqual(new[] { "Impeller", "Seal" }), 3000));
        StartSession.Click(Control<FrontlineButton>(panel, "closeButton"));
        Assert.False(Control<GameObject>(panel, "panelHolder").activeSelf);

        ClickPart(housing);
        Transform seal = housing.transform.Find("Seal");
        Vector3 fitted = seal.position;
        RightClickPart(housing);
        PickOption("Explode Selected Parts");
        Control<UnityEngine.UI.Slider>(Object.FindObjectOfType<ExplodeSettingsPanelViewer>(), "xSlider").value = 1;
        Assert.True(Player.RunUntil(() => seal.position != fitted, 3000));
    }

    private static SELVEVIK.Modules.Bookmarks.BookmarkItemViewer[] Bookmarks() =>
        Object.FindObjectOfType<SELVEVIK.Modules.Bookmarks.BookmarksListViewer>().GetComponentsInChildren<SELVEVIK.Modules.Bookmarks.BookmarkItemViewer>();

    private static string Name(SELVEVIK.Modules.Bookmarks.BookmarkItemViewer bookmark) => Control<FrontlineText>(bookmark, "bookmarkNameText").text;

    /// <summary>The panel's "New bookmark", the name typed into the form and Done, as the user.</summary>
    private static void NewBookmark(string name)
    {
        int count = Bookmarks().Length;
        StartSession.Click(Control<FrontlineButton>(Object.FindObjectOfType<SELVEVIK.Modules.Bookmarks.BookmarksPanelViewer>(), "newBookmarkButton"));
        var form = Object.FindObjectOfType<SELVEVIK.Modules.Bookmarks.EditBookmarkPanelViewer>();
        Assert.True(Control<GameObject>(form, "panelHolder").activeSelf);
        var field = Control<FrontlineInputField>(form, "nameInputField");
        field.text = "";
        StartSession.Type(field, name);
        StartSession.Click(Control<FrontlineButton>(form, "approveButton"));
        Assert.True(Player.RunUntil(() => Bookmarks().Length == count + 1, 3000));
    }

    /// <summary>
    /// Two bookmarks made on the twin (the front view and the outlet's, reached through the
    /// hotspots), searched by name, one opened (the camera goes back to its view) and the opening
    /// undone, and the other deleted from its options menu, on the backend too.
    /// </summary>
    [Fact]
    public void TwoBookmarksAreMade_Searched_Opened_AndOneDeleted()
    {
        using var session = new StartSession();
        session.SignIn();
        OpenTwin();
        var menu = Object.FindObjectOfType<DigitalTwinMainMenuViewer>();
        Transform rig = SELVEVIK.RuntimeManagment.Managers.RuntimeSceneManager.Instance.ActiveCamera.transform;
        Vector3 front = rig.position;
        StartSession.Click(Control<FrontlineButton>(menu, "bookmarksToggle"));
        NewBookmark("Front view");
        StartSession.Click(Control<FrontlineButton>(menu, "hotSpotsToggle"));
        StartSession.Click(Control<FrontlineButton>(SceneRefs.instance.hotSpotsPanel, "nextArrow"));
        Vector3 outlet = GameObject.Find("Outlet").transform.position;
        Assert.True(Player.RunUntil(() => rig.position == outlet, 3000));
        NewBookmark("Outlet view");
        Assert.Equal(new[] { "Front view", "Outlet view" }, session.Backend.Store.All("bookmarks").Select(bookmark => (string)bookmark["BookmarkName"]).OrderBy(name => name));

        var search = Control<FrontlineInputField>(Object.FindObjectOfType<SELVEVIK.Modules.Bookmarks.BookmarksListViewer>(), "searchInputField");
        StartSession.Type(search, "Front");
        Assert.True(Player.RunUntil(() => Bookmarks().Select(Name).SequenceEqual(new[] { "Front view" }), 3000));
        StartSession.Click(Control<FrontlineButton>(Bookmarks().Single(), "bookmarkButton"));
        Assert.True(Player.RunUntil(() => Vector3.Distance(rig.position, front) < 0.01f, 3000));
        // Ctrl+Z undoes the opening: only the undo goes out as sync data, syncing stays off while the
        // outlet's view is restored, and is on again once it is.
        var canSync = Program.Asset<Frontline.ScriptableData.Variables.ScriptableVariable<bool>>("canSyncLocalData");
        Assert.True(canSync.Value);
        var sent = new List<SELVEVIK.Data.ISyncData>();
        Program.Asset<Frontline.ScriptableData.Events.ScriptableEvent<SELVEVIK.Data.ISyncData>>("syncLocalDataEvent").Event += sent.Add;
        Player.PressKey(KeyCode.LeftControl);
        Player.PressKey(KeyCode.Z);
        Player.Step();
        Player.ReleaseKey(KeyCode.Z);
        Player.ReleaseKey(KeyCode.LeftControl);
        Assert.False(canSync.Value);
        Assert.True(Player.RunUntil(() => canSync.Value && Vector3.Distance(rig.position, outlet) < 0.01f, 3000));
        Assert.True(((SELVEVIK.Data.BookmarkSyncMessage)Assert.Single(sent)).UndoBookmark);

        search.text = "";
        Assert.True(Player.RunUntil(() => Bookmarks().Length == 2, 3000));
        StartSession.Click(Control<FrontlineButton>(Bookmarks().Single(bookmark => Name(bookmark) == "Outlet view"), "bookmarkOptionsButton"));
        Player.RunFrames(2);
        StartSession.Click(Object.FindObjectsOfType<ContextMenuItemViewer>().Single(item => item.name == "Delete Option").GetComponentInChildren<FrontlineButton>());
        StartSession.Click(Control<FrontlineButton>(Object.FindObjectOfType<SELVEVIK.Modules.Bookmarks.EditBookmarkPanelViewer>(), "approveButton"));
        Assert.True(Player.RunUntil(() => Bookmarks().Select(Name).SequenceEqual(new[] { "Front view" }), 3000));
        Assert.Equal("Front view", (string)session.Backend.Store.All("bookmarks").Single()["BookmarkName"]);
    }

    /// <summary>Clicks the option of the context menu that stands open.</summary>
    private static void PickOption(string option)
    {
        Player.RunFrames(2);
        StartSession.Click(Object.FindObjectsOfType<ContextMenuItemViewer>().Single(item => item.name == option + " Option").GetComponentInChildren<FrontlineButton>());
        Player.RunFrames(3);
    }

    /// <summary>
    /// The twin's "more options" menu (its main buttons) offers "Edit digital twin" to a user who
    /// may edit the parts catalog: it opens the parts catalog editor over the twin; the menu's Exit
    /// then closes the editor, without saving, and the twin.
    /// </summary>
    [Fact]
    public void TheMoreOptionsMenuOpensThePartsCatalogEditor_AndExitWhileEditingClosesIt()
    {
        using var session = new StartSession();
        session.SignIn();
        OpenTwin();
        StartSession.Click(Control<FrontlineButton>(Object.FindObjectOfType<DigitalTwinMainButtonsViewer>(), "moreOptionsButton"));
        List<string> errors = TestHost.CollectErrors();
        PickOption("Edit digital twin");
        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<PartsCatalogEditor>() != null, 3000));
        Assert.Empty(errors);
        Assert.True(Program.Asset<Frontline.ScriptableData.Variables.ScriptableVariable<bool>>("isDigitalTwinEditorOpen").Value);
        Transform editor = Object.FindObjectOfType<PartsCatalogEditor>().transform;
        Assert.Same(SceneRefs.instance.mainCanvas.transform, editor.parent);
        Assert.Same(editor, Program.Asset<Frontline.ScriptableData.Variables.ScriptableVariable<Transform>>("digitalTwinEditorTransform").Value);

        // Once the editor has read the twin's parts catalog, the menu's Exit asks first; closing
        // without saving closes the editor and the twin, and the main menu shows again.
        Assert.True(Player.RunUntil(() => PartsCatalogLists.AreGroupsInteractable, 3000));
        StartSession.Click(Control<FrontlineButton>(Object.FindObjectOfType<DigitalTwinMainMenuViewer>(), "exitButton"));
        var warning = Object.FindObjectOfType<PartsCatalogWarningBeforeClosingViewer>();
        StartSession.Click(Control<FrontlineButton>(warning, "closeWithoutSavingBtn"));
        Assert.True(Player.RunUntil(() => !SceneManager.GetSceneByName(Program.DigitalTwinViewerSceneName).isLoaded && MainMenuCanvas().gameObject.activeInHierarchy, 3000));
        Assert.False(Program.Asset<Frontline.ScriptableData.Variables.ScriptableVariable<bool>>("isDigitalTwinEditorOpen").Value);
    }

    /// <summary>
    /// A part's options in the animation builder, reached as the user reaches it: the seed's twin's
    /// procedures panel in its unpublished view, the seal procedure (linked to the twin) run, its
    /// first step's "Add animation"; the part picked and added joins the animation's parts, and its
    /// line's options button opens the part options panel beside it.
    /// </summary>
    [Fact]
    public void APartsLineInTheAnimationBuilderOpensThePartOptions()
    {
        using var session = new StartSession();
        session.SignIn();
        OpenTwin();
        StartSession.Click(Control<FrontlineButton>(Object.FindObjectOfType<DigitalTwinMainMenuViewer>(), "proceduresToggle"));
        var procedures = Object.FindObjectOfType<DigitalTwinProcedurePanelViewer>(true);
        // The builder is offered on the items as edited (the panel's unpublished view).
        StartSession.Click(Control<FrontlineButton>(procedures, "viewUnpublishedToggle"));
        DigitalTwinProcedureItemViewer Row() => procedures.GetComponentsInChildren<DigitalTwinProcedureItemViewer>().FirstOrDefault(row => row.name == "Replace the pump seal");
        Assert.True(Player.RunUntil(() => Row() != null, 3000));
        StartSession.Click(Control<FrontlineButton>(Row().GetComponentInParent<RecyclableItemHolderViewer>(), "backgroundButton"));
        var step = Program.Asset<Frontline.ScriptableData.Variables.ScriptableVariable<SELVEVIK.Data.Node>>("activeProcedureNode");
        Assert.True(Player.RunUntil(() => step.Value?.Identifier == "n-off", 3000));
        StartSession.Click(Control<FrontlineButton>(Object.FindObjectOfType<ProcedureToAnimationBuilderViewer>(), "addAnimationButton"));
        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<CustomInteractionEditor>() != null, 3000));
        Player.SetMouse(new Vector2(400, 300));
        ClickPart(GameObject.Find("Seal"));
        StartSession.Click(Control<FrontlineButton>(Object.FindObjectOfType<InteractionPartsSelectEditor>(), "selectPartButton"));
        var list = Object.FindObjectOfType<InteractionSelectedPartsList>();
        Assert.True(Player.RunUntil(() => list.Count == 1, 3000));
        var options = Object.FindObjectOfType<PartOptionsPanelViewer>(true);
        Assert.False(options.gameObject.activeSelf);
        StartSession.Click(Control<FrontlineButton>(list.lines.Values.Single(), "partOptionsButton"));
        Assert.True(options.gameObject.activeSelf);
    }
}
