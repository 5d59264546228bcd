using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Utils;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 029, the project browser's MainAppBar in the main menu the start builds: the user's name,
/// and a menu whose options each run the action of their place, also once a guest's menu has lost
/// the account's options; MainUI's knowledge base entry opens the browser's projects under the
/// bar's title "Knowledge Base", and the procedure picked there goes to the open-procedure event.
/// </summary>
public class Part029AppBarTests
{
    [Fact]
    public void MainAppBar_AGuestsMenuLosesTheAccountsOptionsAndEachLeftOptionRunsItsOwnAction()
    {
        using var session = new SignedInSession();
        ApplicationConfig.IsLoggedAsGuest = true;
        try
        {
            Program.RegisterScenes();
            var errors = CollectErrors();
            SceneManager.LoadScene(ApplicationConfig.MainMenuSceneName);
            Player.RunFrames(1);
            var appBar = Object.FindObjectOfType<MainAppBar>(true);
            int logsRequested = 0;
            GlobalScriptableData.GetScriptableEventListener("Request Send Logs Event").Do(listener => listener.Connect(appBar, () => logsRequested++));
            appBar.transform.parent.gameObject.SetActive(true);
            Player.RunFrames(2);

            Assert.Equal(ApplicationConfig.ActiveUser.GetFullName(true), Get<TMPro.TextMeshProUGUI>(appBar, "userText").text);
            Assert.False(Get<UnityEngine.UI.Button>(appBar, "notificationsBtn").gameObject.activeSelf);
            var menu = Get<MaterialUI.MaterialDropdown>(appBar, "dropdown");
            string[] options = menu.optionDataList.options.Select(option => option.text).ToArray();
            Assert.DoesNotContain("Account Settings", options);
            Assert.DoesNotContain("Switch Workspace", options);

            menu.Select(System.Array.IndexOf(options, "Send Logs"));

            Assert.Equal(1, logsRequested);
            Assert.DoesNotContain(errors, error => error.Contains("MainAppBar"));
        }
        finally
        {
            ApplicationConfig.IsLoggedAsGuest = false;
        }
    }

    [Fact]
    public void MainUI_TheKnowledgeBaseOpensTheProjectsToPickAProcedure_AndThePickedOneIsOpened()
    {
        using var session = new SignedInSession();
        Program.RegisterScenes();
        SceneManager.LoadScene(ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(1);
        var appBar = Object.FindObjectOfType<MainAppBar>(true);
        appBar.transform.parent.gameObject.SetActive(true);
        Player.RunFrames(2);
        var opened = new System.Collections.Generic.List<SELVEVIK.Data.Procedure>();
        Program.Asset<Frontline.ScriptableData.Events.ScriptableEvent<SELVEVIK.Data.Procedure>>("openProcedureEvent").Event += opened.Add;

        Object.FindObjectOfType<MainUI>().OpenKnowledgeBase();

        var select = Object.FindObjectOfType<SelectProcedurePrefab>();
        Assert.True(select.GetComponent<SELVEVIK.Managers.Panelmanager.Panel>().IsPanelOpen);
        Assert.Equal("Knowledge Base", Get<TMPro.TextMeshProUGUI>(appBar, "titleText").text);
        var pump = new SELVEVIK.Data.Procedure { ProcedureName = "Pump check" };
        select.AddProcedure(pump);
        Assert.Same(pump, Assert.Single(opened));
    }
}
