using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Microsoft.MixedReality.Toolkit.UI;
using Microsoft.MixedReality.Toolkit.Utilities;
using Microsoft.MixedReality.Toolkit.Utilities.Solvers;
using SELVEVIK.Data;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.Static;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Part029TzSession;
using static TestHost;

/// <summary>
/// Part 029's XR menus: the hand menu (buttons the scene's controllers ask for, on the hand that
/// asked, sized by its back plate), the main menu's visibility, the immersive room's XR parts, the
/// projects page and the procedure's navigation, as the XR scene holds them.
/// </summary>
public class Part029XRMenusTests
{
    private sealed class HandMenu
    {
        public GridObjectCollection Grid;
        public Transform BackPlate;

        public List<string> Buttons => Grid.transform.Cast<Transform>().Where(b => b.gameObject.activeSelf).Select(b => b.name).ToList();

        public void Click(string button) => Grid.transform.Find(button).GetComponent<Interactable>().OnClick.Invoke();
    }

    /// <summary>One hand's menu: the button grid its controller fills from the service, and the back plate behind it.</summary>
    private static HandMenu NewHandMenu(XRHandMenuService service, Handedness hand)
    {
        GameObject button = Player.AsPrefab(new GameObject("Hand Menu Button"));
        button.AddComponent<Interactable>();
        button.AddComponent<ButtonConfigHelper>();
        new GameObject("Label", typeof(TextMeshPro)).transform.SetParent(button.transform);
        button.SetActive(true);

        var menu = new HandMenu();
        GameObject root = new GameObject(hand + " Hand Menu");
        root.SetActive(false);
        menu.Grid = new GameObject("Buttons").AddComponent<GridObjectCollection>();
        menu.Grid.transform.SetParent(root.transform);
        menu.Grid.Rows = 2;
        menu.Grid.CellWidth = 0.04f;
        menu.Grid.CellHeight = 0.05f;
        var solver = root.AddComponent<SolverHandler>();
        solver.TrackedHandedness = hand;
        var controller = root.AddComponent<XRHandButtonsController>();
        SetField(controller, "gridObjectCollection", menu.Grid);
        SetField(controller, "xrHandMenuService", service);
        SetField(controller, "solverHandler", solver);
        SetField(controller, "buttonPrefab", button);
        menu.BackPlate = new GameObject("Back Plate").transform;
        menu.BackPlate.SetParent(root.transform);
        var plate = menu.BackPlate.gameObject.AddComponent<XRHandMenuBackPlateController>();
        SetField(plate, "buttonCollection", menu.Grid);
        SetField(plate, "zDepth", 0.01f);
        root.SetActive(true);
        return menu;
    }

    [Fact]
    public void HandMenu_OffersToCloseWhatIsOpen_OnTheLeftHand_AndItsButtonsClose()
    {
        Player.Reset();
        var service = Asset<XRHandMenuService>("XR Hand Menu Service");
        HandMenu left = NewHandMenu(service, Handedness.Left);
        HandMenu right = NewHandMenu(service, Handedness.Right);
        GameObject mainMenu = new GameObject("Main Menu Hand Buttons");
        mainMenu.SetActive(false);
        var controller = mainMenu.AddComponent<XRMainMenuHandMenuController>();
        SetField(controller, "handMenuService", service);
        Dictionary<string, ScriptableObject> variables = WireVariables(controller);
        Dictionary<string, ScriptableObject> events = WireEvents(controller);
        ScriptableVariable<bool> Flag(string name) => (ScriptableVariable<bool>)variables[name];
        int exits = 0;
        ((ScriptableEvent)events["exitDigitalTwinEvent"]).Event += () => exits++;
        mainMenu.SetActive(true);
        Player.Step();
        Assert.Equal(new[] { "Menu Lock Off" }, left.Buttons);

        Flag("isDigitalTwinOpenVariable").Value = true;
        Flag("isProcedureOpenVariable").Value = true;
        Player.RunFrames(3);
        Assert.Equal(new[] { "Menu Lock Off", "Close 3D", "Close Procedure" }, left.Buttons);
        Assert.Empty(right.Buttons);
        // Three buttons in two rows: two columns wide, two rows high.
        Assert.Equal(new Vector3(0.08f, 0.1f, 0.01f), left.BackPlate.localScale);

        left.Click("Close 3D");
        Assert.Equal(1, exits);

        // While AR is being placed, neither close button is offered.
        Flag("isPlacingAr").Value = true;
        Player.RunFrames(3);
        Assert.Equal(new[] { "Menu Lock Off" }, left.Buttons);
        Flag("isPlacingAr").Value = false;
        Flag("isDigitalTwinOpenVariable").Value = false;
        Player.RunFrames(3);
        Assert.Equal(new[] { "Menu Lock Off", "Close Procedure" }, left.Buttons);
    }

