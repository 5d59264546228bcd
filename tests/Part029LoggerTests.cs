using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Backend;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Static;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static TestHost;

/// <summary>
/// The logger (part 029's files E to L): the in-app console and its filters, the log file and the
/// crash check, sending logs and feedback to the backend stand-in, the debug menu and the usage
/// analytics, run as the login scene holds the logger.
/// </summary>
public class Part029LoggerTests
{
    /// <summary>The files sent to the backend (the seed's twin file aside).</summary>
    private static IEnumerable<JObject> Uploads(BackendHost backend) => backend.Store.All("files").Where(f => (string)f["_id"] != "file-twin");

    private sealed class Logger
    {
        public LoggerMgr Manager;
        public ScriptableBoolVariable DeveloperMode;
        public FrontlineButton LogToggle;
        public FrontlineButton WarningToggle;
        public FrontlineButton ErrorToggle;
        public TMP_InputField Search;
        public Transform Lines;
        public ScriptableObject IssueReported;
        public Transform DebugOptions;
    }

    private static FrontlineButton Toggle(string name, Transform parent)
    {
        var button = Part029ELHost.Inactive<FrontlineButton>(name, parent);
        button.isToggle = true;
        button.gameObject.SetActive(true);
        return button;
    }

    /// <summary>The logger's prefab as the login scene holds it: console, filters, search and debug menu.</summary>
    private static Logger NewLogger()
    {
        TestHost.NewThemeManager();
        var logger = new Logger();
        logger.Manager = Part029ELHost.Inactive<LoggerMgr>("Logger");
        Transform root = logger.Manager.transform;
        var canvas = TestHost.Child("Console Canvas", root).AddComponent<Canvas>();
        logger.Manager.logPanel = TestHost.Child("Log Panel", canvas.transform);
        logger.Lines = logger.Manager.logLinesCont = TestHost.Child("Lines", logger.Manager.logPanel.transform).transform;
        var line = Part029ELHost.Inactive<LogLine>("Log Line");
        line.text = TestHost.Child("Text", line.transform).AddComponent<TextMeshProUGUI>();
        logger.Manager.logLinePrefab = Part029ELHost.Prefab(line);
        logger.Manager.stackText = TestHost.Child("Stack", canvas.transform).AddComponent<TextMeshProUGUI>();
        logger.Manager.toggleLogButton = Toggle("Log Button", canvas.transform);
        logger.Manager.LogsContainer = TestHost.Child("Logs", canvas.transform);
        logger.Manager.InspectorContainer = TestHost.Child("Inspector", canvas.transform);
        logger.Manager.boolVariablesContainer = TestHost.Child("Variables", canvas.transform);
        logger.Manager.arDebugContainer = TestHost.Child("AR Debug", canvas.transform);

        var debug = Part029ELHost.Inactive<LoggerDbgMgr>("Debug", canvas.transform);
        logger.DebugOptions = TestHost.Child("Options", debug.transform).transform;
        var debugButton = Part029ELHost.Inactive<LoggerDbgBtn>("Debug Button");
        SetField(debugButton, "text", TestHost.Child("Text", debugButton.transform).AddComponent<TextMeshProUGUI>());
        SetField(debugButton, "button", debugButton.gameObject.AddComponent<Button>());
        var debugToggle = Part029ELHost.Inactive<LoggerDbgToggle>("Debug Toggle");
        SetField(debugToggle, "toggleText", TestHost.Child("Text", debugToggle.transform).AddComponent<FrontlineText>());
        SetField(debugToggle, "toggle", debugToggle.gameObject.AddComponent<Toggle>());
        var debugInput = Part029ELHost.Inactive<TMP_InputField>("Debug Input");
        debugInput.placeholder = TestHost.Child("Placeholder", debugInput.transform).AddComponent<TextMeshProUGUI>();
        SetField(debug, "contentContainer", logger.DebugOptions);
        SetField(debug, "btnPrefab", Part029ELHost.Prefab(debugButton));
        SetField(debug, "togglePrefab", Part029ELHost.Prefab(debugToggle));
        SetField(debug, "inputPrefab", Part029ELHost.Prefab(debugInput));
        SetField(debug, "resDropdown", TestHost.Child("Resolutions", debug.transform).AddComponent<TMP_Dropdown>());
        debug.gameObject.SetActive(true);
        logger.Manager.dbgMgr = debug;

        logger.DeveloperMode = ScriptableObject.CreateInstance<ScriptableBoolVariable>();
        logger.Search = TestHost.Child("Search", canvas.transform).AddComponent<TMP_InputField>();
        logger.LogToggle = Toggle("Logs", canvas.transform);
        logger.WarningToggle = Toggle("Warnings", canvas.transform);
        logger.ErrorToggle = Toggle("Errors", canvas.transform);
        SetField(logger.Manager, "isDeveloperMode", logger.DeveloperMode);
        SetField(logger.Manager, "canvas", canvas);
        SetField(logger.Manager, "searchLogs", logger.Search);
        SetField(logger.Manager, "logTypesButton", logger.LogToggle);
        SetField(logger.Manager, "warningTypesButton", logger.WarningToggle);
        SetField(logger.Manager, "errorTypesButton", logger.ErrorToggle);
        logger.IssueReported = WireEvents(logger.Manager)["onIssueReported"];
        Part029ELHost.WireAssets(logger.Manager);
        logger.Manager.gameObject.SetActive(true);
        Player.Step();
        return logger;
    }

