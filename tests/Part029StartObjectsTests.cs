using System.Collections.Generic;
using System.Linq;
using InnovationJam.UI.ScriptableData;
using SELVEVIK.ContextMenu;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 029 E-L: the objects the start's scenes hold for this set's jobs. The login scene's logger
/// console and helpdesk button, which stay on into the main menu; the main menu's immersive rooms
/// page and managers, call panels, favourites, context menu and guest page.
/// </summary>
public class Part029StartObjectsTests : System.IDisposable
{
    private Backend.BackendHost backend;

    public void Dispose()
    {
        System.Environment.SetEnvironmentVariable(Program.BackendUrlSetting, null);
        backend?.Dispose();
    }

    [Fact]
    public void TheLoginScenesLoggerAndHelpdeskWork_AndStayIntoTheMainMenu_WhichHoldsThisSetsObjects()
    {
        Player.Reset();
        FreshDataFolder();
        backend = Part029ELHost.StartBackend();
        System.Environment.SetEnvironmentVariable(Program.BackendUrlSetting, backend.Address);
        Program.RegisterScenes();
        SceneManager.LoadScene(Program.LoginSceneName);
        Player.RunFrames(5);
        var errors = new List<string>();
        Application.logMessageReceived += (condition, stackTrace, type) =>
        {
            if (type == LogType.Error || type == LogType.Exception)
            {
                errors.Add(condition + "\n" + stackTrace);
            }
        };

        var logger = Object.FindObjectOfType<LoggerMgr>();
        Assert.NotNull(logger);
        Assert.False(logger.GetComponentInChildren<Canvas>(true).gameObject.activeSelf);
        Program.Asset<Frontline.ScriptableData.ScriptableBoolVariable>("Is Developer Mode").Value = true;
        Debug.Log("Pump started");
        Assert.True(logger.GetComponentInChildren<Canvas>(true).gameObject.activeSelf);
        Assert.Equal("Pump started", logger.logLinesCont.GetChild(0).name);
        logger.OnDbgBtnClick();
        Assert.True(logger.dbgMgr.gameObject.activeSelf);
        Assert.NotEmpty(logger.dbgMgr.GetComponentsInChildren<LoggerDbgBtn>(true));
        Program.Asset<Frontline.ScriptableData.ScriptableBoolVariable>("Is Developer Mode").Value = false;

        var helpdesk = Object.FindObjectOfType<HelpdeskManager>();
        Assert.NotNull(helpdesk);
        var small = helpdesk.transform.Find("smallBtn").gameObject;
        Assert.True(small.activeSelf);
        Player.OpenedURLs.Clear();
        Part029ELHost.Click(small);
        Assert.Equal(new[] { "https://helpdesk.example" }, Player.OpenedURLs);

        Part029ELHost.SignIn(backend, "ana@acme.test", "acme");
        SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(5);

        Assert.Same(logger, Object.FindObjectOfType<LoggerMgr>());
        Assert.Same(helpdesk, Object.FindObjectOfType<HelpdeskManager>());
        var procedureOpen = Program.Asset<Frontline.ScriptableData.Variables.ScriptableVariable<bool>>("isProcedureOpen");
        procedureOpen.Value = true;
        Assert.False(small.activeSelf);
        procedureOpen.Value = false;
        Assert.NotNull(Object.FindObjectOfType<ImmersiveRoomsPageViewer>());
        Assert.NotNull(Object.FindObjectOfType<ImmersiveRoomPageController>());
        Assert.NotNull(Object.FindObjectOfType<ImmersiveRoomCreationController>());
        Assert.NotNull(Object.FindObjectOfType<ImmersiveRoomLobbyController>());
        Assert.NotNull(Object.FindObjectOfType<ImmersiveRoomAdmissionController>());
        Assert.NotNull(Object.FindObjectOfType<ImmersiveRoomParticipantsListController>());
        Assert.NotNull(Object.FindObjectOfType<JoinMeetingPanel>());
        Assert.NotNull(Object.FindObjectOfType<IncomingCallPanel>());
        Assert.NotNull(Object.FindObjectOfType<EvidenceManager>());
        Assert.Contains(Object.FindObjectsOfType<QuickAccessPanelViewer>(), panel => panel.name == "Favorites Quick Access Panel");
        Assert.NotNull(Object.FindObjectOfType<FrontlineContextMenuManager>());
        Assert.False(Object.FindObjectOfType<GuestPageController>(true).gameObject.activeSelf);
        // None from this set's objects (other regions' objects of the main menu have their own
        // tests); on a first run the immersive rooms' local list is missing, which the rooms log.
        string[] ours = { "ImmersiveRoom", "JoinMeetingPanel", "IncomingCall", "EvidenceManager", "QuickAccessPanel", "ContextMenu", "GuestPage", "LoggerMgr", "LoggerDbg", "LogLine", "HelpdeskManager" };
        List<string> fromOurs = errors.Where(error => ours.Any(error.Contains) && !error.Contains("\"AllImmersiveRooms\" was not found")).ToList();
        Assert.True(fromOurs.Count == 0, string.Join("\n----\n", fromOurs));
    }
}
