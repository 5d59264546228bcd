using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SELVEVIK.Modules.ImmersiveRoom;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 029 (subfolders): the immersive room settings form in the main menu the start builds: an
/// environment picked from its thumbnails in place of the first (a room filled in and saved is the
/// start's rooms test).
/// </summary>
public class Part029RoomSettingsFormTests
{
    [Fact]
    public void ANewRoomTakesTheFirstEnvironment_UntilAnotherIsPickedFromTheThumbnails()
    {
        using var session = new StartSession();
        // Two more environments in the app's addressables catalogue under their label, before the start's own.
        foreach (string name in new[] { "Yard", "Hall" })
        {
            var environment = ScriptableObject.CreateInstance<EnvironmentThumbnailData>();
            environment.EnvironmentName = name;
            environment.EnvironmentReference = new UnityEngine.AddressableAssets.AssetReference("env-" + name.ToLowerInvariant());
            UnityEngine.AddressableAssets.Addressables.Register("Environments/" + name, environment, "Environment Thumbnails");
        }
        session.SignIn();
        List<string> errors = CollectErrors();
        StartSession.Click(Get<FrontlineButton>(Object.FindObjectOfType<ImmersiveRoomsPageViewer>(), "createNewRoomButton"));
        var form = Object.FindObjectOfType<ImmersiveRoomSettingsPanelViewer>();
        var environmentButton = Get<FrontlineButton>(form, "selectEnvironmentButton");
        Assert.True(Player.RunUntil(() => environmentButton.textRef.text == "Environment: Yard", 3000));

        StartSession.Click(environmentButton);
        var panel = Object.FindObjectOfType<SelectEnvironmentPanelViewer>();
        Assert.True(Get<GameObject>(panel, "panelHolder").activeSelf);
        EnvironmentThumbnailViewer hall = null;
        Assert.True(Player.RunUntil(() => (hall = panel.GetComponentsInChildren<EnvironmentThumbnailViewer>().SingleOrDefault(thumbnail => thumbnail.mediaData.EnvironmentName == "Hall")) != null, 3000));
        StartSession.Click(Get<FrontlineButton>(hall, "thumbnailButton"));
        Assert.False(Get<GameObject>(panel, "panelHolder").activeSelf);
        Assert.Equal("Environment: Hall", environmentButton.textRef.text);
        StartSession.Click(Get<FrontlineButton>(form, "saveButton"));

        Assert.True(Player.RunUntil(() => session.Backend.Store.All("immersiveRooms").Any(), 3000));
        Assert.Equal("env-hall", (string)session.Backend.Store.All("immersiveRooms").Single()["EnvironmentAddress"]);
        Assert.Empty(errors);
    }
}
