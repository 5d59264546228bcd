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
/// Part 029's XR shell: the top bar each XR page draws when it opens (its pin, its back), the
/// remote-support page's create and join (guests may only join, told how to get full access), the immersive room's lobby
/// redirect, the draw menu over a peer's video in a call, as the XR scene holds them, and the
/// knowledge base page around the headset's list in the start's main menu; a procedure's step in
/// the headset (its panel, media panel, warning popup) and its settings.
/// </summary>
public class Part029XRPagesTests
{
    /// <summary>A page asset of the main menu group, as the pages service switches them.</summary>
    private static Page NewPage(string name)
    {
        var page = Asset<Page>(name);
        page.Group = PageGroup.MainMenu;
        return page;
    }

    /// <summary>A page's visibility on its object, listening to the pages service's switch event.</summary>
    private static GameObject PageObject(string name, Page page, Transform canvas)
    {
        GameObject pageObject = Child(name, canvas, false);
        var visibility = pageObject.AddComponent<Frontline.PagesSystem.PageVisibilityViewer>();
        SetField(visibility, "content", Child("Content", pageObject.transform, false).transform);
        SetField(visibility, "myPages", new List<Page> { page });
        SetField(visibility, "useFadeEffect", false);
        var switchPage = Resources.Load<Frontline.ScriptableData.ScriptablePageChangedEvent>("Scriptable Data/Switch Page Event");
        SetField(visibility, "switchPageEvent", new ScriptableEventListener<SwitchPageData>(switchPage));
        return pageObject;
    }

    [Fact]
    public void RemoteSupportPage_DrawsTheTopBarWhenOpened_MembersCreate_GuestsOnlyJoin_AndBackGoesBack()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        Page lobby = NewPage("Lobby");
        Page remoteSupport = NewPage("Remote Support");

        GameObject barObject = Child("XR Top Bar", canvas, false);
        var bar = barObject.AddComponent<XRTopBarViewer>();
        Dictionary<string, ScriptableObject> barAssets = Fill(bar);
        SetField(bar, "lobbyPage", lobby);
        Get<FrontlineButton>(bar, "pinButton").isToggle = true;

        GameObject pageObject = PageObject("XR Remote Support Page", remoteSupport, canvas);
        var page = pageObject.AddComponent<XRRemoteSupportPageViewer>();
        SetField(page, "drawXRTopBarEvent", new ScriptableEventInvoker<XRTopBarData>((ScriptableEvent<XRTopBarData>)barAssets["drawXRTopBarEvent"]));
        var popups = Asset<PopupsService>("Popups Service");
        var shownPopups = new List<PopupData>();
        ((ScriptableEvent<PopupData>)WireAssets(popups)["showChoiceMessagePopupEvent"]).Event += shownPopups.Add;
        SetField(page, "popupsService", popups);
        Dictionary<string, ScriptableObject> pageAssets = Fill(page);
        var redirect = pageObject.AddComponent<XRImmersiveRoomLobbyRedirect>();
        SetField(redirect, "lobbyPage", lobby);
        var lobbyOpen = (ScriptableVariable<bool>)WireAssets(redirect)["isImmersiveRoomLobbyOpen"];
        int creates = 0, joins = 0;
        ((ScriptableEvent)pageAssets["createMeetingEvent"]).Event += () => creates++;
        ((ScriptableEvent)pageAssets["openJoinCallPopupEvent"]).Event += () => joins++;
        barObject.SetActive(true);
        pageObject.SetActive(true);
        Player.Step();

        Frontline.PagesSystem.PagesService.SwitchPage(lobby);
        Frontline.PagesSystem.PagesService.SwitchPage(remoteSupport);
        Player.Step();
        Assert.Equal("Remote Support", Get<FrontlineText>(bar, "titleText").text);
        Assert.True(Get<FrontlineButton>(bar, "backButton").gameObject.activeSelf);
        Assert.False(Get<FrontlineButton>(bar, "settingsButton").gameObject.activeSelf);
        Assert.True(((ScriptableVariable<bool>)barAssets["isTopBarWithBackOn"]).Value);
        Get<FrontlineButton>(bar, "pinButton").Click();
        Assert.True(((ScriptableVariable<bool>)barAssets["isXrMainUiLocked"]).Value);

        // A member creates a meeting, the call panel flagged open first.
        Get<FrontlineButton>(page, "createMeetingButton").Click();
        Assert.Equal(1, creates);
        Assert.True(((ScriptableVariable<bool>)pageAssets["isRemoteSupportCallPanelOpen"]).Value);
        // A guest may join but not create.
        ((ScriptableVariable<bool>)pageAssets["wasLoggedInAsGuest"]).Value = true;
        Get<FrontlineButton>(page, "createMeetingButton").Click();
        Get<FrontlineButton>(page, "joinMeetingButton").Click();
        Assert.Equal((1, 1), (creates, joins));
        Assert.Equal("Unlock Full Access", Assert.Single(shownPopups).Title);

