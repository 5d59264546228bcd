using System;
using System.Collections.Generic;
using System.Reflection;
using Frontline.Data;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.Users;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Modules.ImmersiveRoom;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Your.Namespace.Here.UniqueStringHereToAvoidNamespaceConflicts.Grids;
using Xunit;
using static TestHost;

/// <summary>
/// The immersive rooms (parts 029 and 035): their list kept on this device, who may join a room, the
/// platforms a room supports, and the rooms grid drawing each room and reporting the clicked one.
/// </summary>
public class ImmersiveRoomsTests
{
    #region Immersive rooms

    /// <summary>The active user asset the scene holds.</summary>
    private sealed class ActiveUserVariable : ScriptableVariable<AppUser>
    {
    }

    private static ImmersiveRoomPropertiesShortData ShortRoom(string id, DateTime start)
    {
        return new ImmersiveRoomPropertiesShortData
        {
            RoomId = id, RoomName = "Room " + id, MeetingStartDate = start,
            Owner = new AppUserShort { id = "owner-1", Name = "Dana" }
        };
    }

    [Fact]
    public void TheRoomsListKeptOnThisDevice_GivesBackARoomById()
    {
        Player.Reset();
        FreshDataFolder();
        DateTime start = new DateTime(2030, 5, 1, 9, 0, 0, DateTimeKind.Utc);

        ImmersiveRoomUtils.SaveRoomsLocally(new List<ImmersiveRoomPropertiesShortData>
        {
            ShortRoom("r-1", start), ShortRoom("r-2", start.AddHours(2))
        });

        ImmersiveRoomPropertiesShortData room = ImmersiveRoomUtils.GetLocalRoom("r-2").Reduce(() => null);
        Assert.NotNull(room);
        Assert.Equal("Room r-2", room.RoomName);
        Assert.Equal(start.AddHours(2), room.MeetingStartDate);
        Assert.Equal("Dana", room.Owner.Name);
        Assert.Equal(Option<ImmersiveRoomPropertiesShortData>.None, ImmersiveRoomUtils.GetLocalRoom("r-3"));
    }

    [Fact]
    public void WithNoRoomsKept_TheLocalListIsNone_AndTheFailureIsLogged()
    {
        Player.Reset();
        FreshDataFolder();
        List<string> errors = CollectErrors();

        Assert.Equal(Option<List<ImmersiveRoomPropertiesShortData>>.None, ImmersiveRoomUtils.LoadRoomsLocally());
        Assert.Equal(Option<ImmersiveRoomPropertiesShortData>.None, ImmersiveRoomUtils.GetLocalRoom("r-1"));
        Assert.NotEmpty(errors);
    }

    [Fact]
    public void TheOwnerJoinsAtAnyTime_OthersOnlyWhileTheMeetingRuns()
    {
        Player.Reset();
        var owner = Asset<ActiveUserVariable>("Active User");
        owner.Value = new AppUser { id = "owner-1" };
        var guest = Asset<ActiveUserVariable>("Active User");
        guest.Value = new AppUser { id = "guest-7" };
        DateTime now = DateTime.UtcNow;

        var later = new ImmersiveRoomProperties { Owner = new AppUserShort { id = "owner-1" }, MeetingStartDate = now.AddHours(1) };
        Assert.True(later.CanJoinRoom(owner));
        Assert.False(later.CanJoinRoom(guest));
        Assert.False(ImmersiveRoomUtils.IsMeetingInProgress(later));

        // Without an end date a started meeting runs on; with one it is over after it.
        var openEnded = new ImmersiveRoomProperties { Owner = new AppUserShort { id = "owner-1" }, MeetingStartDate = now.AddDays(-3) };
        Assert.True(openEnded.CanJoinRoom(guest));
        Assert.True(ImmersiveRoomUtils.IsMeetingInProgress(openEnded));
        openEnded.HasEndDate = true;
        openEnded.MeetingEndDate = now.AddDays(-2);
        Assert.False(openEnded.CanJoinRoom(guest));
        Assert.False(ImmersiveRoomUtils.IsMeetingInProgress(openEnded));

        // A room with no owner is nobody's.
        Assert.False(ImmersiveRoomUtils.ValidateOwnership(new ImmersiveRoomProperties(), owner));
    }

