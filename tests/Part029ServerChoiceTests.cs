using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using MaterialUI;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Static;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Part029AdUi;
using static TestHost;

/// <summary>
/// Part 029, the screens around signing in: the server choice (DomainChooser) with its saved
/// custom server and the debug keys typed there, the workspace list (DomainChooseScreen and its
/// DomainLine rows), the new-version prompt shown on each scene load, and the consent to gather
/// performance data sent to the backend.
/// </summary>
public class Part029ServerChoiceTests
{
    #region Server choice

    private sealed class ServerChoice
    {
        public DomainChooser Chooser;
        public FrontlineDropdown Dropdown;
        public FrontlineInputField CustomInput;
        public ScriptableStringVariable ServerVariable;
    }

    public static FrontlineInputField NewInput(string name, Transform parent)
    {
        var input = Widget<FrontlineInputField>(name, parent);
        input.textComponent = Widget<TextMeshProUGUI>("Text", input.transform);
        return input;
    }

    /// <summary>
    /// The login page's server choice: its dropdown and custom server field, and the login manager
    /// it hands the chosen server to (its server variable and device-login event). A new program
    /// starts with no server known but the saved ones.
    /// </summary>
    private static ServerChoice NewServerChoice()
    {
        DomainChooser.endPoints.Clear();
        Transform canvas = NewCanvas();
        var choice = new ServerChoice();
        GameObject loginObject = new GameObject("Login Manager");
        loginObject.SetActive(false);
        LoginManager login = loginObject.AddComponent<LoginManager>();
        choice.ServerVariable = Asset<ScriptableStringVariable>("Application Server Endpoint");
        SetField(login, "applicationServerEndpoint", choice.ServerVariable);
        WireEvents(login);

        GameObject chooserObject = Child("Server Choice", canvas, false);
        choice.Chooser = chooserObject.AddComponent<DomainChooser>();
        choice.Chooser.LoginMan = login;
        choice.Dropdown = Widget<FrontlineDropdown>("Servers", chooserObject.transform);
        choice.Chooser.endpointsDropdown = choice.Dropdown;
        choice.CustomInput = NewInput("Custom Server", chooserObject.transform);
        choice.Chooser.customServerInput = choice.CustomInput;
        chooserObject.SetActive(true);
        return choice;
    }

    [Fact]
    public void DomainChooser_ACustomServerTypedIsUsedSavedAndChosenAgainAtTheNextStart()
    {
        Player.Reset();
        FreshDataFolder();
        ServerChoice choice = NewServerChoice();
        // The app config's endpoints join the list.
        choice.Chooser.AddEndPoint(DomainChooser.DEFAULT_SERVER, new DomainChooser.EndPointData { Name = "Global", Url = "http://127.0.0.1:5200", SocketUrl = "http://127.0.0.1:5100/socket.io/" });
        choice.Chooser.Init();
        Assert.Equal(new[] { "Global", "Custom" }, choice.Dropdown.options.Select(option => option.text));
        Assert.Equal("http://127.0.0.1:5200", ApplicationConfig.ServerEndPoint);
        Assert.False(choice.CustomInput.gameObject.activeSelf);

        choice.Dropdown.value = 1;
        Assert.True(choice.CustomInput.gameObject.activeSelf);
        Click(choice.CustomInput);
        choice.CustomInput.TypeKeys("127.0.0.1:5300\n");

        Assert.Equal("http://127.0.0.1:5300", ApplicationConfig.ServerEndPoint);
        Assert.Equal("http://127.0.0.1:5300", choice.ServerVariable.Value);
        Assert.Equal("Custom", ES3.Load<string>("LastEndPointKey"));

        // The next start knows no endpoint but the saved custom one, and chooses it.
        ApplicationConfig.ServerEndPoint = "";
        Player.Reset();
        ServerChoice next = NewServerChoice();
        Assert.Equal("http://127.0.0.1:5300", ApplicationConfig.ServerEndPoint);
        Assert.Equal(0, next.Dropdown.value);
        Assert.Equal("127.0.0.1:5300", next.CustomInput.text);
    }

    [Fact]
    public void DebugConfig_AKeyTypedAsTheCustomServerTurnsOnItsDebugSwitch()
    {
        Player.Reset();
        FreshDataFolder();
        DebugConfig.ShowClearMeshBtn = false;
        DebugConfig.KeepMarkerMaterials = false;
        ServerChoice choice = NewServerChoice();
        choice.Dropdown.value = 0;

        Click(choice.CustomInput);
        choice.CustomInput.TypeKeys("clrmsh\n");

        Assert.True(DebugConfig.ShowClearMeshBtn);
        Assert.False(DebugConfig.KeepMarkerMaterials);
    }

    #endregion

    #region Workspace list

