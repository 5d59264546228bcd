using System.Collections.Generic;
using System.Linq;
using SELVEVIK;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The digital twin viewer's jobs from the start: Ana signed in through the login page opens the
/// seed's twin ("Pump digital twin", i-twin, its file file-twin "pump.welsania") from the
/// knowledge base.
/// </summary>
public class TwinViewerJobsTests
{
    private static string Name(KnowledgeBaseItemViewer item) => item.GetComponentsInChildren<FrontlineText>(true).First(text => text.name == "itemName").text;

    /// <summary>Clicks the knowledge base's card of that name once it is listed.</summary>
    private static void OpenCard(string name)
    {
        Assert.True(Player.RunUntil(() => Object.FindObjectsOfType<KnowledgeBaseItemViewer>().Any(item => Name(item) == name), 3000));
        var pointer = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
        ExecuteEvents.Execute(Object.FindObjectsOfType<KnowledgeBaseItemViewer>().First(item => Name(item) == name).transform.Find("backgroundButton").gameObject, pointer, ExecuteEvents.pointerClickHandler);
    }

    /// <summary>Opens the seed's twin from its project's cards and waits for its model in the twin scene.</summary>
    private static GameObject OpenTwin()
    {
        OpenCard("Pump maintenance");
        OpenCard("Pump digital twin");
        Assert.True(Player.RunUntil(() => GameObject.Find("Housing") != null, 3000));
        Player.RunFrames(30);
        return GameObject.Find("Pump");
    }

    private static Canvas MainMenuCanvas() => TestHost.Get<Canvas>(SceneUIManager.Instance, "mainCanvas");

    [Fact]
    public void TheSeedsTwinOpensWithItsOwnModelAndDevice_ExitShowsTheMainMenu_AndAReopenLoadsTheDevicesCopy()
    {
        using var session = new StartSession();
        session.SignIn();
        GameObject pump = OpenTwin();
        Assert.Equal(Program.DigitalTwinViewerSceneName, SceneManager.GetActiveScene().name);
        Assert.Same(pump, UIData.Instance.MainModel);
        Assert.Same(pump.GetComponent<SELVEVIK.RuntimeManagment.Device>(), TestHost.Get<SELVEVIK.RuntimeManagment.Device>(SELVEVIK.RuntimeManagment.Managers.SubSystemsManager.Instance, "mainDevice"));
        Assert.False(MainMenuCanvas().gameObject.activeInHierarchy);

        StartSession.Click(TestHost.Get<FrontlineButton>(Object.FindObjectOfType<DigitalTwinMainMenuViewer>(), "exitButton"));
        Assert.True(Player.RunUntil(() => !SceneManager.GetSceneByName(Program.DigitalTwinViewerSceneName).isLoaded && MainMenuCanvas().gameObject.activeInHierarchy, 3000));
        Assert.Null(GameObject.Find("Housing"));

        // The backend no longer has the file: the reopen reads the copy the first open kept.
        lock (session.Backend.Store)
        {
            session.Backend.Store.Remove("files", file => (string)file["_id"] == "file-twin");
        }
        OpenCard("Pump digital twin");
        Assert.True(Player.RunUntil(() => GameObject.Find("Housing") != null && UIData.Instance.MainModel == GameObject.Find("Pump"), 3000));
    }
}
