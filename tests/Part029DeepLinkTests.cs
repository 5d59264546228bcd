using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using MaterialUI;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static Part029AdUi;
using static TestHost;

/// <summary>
/// Part 029, deep links: DeepLinkManager keeps one running instance through its lock file (a second
/// instance hands its link over through PlayerPrefs and quits), and routes the links it gets: a
/// short link resolved through the backend, an e-mail validation, an immersive room's lobby opened
/// in the main menu (by the login scene's manager, as the start holds it), and the editors that
/// want a permission.
/// </summary>
public class Part029DeepLinkTests
{
    private const string ValidateLink = "https://app.vendor.example/links/validate/acme/v-77";

    /// <summary>The manager as the start's scene holds it, its variables and events wired.</summary>
    private static (DeepLinkManager manager, Dictionary<string, ScriptableObject> assets) NewDeepLinkManager()
    {
        GameObject managerObject = new GameObject("Deep Link Manager");
        managerObject.SetActive(false);
        var manager = managerObject.AddComponent<DeepLinkManager>();
        Dictionary<string, ScriptableObject> assets = WireAssets(manager);
        managerObject.SetActive(true);
        Player.Step();
        return (manager, assets);
    }

    private static void AddValidation(Part029AdSession session)
    {
        lock (session.Backend.Store)
        {
            session.Backend.Store.Add("validations", new JObject { ["_id"] = "v-77", ["Workspace"] = "acme", ["Email"] = "ana@acme.test" });
        }
    }

    private static bool Validated(Part029AdSession session) => (bool?)session.Find("validations", "_id", "v-77")["Validated"] == true;

    [Fact]
    public void DeepLinkManager_TheRunningInstanceLocksAndHandlesALinkASecondInstanceHandedOver()
    {
        using var session = new Part029AdSession();
        AddValidation(session);
        var (manager, _) = NewDeepLinkManager();
        string lockFile = Path.Combine(Application.persistentDataPath, "selvevik.lock");
        Assert.Single(File.ReadAllLines(lockFile));
        // The login's end hands the manager the links that came before it.
        manager.HandleDelayedLinks();

        // A hand-over older than 40 s is dropped.
        PlayerPrefs.SetString("DeepLinkFromSecInstance", ValidateLink + "!!!" + DateTime.Now.AddSeconds(-41));
        Player.RunFrames(130);
        Assert.False(PlayerPrefs.HasKey("DeepLinkFromSecInstance"));
        Assert.False(Validated(session));

        PlayerPrefs.SetString("DeepLinkFromSecInstance", ValidateLink + "!!!" + DateTime.Now);
        Assert.True(Player.RunUntil(() => Validated(session), 3000));
        Assert.True(Player.RunUntil(() => ToastManager.LastToast?.content == "Email has been confirmed", 3000));

        UnityEngine.Object.Destroy(manager.gameObject);
        Player.Step();
        Assert.Empty(File.ReadAllLines(lockFile));
    }