    [Fact]
    public void EachSupportedPlatformIsItsOwnBit()
    {
        var room = new ImmersiveRoomProperties();
        Assert.False(room.HasAnySupportedPlatform());

        room.AddSupportedPlatform(ImmersiveRoomProperties.SupportedPlatformsTypes.Android);
        room.AddSupportedPlatform(ImmersiveRoomProperties.SupportedPlatformsTypes.HoloLens);
        room.AddSupportedPlatform(ImmersiveRoomProperties.SupportedPlatformsTypes.Android);

        Assert.Equal((1 << 2) | (1 << 5), room.SupportedPlatforms);
        Assert.True(room.HasAnySupportedPlatform());
        Assert.True(room.HasSupportedPlatform(ImmersiveRoomProperties.SupportedPlatformsTypes.HoloLens));
        Assert.False(room.HasSupportedPlatform(ImmersiveRoomProperties.SupportedPlatformsTypes.Windows));
    }

    #endregion

    #region The immersive rooms grid

    private static T UiChild<T>(string name, Transform parent) where T : Component
    {
        var child = new GameObject(name, typeof(RectTransform));
        child.transform.SetParent(parent, false);
        return child.AddComponent<T>();
    }

    /// <summary>The room cell prefab: the thumbnail item on its root, its views under it.</summary>
    private static RectTransform RoomCellPrefab(ScriptableBoolVariable wasGuest, ScriptableEvent<string, Texture2D> imageLoaded)
    {
        var cell = new GameObject("Room Cell", typeof(RectTransform));
        cell.SetActive(false);
        Transform views = UiChild<RectTransform>("Views", cell.transform);
        var viewer = cell.AddComponent<ImmersiveRoomItemThumbnailViewer>();
        SetField(viewer, "wasLoggedInAsGuest", wasGuest);
        SetField(viewer, "immersiveRoomThumbnailImageLoadedEvent", new ScriptableEventListener<string, Texture2D>(imageLoaded));
        SetField(viewer, "backgroundButton", UiChild<FrontlineButton>("Background", views));
        SetField(viewer, "activeStateButton", UiChild<FrontlineButton>("In Progress", views));
        SetField(viewer, "contextMenuButton", UiChild<FrontlineButton>("More", views));
        SetField(viewer, "buttonImage", UiChild<FrontlineImage>("Frame", views));
        SetField(viewer, "itemName", UiChild<FrontlineText>("Name", views));
        SetField(viewer, "thumbnailImage", UiChild<RawImage>("Thumbnail", views));
        SetField(viewer, "loadingPanel", UiChild<RectTransform>("Loading", views).gameObject);
        Player.AsPrefab(cell);
        return (RectTransform)cell.transform;
    }

