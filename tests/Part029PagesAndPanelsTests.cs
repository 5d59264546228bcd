using System.Collections.Generic;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.UI;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Part029Ui;
using static TestHost;

/// <summary>
/// Part 029, the app shell: panels kept in PanelManager's history and closed by the back key, a
/// number popup of PopupWindowsManager that hands back what was typed, the main menu's lock button
/// (MainUILockButton, MainMenuControl) and the online indicator.
/// </summary>
public class Part029PagesAndPanelsTests
{
    private static Panel NewPanel(string name)
    {
        var panel = new GameObject(name).AddComponent<Panel>();
        panel.AddToHistory = true;
        return panel;
    }

    [Fact]
    public void PanelManager_TheBackKeyClosesTheLastPanelAndFocusesTheOneBelow()
    {
        Player.Reset();
        GameObject managerObject = new GameObject("Panel Manager");
        managerObject.SetActive(false);
        var manager = managerObject.AddComponent<PanelManager>();
        manager.IsMainInstance = true;
        bool allClosed = false;
        manager.OnLastClosed.AddListener(() => allClosed = true);
        managerObject.SetActive(true);
        Panel projects = NewPanel("Projects"), settings = NewPanel("Settings");
        bool projectsFocused = false;
        projects.OnFocusEvent.AddListener(() => projectsFocused = true);
        Player.Step();

        projects.OpenPanel();
        settings.OpenPanel();
        Assert.Equal(new List<Panel> { projects, settings }, manager.PanelsHistory);

        Player.PressKey(KeyCode.Escape);
        Player.ReleaseKey(KeyCode.Escape);
        Player.Step();
        Assert.False(settings.IsPanelOpen);
        Assert.True(projectsFocused);
        Assert.False(allClosed);

        Player.PressKey(KeyCode.Escape);
        Player.ReleaseKey(KeyCode.Escape);
        Player.Step();
        Assert.False(projects.IsPanelOpen);
        Assert.True(allClosed);
    }

    [Fact]
    public void PopupWindowsManager_ANumberPopupHandsBackWhatWasTypedAndCloses()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        var popup = Widget<GeneralMessagePopupViewer>("General Message Popup", null);
        popup.gameObject.SetActive(false);
        foreach (string text in new[] { "deviceID", "title", "message" })
        {
            SetField(popup, text, Widget<FrontlineText>(text, popup.transform));
        }
        SetField(popup, "deviceIDHolder", popup.transform.Find("deviceID").gameObject);
        foreach (string button in new[] { "confirmationButton", "declineButton", "closeButton" })
        {
            SetField(popup, button, Button(button, popup.transform));
        }
        FrontlineInputField input = Widget<FrontlineInputField>("Input", Widget<RectTransform>("Input Holder", popup.transform));
        input.textComponent = Widget<FrontlineText>("Text", input.transform);
        SetField(popup, "inputfield", input);
        popup.gameObject.SetActive(true);
        GameObject viewersObject = new GameObject("Viewers Manager");
        viewersObject.SetActive(false);
        SetField(viewersObject.AddComponent<ViewersManager>(), "prefabs", new List<Viewer> { Player.AsPrefab(popup.gameObject).GetComponent<Viewer>() });
        viewersObject.SetActive(true);

        GameObject popupsCanvas = Widget<CanvasGroup>("Popups Canvas", canvas).gameObject;
        popupsCanvas.AddComponent<Canvas>();
        Widget<RectTransform>("Content", popupsCanvas.transform);
        GameObject managerObject = new GameObject("Popup Windows Manager");
        managerObject.SetActive(false);
        var manager = managerObject.AddComponent<PopupWindowsManager>();
        SetField(manager, "popupsCanvas", popupsCanvas.GetComponent<Canvas>());
        SetField(manager, "backgroundButton", Widget<Button>("Background", canvas));
        new Part029Assets().Wire(manager);
        managerObject.SetActive(true);
        Player.Step();
        string joined = null;

        PopupWindowsManager.OpenNumberInputPopup("Enter Room ID", "", "", "Virtual Room ID", id => joined = id, id => id.Length > 0);
        GeneralMessagePopupViewer shown = popupsCanvas.transform.Find("Content").GetComponentInChildren<GeneralMessagePopupViewer>();
        FrontlineButton confirm = shown.transform.Find("confirmationButton").GetComponent<FrontlineButton>();
        Assert.Equal(1f, popupsCanvas.GetComponent<CanvasGroup>().alpha);
        Assert.False(confirm.interactable);
        shown.transform.Find("Input Holder/Input").GetComponent<FrontlineInputField>().text = "482913";
        Player.Step();
        Assert.True(confirm.interactable);
        Click(confirm);