    private static string[] Shown(Logger logger) =>
        logger.Lines.Cast<Transform>().Where(line => line.gameObject.activeSelf).Select(line => line.name).ToArray();

    [Fact]
    public void Console_InDeveloperModeShowsNewestFirst_FoldsRepeats_AndFiltersByTypeAndSearch()
    {
        Player.Reset();
        FreshDataFolder();
        Logger logger = NewLogger();
        Assert.False(logger.Manager.GetComponentInChildren<Canvas>(true).gameObject.activeSelf);

        logger.DeveloperMode.Value = true;
        Debug.Log("Pump started");
        Debug.LogWarning("Low pressure");
        Debug.LogError("Valve stuck");
        Debug.LogError("Valve stuck");
        Debug.LogError("Valve stuck");
        Debug.Log("Pump stopped");

        Assert.True(logger.Manager.GetComponentInChildren<Canvas>(true).gameObject.activeSelf);
        Assert.Equal(new[] { "Pump stopped", "x3 times", "Valve stuck", "Low pressure", "Pump started" }, Shown(logger).Take(5));

        logger.ErrorToggle.isOn = true;
        Player.Step();
        Assert.Equal(new[] { "Valve stuck" }, Shown(logger));

        logger.ErrorToggle.isOn = false;
        logger.Search.text = "PUMP";
        Player.Step();
        Assert.All(Shown(logger), name => Assert.Contains("pump", name.ToLower()));
        Assert.Contains("Pump started", Shown(logger));
    }

    [Fact]
    public void LogFile_IsWrittenEveryFifteenSeconds_AndAfterACrashThePreviousRunsLogGoesToTheServerWhenTheMainMenuLoads()
    {
        Player.Reset();
        string data = FreshDataFolder();
        using BackendHost backend = Part029ELHost.StartBackend();
        Part029ELHost.SignIn(backend, "ben@acme.test", "acme");
        string logs = Directory.CreateDirectory(Path.Combine(data, "logs")).FullName;
        File.WriteAllText(Path.Combine(logs, "logs_00_01_01_00_00_00_000.txt"), "Error | last words");
        PlayerPrefs.SetInt("SELVEVIK_APP_CRASH_CHECK", 1);
        Logger logger = null;
        Player.RegisterScene("Login", () =>
        {
            new GameObject("Scene Connector").AddComponent<SceneConnector>();
            logger = NewLogger();
        });
        Player.RegisterScene("MainMenu", () => new GameObject("Main Menu"));
        SceneManager.LoadScene("Login");
        Player.Step();
        Debug.Log("Opened the pump manual");

        Player.RunFrames(16 * 60);
        string file = Directory.GetFiles(logs).Single(path => !path.EndsWith("000.txt"));
        Assert.StartsWith("Logs of user ben@acme.test", File.ReadAllText(file));
        Assert.Contains("Opened the pump manual", File.ReadAllText(file));

        logger.Manager.SendCurrentLogsToServer();
        SceneConnector.Instance.ChangeScene(1);
        Assert.True(Player.RunUntil(() => Uploads(backend).Count() == 2, 3000));
        string[] sent = Uploads(backend).Select(f => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String((string)f["Data"]))).ToArray();
        Assert.Contains(sent, text => text.StartsWith("Logs of user ben@acme.test") && text.Contains("Opened the pump manual"));
        Assert.Contains("AUTO CRASH REPORT | Error | last words", sent);

