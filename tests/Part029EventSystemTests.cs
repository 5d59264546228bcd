using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using ApplicationConfig = SELVEVIK.Static.ApplicationConfig;

/// <summary>
/// Part 029, one event system for the app (SingleEventSystemValidator, in the start's main
/// menu): a scene loaded over the menu brings its own, and closing the 3D view leaves
/// the menu's alone.
/// </summary>
public class Part029EventSystemTests
{
    [Fact]
    public void ClosingThe3DViewLeavesTheMainMenusEventSystemTheOneEnabled()
    {
        TestHost.FreshDataFolder();
        Player.Reset();
        Program.RegisterScenes();
        SceneManager.LoadScene(ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
        EventSystem menus = EventSystem.current;
        SceneManager.LoadScene(Program.ThreeDSceneName, LoadSceneMode.Additive);
        Player.RunFrames(3);
        EventSystem threeD = Object.FindObjectsOfType<EventSystem>().Single(system => system != menus);
        Assert.True(threeD.enabled);

        ApplicationConfig.InvokeOn3DClose();
        Player.RunFrames(2);
        Assert.False(threeD.enabled);
        Assert.True(menus.enabled);
        Assert.Same(menus, EventSystem.current);
        Player.Reset();
    }
}
