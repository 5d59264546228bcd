using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 029 M-Q in the start's scenes: the objects its jobs run on stand in the scenes the start
/// builds, and wake there without errors.
/// </summary>
public class Part029StartScenesTests
{
    [Theory]
    [InlineData("MainMenu", new[] { typeof(ProjectUIManager), typeof(ProjectFileManager), typeof(MobileKnowledgeBasePageViewer), typeof(MessagesManager),
        typeof(MeetingInfoPanelViewer), typeof(ProcedurePageViewer), typeof(ProcedureNodeOptionsViewer), typeof(ProcedureNodePopupViewer),
        typeof(ProcedureNodeCustomButtonViewer), typeof(ProcedureClosingController), typeof(ProcedureHelper), typeof(OnlineIndicator),
        typeof(NotificationsManager), typeof(PagesController), typeof(PopupWindowsManager), typeof(PanelManager), typeof(PostLoginManager) })]
    [InlineData("DigitalTwinViewerScene", new[] { typeof(ObjectTrackingHelper), typeof(ObjectTrackingHelperRefHolder), typeof(ProcedureToolInteractionController) })]
    [InlineData("ImmersiveRoom", new[] { typeof(MediaLibraryController) })]
    [InlineData("Login", new[] { typeof(NewDomainScreen), typeof(NewVersionUpdateScreen), typeof(PasswordFieldViewer), typeof(PopupController) })]
    public void TheStartsScenesHoldTheJobsObjects(string sceneKey, Type[] scripts)
    {
        using var session = new Part029Session();
        Program.RegisterScenes();
        var errors = TestHost.CollectErrors();
        string scene = sceneKey switch
        {
            "MainMenu" => SELVEVIK.Static.ApplicationConfig.MainMenuSceneName,
            "DigitalTwinViewerScene" => Program.DigitalTwinViewerSceneName,
            "ImmersiveRoom" => Program.ImmersiveRoomSceneName,
            _ => Program.LoginSceneName
        };

        SceneManager.LoadScene(scene);
        Player.RunFrames(3);

        Assert.DoesNotContain(scripts, script => UnityEngine.Object.FindObjectOfType(script, true) == null);
        Assert.DoesNotContain(errors, error => scripts.Any(script => error.Contains(script.Name)));
    }
}
