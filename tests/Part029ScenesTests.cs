using System.Collections.Generic;
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The scene connector that changes scenes app-wide (with actions kept for a scene until it
/// loads and callbacks for when it unloads) and the start's platform events.
/// </summary>
public class Part029ScenesTests
{
    /// <summary>Three scenes, each holding one object named after it; the first is loaded.</summary>
    private static void ThreeScenes()
    {
        foreach (string scene in new[] { "Login", "MainMenu", "Editor" })
        {
            Player.RegisterScene(scene, () => new GameObject(scene + " Object"));
        }
        SceneManager.LoadScene("Login");
        Player.Step();
    }

    [Fact]
    public void TheConnectorChangesScenesRunsTheActionsKeptForASceneAndItsUnloadCallback()
    {
        using (var host = new Part029Host(servers: false))
        {
            ThreeScenes();
            var connector = host.Add<SceneConnector>("Scene Connector");
            var ran = new List<string>();

            connector.CallOrStoreSceneAction(ChangeSceneData.MAIN_SCENE, () => ran.Add("main menu action"));
            connector.CallOrStoreSceneAction(ChangeSceneData.LOGIN_SCENE, () => ran.Add("login action"));
            Assert.Equal(new[] { "login action" }, ran);

            // Through the scene's change event, with a callback for when the main menu unloads.
            ((Frontline.ScriptableData.Events.ScriptableEvent<ChangeSceneData>)host.Assets["changeSceneEvent"]).Event(
                new ChangeSceneData { SceneId = ChangeSceneData.MAIN_SCENE, UnloadCallback = () => ran.Add("main menu unloaded") });
            Player.Step();
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            Assert.NotNull(GameObject.Find("MainMenu Object"));
            Assert.True(connector != null);
            Assert.Equal(new[] { "login action", "main menu action" }, ran);

            // The same scene again is no change; a reload is.
            GameObject mainObject = GameObject.Find("MainMenu Object");
            connector.ChangeScene(ChangeSceneData.MAIN_SCENE);
            Player.Step();
            Assert.True(mainObject != null);
            connector.ChangeScene(ChangeSceneData.MAIN_SCENE, reload: true);
            Player.Step();
            Assert.True(mainObject == null);

            connector.ChangeScene(2, async: true);
            Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 2, 100));
            Assert.Equal("main menu unloaded", ran[ran.Count - 1]);
        }
    }

    [Fact]
    public void StartupRaisesThePlatformEventsOfADesktopOrAHandheld()
    {
        using (var host = new Part029Host(servers: false))
        {
            foreach (DeviceType device in new[] { DeviceType.Desktop, DeviceType.Handheld })
            {
                Player.DeviceType = device;
                var heard = new List<string>();
                host.Add<StartupEvents>("Startup " + device, startup =>
                {
                    startup.OnStandaloneStartup.AddListener(on => heard.Add("standalone " + on));
                    startup.OnMobileStartup.AddListener(on => heard.Add("mobile " + on));
                });
                Player.RunFrames(2);
                Assert.Equal(device == DeviceType.Desktop ? new[] { "standalone True", "mobile False" } : new[] { "standalone False", "mobile True" }, heard);
            }
        }
    }
}
