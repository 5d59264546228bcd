using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Microsoft.MixedReality.Toolkit.UI;
using SELVEVIK.Data;
using SELVEVIK.Modules.Popups;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Part029AdUi;
using static TestHost;

/// <summary>
/// Part 029's XR shell in the start's main menu: the top bar each XR page draws when it opens (its
/// pin, its back), the remote-support page's create and join (guests may only join, told how to get
/// full access), the immersive room's lobby redirect, the knowledge base page around the headset's
/// list, and a procedure's step in the headset (its panel, media panel, warning popup through the
/// flow controller) and its settings; the draw menu over a peer's video in a call, built here (its
/// waking reads the headset's input system, which the desktop start's call does not run).
/// </summary>
public class Part029XRPagesTests
{
    /// <summary>The start's main menu, where the headset's pages and procedure viewers stand, signed in
    /// against the backend's stand-in, its socket pointed at this machine.</summary>
    private static SignedInSession LoadMainMenu()
    {
        var session = new SignedInSession();
        SELVEVIK.Static.ApplicationConfig.SocketServerEndPoint = "http://127.0.0.1:" + FreePort() + "/socket.io/";
        Program.RegisterScenes();
        UnityEngine.SceneManagement.SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
        return session;
    }

    private static T Find<T>() where T : Object => Object.FindObjectOfType<T>(true);

    private static ScriptableVariable<T> Var<T>(string name) => Program.Asset<ScriptableVariable<T>>(name);

    [Fact]
    public void RemoteSupportPage_DrawsTheTopBarWhenOpened_MembersCreate_GuestsOnlyJoin_AndBackGoesBack()
    {
        using SignedInSession session = LoadMainMenu();
        var bar = Find<XRTopBarViewer>();
        var page = Find<XRRemoteSupportPageViewer>();
        Page lobby = Program.Asset<Page>("lobbyPage");
        Page remoteSupport = Program.Asset<Page>("remoteSupportPage");
        var shownPopups = new List<PopupData>();
        Get<ScriptableEvent<PopupData>>(Get<object>(Get<PopupsService>(page, "popupsService"), "showChoiceMessagePopupEvent"), "_event").Event += shownPopups.Add;
        int creates = 0, joins = 0;
        Program.Asset<ScriptableEvent>("createMeetingEvent").Event += () => creates++;
        Program.Asset<ScriptableEvent>("openJoinCallPopupEvent").Event += () => joins++;

        Frontline.PagesSystem.PagesService.SwitchPage(lobby);
        Frontline.PagesSystem.PagesService.SwitchPage(remoteSupport);
        Player.Step();
        Assert.Equal("Remote Support", Get<FrontlineText>(bar, "titleText").text);
        Assert.True(Get<FrontlineButton>(bar, "backButton").gameObject.activeSelf);
        Assert.False(Get<FrontlineButton>(bar, "settingsButton").gameObject.activeSelf);
        Assert.True(Var<bool>("isTopBarWithBackOn").Value);
        Get<FrontlineButton>(bar, "pinButton").Click();
        Assert.True(Var<bool>("isXrMainUiLocked").Value);

        // A member creates a meeting, the call panel flagged open first.
        Get<FrontlineButton>(page, "createMeetingButton").Click();
        Assert.Equal(1, creates);
        Assert.True(Var<bool>("isRemoteSupportCallPanelOpen").Value);
        // A guest may join but not create.
        Var<bool>("wasLoggedInAsGuest").Value = true;
        Get<FrontlineButton>(page, "createMeetingButton").Click();
        Get<FrontlineButton>(page, "joinMeetingButton").Click();
        Assert.Equal((1, 1), (creates, joins));
        Assert.Equal("Unlock Full Access", Assert.Single(shownPopups).Title);

        // The top bar's back request goes back to the page before.
        Raise(Program.Asset<ScriptableEvent>("topBarBackEvent"));
        Assert.True(Frontline.PagesSystem.PagesService.IsActivePage(lobby));
        // The immersive room's lobby flag brings its lobby page up.
        Frontline.PagesSystem.PagesService.SwitchPage(remoteSupport);
        Var<bool>("isImmersiveRoomLobbyOpen").Value = true;
        Assert.True(Frontline.PagesSystem.PagesService.IsActivePage(lobby));
    }

    [Fact]
    public void DrawMenu_OpensWithItsToolsOff_DrawingSetsTheLocalMarker_AndClosingStopsMarking()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        new GameObject("Toolkit").AddComponent<Microsoft.MixedReality.Toolkit.MixedRealityToolkit>();
        GameObject supportObject = new GameObject("Support AR Manager");
        supportObject.SetActive(false);
        var support = supportObject.AddComponent<SupportARManager>();
        WireAssets(support);
        supportObject.SetActive(true);
        MarkingManager marking = Part029DrawMenuTests.MarkingOverPeerVideo(canvas);
        GameObject menuObject = Child("XR Draw Menu", canvas, false);
        var menu = menuObject.AddComponent<XRRemoteSupportDrawMenuViewer>();
        Dictionary<string, ScriptableObject> assets = Fill(menu);
        foreach (string toggle in new[] { "drawButton", "beaconButton", "markerButton", "pauseButton" })
        {
            Get<FrontlineButton>(menu, toggle).isToggle = true;
        }
        menuObject.SetActive(true);
        Player.Step();
        GameObject content = Get<GameObject>(menu, "contentHolder");
        Assert.False(content.activeSelf);

