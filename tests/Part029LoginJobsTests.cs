using System.Collections.Generic;
using System.Linq;
using Backend;
using BestHTTP;
using MaterialUI;
using Microsoft.MixedReality.Toolkit.UI;
using Newtonsoft.Json.Linq;
using SELVEVIK.Static;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The login side beside the jobs the start's login scene tests: the headset's PIN page's refusals
/// on the start's login scene; the app config, the update check, the workspace config, SSO and the
/// guest session through LoginNetworkManager against the backend stand-in; the login pages'
/// navigation and the small login-scene pieces.
/// </summary>
public class Part029LoginJobsTests
{
    private static T Settle<T>(uPromise.Promise<T> promise, out object failure)
    {
        T result = default;
        object failed = null;
        bool done = false;
        promise.Then(value => { result = value; done = true; }).Fail(error => { failed = error ?? "rejected"; done = true; });
        Assert.True(Player.RunUntil(() => done, 3000));
        failure = failed;
        return result;
    }

    private static void EnterPin(LoginQrPinController page, string pin)
    {
        StartSession.Type(page.PinInput, pin);
        StartSession.Click(page.LoginButton);
        Assert.True(Player.RunUntil(() => page.LoginButton.interactable, 3000));
    }

    [Fact]
    public void PinSignIn_APinOfOtherThanFourDigitsIsNotSent_AndTheFifthFailureLocksTheInputWithTheServersMessage()
    {
        using var session = new StartSession();
        session.WaitForLoginPage();
        LoginQrPinController page = LoginQrPinController.Instance;
        page.SetData("qr-unknown");

        StartSession.Type(page.PinInput, "12");
        StartSession.Click(page.LoginButton);
        Assert.Equal("Please enter a valid pin (pin.Length != 4)", page.ErrorText.text);
        Assert.Equal(0, page.LoginAttempts);

        for (int i = 0; i < 5; i++)
        {
            EnterPin(page, "1234");
        }

        Assert.Equal("This QR code is not valid any more", page.ErrorText.text);
        Assert.False(page.PinInput.interactable);
        StartSession.Click(page.LoginButton);
        Player.RunFrames(30);
        Assert.Equal(5, page.LoginAttempts);
    }

    [Fact]
    public void AppConfig_NamesThisMachinesServers_AndCarriesNoLicence()
    {
        Player.Reset();
        using BackendHost backend = Part029ELHost.StartBackend();

        LoginNetworkManager.AppConfig config = Settle(LoginNetworkManager.GetAppConfig(), out object failure);

        Assert.Null(failure);
        Assert.Equal(backend.Address, config.endpoints["Default"].Url);
        Assert.StartsWith("http://127.0.0.1:", config.SocketServerEndPoint);
        Assert.Equal("demo", config.guestWorkspace);
        Assert.Null(config.modelConverterLicense);
        Assert.Null(config.ARLicenseAsString);
    }

    [Fact]
    public void UpdateCheck_GivesTheOfferedVersionsNotes_AndTheInstallerAddressOfEachKind()
    {
        Player.Reset();
        using BackendHost backend = Part029ELHost.StartBackend();
        backend.Store.Data["config"]["versionUpdate"] = new JObject
        {
            ["msi"] = "http://127.0.0.1/setup-9.msi",
            ["releaseNotes"] = new JObject { ["notes"] = new JArray("Faster sign-in"), ["isCritical"] = true }
        };
        backend.Store.Add("files", new JObject { ["_id"] = "f-msi", ["FileName"] = "Frontline 9.msi", ["Data"] = "" });
        backend.Store.Data["config"]["installers"] = new JObject { ["getLatestAsMsi"] = "f-msi" };

        LoginNetworkManager.VersionUpdateData update = Settle(LoginNetworkManager.CheckShouldUpdatePC("8.1.0"), out _);
        string msi = Settle(LoginNetworkManager.GetDownloadUrl(NewVersionUpdateScreen.InstallationType.PC_MSI), out _);
        Settle(LoginNetworkManager.GetDownloadUrl(NewVersionUpdateScreen.InstallationType.MAC_DMG), out object noDmg);

        Assert.Equal(("http://127.0.0.1/setup-9.msi", true), (update.msi, update.releaseNotes.isCritical));
        Assert.Equal(new[] { "Faster sign-in" }, update.releaseNotes.notes);
        Assert.Equal(backend.Address + "/FileIO/files/f-msi/Frontline%209.msi", msi);
        Assert.NotNull(noDmg);
    }