    /// <summary>The workspace page: its row prefab, rows' holder, search field, create button and empty text.</summary>
    private static DomainChooseScreen NewWorkspaceScreen()
    {
        Transform canvas = NewCanvas();
        GameObject rowPrefab = Child("Domain Line", null);
        DomainLine row = rowPrefab.AddComponent<DomainLine>();
        row.domainText = Widget<TextMeshProUGUI>("Name", rowPrefab.transform);
        row.btnText = Widget<TextMeshProUGUI>("Button Text", rowPrefab.transform);
        row.bg = Widget<Image>("Background", rowPrefab.transform);
        row.button = Widget<FrontlineButton>("Button", rowPrefab.transform);
        row.joinColor = Color.green;
        row.launchColor = Color.blue;
        Player.AsPrefab(rowPrefab);

        GameObject page = Child("Domain Choose", canvas, false);
        DomainChooseScreen screen = page.AddComponent<DomainChooseScreen>();
        screen.domainLine = row;
        screen.domainLinesContainer = Child("Lines", page.transform).transform;
        screen.createNewButton = Widget<Button>("Create New", page.transform);
        screen.noWorkspaceText = Child("No Workspace", page.transform);
        SetField(screen, "searchInputField", NewInput("Search", page.transform));
        page.SetActive(true);
        return screen;
    }

    private static DomainLine[] Rows(DomainChooseScreen screen) => screen.domainLinesContainer.GetComponentsInChildren<DomainLine>();

    [Fact]
    public void DomainChooseScreen_ListsTheWorkspacesFiltersThemBySearchAndJoinsTheOneClicked()
    {
        Player.Reset();
        DomainChooseScreen screen = NewWorkspaceScreen();
        var joined = new List<string>();
        UnityEngine.Events.UnityAction done = null;
        DomainChooseScreen.ActionWithCB join = (workspace, callback) =>
        {
            joined.Add(workspace.Name);
            done = callback;
        };

        screen.SetDomains(new List<Workspace> { new Workspace("acme", "Acme Works"), new Workspace("demo", "Demo Site"), new Workspace("north", "Acme North") },
            new List<Workspace> { new Workspace("south", "South Yard") }, join, null, "ana@acme.test");
        Player.Step();

        Assert.Equal(new[] { "Acme Works", "Demo Site", "Acme North", "South Yard" }, Rows(screen).Select(row => row.domainText.text));
        Assert.Equal(new[] { "Launch", "Launch", "Launch", "Join" }, Rows(screen).Select(row => row.btnText.text));
        Assert.False(screen.createNewButton.gameObject.activeSelf);
        FrontlineInputField search = Get<FrontlineInputField>(screen, "searchInputField");
        Assert.True(search.gameObject.activeSelf);

        Click(search);
        search.TypeKeys("acme");
        Player.RunFrames(3);
        Assert.Equal(new[] { "Acme Works", "Acme North" }, Rows(screen).Select(row => row.domainText.text));

        // The row's button calls its line.
        DomainLine north = Rows(screen)[1];
        north.onBtnClicked();
        Assert.Equal(new[] { "north" }, joined);
        Assert.All(Rows(screen), row => Assert.False(row.button.interactable));
        done();
        Assert.All(Rows(screen), row => Assert.True(row.button.interactable));
    }

    #endregion

    [Fact]
    public void DownloadNewAppPrompt_OpensOnEachSceneLoadAndStaysOnce()
    {
        Player.Reset();
        DownloadNewAppPrompt NewPrompt()
        {
            GameObject promptObject = new GameObject("Download New App Prompt");
            promptObject.SetActive(false);
            var prompt = promptObject.AddComponent<DownloadNewAppPrompt>();
            prompt.popupPanal = Child("Popup", promptObject.transform, false);
            promptObject.SetActive(true);
            return prompt;
        }
        Player.RegisterScene("Login", () => NewPrompt());
        Player.RegisterScene("MainMenu", () => NewPrompt());
        SceneManager.LoadScene("Login");
        Player.Step();
        DownloadNewAppPrompt prompt = Object.FindObjectOfType<DownloadNewAppPrompt>();
        Assert.True(prompt.popupPanal.activeSelf);

        prompt.ClosePopup();
        SceneManager.LoadScene("MainMenu");
        Player.Step();

        Assert.Single(Object.FindObjectsOfType<DownloadNewAppPrompt>());
        Assert.True(prompt.popupPanal.activeSelf);
    }

    [Fact]
    public void AllowGatherDataPopup_AskedUserAllowsAndTheBackendKeepsTheConsent()
    {
        using var session = new Part029AdSession("ben@acme.test");
        Transform canvas = NewCanvas();
        GameObject popupObject = Child("Allow Gather Data", canvas, false);
        var popup = popupObject.AddComponent<AllowGatherDataPopup>();
        FrontlineButton ok = Widget<FrontlineButton>("OK", popupObject.transform);
        SetField(popup, "okButton", ok);
        SetField(popup, "popupPanal", Child("Panel", popupObject.transform));
        SetField(popup, "background", Child("Background", popupObject.transform).GetComponent<RectTransform>());
        popupObject.SetActive(true);
        Player.Step();
        Assert.True(popupObject.transform.Find("Panel").gameObject.activeSelf);

        ok.Click();

        Assert.True(ApplicationConfig.ActiveUser.AllowPerformanceData);
        Assert.Contains("\"AllowPerformanceData\":true", PlayerPrefs.GetString("UserData"));
        Assert.True(Player.RunUntil(() => popup == null, 3000));
        Assert.Equal("Thank you for your response.", ToastManager.LastToast.content);
        Assert.True((bool)session.Find("users", "Email", "ben@acme.test")["AllowPerformanceData"]);
    }
}
