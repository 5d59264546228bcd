using System.Collections.Generic;
using Frontline.Data;
using Frontline.ScriptableData;
using Teldazo.Data.ImmersiveRoom;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 029: the immersive room's media panel, shown with its variable, its buttons adding a text
/// or opening the media library.
/// </summary>
public class Part029ImmersiveMediaPanelTests
{
    private sealed class MediaPanelScene
    {
        public ImmersiveMediaPanelViewer Viewer;
        public CanvasGroup Group;
        public FrontlineButton AddText;
        public FrontlineButton AddMedia;
        public ScriptableBoolVariable IsPanelOpen;
        public ScriptableBoolVariable IsLibraryOpen;
        public Dictionary<string, ScriptableObject> Events;
    }

    /// <summary>
    /// The media panel of an open immersive room (id "room-9"), with its buttons and variables as
    /// the scene sets them.
    /// </summary>
    private static MediaPanelScene BuildMediaPanel()
    {
        var host = new GameObject("Immersive Media Panel");
        host.SetActive(false);
        var scene = new MediaPanelScene { Group = host.AddComponent<CanvasGroup>() };
        scene.Viewer = host.AddComponent<ImmersiveMediaPanelViewer>();

        FrontlineButton Button(string name)
        {
            var button = new GameObject(name).AddComponent<FrontlineButton>();
            button.transform.SetParent(host.transform, false);
            return button;
        }

        scene.AddText = Button("Add Text");
        scene.AddMedia = Button("Add Media");
        SetField(scene.Viewer, "addTextButton", scene.AddText);
        SetField(scene.Viewer, "addMediaButton", scene.AddMedia);
        SetField(scene.Viewer, "measureButton", Button("Measure"));

        scene.IsPanelOpen = ScriptableObject.CreateInstance<ScriptableBoolVariable>();
        scene.IsLibraryOpen = ScriptableObject.CreateInstance<ScriptableBoolVariable>();
        SetField(scene.Viewer, "isMediaPanelOpen", scene.IsPanelOpen);
        SetField(scene.Viewer, "isMediaLibraryPanelOpen", scene.IsLibraryOpen);
        foreach (string flag in new[] { "isAddMediaAllowed", "isHostInImmersiveRoom" })
        {
            SetField(scene.Viewer, flag, ScriptableObject.CreateInstance<ScriptableBoolVariable>());
        }

        var room = ScriptableObject.CreateInstance<ScriptableImmersiveRoomPropertiesVariable>();
        room.Value = new ImmersiveRoomProperties { RoomId = "room-9" };
        SetField(scene.Viewer, "currentImmersiveRoomProperties", room);
        scene.Events = WireEvents(scene.Viewer);

        host.SetActive(true);
        return scene;
    }

    [Fact]
    public void AddTextInTheMediaPanelOpensAnEditorOnANewLocalTextOfTheRoom()
    {
        Player.Reset();
        MediaPanelScene scene = BuildMediaPanel();
        var edited = new List<TextSceneObjectData>();
        ((Frontline.ScriptableData.Events.ScriptableEvent<TextSceneObjectData>)scene.Events["editTextSceneObjectEvent"]).Event += edited.Add;

        scene.AddText.Click();

        TextSceneObjectData text = Assert.Single(edited);
        Assert.Equal("room-9", text.ImmersiveRoomId);
        Assert.Equal(40f, text.FontSize);
        Assert.True(text.WasLocallyCreated);
    }

    [Fact]
    public void MediaPanelStartsHiddenShowsWithItsVariableAndAddMediaOpensTheLibrary()
    {
        Player.Reset();
        MediaPanelScene scene = BuildMediaPanel();
        Assert.Equal(0f, scene.Group.alpha);
        Assert.False(scene.Group.blocksRaycasts);

        scene.IsPanelOpen.Value = true;
        Assert.Equal(1f, scene.Group.alpha);
        Assert.True(scene.Group.interactable);

        scene.AddMedia.Click();
        Assert.True(scene.IsLibraryOpen.Value);
    }
}
