using System.Linq;
using Frontline.Modules.WELSANIA;
using Frontline.ScriptableData.Variables;
using Newtonsoft.Json.Linq;
using SELVEVIK.Modules.ImmersiveRoom;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;
using Object = UnityEngine.Object;

/// <summary>
/// The start's scenes as a user meets them: a control whose owner listens to its value change is a
/// toggle that runs the owner's handler (the side bar's pages, only the knowledge base offline), an
/// input field takes typed keys (the room form's name), and a scene the code loads through the login
/// scene's scene connector comes in (the twin editor opened from the knowledge base).
/// </summary>
public class StartControlsTests
{
    /// <summary>Signs Ana in to a workspace that lets its users make twins in the app.</summary>
    internal static void SignInWhereTwinsAreMade(StartSession session)
    {
        lock (session.Backend.Store)
        {
            ((JArray)session.Backend.Store.Workspace("acme")["Permissions"]).Add("in_app_digital_twin_creation");
        }
        session.SignIn();
    }

    /// <summary>
    /// As the user on the main menu's knowledge base: opens the pump project and clicks its "create
    /// digital twin"; returns the twin editor once it stands.
    /// </summary>
    internal static DigitalTwinEditorActionsPanelViewer OpenTwinEditor()
    {
        KnowledgeBaseItemViewer project = null;
        Assert.True(Player.RunUntil(() => (project = Object.FindObjectsOfType<KnowledgeBaseItemViewer>()
            .SingleOrDefault(item => item.GetComponentsInChildren<FrontlineText>().Any(text => text.text == "Pump maintenance"))) != null, 3000));
        StartSession.Click(Get<FrontlineButton>(project, "backgroundButton"));
        var create = Get<FrontlineButton>(Object.FindObjectOfType<DigitalTwinCreationViewer>(true), "createDigitalTwinButton");
        // Clickable once the project's items are fetched.
        Assert.True(Player.RunUntil(() => create.gameObject.activeInHierarchy && create.interactable, 3000));
        StartSession.Click(create);
        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<DigitalTwinEditorActionsPanelViewer>() != null, 3000));
        return Object.FindObjectOfType<DigitalTwinEditorActionsPanelViewer>();
    }

    [Fact]
    public void TheSideBarsTogglesSwitchPages_TheRoomFormTakesTypedKeys_AndTheTwinEditorLoadsItsSceneThroughTheSceneConnector()
    {
        using var session = new StartSession();
        SignInWhereTwinsAreMade(session);
        var errors = CollectErrors();

        // The side bar's rooms toggle switches to the rooms page, whose new room form takes the
        // room's name as typed.
        var sideBar = Object.FindObjectOfType<SideBarPanelViewer>();
        var pages = Object.FindObjectOfType<InnovationJam.UI.ScriptableData.PagesPanelViewer>();
        Assert.False(Get<GameObject>(pages, "VirtualRoomPage").activeSelf);
        StartSession.Click(Get<FrontlineButton>(sideBar, "VirtualRoomToggle"));
        Assert.True(Get<GameObject>(pages, "VirtualRoomPage").activeSelf);
        Assert.False(Get<GameObject>(pages, "KnowledgeBasePage").activeSelf);
        var roomsPage = Object.FindObjectOfType<ImmersiveRoomsPageViewer>();
        StartSession.Click(Get<FrontlineButton>(roomsPage, "createNewRoomButton"));
        var form = Object.FindObjectOfType<ImmersiveRoomSettingsPanelViewer>(true);
        Assert.True(Player.RunUntil(() => form.gameObject.activeInHierarchy, 600));
        StartSession.Type(Get<FrontlineInputField>(form, "roomNameInputField"), "Pump line walk-through");
        Assert.Equal("Pump line walk-through", Get<ScriptableVariable<string>>(form, "roomName").Value);

        // Back on the knowledge base (the switch closes the form), the project's "create digital
        // twin" opens the twin editor on the twin scene, loaded beside the main menu.
        StartSession.Click(Get<FrontlineButton>(sideBar, "KnowledgeBaseToggle"));
        Assert.True(Get<GameObject>(pages, "KnowledgeBasePage").activeSelf);
        Assert.False(Get<FrontlineButton>(sideBar, "VirtualRoomToggle").isOn);
        Assert.False(Get<ScriptableVariable<bool>>(pages, "isImmersiveRoomSettingsPanelOpen").Value);
        // Offline only the knowledge base shows.
        Player.InternetReachability = NetworkReachability.NotReachable;
        StartSession.Click(Get<FrontlineButton>(sideBar, "VirtualRoomToggle"));
        Assert.True(Get<GameObject>(pages, "KnowledgeBasePage").activeSelf);
        Assert.False(Get<GameObject>(pages, "VirtualRoomPage").activeSelf);
        Assert.Equal(Program.DigitalTwinViewerSceneName, OpenTwinEditor().gameObject.scene.name);
        Assert.Equal(SELVEVIK.Static.ApplicationConfig.MainMenuSceneName, SceneManager.GetSceneAt(0).name);
        Assert.DoesNotContain(errors, error => error.Contains("SceneConnector") || error.Contains("ChangeScene"));
    }
}