    [Fact]
    public void WorkspaceConfig_GivesTheWorkspacesFlags_AndTheSignInDateIsRecorded()
    {
        Player.Reset();
        using BackendHost backend = Part029ELHost.StartBackend();
        backend.Store.Workspace("acme")["DomainConfig"]["isRemoteSupportOff"] = true;
        Part029ELHost.SignIn(backend, "ben@acme.test", "acme");

        LoginNetworkManager.DomainConfig config = Settle(LoginNetworkManager.GetDomainConfig("acme"), out _);
        Settle(LoginNetworkManager.UpdateUserActivityDate(), out object failure);

        Assert.Equal(("Acme Field Service", "active", true, false), (config.userSpecifiedName, config.status, config.isRemoteSupportOff, config.isPartsCatalogOff));
        Assert.Null(failure);
        Assert.NotNull(backend.Store.UserByEmail("ben@acme.test")["LastLoginDate"]);
    }

    [Fact]
    public void SingleSignOn_AnEmailWithoutSsoResolvesWithNoAddress_AndTheGuestSessionIsOfTheGuestWorkspace()
    {
        Player.Reset();
        using BackendHost backend = Part029ELHost.StartBackend();

        LoginNetworkManager.GetSSOResponse sso = Settle(LoginNetworkManager.GetSSOLogin("ben@acme.test"), out object failure);
        LoginNetworkManager.LoginAsGuestResult guest = Settle(LoginNetworkManager.LoginAsGuest(), out failure);

        Assert.Null(sso.url);
        Assert.Null(failure);
        Assert.Equal("demo", guest.Workspace);
        JObject session = backend.Store.Session(guest.Token);
        Assert.Equal((guest.GuestUser.id, "demo"), ((string)session["UserId"], (string)session["Workspace"]));
    }

