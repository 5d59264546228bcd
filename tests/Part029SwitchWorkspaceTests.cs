using System;
using System.Linq;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Part 029, the workspace switch of a signed-in user (SwitchWorkspacePanel), from the start's
/// login through the main menu's panel to the main menu loaded again in the workspace picked.
/// </summary>
public class Part029SwitchWorkspaceTests
{
    [Fact]
    public void TheSwitchPanelListsTheUsersOtherWorkspacesAndThePickedOneIsSignedIntoAndReloaded()
    {
        using var session = new StartSession();
        session.SignIn();
        PostLoginManager menu = PostLoginManager.Instance;

        // The app bar's "Switch Workspace": the user's workspaces but the one open.
        menu.ChangeWorkspaceWithPopup();
        SwitchWorkspacePanel panel = menu.switchWorkspacePanel;
        Assert.True(Player.RunUntil(() => panel.domainLinesContainer.GetComponentsInChildren<DomainLine>().Length > 0, 3000));
        DomainLine demo = panel.domainLinesContainer.GetComponentsInChildren<DomainLine>().Single();
        Assert.Equal("demo", demo.domain.Name);

        demo.button.Click();
        Assert.True(Player.RunUntil(() => menu == null && PostLoginManager.Instance != null && PlayerPrefs.GetString("LastDomain") == "demo", 3000));
        Assert.Equal("demo", ApplicationConfig.ActiveDomain);
        Assert.Equal("demo", (string)session.Backend.Store.Session(ApplicationConfig.ApplicationToken)["Workspace"]);
        Assert.Equal(ApplicationConfig.MainMenuSceneName, SceneManager.GetActiveScene().name);
    }
}
