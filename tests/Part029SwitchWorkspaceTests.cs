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
        using var host = new Part029Host();
        Environment.SetEnvironmentVariable(Program.BackendUrlSetting, host.Backend.Address);
        try
        {
            Program.RegisterScenes();
            SceneManager.LoadScene(Program.LoginSceneName);
            Player.Step();
            LoginManager login = LoginManager.Instance;
            bool started = false;
            login.RunIfFinishedCheckForUpdates(() => started = true);
            Assert.True(Player.RunUntil(() => started && GameObject.Find("Login UI").GetComponent<CanvasGroup>().interactable, 3000));
            foreach (string typed in new[] { "ana@acme.test", "ana-pass-1" })
            {
                var field = TestHost.Get<FrontlineInputField>(Object.FindObjectOfType<LoginInputViewer>(), "inputField");
                ExecuteEvents.Execute(field.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
                field.TypeKeys(typed);
                Player.RunFrames(2);
                login.LoginButton.Click();
                Assert.True(Player.RunUntil(() => login.LoginButton.textRef.text == "Log In" || Object.FindObjectOfType<DomainChooseScreen>(true).gameObject.activeInHierarchy, 3000));
            }
            var choose = Object.FindObjectOfType<DomainChooseScreen>(true);
            Assert.True(Player.RunUntil(() => choose.gameObject.activeInHierarchy, 3000));
            choose.domainLinesContainer.GetComponentsInChildren<DomainLine>().Single(line => line.domain.Name == "acme").button.Click();
            Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == ApplicationConfig.MainMenuSceneName && PostLoginManager.Instance != null, 3000));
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
            Assert.Equal("demo", (string)host.Backend.Store.Session(ApplicationConfig.ApplicationToken)["Workspace"]);
            Assert.Equal(ApplicationConfig.MainMenuSceneName, SceneManager.GetActiveScene().name);
        }
        finally
        {
            Environment.SetEnvironmentVariable(Program.BackendUrlSetting, null);
        }
    }
}