    [Fact]
    public void LoginPages_ShowOneScreenAtATime_AndBackReturnsThroughThePagesLeft_ButNotFromTheUpdatePage()
    {
        Player.Reset();
        var canvas = new GameObject("Main UI Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        canvas.gameObject.AddComponent<UnityEngine.UI.CanvasScaler>();
        var pages = Part029ELHost.Inactive<LoginPagesManager>("Pages", canvas.transform);
        var screens = pages.gameObject.AddComponent<ScreenView>();
        foreach (LoginPagesManager.PAGE page in System.Enum.GetValues(typeof(LoginPagesManager.PAGE)))
        {
            new GameObject(page.ToString(), typeof(RectTransform)).transform.SetParent(pages.transform, false);
        }
        pages.gameObject.SetActive(true);
        Player.Step();

        GameObject Shown() => Enumerable.Range(0, pages.transform.childCount).Select(i => pages.transform.GetChild(i).gameObject).Single(g => g.activeSelf);
        Assert.Equal("LOGIN", Shown().name);

        pages.LoadRegisterPage();
        LoginPagesManager.instance.LoadPage(LoginPagesManager.PAGE.EMAIL_VERIFY);
        LoginPagesManager.instance.LoadPage(LoginPagesManager.PAGE.EMAIL_VERIFY);
        Assert.Equal("EMAIL_VERIFY", Shown().name);
        pages.LoadBack();
        Assert.Equal("REGISTER", Shown().name);
        pages.LoadBack();
        Assert.Equal("LOGIN", Shown().name);
        pages.LoadBack();
        Assert.Equal("LOGIN", Shown().name);

        pages.LoadPage(LoginPagesManager.PAGE.NEW_VERSION_UPDATE);
        pages.LoadBack();
        Assert.Equal("NEW_VERSION_UPDATE", Shown().name);
        Assert.Equal(UnityEngine.UI.CanvasScaler.ScaleMode.ConstantPhysicalSize, canvas.GetComponent<UnityEngine.UI.CanvasScaler>().uiScaleMode);
    }

    [Fact]
    public void GuestPage_ShowsTheDeviceIdInThreeGroups_AndJoiningRemoteSupportAsksForTheMeetingIdBesideIt()
    {
        Player.Reset();
        TestHost.NewThemeManager();
        new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
        var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        var page = Part029ELHost.Inactive<GuestPageViewer>("Guest Page", canvas.transform);
        var buttons = new Dictionary<string, FrontlineButton>();
        foreach (string name in new[] { "deviceIdButton", "joinRemoteSupportButton", "joinVirtualRoomButton" })
        {
            buttons[name] = Part029ELHost.Inactive<FrontlineButton>(name, page.transform);
            buttons[name].textRef = TestHost.Child("Text", buttons[name].transform).AddComponent<FrontlineText>();
            buttons[name].gameObject.SetActive(true);
            TestHost.SetField(page, name, buttons[name]);
        }
        Part029ELHost.NewViewersManager(new Viewer[] { Part029ELHost.NewMessagePopupPrefab() }, new Viewer[] { page });
        PopupWindowsManager popups = Part029ELHost.NewPopupWindows();
        var guest = Part029ELHost.Inactive<GuestPageController>("Guest Page Controller");
        // The remote support page is closed while the guest page shows.
        var remoteSupport = Part029ELHost.Inactive<RemoteSupportPageController>("Remote Support Page");
        Part029ELHost.NewSceneUIManager(canvas, guest, remoteSupport);
        page.gameObject.SetActive(true);
        guest.gameObject.SetActive(true);
        Player.Step();

        string deviceId = SELVEVIK.Tools.Functions.StringToInt(SystemInfo.deviceUniqueIdentifier, true);
        Assert.Equal($"{deviceId.Substring(0, 3)} {deviceId.Substring(3, 3)} {deviceId.Substring(6, 3)}", buttons["deviceIdButton"].textRef.text);

        buttons["joinRemoteSupportButton"].Click();

        var popup = Object.FindObjectOfType<GeneralMessagePopupViewer>();
        Assert.Equal("Enter meeting ID", TestHost.Get<FrontlineText>(popup, "title").text);
        Assert.Equal("MY DEVICE ID: " + deviceId, TestHost.Get<FrontlineText>(popup, "deviceID").text);
        Assert.Equal(1f, TestHost.Get<Canvas>(popups, "popupsCanvas").GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void Helpdesk_TheButtonHidesWhileAProcedureOrCallIsOpen_ComesBackWhenItClosesOrIsAskedFor_AndOpensTheHelpdesk()
    {
        Player.Reset();
        var procedureOpen = ScriptableObject.CreateInstance<Frontline.ScriptableData.ScriptableBoolVariable>();
        var remoteSupportOpen = ScriptableObject.CreateInstance<Frontline.ScriptableData.ScriptableBoolVariable>();
        var helpdesk = Part029ELHost.Inactive<HelpdeskManager>("Helpdesk");
        var big = TestHost.Child("Big", helpdesk.transform).AddComponent<UnityEngine.UI.Button>();
        var small = TestHost.Child("Small", helpdesk.transform).AddComponent<UnityEngine.UI.Button>();
        small.onClick.AddListener(helpdesk.OnHelpdeskClicked);
        TestHost.SetField(helpdesk, "isProcedureOpen", procedureOpen);
        TestHost.SetField(helpdesk, "isRemoteSupportOpen", remoteSupportOpen);
        TestHost.SetField(helpdesk, "bigBtn", big);
        TestHost.SetField(helpdesk, "smallBtn", small);
        helpdesk.gameObject.SetActive(true);
        Player.OpenedURLs.Clear();

        Assert.Equal((false, true), (big.gameObject.activeSelf, small.gameObject.activeSelf));
        procedureOpen.Value = true;
        Assert.False(small.gameObject.activeSelf);
        procedureOpen.Value = false;
        Assert.True(small.gameObject.activeSelf);
        remoteSupportOpen.Value = true;
        Assert.False(small.gameObject.activeSelf);
        remoteSupportOpen.Value = false;
        Assert.True(small.gameObject.activeSelf);
        helpdesk.ShowBtn(false);
        Assert.False(small.gameObject.activeSelf);
        helpdesk.ShowBtn(true);
        Assert.True(small.gameObject.activeSelf);

        Part029ELHost.Click(small.gameObject);
        Assert.Equal(new[] { "https://helpdesk.example" }, Player.OpenedURLs);
    }

    [Fact]
    public void XrLoginPanel_IsSeenAndClickableOnlyWhileVisible_AndFollowsTheUserUntilLocked()
    {
        Player.Reset();
        var locked = ScriptableObject.CreateInstance<Frontline.ScriptableData.ScriptableBoolVariable>();
        var visible = ScriptableObject.CreateInstance<Frontline.ScriptableData.ScriptableBoolVariable>();
        locked.Value = true;
        var panel = Part029ELHost.Inactive<LoginUIController>("XR Login Panel");
        var follow = panel.gameObject.AddComponent<Microsoft.MixedReality.Toolkit.Utilities.Solvers.Follow>();
        var billboard = panel.gameObject.AddComponent<Microsoft.MixedReality.Toolkit.UI.Billboard>();
        TestHost.SetField(panel, "isXrMainUiLocked", locked);
        TestHost.SetField(panel, "isXrLoginUiVisible", visible);
        panel.gameObject.SetActive(true);
        Player.Step();

        var group = panel.GetComponent<CanvasGroup>();
        Assert.Equal((0f, false), (group.alpha, group.blocksRaycasts));
        Assert.Equal((true, false), (follow.enabled, billboard.enabled));
        visible.Value = true;
        locked.Value = true;
        Assert.Equal((1f, true), (group.alpha, group.interactable));
        Assert.Equal((false, true), (follow.enabled, billboard.enabled));
    }

    [Fact]
    public void LoaderDialog_ShowsTheProgressOfALoad_AndAnErrorInPlaceOfTheBar()
    {
        Player.Reset();
        var dialog = Part029ELHost.Inactive<LoaderDialogController>("Loader Dialog");
        var bar = dialog.gameObject.AddComponent<ProgressIndicatorLoadingBar>();
        dialog.TitleText = TestHost.Child("Title", dialog.transform).AddComponent<TextMeshPro>();
        dialog.DescriptionErrorText = TestHost.Child("Description", dialog.transform).AddComponent<TextMeshPro>();
        dialog.ProgressIndicatorLoadingBar = bar;
        dialog.gameObject.SetActive(true);
        Assert.False(dialog.DescriptionErrorText.gameObject.activeSelf);

        dialog.SetProgressBarData(0.4f, "Downloading the room", true);
        Assert.Equal((ProgressIndicatorState.Open, 0.4f, "Downloading the room"), (bar.State, bar.Progress, bar.Message));
        dialog.SetProgressBarData(false);
        Assert.Equal((ProgressIndicatorState.Closed, 0f, "Loading..."), (bar.State, bar.Progress, bar.Message));
        Assert.False(dialog.gameObject.activeSelf);

        dialog.ShowDialog();
        dialog.PopErrorMessage("Failed", "No connection");
        Assert.Equal((ProgressIndicatorState.Closed, true, "No connection"), (bar.State, dialog.DescriptionErrorText.gameObject.activeSelf, dialog.DescriptionErrorText.text));
    }
}