    [Fact]
    public void LoginHandButtons_AreAddedAtStart_RenamedOnRequest_AndRemovedWithTheirScene()
    {
        Player.Reset();
        var service = Asset<XRHandMenuService>("XR Hand Menu Service");
        HandMenu left = NewHandMenu(service, Handedness.Left);
        GameObject login = new GameObject("Login Hand Buttons");
        login.SetActive(false);
        int signIns = 0;
        var signIn = new UnityEngine.Events.UnityEvent();
        signIn.AddListener(() => signIns++);
        var loginButtons = login.AddComponent<XRLoginHandMenuButtons>();
        SetField(loginButtons, "xrHandMenuService", service);
        SetField(loginButtons, "buttonsToAdd", new List<HandMenuButtonInfo>
        {
            new HandMenuButtonInfo { ButtonName = "Sign In With Code", ButtonOnClickAction = signIn },
            new HandMenuButtonInfo { ButtonName = "Settings" }
        });
        login.SetActive(true);
        Player.Step();
        Assert.Equal(new[] { "Sign In With Code", "Settings" }, left.Buttons);

        service.UpdateButtonByName("Sign In With Code", new HandMenuButtonInfo { ButtonName = "Sign In", ButtonOnClickAction = signIn });
        Assert.Equal(new[] { "Sign In", "Settings" }, left.Buttons);
        Assert.Equal("Sign In", left.Grid.transform.Find("Sign In").GetComponentInChildren<TextMeshPro>().text);
        left.Click("Sign In");
        Assert.Equal(1, signIns);

        Object.Destroy(login);
        Player.RunFrames(2);
        Assert.Equal(new[] { "Sign In" }, left.Buttons);
    }

    [Fact]
    public void MainMenu_HidesWhileATwinIsOpenOrACallRings_AndComesBackWhenLeftOrDeclined()
    {
        Player.Reset();
        GameObject menu = new GameObject("XR Main Menu");
        menu.SetActive(false);
        var viewer = menu.AddComponent<XRMainMenuViewer>();
        GameObject content = new GameObject("Content");
        content.transform.SetParent(menu.transform);
        SetField(viewer, "contentHolder", content);
        Dictionary<string, ScriptableObject> variables = WireVariables(viewer);
        Dictionary<string, ScriptableObject> events = WireEvents(viewer);
        ((ScriptableVariable<bool>)variables["isXrMainUiVisible"]).Value = true;
        menu.SetActive(true);
        Player.Step();
        Assert.True(content.activeSelf);

        Raise(events["doneLoadingDigitalTwinSceneEvent"]);
        Assert.False(content.activeSelf);
        Raise(events["exitDigitalTwinEvent"]);
        Assert.True(content.activeSelf);

        // A ringing call hides it; declining the call brings it back.
        ((ScriptableVariable<bool>)variables["hasIncomingCall"]).Value = true;
        Assert.False(content.activeSelf);
        Raise(events["declineCallEvent"]);
        Assert.True(content.activeSelf);
    }