        Assert.Equal("482913", joined);
        Assert.Equal(0f, popupsCanvas.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void MainUILockButton_KeepsTheButtonAndTheMenusLockInStep()
    {
        Player.Reset();
        MainMenuControl.AllMenuControls.Clear();
        var assets = new Part029Assets();
        GameObject buttonObject = new GameObject("Lock");
        buttonObject.SetActive(false);
        var button = buttonObject.AddComponent<UIButton>();
        button.isToggle = true;
        assets.Wire(buttonObject.AddComponent<MainUILockButton>());
        buttonObject.SetActive(true);
        assets.Wire(new GameObject("Main Menu").AddComponent<MainMenuControl>());
        Player.Step();
        var locked = assets.Variable<bool>("isXrMainUiLocked");

        button.OnClick();
        Assert.True(locked.Value);

        MainMenuControl.UnlockAllActiveMenusStatic();
        Assert.False(locked.Value);
        Player.Step();
        Assert.False(button.isOn);
    }

    [Fact]
    public void OnlineIndicator_ShowsOfflineOnceTheNetworkGoes()
    {
        Player.Reset();
        GameObject indicatorObject = new GameObject("Online Indicator");
        indicatorObject.SetActive(false);
        var indicator = indicatorObject.AddComponent<OnlineIndicator>();
        var text = Widget<FrontlineText>("Text", indicatorObject.transform);
        SetField(indicator, "onlineText", text);
        var image = Widget<FrontlineCustomImage>("Dot", indicatorObject.transform);
        SetField(indicator, "onlineColorImage", image);
        indicatorObject.SetActive(true);
        Assert.Equal("Online", text.text);

        Player.InternetReachability = NetworkReachability.NotReachable;
        try
        {
            Player.RunFrames(60 * 6);
            Assert.Equal("Offline", text.text);
            Assert.Equal(Color.red, image.color);
        }
        finally
        {
            Player.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            OnlineIndicator.IsOnline = true;
        }
    }

    /// <summary>A side panel's opener: a button with its arrow icon.</summary>
    private static FrontlineButton Opener(Transform parent)
    {
        FrontlineButton opener = Button("Opener", parent);
        Widget<FrontlineIcon>("Arrow", opener.transform);
        return opener;
    }

    /// <summary>
    /// The main menu's page switcher as the scene holds it: the side bar, the pages, the side panel
    /// and the scheduled meetings panel as scene viewers, and the controller.
    /// </summary>
    [Fact]
    public void PagesController_OpensTheLastPageTheUserMayStillSee()
    {
        using var session = new SignedInSession();
        PlayerPrefs.SetString("Last Page", PageName.RemoteSupport.ToString());
        Transform canvas = NewCanvas();
        var assets = new Part029Assets();
        GameObject ui = Widget<RectTransform>("Main UI", canvas).gameObject;
        ui.SetActive(false);

        var sideBar = assets.Wire(Widget<SideBarPanelViewer>("Side Bar", ui.transform));
        foreach (string toggle in new[] { "VirtualRoomToggle", "RemoteSupportToggle", "KnowledgeBaseToggle", "NotificationsBaseToggle", "HelpButton" })
        {
            SetField(sideBar, toggle, Button(toggle, sideBar.transform));
        }
        SetField(sideBar, "NotificationsCountText", Widget<FrontlineText>("Count", sideBar.transform));
        SetField(sideBar, "NotificationsCountTextHolder", Widget<RectTransform>("Count Holder", sideBar.transform).gameObject);

        var pages = assets.Wire(Widget<InnovationJam.UI.ScriptableData.PagesPanelViewer>("Pages", ui.transform));
        foreach (string page in new[] { "DesktopKnowledgeBasePage", "MobileKnowledgeBasePage", "RemoteSupportPage", "VirtualRoomPage", "SchedulePanelOpener", "GuestPage" })
        {
            GameObject pageObject = Widget<RectTransform>(page, pages.transform).gameObject;
            pageObject.SetActive(false);
            SetField(pages, page, pageObject);
        }

        var sidePanel = assets.Wire(Widget<MainSidePanelViewer>("Side Panel", ui.transform));
        sidePanel.gameObject.AddComponent<LayoutElement>();
        SetField(sidePanel, "opener", Opener(sidePanel.transform));
        SetField(sidePanel, "knowledgeBaseSidePanel", Widget<RectTransform>("Knowledge Base Side Panel", sidePanel.transform));
        SetField(sidePanel, "remoteSupportSidePanel", Widget<RectTransform>("Remote Support Side Panel", sidePanel.transform));
        SetField(sidePanel, "mobileCloseButton", Widget<TeldazoButton>("Close", sidePanel.transform));

        var meetings = assets.Wire(Widget<ScheduledMeetingsPanelViewer>("Scheduled Meetings", ui.transform));
        meetings.gameObject.AddComponent<LayoutElement>();
        SetField(meetings, "opener", Opener(meetings.transform));
        SetField(meetings, "openerAnchor", Widget<RectTransform>("Opener Anchor", meetings.transform));
        SetField(meetings, "uiHolder", Widget<RectTransform>("UI", meetings.transform).gameObject);
        SetField(meetings, "contentHolder", Widget<RectTransform>("Content", meetings.transform));

        GameObject viewersObject = new GameObject("Viewers Manager");
        viewersObject.SetActive(false);
        SetField(viewersObject.AddComponent<ViewersManager>(), "sceneViewers", new List<Viewer> { sideBar, pages, sidePanel, meetings });
        viewersObject.SetActive(true);
        ui.AddComponent<PagesController>();
        ui.SetActive(true);

        Assert.True(Player.RunUntil(() => pages.transform.Find("RemoteSupportPage").gameObject.activeSelf, 3000));
        Assert.False(pages.transform.Find("DesktopKnowledgeBasePage").gameObject.activeSelf);
        Assert.True(sidePanel.transform.Find("Remote Support Side Panel").gameObject.activeSelf);
    }
}
