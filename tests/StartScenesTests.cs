using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using ApplicationConfig = SELVEVIK.Static.ApplicationConfig;

/// <summary>
/// The main menu's flow from a login against the backend stand-in: the knowledge base, a
/// procedure's first step and back (the digital twin viewer's opening and exit are the twin
/// viewer's test).
/// </summary>
public class StartScenesTests
{
    private static string Name(KnowledgeBaseItemViewer item) => item.GetComponentsInChildren<FrontlineText>(true).First(text => text.name == "itemName").text;

    private static List<string> Cards() => UnityEngine.Object.FindObjectsOfType<KnowledgeBaseItemViewer>().Select(Name).ToList();

    private static Transform Card(string name) =>
        UnityEngine.Object.FindObjectsOfType<KnowledgeBaseItemViewer>().First(item => Name(item) == name).transform.Find("backgroundButton");

    /// <summary>
    /// Signs in through the start's login page, and acts as the user in the main menu it loads; a
    /// procedure's row shows the date of its last update.
    /// </summary>
    [Fact]
    public void AfterALogin_TheMainMenuListsTheKnowledgeBase_OpensAProceduresFirstStep_AndComesBack()
    {
        using var session = new StartSession(withSocketServer: false);
        session.SignIn();
        List<string> errors = TestHost.CollectErrors();

        Assert.True(Player.RunUntil(() => Cards().Contains("Pump maintenance"), 3000));
        Assert.Equal(new[] { "Owner's drafts", "Pump maintenance" }, Cards().OrderBy(name => name));

        StartSession.Click(Card("Pump maintenance"));
        Assert.True(Player.RunUntil(() => Cards().Contains("Daily checks"), 3000));
        StartSession.Click(Card("Daily checks"));
        Assert.True(Player.RunUntil(() => Cards().Contains("Replace the pump seal"), 3000));
        Assert.Equal("07/03/2024", Card("Replace the pump seal").parent.Find("lastModificationTime").GetComponent<FrontlineText>().text);
        Assert.DoesNotContain(errors, error => error.StartsWith("Failed to parse 'procedure.LastUpdate'"));
        StartSession.Click(Card("Replace the pump seal"));
        Player.RunFrames(10);
        var preparation = UnityEngine.Object.FindObjectOfType<ItemLoadingPageViewer>();
        StartSession.Click(preparation.transform.Find("start2DProcedureButton"));
        Player.RunFrames(10);
        var step = UnityEngine.Object.FindObjectOfType<ProcedureNodeViewer>().transform.Find("headerText").GetComponent<FrontlineText>();
        Assert.Equal("Shut the pump off", step.text);
        Assert.Equal(ApplicationConfig.MainMenuSceneName, SceneManager.GetActiveScene().name);

        StartSession.Click(preparation.transform.Find("backButton"));
        Player.RunFrames(10);
        Assert.Contains("Replace the pump seal", Cards());
    }
}