        ((ScriptableVariable<bool>)assets["isRemoteSupportDrawMenuOpen"]).Value = true;
        Assert.True(content.activeSelf);
        Assert.True(Get<FrontlineButton>(menu, "highResRequestButton").gameObject.activeSelf);
        Get<FrontlineButton>(menu, "drawButton").Click();
        Assert.True(((ScriptableVariable<bool>)assets["isRemoteSupportDrawOn"]).Value);
        Assert.Equal((2, true), (support.ActiveLocalMarker, marking.CanMark));
        bool? clearedWithOwn = null;
        ((ScriptableEvent<bool>)assets["requestClearAllMarkingsEvent"]).Event += own => clearedWithOwn = own;
        Get<FrontlineButton>(menu, "clearAllButton").Click();
        Assert.False(clearedWithOwn);

        Get<FrontlineButton>(menu, "closeMenuButton").Click();
        Assert.False(content.activeSelf);
        Assert.False(marking.CanMark);
    }

    [Fact]
    public void KnowledgeBasePage_InTheStartsMainMenu_FiltersTheListByType_GoesBackUpFromAFolder_AndShowsTheLoading()
    {
        Player.Reset();
        FreshDataFolder();
        using Backend.BackendHost backend = Part029ELHost.StartBackend();
        System.Environment.SetEnvironmentVariable(Program.BackendUrlSetting, backend.Address);
        try
        {
            Program.RegisterScenes();
            Part029ELHost.SignIn(backend, "ana@acme.test", "acme");
            UnityEngine.SceneManagement.SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.MainMenuSceneName);
            Player.RunFrames(3);
            List<string> errors = CollectErrors();
            var seals = new Folder { FolderIdentifier = "f-seals", FolderName = "Seals", ParentFolder = "root" };
            var guide = new Procedure { ProcedureIdentifier = "i-guide", ProcedureName = "Pump guide", ParentFolder = "root", ProcedureType = ProcedureTypeEnum.MEDIA };
            var check = new Procedure { ProcedureIdentifier = "i-check", ProcedureName = "Pump check", ParentFolder = "root", ProcedureType = ProcedureTypeEnum.REGULAR };
            var folders = Program.Asset<ScriptableVariable<Dictionary<string, Folder>>>("activeProjectFolders");
            var currentFolder = Program.Asset<ScriptableVariable<Folder>>("currentFolder");
            folders.Value = new Dictionary<string, Folder> { ["f-seals"] = seals };
            currentFolder.Value = null;
            Program.Asset<ScriptableVariable<Dictionary<string, Procedure>>>("activeProjectItems").Value = new Dictionary<string, Procedure> { ["i-guide"] = guide, ["i-check"] = check };
            Player.RunFrames(2);
            var page = Object.FindObjectOfType<XRKnowledgeBasePageViewer>(true);
            var list = Object.FindObjectOfType<Frontline.Modules.XR.XRKnowledgeBaseItemsListViewer>();
            string[] Shown() => list.Parameters.Content.GetComponentsInChildren<XRKnowledgeBaseItemViewer>().Select(item => Get<FrontlineText>(item, "titleText").text).ToArray();
            Assert.Equal(new[] { "Seals", "Pump guide", "Pump check" }, Shown());

            Get<FrontlineButton>(page, "proceduresButton").Click();
            Player.RunFrames(2);
            Assert.Equal(new[] { "Seals", "Pump check" }, Shown());
            Get<FrontlineButton>(page, "mediaButton").Click();
            Player.RunFrames(2);
            Assert.Equal(new[] { "Seals", "Pump guide" }, Shown());

            // In a folder, its go back names it and goes up to the project's root.
            var goBack = Get<FrontlineButton>(page, "goBackButton");
            Assert.False(goBack.gameObject.activeSelf);
            currentFolder.Value = seals;
            Assert.Equal("Seals | Go Back", goBack.textRef.text);
            goBack.Click();
            Assert.Null(currentFolder.Value);
            Assert.False(goBack.gameObject.activeSelf);

            // The pipeline's fetch of a project's items shows the loading overlay until it ends.
            GameObject loading = Get<GameObject>(page, "LoadingDataUI");
            Raise(Program.Asset<ScriptableEvent>("fetchingProjectItemsStartEvent"));
            Assert.True(loading.activeSelf);
            Raise(Program.Asset<ScriptableEvent>("fetchingProjectItemsSuccessEvent"));
            Assert.False(loading.activeSelf);
            // The app socket has no server here; its reconnect errors are another job's.
            Assert.Empty(errors.Where(error => !error.StartsWith("Socket error")));
        }
        finally
        {
            System.Environment.SetEnvironmentVariable(Program.BackendUrlSetting, null);
        }
    }

    [Fact]
    public void ProcedureStep_DrawsTheStepUnderTheProceduresTopBar_TakesTheTypedValue_OpensItsMedia_AndItsWarningConfirms()
    {
        using SignedInSession session = LoadMainMenu();
        var bar = Find<XRTopBarViewer>();
        var step = Find<XRProcedureNodeViewer>();
        var media = Find<XRProcedureMediaPanelViewer>();
        var popup = Find<XRProcedureNodePopupViewer>();
        var input = Get<FrontlineInputField>(step, "userInputField");
        var warning = new Node { Identifier = "w-1", ConfirmationText = "The valve is closed" };
        Var<Procedure>("activeProcedure").Value = new Procedure { ProcedureName = "Pump check", NestedNodes = { warning } };
        int inputs = 0, closes = 0, confirms = 0;
        Program.Asset<ScriptableEvent>("procedureStringInputChangedEvent").Event += () => inputs++;
        Program.Asset<ScriptableEvent>("requestCloseXRProcedureEvent").Event += () => closes++;
        Program.Asset<ScriptableEvent>("confirmActivePopupEvent").Event += () => confirms++;

        var node = new Node { Identifier = "n-1", StepHeader = "Read the pressure", InputParams = new NodeInputParams { Type = inputTypeEnum.TEXT, Value = "" } };
        node.NodeMediaFilesRefs.Add(new FileSchema());
        node.WarningPopupIdentifiers.Add("w-1");
        Var<Node>("activeProcedureNode").Value = node;
        Assert.Equal("Pump check", Get<FrontlineText>(bar, "titleText").text);
        Assert.Equal("Read the pressure", Get<FrontlineText>(step, "headerText").text);
        Assert.True(input.gameObject.activeSelf);
        Assert.True(Get<GameObject>(media, "contentHolder").activeSelf);
        input.onEndEdit.Invoke("4.2 bar");
        Assert.Equal(("4.2 bar", 1), (node.InputParams.Value, inputs));
        // Back on the step after another, the field shows the typed value, not an empty hint.
        Var<Node>("activeProcedureNode").Value = new Node { Identifier = "n-2", StepHeader = "Next" };
        Var<Node>("activeProcedureNode").Value = node;
        Assert.Equal("4.2 bar", input.text);
        Get<FrontlineButton>(media, "closeButton").Click();
        Assert.False(Get<GameObject>(media, "contentHolder").activeSelf);

        // The step's warning, opened from the step through the flow controller: titled "Warning"
        // when it has no header, confirmed by its own text.
        Get<FrontlineButton>(step, "openWarningPopupButton").Click();
        var open = Var<bool>("isProcedureNodePopupOpen");
        Assert.True(Get<GameObject>(popup, "contentHolder").activeSelf);
        Assert.Equal("Warning", Get<FrontlineText>(popup, "headerText").text);
        var confirm = Get<FrontlineButton>(popup, "confirmButton");
        Assert.Equal("The valve is closed", confirm.textRef.text);
        confirm.Click();
        Assert.Equal((false, 1), (open.Value, confirms));
        // The top bar's close asks to close the procedure.
        Get<FrontlineButton>(bar, "closePanelButton").Click();
        Assert.Equal(1, closes);
    }

    [Fact]
    public void ProcedureSettings_OfferTheModelAndPlacementInATwin_AskToHideTheModel_AndPlaceOnlyWhenNotPlacing()
    {
        using SignedInSession session = LoadMainMenu();
        var settings = Find<XRProcedureSettingsViewer>();
        var hides = new List<bool>();
        Program.Asset<ScriptableEvent<bool>>("requestHideModelEvent").Event += hides.Add;
        int placements = 0;
        Program.Asset<ScriptableEvent>("setPlacementEvent").Event += () => placements++;
        var showModel = Get<FrontlineButton>(settings, "showModelButton");
        var place = Get<FrontlineButton>(settings, "PlaceArButton");
        Assert.False(showModel.gameObject.activeSelf || place.gameObject.activeSelf);

        Var<bool>("isDigitalTwinOpen").Value = true;
        Var<Procedure>("activeProcedure").Value = new Procedure();
        Assert.True(showModel.gameObject.activeSelf && place.gameObject.activeSelf);
        // The model shows (its toggle on); switching the toggle off asks to hide it.
        showModel.Click();
        Assert.Equal(new[] { true }, hides);
        place.Click();
        Var<bool>("isPlacingAr").Value = true;
        place.Click();
        Assert.Equal(1, placements);
    }
}
