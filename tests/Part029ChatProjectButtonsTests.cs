using System.Collections.Generic;
using System.Linq;
using InnovationJam.UI.ScriptableData;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 029 (subfolders): the chat knowledge base's project buttons in the main menu the start
/// builds: My Favorites selected, one button a project of the workspace on the backend stand-in,
/// a click on one selecting it in favorites' place.
/// </summary>
public class Part029ChatProjectButtonsTests
{
    [Fact]
    public void TheWorkspacesProjectsStandAsButtonsBesideMyFavorites_AndAClickSelectsOne()
    {
        Player.Reset();
        FreshDataFolder();
        using Backend.BackendHost backend = Part029ELHost.StartBackend();
        System.Environment.SetEnvironmentVariable(Program.BackendUrlSetting, backend.Address);
        Program.RegisterScenes();
        Part029ELHost.SignIn(backend, "ana@acme.test", "acme");
        SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
        List<string> errors = CollectErrors();
        var panel = Object.FindObjectOfType<ChatKnowledgeBaseViewer>();
        ChatProjectButtonViewer[] Buttons() => panel.GetComponentsInChildren<ChatProjectButtonViewer>();
        Assert.True(Player.RunUntil(() => Buttons().Length > 1, 3000));
        System.Environment.SetEnvironmentVariable(Program.BackendUrlSetting, null);

        FrontlineButton Toggle(string name) => Get<FrontlineButton>(Buttons().Single(button => Get<FrontlineButton>(button, "backgroundToggle").textRef.text == name), "backgroundToggle");
        Assert.Equal(new[] { "My Favorites", "Owner's drafts", "Pump maintenance" }, Buttons().Select(button => Get<FrontlineButton>(button, "backgroundToggle").textRef.text).OrderBy(name => name).ToArray());
        Assert.True(Toggle("My Favorites").isOn);
        Toggle("Pump maintenance").Click();
        Player.RunFrames(2);
        Assert.True(Toggle("Pump maintenance").isOn);
        Assert.False(Toggle("My Favorites").isOn);
        Assert.Empty(errors);
    }
}
