using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using Frontline.Data;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.Users;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Modules.ImmersiveRoom;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityEngine.Video;
using Your.Namespace.Here.UniqueStringHereToAvoidNamespaceConflicts.Grids;
using Xunit;
using Object = UnityEngine.Object;
using static TestHost;

/// <summary>
/// 037's root files S-Z and 029's subfolders: the immersive rooms' local list and join rules, the
/// video player controller, and a digital twin's scene saved and loaded through its Easy Save types.
/// </summary>
public class ImmersiveRoomsTests
{
    #region What the host sets up

    private static T Asset<T>(string name) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    private static string NewDataFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "ImmersiveRoomsTests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Player.PersistentDataPath = folder;
        return folder;
    }

    private static List<string> CollectErrors()
    {
        var errors = new List<string>();
        Application.logMessageReceived += (condition, stackTrace, type) =>
        {
            if (type == LogType.Error || type == LogType.Exception)
            {
                errors.Add(condition);
            }
        };
        return errors;
    }

    #endregion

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
        NewDataFolder();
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
        NewDataFolder();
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

    /// <summary>The file server: it answers each path with the bytes the test gave it, else 404.</summary>
    private sealed class FileServerStandIn : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, byte[]> files;

        public FileServerStandIn(Dictionary<string, byte[]> files)
        {
            this.files = files;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            EndPoint = $"http://127.0.0.1:{port}";
            listener.Prefixes.Add(EndPoint + "/");
            listener.Start();
            Task.Run(Serve);
        }

        public string EndPoint { get; }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                if (files.TryGetValue(context.Request.Url.AbsolutePath, out byte[] bytes))
                {
                    context.Response.StatusCode = 200;
                    context.Response.ContentType = "image/png";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    /// <summary>The scene's theme manager with one light theme: every palette role, style and radius set.</summary>
    private static void NewThemeManager()
    {
        var theme = ScriptableObject.CreateInstance<Theme>();
        theme.name = UIThemeManager.LightThemeName;
        theme.AppFont = new AppFont { Regular = ScriptableObject.CreateInstance<TMPro.TMP_FontAsset>(), Bold = ScriptableObject.CreateInstance<TMPro.TMP_FontAsset>() };
        theme.ContentColors = new ContentColorsSettings { BrightColor = Color.white, DarkColor = Color.black };
        theme.ColorPalette = new ColorPalette();
        foreach (FieldInfo field in typeof(ColorPalette).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            ItemColor state = new ItemColor { Color = Color.white, contentColor = ContentColor.Dark };
            field.SetValue(theme.ColorPalette, new ColorPaletteItem { Normal = state, Hovered = state, Pressed = state, Selected = state, Disabled = state });
        }
        theme.TextStyles = new TextStyles();
        foreach (FieldInfo field in typeof(TextStyles).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            field.SetValue(theme.TextStyles, new TextStyle { FontSize = 14 });
        }
        theme.Radiuses = new UIRadiuses { Buttons = 8, InputFields = 4, Width = 2 };
        theme.AppIcons = new AppIcons();

        var managerObject = new GameObject("UI Theme Manager");
        managerObject.SetActive(false);
        var manager = managerObject.AddComponent<UIThemeManager>();
        SetField(manager, "themes", new List<Theme> { theme });
        managerObject.SetActive(true);
        UIThemeManager.SetTheme(UIThemeManager.LightThemeName);
    }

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
        using var server = new FileServerStandIn(new Dictionary<string, byte[]> { ["/rooms/pump-hall.png"] = png.EncodeToPNG() });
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
                ThumbnailUrl = server.EndPoint + "/rooms/pump-hall.png" },
            new ImmersiveRoomPropertiesShortData { RoomId = "yard", RoomName = "Yard", MeetingStartDate = now.AddDays(1) }
        });
        Assert.True(Player.RunUntil(() => loaded.Count > 0, 300));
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

    #region The main menu's pages

    [Fact]
    public void ThePagesPanel_ShowsTheChosenPage_ButOnlyTheKnowledgeBaseWhileOffline()
    {
        Player.Reset();
        var panelObject = new GameObject("Pages Panel");
        panelObject.SetActive(false);
        var panel = panelObject.AddComponent<InnovationJam.UI.ScriptableData.PagesPanelViewer>();
        var knowledgeBase = new GameObject("Knowledge Base Page");
        var remoteSupport = new GameObject("Remote Support Page");
        var virtualRoom = new GameObject("Virtual Room Page");
        var settingsOpen = Asset<ScriptableBoolVariable>("Is Immersive Room Settings Panel Open");
        settingsOpen.Value = true;
        SetField(panel, "DesktopKnowledgeBasePage", knowledgeBase);
        SetField(panel, "RemoteSupportPage", remoteSupport);
        SetField(panel, "VirtualRoomPage", virtualRoom);
        SetField(panel, "isImmersiveRoomSettingsPanelOpen", settingsOpen);
        panelObject.SetActive(true);
        Player.Step();

        panel.Draw(PageName.RemoteSupport);
        Assert.False(knowledgeBase.activeSelf);
        Assert.True(remoteSupport.activeSelf);
        Assert.False(virtualRoom.activeSelf);
        Assert.False(settingsOpen.Value);

        settingsOpen.Value = true;
        Player.InternetReachability = NetworkReachability.NotReachable;
        panel.Draw(PageName.VirtualRoom);
        Assert.True(knowledgeBase.activeSelf);
        Assert.False(remoteSupport.activeSelf);
        Assert.False(virtualRoom.activeSelf);
        Assert.True(settingsOpen.Value);
    }

    #endregion

    #region Video

    private sealed class VideoScene
    {
        public VideoController Controller;
        public VideoPlayer Player;
        public ScriptableBoolVariable IsPlaying;
        public ScriptableFloatVariable Length;
        public ScriptableFloatVariable Progress;
        public ScriptableStringBoolEvent LoadRequest;
        public ScriptableEvent Finished;
        public readonly List<float> ReadyRatios = new List<float>();
        public int FinishedCount;
    }

    private static VideoScene NewVideoScene()
    {
        var scene = new VideoScene();
        var gameObject = new GameObject("Video");
        gameObject.SetActive(false);
        scene.Player = gameObject.AddComponent<VideoPlayer>();
        scene.Player.targetTexture = new RenderTexture(16, 16, 0);
        scene.Controller = gameObject.AddComponent<VideoController>();
        scene.Controller._mediaPlayer = scene.Player;

        scene.IsPlaying = Asset<ScriptableBoolVariable>("Is Video Playing");
        scene.Length = Asset<ScriptableFloatVariable>("Video Length");
        scene.Progress = Asset<ScriptableFloatVariable>("Video Progress");
        scene.LoadRequest = Asset<ScriptableStringBoolEvent>("Video Loading Request");
        scene.Finished = Asset<ScriptableEvent>("Video Finished");
        var ready = Asset<ScriptableFloatEvent>("Video Ready To Play");
        ready.Event += scene.ReadyRatios.Add;
        scene.Finished.Event += () => scene.FinishedCount++;

        SetField(scene.Controller, "isVideoPlaying", scene.IsPlaying);
        SetField(scene.Controller, "isVideoMuted", Asset<ScriptableBoolVariable>("Is Video Muted"));
        SetField(scene.Controller, "videoVolume", Asset<ScriptableFloatVariable>("Video Volume"));
        SetField(scene.Controller, "videoProgress", scene.Progress);
        SetField(scene.Controller, "videoLength", scene.Length);
        SetField(scene.Controller, "onVideoLoadingRequest", new ScriptableEventListener<string, bool>(scene.LoadRequest));
        SetField(scene.Controller, "onRewindVideo", new ScriptableEventListener(Asset<ScriptableEvent>("Rewind Video")));
        SetField(scene.Controller, "onVideoSliderChanged", new ScriptableEventListener<float>(Asset<ScriptableFloatEvent>("Video Slider Changed")));
        SetField(scene.Controller, "onResetVideo", new ScriptableEventListener(Asset<ScriptableEvent>("Reset Video")));
        SetField(scene.Controller, "onVideoStart", new ScriptableEventInvoker(Asset<ScriptableEvent>("Video Start")));
        SetField(scene.Controller, "onVideoFinished", new ScriptableEventInvoker(scene.Finished));
        SetField(scene.Controller, "onVideoReadyToPlay", new ScriptableEventInvoker<float>(ready));
        gameObject.SetActive(true);
        Player.Step();
        return scene;
    }

    [Fact]
    public void ARequestedVideo_IsPrepared_Played_AndReportedFinishedAtItsEnd()
    {
        Player.Reset();
        VideoPlayer.StandInUrls["https://files.test/pump.mp4"] = new VideoClip { length = 0.5d, width = 1920, height = 1080 };
        VideoScene scene = NewVideoScene();
        List<string> errors = CollectErrors();

        scene.LoadRequest.Event("https://files.test/pump.mp4", true);

        Assert.True(Player.RunUntil(() => scene.IsPlaying.Value, 100));
        Assert.Equal(new[] { 0.5625f }, scene.ReadyRatios);
        Assert.Equal(0.5f, scene.Length.Value);
        Assert.Equal(1920, scene.Player.targetTexture.width);

        Assert.True(Player.RunUntil(() => scene.FinishedCount > 0, 200));
        Player.RunFrames(5);
        Assert.Equal(1, scene.FinishedCount);
        Assert.False(scene.Player.isPlaying);
        Assert.Empty(errors);
    }

    [Fact]
    public void AVideoLoadedWithoutAutoplay_WaitsPaused_AndPlaysOnThePlayFlag()
    {
        Player.Reset();
        VideoPlayer.StandInUrls["https://files.test/manual.mp4"] = new VideoClip { length = 10d, width = 640, height = 480 };
        VideoScene scene = NewVideoScene();

        scene.LoadRequest.Event("https://files.test/manual.mp4", false);
        Assert.True(Player.RunUntil(() => scene.ReadyRatios.Count > 0, 100));
        Player.RunFrames(3);

        Assert.Equal(0.75f, scene.ReadyRatios[0]);
        Assert.False(scene.Player.isPlaying);
        Assert.False(scene.IsPlaying.Value);

        scene.IsPlaying.Value = true;
        Assert.True(Player.RunUntil(() => scene.Player.isPlaying, 100));
        Player.RunFrames(3);
        Assert.True(scene.Progress.Value > 0f);
        Assert.Equal(10f, scene.Length.Value);
        Assert.Equal(0, scene.FinishedCount);
    }

    #endregion

    #region A digital twin's scene through its Easy Save types

    [Fact]
    public void ATwinSceneSavedAndLoaded_KeepsItsProbe_ItsVolume_AndItsSkinnedMeshBones()
    {
        Player.Reset();
        NewDataFolder();
        List<string> errors = CollectErrors();

        var root = new GameObject("Scene");
        var probe = new GameObject("Probe").AddComponent<ReflectionProbe>();
        probe.transform.SetParent(root.transform);
        probe.size = new Vector3(4f, 3f, 2f);
        probe.intensity = 0.4f;
        probe.mode = ReflectionProbeMode.Realtime;
        probe.backgroundColor = Color.green;
        var volume = new GameObject("Volume").AddComponent<PostProcessVolume>();
        volume.transform.SetParent(root.transform);
        volume.isGlobal = true;
        volume.weight = 0.25f;
        volume.priority = 3f;
        var body = new GameObject("Body");
        body.transform.SetParent(root.transform);
        var hip = new GameObject("Hip").transform;
        hip.SetParent(body.transform);
        var skinned = body.AddComponent<SkinnedMeshRenderer>();
        skinned.rootBone = hip;
        skinned.bones = new[] { hip };

        ES3.Save("Scene", root, "twin.welsania");
        Object.DestroyImmediate(root);

        UniTask<GameObject> load = ES3.LoadAsync<GameObject>("Scene", new ES3Settings("twin.welsania"));
        Assert.True(Player.RunUntil(() => load.GetAwaiter().IsCompleted, 100));
        GameObject loaded = load.GetAwaiter().GetResult();

        ReflectionProbe loadedProbe = loaded.GetComponentInChildren<ReflectionProbe>();
        Assert.Equal(new Vector3(4f, 3f, 2f), loadedProbe.size);
        Assert.Equal(0.4f, loadedProbe.intensity);
        Assert.Equal(ReflectionProbeMode.Realtime, loadedProbe.mode);
        Assert.Equal(Color.green, loadedProbe.backgroundColor);
        PostProcessVolume loadedVolume = loaded.GetComponentInChildren<PostProcessVolume>();
        Assert.True(loadedVolume.isGlobal);
        Assert.Equal(0.25f, loadedVolume.weight);
        Assert.Equal(3f, loadedVolume.priority);
        SkinnedMeshRenderer loadedSkin = loaded.GetComponentInChildren<SkinnedMeshRenderer>();
        Transform loadedHip = loaded.transform.Find("Body/Hip");
        Assert.NotNull(loadedHip);
        Assert.Same(loadedHip, loadedSkin.rootBone);
        Assert.Same(loadedHip, Assert.Single(loadedSkin.bones));
        Assert.Empty(errors);
    }

    #endregion
}