        // The top bar's back request goes back to the page before.
        Raise(barAssets["topBarBackEvent"]);
        Assert.True(Frontline.PagesSystem.PagesService.IsActivePage(lobby));
        // The immersive room's lobby flag brings its lobby page up.
        Frontline.PagesSystem.PagesService.SwitchPage(remoteSupport);
        lobbyOpen.Value = true;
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
        GameObject markingObject = new GameObject("Marking Manager");
        markingObject.SetActive(false);
        var marking = markingObject.AddComponent<MarkingManager>();
        WireAssets(marking);
        markingObject.SetActive(true);
        GameObject connectionObject = new GameObject("Remote Connection Manager");
        connectionObject.SetActive(false);
        var connection = connectionObject.AddComponent<RemoteConnectionManager>();
        WireAssets(connection);
        connection.ActiveView = Child("Peer Video", canvas, false).AddComponent<RemoteViewHolder>();
        connection.ActiveView.ActiveArFrameInformation = new SupportARFrameInformation { SupportArSystemType = SupportArSystemType.MobileAR, IsHighResSupported = true };
        connectionObject.SetActive(true);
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
        Player.Reset();
        Transform canvas = NewCanvas();
        GameObject stepObject = Child("XR Procedure Node", canvas, false);
        var step = stepObject.AddComponent<XRProcedureNodeViewer>();
        Dictionary<string, ScriptableObject> assets = Fill(step);
        var input = Get<FrontlineInputField>(step, "userInputField");
        input.placeholder = Child("Placeholder", input.transform).AddComponent<FrontlineText>();
        GameObject mediaObject = Child("XR Procedure Media Panel", canvas, false);
        var media = mediaObject.AddComponent<XRProcedureMediaPanelViewer>();
        SetField(media, "activeProcedureNode", assets["activeProcedureNode"]);
        SetField(media, "isProcedureMediaPanelOpen", assets["isProcedureMediaPanelOpen"]);
        Fill(media);
        GameObject popupObject = Child("XR Procedure Node Popup", canvas, false);
        var popup = popupObject.AddComponent<XRProcedureNodePopupViewer>();
        Dictionary<string, ScriptableObject> popupAssets = Fill(popup);
        ((ScriptableVariable<Procedure>)assets["activeProcedure"]).Value = new Procedure { ProcedureName = "Pump check" };
        var topBars = new List<XRTopBarData>();
        ((ScriptableEvent<XRTopBarData>)assets["drawXRTopBarEvent"]).Event += topBars.Add;
        int inputs = 0, closes = 0, confirms = 0;
        ((ScriptableEvent)assets["procedureStringInputChangedEvent"]).Event += () => inputs++;
        ((ScriptableEvent)assets["requestCloseXRProcedureEvent"]).Event += () => closes++;
        ((ScriptableEvent)popupAssets["confirmActivePopupEvent"]).Event += () => confirms++;
        stepObject.SetActive(true);
        mediaObject.SetActive(true);
        popupObject.SetActive(true);
        Player.Step();

        var node = new Node { Identifier = "n-1", StepHeader = "Read the pressure", InputParams = new NodeInputParams { Type = inputTypeEnum.TEXT, Value = "" } };
        node.NodeMediaFilesRefs.Add(new FileSchema());
        ((ScriptableVariable<Node>)assets["activeProcedureNode"]).Value = node;
        Assert.Equal("Pump check", topBars.Last().Title);
        Assert.Equal("Read the pressure", Get<FrontlineText>(step, "headerText").text);
        Assert.True(input.gameObject.activeSelf);
        Assert.True(Get<GameObject>(media, "contentHolder").activeSelf);
        input.onEndEdit.Invoke("4.2 bar");
        Assert.Equal(("4.2 bar", 1), (node.InputParams.Value, inputs));
        topBars.Last().OnCloseClicked();
        Assert.Equal(1, closes);
        Get<FrontlineButton>(media, "closeButton").Click();
        Assert.False(Get<GameObject>(media, "contentHolder").activeSelf);

        // The step's warning: titled "Warning" when it has no header, confirmed by its own text.
        ((ScriptableVariable<Node>)popupAssets["activeProcedureNodePopup"]).Value = new Node { Identifier = "w-1", ConfirmationText = "The valve is closed" };
        var open = (ScriptableVariable<bool>)popupAssets["isProcedureNodePopupOpen"];
        open.Value = true;
        Assert.True(Get<GameObject>(popup, "contentHolder").activeSelf);
        Assert.Equal("Warning", Get<FrontlineText>(popup, "headerText").text);
        var confirm = Get<FrontlineButton>(popup, "confirmButton");
        Assert.Equal("The valve is closed", confirm.textRef.text);
        confirm.Click();
        Assert.Equal((false, 1), (open.Value, confirms));
    }

    [Fact]
    public void ProcedureSettings_OfferTheModelAndPlacementInATwin_AskToHideTheModel_AndPlaceOnlyWhenNotPlacing()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        GameObject settingsObject = Child("XR Procedure Settings", canvas, false);
        var settings = settingsObject.AddComponent<XRProcedureSettingsViewer>();
        Dictionary<string, ScriptableObject> assets = Fill(settings);
        Get<FrontlineButton>(settings, "showModelButton").isToggle = true;
        var hides = new List<bool>();
        ((ScriptableEvent<bool>)assets["requestHideModelEvent"]).Event += hides.Add;
        int placements = 0;
        ((ScriptableEvent)assets["setPlacementEvent"]).Event += () => placements++;
        settingsObject.SetActive(true);
        Player.Step();
        var showModel = Get<FrontlineButton>(settings, "showModelButton");
        var place = Get<FrontlineButton>(settings, "PlaceArButton");
        Assert.False(showModel.gameObject.activeSelf || place.gameObject.activeSelf);

        ((ScriptableVariable<bool>)assets["isDigitalTwinOpen"]).Value = true;
        ((ScriptableVariable<Procedure>)assets["activeProcedure"]).Value = new Procedure();
        Assert.True(showModel.gameObject.activeSelf && place.gameObject.activeSelf);
        // The model shows (its toggle on); switching the toggle off asks to hide it.
        showModel.Click();
        Assert.Equal(new[] { true }, hides);
        place.Click();
        ((ScriptableVariable<bool>)assets["isPlacingAr"]).Value = true;
        place.Click();
        Assert.Equal(1, placements);
    }
}