    [Fact]
    public void DeepLinkManager_AnInstanceOpenedWithALinkWhileAnotherRunsHandsItOverAndQuits()
    {
        using var session = new Part029AdSession();
        // Another instance of the program runs and holds the lock.
        string name = Process.GetCurrentProcess().ProcessName;
        string folder = Path.Combine(Path.GetTempPath(), "FrontlineTests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        File.Copy("/bin/sleep", Path.Combine(folder, name));
        using Process other = Process.Start(Path.Combine(folder, name), "30");
        try
        {
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "selvevik.lock"), Guid.NewGuid() + "\n");
            Player.AbsoluteURL = ValidateLink;

            NewDeepLinkManager();

            string handed = PlayerPrefs.GetString("DeepLinkFromSecInstance");
            Assert.StartsWith(ValidateLink + "!!!", handed);
            Assert.True(Player.QuitRequested);
        }
        finally
        {
            other.Kill();
        }
    }

    [Fact]
    public void DeepLinkManager_AShortLinkOpensTheLinkTheBackendKeepsForIt()
    {
        using var session = new Part029AdSession();
        AddValidation(session);
        lock (session.Backend.Store)
        {
            session.Backend.Store.Add("shortUrls", new JObject { ["token"] = "Xy12", ["baseUrl"] = "https://app.vendor.example", ["url"] = "/links/validate/acme/v-77" });
        }
        var (manager, _) = NewDeepLinkManager();
        manager.HandleDelayedLinks();

        // The program is opened through the link.
        ImaginationOverflow.UniversalDeepLinking.DeepLinkManager.Instance.Activate("frn://s/Xy12");

        Assert.True(Player.RunUntil(() => Validated(session), 3000));
    }

    [Fact]
    public void DeepLinkManager_ARoomLinkOpensTheRoomsLobbyInTheMainMenu_ThePartsCatalogEditorWantsItsPermission()
    {
        // The login scene's deep link manager, which stays on into the main menu.
        // Ana's role in acme here does not edit CAD data.
        using var session = new StartSession(seed: store =>
        {
            store.Add("immersiveRooms", new JObject
            {
                ["RoomId"] = "room-9", ["RoomName"] = "Pump line walk-through", ["Workspace"] = "acme", ["IsPublic"] = true,
                ["Owner"] = new JObject { ["_id"] = "u-ana", ["Name"] = "Ana", ["Email"] = "ana@acme.test" }
            });
            ((JArray)store.Workspace("acme")["Permissions"]).Where(permission => (string)permission == "edit_cad_data").ToList().ForEach(permission => permission.Remove());
        });
        session.SignIn();
        var lobbyOpen = Program.Asset<ScriptableVariable<bool>>("isImmersiveRoomLobbyOpen");
        var room = Program.Asset<ScriptableVariable<Frontline.Data.ImmersiveRoomProperties>>("currentImmersiveRoomProperties");

        DeepLinkManager.Instance.linkActivated("https://app.vendor.example/links/immersive-room/acme/room-9");
        Assert.True(Player.RunUntil(() => lobbyOpen.Value, 3000));
        Assert.Equal("Pump line walk-through", room.Value.RoomName);

        DeepLinkManager.Instance.linkActivated("https://app.vendor.example/links/parts-catalog/acme/m-1");
        Assert.True(Player.RunUntil(() => ToastManager.LastToast?.content == "Only advanced content creators can edit Parts Catalog.", 3000));
    }

    [Fact]
    public void DeepLinkManager_ACollaborationLinkAsksToJoinTheProject_YesJoinsAndNoDropsTheInvitation()
    {
        using var session = new Part029AdSession("ben@acme.test");
        lock (session.Backend.Store)
        {
            session.Backend.Store.Add("projects", JObject.Parse("{ 'ProjectIdentifier': 'p-7', 'ProjectName': 'Pump Line', 'Workspace': 'acme', 'ProjectCollaborators': ["
                + "{ 'UserId': '" + session.User.id + "', 'ValidationId': 'c-5', 'Validated': false }, { 'UserId': 'u-carl', 'ValidationId': 'c-6', 'Validated': false } ] }"));
        }
        Player.RegisterScene("Login", () => new GameObject("Scene Connector").AddComponent<SceneConnector>());
        Player.RegisterScene("MainMenu", () => { });
        SceneManager.LoadScene("Login");
        Player.Step();
        var (manager, _) = NewDeepLinkManager();
        manager.HandleDelayedLinks();
        JArray collaborators = (JArray)session.Find("projects", "ProjectIdentifier", "p-7")["ProjectCollaborators"];

        // The link waits for the main menu.
        manager.linkActivated("https://app.vendor.example/links/collaborate/c-5/p-7");
        SceneManager.LoadScene("MainMenu");
        Player.Step();
        Assert.True(Player.RunUntil(() => DialogManager.Showing<DialogAlert>() != null, 3000));
        var ask = DialogManager.Showing<DialogAlert>();
        Assert.Equal("Are you sure want to join project Pump Line?", ask.bodyText);
        ask.AffirmativeButtonClicked();
        Assert.True(Player.RunUntil(() => ToastManager.LastToast?.content == "Joined project", 3000));
        Assert.True((bool)collaborators[0]["Validated"]);

        manager.linkActivated("https://app.vendor.example/links/collaborate/c-6/p-7");
        Assert.True(Player.RunUntil(() => DialogManager.Dialogs.Count == 2, 3000));
        ((DialogAlert)DialogManager.LastDialog).DismissiveButtonClicked();
        Assert.True(Player.RunUntil(() => { lock (session.Backend.Store) { return collaborators.Count == 1; } }, 3000));
    }

    [Fact]
    public void DeepLinkManager_AnInvitationLinkOpensTheLoginWithTheInvitedEmail_ANewEmailOpensTheRegistration()
    {
        using var session = new Part029AdSession();
        lock (session.Backend.Store)
        {
            session.Backend.Store.Add("validations", new JObject { ["_id"] = "inv-3", ["Workspace"] = "acme", ["Email"] = "ben@acme.test" });
            session.Backend.Store.Add("validations", new JObject { ["_id"] = "inv-4", ["Workspace"] = "acme", ["Email"] = "dora@acme.test" });
        }
        // The login scene as the start builds it, no one signed in.
        SELVEVIK.Static.ApplicationConfig.ApplicationToken = "";
        Environment.SetEnvironmentVariable(Program.BackendUrlSetting, session.Backend.Address);
        try
        {
            Player.RegisterScene(Program.LoginSceneName, Program.BuildLoginScene);
            SceneManager.LoadScene(Program.LoginSceneName);
            Player.Step();
            bool started = false;
            LoginManager.Instance.RunIfFinishedCheckForUpdates(() => started = true);
            Assert.True(Player.RunUntil(() => started, 3000));
            DeepLinkManager.Instance.HandleDelayedLinks();

            DeepLinkManager.Instance.linkActivated("https://app.vendor.example/links/accept-invite/acme/inv-3");
            Assert.True(Player.RunUntil(() => ToastManager.LastToast?.content == "Login to join domain", 3000));
            Assert.Equal("ben@acme.test", Get<LoginInputData>(LoginManager.Instance, "loginInputData").InputFieldText);
            Assert.Equal("acme", LoginManager.Instance.autoDomain);

            DeepLinkManager.Instance.linkActivated("https://app.vendor.example/links/accept-invite/acme/inv-4");
            Assert.True(Player.RunUntil(() => ToastManager.LastToast?.content == "Register to join domain", 3000));
            Assert.Equal("dora@acme.test", UnityEngine.Object.FindObjectOfType<RegisteManager>(true).RegisterEmail.text);
            Assert.Equal(LoginPagesManager.PAGE.REGISTER, Get<LoginPagesManager.PAGE?>(LoginPagesManager.instance, "currPage"));
        }
        finally
        {
            Environment.SetEnvironmentVariable(Program.BackendUrlSetting, null);
        }
    }
}
