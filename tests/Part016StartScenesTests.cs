using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Frontline.Data;
using Frontline.Modules.PartcipantsList;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Modules.Bookmarks;
using SELVEVIK.Modules.ParticipantsList;
using SELVEVIK.Runtime.SearchSettings;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;
using ApplicationConfig = SELVEVIK.Static.ApplicationConfig;

/// <summary>
/// The objects of parts 001, 008, 010, 016, 025 and 032 in the scenes the start builds, finding
/// what their jobs need there: the main menu's participants list and script engine (driving the
/// procedure flow's events), the twin scene's search settings, bookmarks and object target player.
/// </summary>
public class Part016StartScenesTests
{
    [Fact]
    public void TheMainMenuAndTwinSceneHoldTheseJobsObjects_JoinedToTheirNeighbours()
    {
        Player.Reset();
        Player.PersistentDataPath = Path.Combine(Path.GetTempPath(), "StartScenes", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Player.PersistentDataPath);
        Program.RegisterScenes();
        // Heard first, before the procedure flow (which, with no procedure open, has no step to go to).
        int next = 0;
        Program.Asset<ScriptableEvent>("requestNextProcedureNodeEvent").Event += () => next++;
        // No login scene chose the server: the main menu's socket goes to this machine, not the shipped address.
        ApplicationConfig.SocketServerEndPoint = "http://127.0.0.1:" + FreePort() + "/socket.io/";
        SceneManager.LoadScene(ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);

        // Part 032: a step's script reaches the procedure flow through the shared event.
        Assert.Same(Program.Asset<ScriptableEvent>("requestNextProcedureNodeEvent"), Get<object>(Get<object>(UnityEngine.Object.FindObjectOfType<ProcedureFlowController>(), "requestNextProcedureNodeEvent"), "_event"));
        FLCodeBridge.OnCodeExecuted.Invoke("ProcedureManager.NextStep()");
        Assert.Equal(1, next);

        // Part 025: the room's participants are listed.
        var participants = Program.Asset<ScriptableVariable<List<Participant>>>("participantsList");
        participants.Value = new List<Participant> { new Participant { UserId = "u-ben", Name = "Ben", LastName = "Ode", Email = "ben@acme.test", IsHost = true } };
        Player.RunFrames(2);
        Assert.Contains(UnityEngine.Object.FindObjectOfType<ParticipantsListViewer>().Parameters.Content.GetComponentsInChildren<ParticipantSlot>(), slot => slot.name == "Participant Slot - Ben Ode");

        // The scene root the login scene leaves for the scenes after it.
        new GameObject("Scene Root").AddComponent<SELVEVIK.XR.SceneRoot>();
        SceneManager.LoadScene(Program.DigitalTwinViewerSceneName, LoadSceneMode.Additive);
        Player.RunFrames(3);

        // Part 001: the parts menu's search settings button opens the panel the settings edit.
        var panelOpen = Get<ScriptableVariable<bool>>(UnityEngine.Object.FindObjectOfType<SearchSettingsPanelViewer>(), "isSearchSettingPanelOpen");
        Assert.Same(Get<object>(UnityEngine.Object.FindObjectOfType<PartsListAndSubsystemsMenu>(true), "isSearchSettingPanelOpen"), panelOpen);
        // Part 008: the bookmarks panel opens over the controller's lists.
        var bookmarksOpen = Program.Asset<ScriptableVariable<bool>>("isBookmarksPanelOpen");
        Assert.Same(Get<object>(UnityEngine.Object.FindObjectOfType<BookmarksController>(), "isBookmarksPanelOpen"), bookmarksOpen);
        bookmarksOpen.Value = true;
        Assert.True(Get<GameObject>(UnityEngine.Object.FindObjectOfType<BookmarksPanelViewer>(), "bookmarksPanel").activeSelf);
        // Parts 010 and 016: the player's request for the twin's targets reaches the network and local data.
        var request = Program.Asset<ScriptableEvent<string>>("requestObjectTargetItemsByIDEvent");
        Assert.Same(request, Get<object>(Get<object>(UnityEngine.Object.FindObjectOfType<ObjectTargetNetworkDataManager>(), "requestDataByObjectTargetItemEvent"), "_event"));
        Assert.Same(request, Get<object>(Get<object>(UnityEngine.Object.FindObjectOfType<ObjectTargetLocalDataManager>(), "requestObjectTargetItemsByIDEvent"), "_event"));
        Program.Asset<ScriptableVariable<List<SELVEVIK.Data.ObjectTarget.ObjectTargetItem>>>("objectTargetItemList").Value = new List<SELVEVIK.Data.ObjectTarget.ObjectTargetItem> { new SELVEVIK.Data.ObjectTarget.ObjectTargetItem { ObjectTargetName = "Pump" } };
        Assert.Single(Program.Asset<ScriptableVariable<Dictionary<string, ObjectTrackingManagerLegacyIntegrator>>>("allObjectTargetLegacyIntegrators").Value);
    }
}
