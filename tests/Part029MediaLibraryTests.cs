using System.Collections.Generic;
using System.IO;
using System.Linq;
using Frontline.Modules.ImmersiveRoom.SceneObjects;
using SFB;
using Teldazo.Data.ImmersiveRoom;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 029, the room's media library: MediaLibraryController lists the room media the
/// Addressables label "Scene Object Thumbnail" holds and marks one as used once it is placed in the
/// room; a file picked on the desktop is uploaded to the backend and placed as a scene object.
/// </summary>
public class Part029MediaLibraryTests
{
    private static (MediaLibraryController Controller, Part029Assets Assets) NewLibrary()
    {
        var assets = new Part029Assets();
        GameObject libraryObject = new GameObject("Media Library");
        libraryObject.SetActive(false);
        var controller = assets.Wire(libraryObject.AddComponent<MediaLibraryController>());
        libraryObject.SetActive(true);
        return (controller, assets);
    }

    [Fact]
    public void MediaLibraryController_ListsTheRoomMediaAndMarksAPlacedOneAsUsed()
    {
        using var session = new SignedInSession();
        var pump = ScriptableObject.CreateInstance<ThreeDMediaData>();
        pump.title = "Pump";
        pump.category = MediaCategoryType.Tools;
        pump.prefabReference = new AssetReference("guid-pump");
        Addressables.Register("Thumbnails/Pump", pump, "Scene Object Thumbnail");
        Addressables.Register("guid-pump", Player.AsPrefab(new GameObject("Pump Model")));
        (MediaLibraryController controller, Part029Assets assets) = NewLibrary();
        var list = assets.Variable<List<ThreeDMediaData>>("threeDMediaDataList");

        Assert.True(Player.RunUntil(() => list.Value.Count == 1, 3000));
        Assert.Equal("Pump", list.Value[0].title);
        Assert.NotSame(pump, list.Value[0]);

        Raise(assets.ByName["onSceneObjectThumbnailClickedEvent"], list.Value[0]);

        Assert.True(Player.RunUntil(() => list.Value.Count == 2, 3000));
        ThreeDMediaData used = list.Value[1];
        Assert.True(used.isUsed);
        Assert.NotNull(used.attachedSceneObjectGuid());
    }

    /// <summary>The desktop's file browser, or a phone's native picker, gives the file.</summary>
    [Theory]
    [InlineData(RuntimePlatform.WindowsPlayer)]
    [InlineData(RuntimePlatform.Android)]
    public void MediaLibraryController_UploadsAPickedImageAndPlacesItInTheRoom(RuntimePlatform platform)
    {
        using var session = new SignedInSession();
        Player.Platform = platform;
        string picture = Path.Combine(Application.persistentDataPath, "valve.png");
        File.WriteAllBytes(picture, new byte[] { 0x89, 0x50, 0x4e, 0x47, 1, 2, 3 });
        if (platform == RuntimePlatform.Android)
        {
            NativeFilePicker.PickedPath = picture;
        }
        else
        {
            StandaloneFileBrowser.OpenPaths = new[] { picture };
        }
        var placed = new List<SceneObjectData>();
        SceneObjectData.OnSceneObjectAdded += placed.Add;
        try
        {
            (MediaLibraryController controller, Part029Assets assets) = NewLibrary();
            Player.Step();

            Raise(assets.ByName["addNewMediaToImmersiveRoomEvent"]);

            Assert.True(Player.RunUntil(() => placed.Count == 1, 3000));
            var image = Assert.IsType<ImageSceneObjectData>(placed[0]);
            Assert.Equal("valve.png", (string)session.Find("files", "FileName", "valve.png")?["FileName"]);
            Assert.EndsWith("/valve.png", image.FileSchema.FileId);
            Assert.False(assets.Variable<bool>("isUploading").Value);
        }
        finally
        {
            SceneObjectData.OnSceneObjectAdded -= placed.Add;
            NativeFilePicker.PickedPath = null;
            Player.Platform = RuntimePlatform.WindowsPlayer;
        }
    }

    [Fact]
    public void MediaLibraryPanel_ShowsTheMediaByCategoryFiltersThemAndAPickedOneMovesToUsedTools()
    {
        using var session = new SignedInSession();
        var pump = ScriptableObject.CreateInstance<ThreeDMediaData>();
        (pump.title, pump.category, pump.tags) = ("Pump", MediaCategoryType.Tools, new List<string> { "Hydraulic" });
        pump.prefabReference = new AssetReference("guid-pump");
        Addressables.Register("Thumbnails/Pump", pump, "Scene Object Thumbnail");
        Addressables.Register("guid-pump", Player.AsPrefab(new GameObject("Pump Model")));
        Program.RegisterScenes();
        TestHost.NewThemeManager();
        var errors = CollectErrors();
        SceneManager.LoadScene(Program.ImmersiveRoomSceneName);
        Player.RunFrames(1);
        var panel = Object.FindObjectOfType<MediaLibraryPanelViewer>();
        GameObject Part(string name) => Get<GameObject>(panel, name);
        MediaThumbnailViewer[] Thumbnails(string category) => Part(category).GetComponentsInChildren<MediaThumbnailViewer>(true);
        Assert.True(Player.RunUntil(() => Thumbnails("toolsContentPanel").Length == 1, 3000));

        // The room's media button opens the panel; the user picks Tools.
        Get<Frontline.ScriptableData.Variables.ScriptableVariable<bool>>(panel, "isMediaLibraryPanelOpen").Value = true;
        Assert.True(Part("panelHolder").activeSelf);
        Get<FrontlineButton>(panel, "toolsButton").Click();
        Assert.Equal((true, false), (Part("toolsContentPanel").activeSelf, Part("indicatorsContentPanel").activeSelf));

        var search = Get<FrontlineInputField>(panel, "searchInputField");
        search.text = "valve";
        Player.RunFrames(2);
        Assert.Equal((false, true), (Thumbnails("toolsContentPanel")[0].gameObject.activeSelf, Part("nothingFoundHolder").activeSelf));
        search.text = "hydra";
        Player.RunFrames(2);
        Assert.Equal((true, false), (Thumbnails("toolsContentPanel")[0].gameObject.activeSelf, Part("nothingFoundHolder").activeSelf));

        Get<FrontlineButton>(Thumbnails("toolsContentPanel")[0], "thumbnailButton").Click();

        Assert.True(Player.RunUntil(() => Thumbnails("usedToolsContentPanel").Length == 1, 3000));
        Assert.True(Thumbnails("usedToolsContentPanel")[0].mediaData.isUsed);
        Assert.Equal("Pump", Get<FrontlineText>(Thumbnails("usedToolsContentPanel")[0], "titleText").text);
        Assert.DoesNotContain(errors, error => error.Contains("Media"));
    }
}