    [Fact]
    public void TheRoomsGrid_DrawsEachRoom_LoadsItsThumbnail_AndReportsTheClickedRoom()
    {
        Player.Reset();
        new GameObject("EventSystem", typeof(EventSystem));
        NewThemeManager();
        var png = new Texture2D(8, 4);
        // The room's thumbnail is a file the backend's stand-in keeps.
        using var backend = StartBackend();
        backend.Store.Add("files", new Newtonsoft.Json.Linq.JObject { ["_id"] = "f-hall", ["Data"] = Convert.ToBase64String(png.EncodeToPNG()) });
        List<string> errors = CollectErrors();

        var wasGuest = Asset<ScriptableBoolVariable>("Was Logged In As Guest");
        var imageLoaded = Asset<ScriptableEvent<string, Texture2D>>("Immersive Room Thumbnail Image Loaded");
        var roomsChanged = Asset<ScriptableEvent<List<ImmersiveRoomPropertiesShortData>>>("Change Immersive Room Page Grid Data");
        var roomClicked = Asset<ScriptableEvent<ImmersiveRoomPropertiesShortData>>("Immersive Room Thumbnail Clicked");
        var contextMenu = Asset<ScriptableEvent<ImmersiveRoomPropertiesShortData>>("Open Immersive Room Item Context Menu");
        var clicked = new List<string>();
        var menus = new List<string>();
        var loaded = new List<(string file, Texture2D texture)>();
        roomClicked.Event += room => clicked.Add(room.RoomId);
        contextMenu.Event += room => menus.Add(room.RoomId);
        imageLoaded.Event += (file, texture) => loaded.Add((file, texture));

        var gridObject = new GameObject("Immersive Rooms Grid", typeof(RectTransform));
        gridObject.SetActive(false);
        var grid = gridObject.AddComponent<ImmersiveRoomPageGrid>();
        grid.Parameters.Content = UiChild<RectTransform>("Content", gridObject.transform);
        grid.Parameters.Grid.CellPrefab = RoomCellPrefab(wasGuest, imageLoaded);
        SetField(grid, "changeImmersiveRoomPageGridDataEvent", new ScriptableEventListener<List<ImmersiveRoomPropertiesShortData>>(roomsChanged));
        SetField(grid, "onImmersiveRoomThumbnailClickedEvent", new ScriptableEventInvoker<ImmersiveRoomPropertiesShortData>(roomClicked));
        SetField(grid, "openImmersiveRoomItemContextMenuEvent", new ScriptableEventInvoker<ImmersiveRoomPropertiesShortData>(contextMenu));
        SetField(grid, "immersiveRoomThumbnailImageLoadedEvent", new ScriptableEventInvoker<string, Texture2D>(imageLoaded));
        gridObject.SetActive(true);
        Player.Step();

        DateTime now = DateTime.UtcNow;
        roomsChanged.Event(new List<ImmersiveRoomPropertiesShortData>
        {
            new ImmersiveRoomPropertiesShortData { RoomId = "hall", RoomName = "Pump hall", MeetingStartDate = now.AddHours(-1),
                ThumbnailUrl = backend.Address + "/FileIO/files/f-hall/pump-hall.png" },
            new ImmersiveRoomPropertiesShortData { RoomId = "yard", RoomName = "Yard", MeetingStartDate = now.AddDays(1) }
        });
        Assert.True(Player.RunUntil(() => loaded.Count > 0, 3000));
        Player.RunFrames(2);

        ImmersiveRoomItemThumbnailViewer[] items = grid.Parameters.Content.GetComponentsInChildren<ImmersiveRoomItemThumbnailViewer>();
        Assert.Equal(2, items.Length);
        var hall = items[0].transform.Find("Views");
        var yard = items[1].transform.Find("Views");
        Assert.Equal("Pump hall", hall.Find("Name").GetComponent<FrontlineText>().text);
        Assert.Equal("Yard", yard.Find("Name").GetComponent<FrontlineText>().text);
        Assert.True(hall.Find("In Progress").gameObject.activeSelf);
        Assert.False(yard.Find("In Progress").gameObject.activeSelf);

        // The thumbnail is kept and shown under its file name; the room without one shows none.
        Assert.All(loaded, image => Assert.Equal("pump-hall.png", image.file));
        Texture2D texture = loaded[loaded.Count - 1].texture;
        Assert.True(texture != null);
        Assert.Equal(8, texture.width);
        RawImage hallThumbnail = hall.Find("Thumbnail").GetComponent<RawImage>();
        Assert.True(hallThumbnail.gameObject.activeSelf);
        // The grid may download the same file twice while the first is under way; either copy may be shown.
        Assert.Equal(texture.width, hallThumbnail.texture.width);
        Assert.False(yard.Find("Thumbnail").gameObject.activeSelf);

        items[1].OnPointerDown(new PointerEventData(EventSystem.current));
        items[1].OnPointerUp(new PointerEventData(EventSystem.current));
        hall.Find("More").GetComponent<FrontlineButton>().Click();
        Assert.Equal(new[] { "yard" }, clicked);
        Assert.Equal(new[] { "hall" }, menus);
        Assert.Empty(errors);
    }

    #endregion
}