        Player.Run(0);
        Assert.Equal(0, PlayerPrefs.GetInt("SELVEVIK_APP_CRASH_CHECK"));
    }

    [Fact]
    public void Feedback_UploadsItsMediaFirst_ThenSendsTheLogsWithTheIssue()
    {
        Player.Reset();
        string data = FreshDataFolder();
        using BackendHost backend = Part029ELHost.StartBackend();
        Part029ELHost.SignIn(backend, "ben@acme.test", "acme");
        Logger logger = NewLogger();
        string screenshot = Path.Combine(data, "screen.png");
        File.WriteAllBytes(screenshot, new byte[] { 137, 80, 78, 71 });

        Raise(logger.IssueReported, new IssueData { Subject = "Crash on open", Description = "The manual closes", Media = screenshot });

        Assert.True(Player.RunUntil(() => Uploads(backend).Count() == 2, 3000));
        JObject media = Uploads(backend).Single(f => (string)f["FileName"] == "screen.png");
        JObject sent = Uploads(backend).Single(f => (string)f["IssueData"] != null);
        JObject issue = JObject.Parse((string)sent["IssueData"]);
        Assert.Equal(("Crash on open", (string)media["FileId"]), ((string)issue["Subject"], (string)issue["Media"]));
        Assert.True(Player.RunUntil(() => MaterialUI.ToastManager.Instance != null && MaterialUI.ToastManager.Instance.m_IsActive, 3000));
    }

    [Fact]
    public void DebugMenu_NoRolesTakesTheUsersPermissionsAway_AndTheFpsOptionsSetTheTargetFrameRate()
    {
        Player.Reset();
        FreshDataFolder();
        using BackendHost backend = Part029ELHost.StartBackend();
        Part029ELHost.SignIn(backend, "ana@acme.test", "acme");
        Logger logger = NewLogger();
        logger.DeveloperMode.Value = true;
        Assert.True(PermissionsManager.CanEditProcedure());

        GameObject Option(string text) => logger.DebugOptions.Cast<Transform>().Select(t => t.gameObject)
            .Single(o => o.GetComponentsInChildren<TMP_Text>(true).Any(t => t.text == text) || o.GetComponent<TMP_InputField>()?.placeholder.GetComponent<TMP_Text>().text == text);

        Part029ELHost.Click(Option("No Roles"));
        Assert.Empty(ApplicationConfig.ActiveUser.permissionsKeys);
        Assert.False(PermissionsManager.CanEditProcedure());

        Option("new target fps").GetComponent<TMP_InputField>().onEndEdit.Invoke("24");
        Part029ELHost.Click(Option("set target fps"));
        Assert.Equal(24, Application.targetFrameRate);
        Assert.Equal("current target fps = 24", logger.Manager.TargetFpsInput.text);
    }

    [Fact]
    public void Analytics_EachUseIsReportedWithTheWorkspaceAndPlatform()
    {
        Player.Reset();
        using BackendHost backend = Part029ELHost.StartBackend();
        Part029ELHost.SignIn(backend, "ben@acme.test", "acme");

        GAmanager.SendLogEvent("General", "App Use", "acme");

        Assert.True(Player.RunUntil(() => backend.Store.All("analyticsEvents").Any(), 3000));
        JObject reported = backend.Store.All("analyticsEvents").Single();
        Assert.Equal(("App Use", "acme", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem()), ((string)reported["eventName"], (string)reported["workspace"], (string)reported["platform"]));
    }
}