    [Fact]
    public void ImmersiveRoom_HidesTheMainUi_LightsTheRoomWithoutATwin_OpensItsXrManagerOnItsRoot_AndItsButtonExits()
    {
        Player.Reset();
        GameObject room = new GameObject("XR Immersive Room");
        room.SetActive(false);
        var controller = room.AddComponent<XRImmersiveRoomController>();
        Dictionary<string, ScriptableObject> variables = WireVariables(controller);
        var placer = room.AddComponent<XRImmersiveRoomRootPlacer>();
        Dictionary<string, ScriptableObject> placerVariables = WireVariables(placer);
        SetField(placer, "isDigitalTwinOpen", variables["isDigitalTwinOpen"]);
        WireEvents(placer);
        var recorder = new GameObject("XR Camera");
        recorder.SetActive(false);
        Dictionary<string, ScriptableObject> cameraVariables = WireVariables(recorder.AddComponent<XRCameraTransformRecorder>());
        var exitButton = Child<FrontlineButton>("Exit Room", room.transform);
        var menu = room.AddComponent<XRImmersiveRoomMainMenuViewer>();
        SetField(menu, "exitImmersiveRoomButton", exitButton);
        var exit = (ScriptableEvent)WireEvents(menu)["exitDigitalTwin"];
        int exits = 0;
        exit.Event += () => exits++;
        ScriptableVariable<bool> Flag(Dictionary<string, ScriptableObject> assets, string name) => (ScriptableVariable<bool>)assets[name];
        Flag(variables, "isXrMainUiVisible").Value = true;

        room.SetActive(true);
        recorder.SetActive(true);
        Player.Step();
        Assert.False(Flag(variables, "isXrMainUiVisible").Value);
        Assert.True(Flag(variables, "isImmersiveRoomLightOpen").Value);
        Flag(variables, "isDigitalTwinOpen").Value = true;
        Assert.False(Flag(variables, "isImmersiveRoomLightOpen").Value);
        Assert.Same(recorder.transform, ((ScriptableVariable<Transform>)cameraVariables["immersiveRoomMainCamera"]).Value);

        // The room's root comes with the room's scene; the XR manager opens once it stands, unless a twin's root is being copied.
        Flag(variables, "isDigitalTwinOpen").Value = false;
        new GameObject("Scene Root").AddComponent<SELVEVIK.XR.SceneRoot>();
        Assert.True(Player.RunUntil(() => Flag(placerVariables, "isImmersiveRoomRuntimeXrManagerOpen").Value, 3000));

        exitButton.Click();
        Assert.Equal(1, exits);
        Object.Destroy(room);
        Player.Step();
        Assert.True(Flag(variables, "isXrMainUiVisible").Value);
    }

    [Fact]
    public void Lobby_ShowsThisDevicesId_AndItsButtonsGoToTheirPages_OrBackToARunningCall()
    {
        using var session = new Part029TzSession();
        ApplicationConfig.DeviceGUID = "123456789";
        var switchPage = Resources.Load<Frontline.ScriptableData.ScriptablePageChangedEvent>("Scriptable Data/Switch Page Event");
        var shown = new List<Page>();
        switchPage.Event += data => shown.Add(data.CurrentPage);
        GameObject lobby = new GameObject("XR Lobby");
        lobby.SetActive(false);
        var visibility = lobby.AddComponent<Frontline.PagesSystem.PageVisibilityViewer>();
        SetField(visibility, "content", TestHost.Child("Content", lobby.transform).transform);
        SetField(visibility, "switchPageEvent", new ScriptableEventListener<SwitchPageData>(switchPage));
        var viewer = lobby.AddComponent<XRLobbyViewer>();
        var buttons = new[] { "knowledgeBaseButton", "remoteSupportButton", "immersiveRoomButton" }.Select(name =>
        {
            var button = Child<FrontlineButton>(name, lobby.transform);
            SetField(viewer, name, button);
            return button;
        }).ToArray();
        SetField(viewer, "deviceIdText", Child<FrontlineText>("Device Id", lobby.transform));
        var pages = new[] { "lobbyPage", "projectsPage", "remoteSupportPage", "immersiveRoomPage" }.ToDictionary(name => name, name =>
        {
            var page = Asset<Page>(name);
            page.Group = PageGroup.MainMenu;
            SetField(viewer, name, page);
            return page;
        });
        Dictionary<string, ScriptableObject> variables = WireVariables(viewer);
        ((ScriptableVariable<Workspace>)variables["activeWorkspace"]).Value = new Workspace("acme", "Acme Field Service");
        var topBars = new List<XRTopBarData>();
        ((ScriptableEvent<XRTopBarData>)WireEvents(viewer)["drawXRTopBarEvent"]).Event += topBars.Add;
        lobby.SetActive(true);
        Player.Step();

        Assert.Same(pages["lobbyPage"], shown[0]);
        Assert.Equal("123 456 789 ", Get<FrontlineText>(viewer, "deviceIdText").text);
        Assert.Equal("Acme Field Service", topBars.Last().Title);
        buttons[0].Click();
        Assert.Same(pages["projectsPage"], shown.Last());
        buttons[2].Click();
        Assert.Same(pages["immersiveRoomPage"], shown.Last());

        // With a call running, the remote-support button goes back to the call, hiding the menu.
        var mainUiVisible = (ScriptableVariable<bool>)variables["isXrMainUiVisible"];
        mainUiVisible.Value = true;
        ((ScriptableVariable<bool>)variables["isRemoteSupportOpen"]).Value = true;
        buttons[1].Click();
        Assert.False(mainUiVisible.Value);
        Assert.Same(pages["immersiveRoomPage"], shown.Last());
    }

    [Fact]
    public void ProjectsPage_ShowsTheSelectedProject_AndLaunchesIt()
    {
        using var session = new Part029TzSession();
        GameObject page = new GameObject("XR Projects Page");
        page.SetActive(false);
        page.AddComponent<Frontline.PagesSystem.PageVisibilityViewer>();
        SetField(page.GetComponent<Frontline.PagesSystem.PageVisibilityViewer>(), "content", page.transform);
        var viewer = page.AddComponent<XRProjectsPageViewer>();
        GameObject info = Child("Info", page.transform);
        SetField(viewer, "infoHolder", info);
        SetField(viewer, "projectNameText", Child<FrontlineText>("Name", info.transform));
        SetField(viewer, "projectDescriptionText", Child<FrontlineText>("Description", info.transform));
        SetField(viewer, "projectCoverImage", Child<FrontlineCustomImage>("Cover", info.transform));
        var launch = Child<FrontlineButton>("Launch", info.transform);
        SetField(viewer, "launchProjectButton", launch);
        Dictionary<string, ScriptableObject> variables = WireVariables(viewer);
        Dictionary<string, ScriptableObject> events = WireEvents(viewer);
        WireEvents(page.GetComponent<Frontline.PagesSystem.PageVisibilityViewer>());
        var opened = new List<Project>();
        ((ScriptableEvent<Project>)events["openProjectEvent"]).Event += opened.Add;
        page.SetActive(true);
        Player.Step();

        var pumps = new Project { ProjectIdentifier = "p-pumps", ProjectName = "Pump maintenance", ProjectDescription = "Procedures for the plant's pumps" };
        ((ScriptableVariable<Project>)variables["activeProject"]).Value = pumps;
        Raise(events["onProjectSelectedEvent"], pumps);
        Assert.Equal("Pump maintenance", Get<FrontlineText>(viewer, "projectNameText").text);
        Assert.Equal("Procedures for the plant's pumps", Get<FrontlineText>(viewer, "projectDescriptionText").text);
        Assert.False(Get<FrontlineCustomImage>(viewer, "projectCoverImage").gameObject.activeSelf);

        launch.Click();
        Assert.Same(pumps, Assert.Single(opened));
    }

    [Fact]
    public void ProcedureNavigation_OffersBackOnceThereIsHistory_AndAsksForTheNextStepOrTheEnd()
    {
        Player.Reset();
        GameObject bar = new GameObject("XR Procedure Navigation");
        bar.SetActive(false);
        var viewer = bar.AddComponent<XRProcedureNavigationViewer>();
        var next = Child<FrontlineButton>("Next", bar.transform);
        next.textRef = Child<FrontlineText>("Label", next.transform);
        next.iconRef = Child<FrontlineIcon>("Icon", next.transform);
        var previous = Child<FrontlineButton>("Previous", bar.transform);
        var repeat = Child<FrontlineButton>("Repeat", bar.transform);
        SetField(viewer, "nextButton", next);
        SetField(viewer, "previousButton", previous);
        SetField(viewer, "repeatButton", repeat);
        Dictionary<string, ScriptableObject> variables = WireVariables(viewer);
        Dictionary<string, ScriptableObject> events = WireEvents(viewer);
        int nextAsked = 0;
        ((ScriptableEvent)events["requestNextProcedureNodeEvent"]).Event += () => nextAsked++;
        var history = (ScriptableVariable<Stack<NodeHistoryData>>)variables["activeProcedureHistory"];
        history.Value = new Stack<NodeHistoryData>();
        history.Value.Push(new NodeHistoryData(new Node(), null, new Stack<NestedProcedureData>()));
        bar.SetActive(true);
        Player.Step();

        var step = new Node();
        step.ConnectionsData.Add(new ConnectionData());
        ((ScriptableVariable<Node>)variables["activeProcedureNode"]).Value = step;
        Assert.Equal("Next Step", next.textRef.text);
        Assert.False(previous.gameObject.activeSelf);
        Assert.False(repeat.gameObject.activeSelf);
        next.Click();
        Assert.Equal(1, nextAsked);

        history.Value.Push(new NodeHistoryData(new Node(), null, new Stack<NestedProcedureData>()));
        ((ScriptableVariable<bool>)variables["isDigitalTwinOpen"]).Value = true;
        ((ScriptableVariable<Node>)variables["activeProcedureNode"]).Value = new Node();
        Assert.Equal("End", next.textRef.text);
        Assert.True(previous.gameObject.activeSelf);
        Assert.True(repeat.gameObject.activeSelf);

        ((ScriptableVariable<bool>)variables["isProcedureSummaryVisible"]).Value = true;
        Assert.False(bar.activeSelf);
    }
}
