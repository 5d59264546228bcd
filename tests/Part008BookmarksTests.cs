using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.Modules.Bookmarks;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 008: the saved viewpoints of a digital twin. The bookmarks controller, as the twin scene
/// holds it, with its network and local services, against the backend's stand-in run in this
/// process, signed in as the seed's user ana@acme.test.
/// </summary>
public class Part008BookmarksTests
{
    /// <summary>The asset type the scene's "Active User" variable has.</summary>
    public class AppUserVariable : ScriptableVariable<AppUser>
    {
    }

    internal sealed class TwinScene
    {
        public BookmarksController Controller;
        public BookmarksLocalDataService LocalService;
        public Dictionary<string, ScriptableObject> Events;
        public ScriptableBookmarksListVariable MyBookmarks;
        public ScriptableBookmarksListVariable PublicBookmarks;
        public ScriptableStringVariable ActiveDigitalTwinId;
        public ScriptableBoolVariable IsLoading;
        public Transform CameraPivot;
        public Transform Camera;
    }

    /// <summary>
    /// The twin scene's bookmarks objects: the controller's variables, events and services, the
    /// camera under its pivot, the signed-in user in workspace "acme". The twin opens afterwards.
    /// </summary>
    internal static TwinScene BuildScene()
    {
        var activeUser = ScriptableObject.CreateInstance<AppUserVariable>();
        activeUser.Value = new AppUser { id = "u-ana", Name = "Ana", LastName = "Lopez", Email = "ana@acme.test" };
        var activeWorkspace = ScriptableObject.CreateInstance<ScriptableWorkspaceDataVariable>();
        activeWorkspace.Value = new Workspace("acme");
        var scene = new TwinScene
        {
            ActiveDigitalTwinId = ScriptableObject.CreateInstance<ScriptableStringVariable>(),
            MyBookmarks = ScriptableObject.CreateInstance<ScriptableBookmarksListVariable>(),
            PublicBookmarks = ScriptableObject.CreateInstance<ScriptableBookmarksListVariable>(),
            IsLoading = ScriptableObject.CreateInstance<ScriptableBoolVariable>(),
        };

        var networkService = ScriptableObject.CreateInstance<BookmarksNetworkService>();
        scene.LocalService = ScriptableObject.CreateInstance<BookmarksLocalDataService>();
        foreach (ScriptableObject service in new ScriptableObject[] { networkService, scene.LocalService })
        {
            SetField(service, "activeUser", activeUser);
            SetField(service, "activeWorkspace", activeWorkspace);
            SetField(service, "activeDigitalTwinId", scene.ActiveDigitalTwinId);
        }

        scene.CameraPivot = new GameObject("Camera Pivot").transform;
        scene.CameraPivot.localPosition = new Vector3(1, 2, 3);
        scene.CameraPivot.localEulerAngles = new Vector3(0, 90, 0);
        scene.Camera = new GameObject("Main Camera").transform;
        scene.Camera.SetParent(scene.CameraPivot, false);
        scene.Camera.localPosition = new Vector3(0, 0, -4);
        var cachedCamera = ScriptableObject.CreateInstance<ScriptableTransformVariable>();
        cachedCamera.Value = scene.Camera;
        var modelTransform = ScriptableObject.CreateInstance<ScriptableTransformVariable>();
        modelTransform.Value = new GameObject("Main Model").transform;

        var host = new GameObject("Bookmarks");
        host.SetActive(false);
        scene.Controller = host.AddComponent<BookmarksController>();
        SetField(scene.Controller, "activeUser", activeUser);
        SetField(scene.Controller, "activeWorkspace", activeWorkspace);
        SetField(scene.Controller, "activeDigitalTwinId", scene.ActiveDigitalTwinId);
        SetField(scene.Controller, "myBookmarksList", scene.MyBookmarks);
        SetField(scene.Controller, "publicBookmarksList", scene.PublicBookmarks);
        SetField(scene.Controller, "isLoadingBookmarksVariable", scene.IsLoading);
        SetField(scene.Controller, "cachedCameraTransform", cachedCamera);
        SetField(scene.Controller, "mainModelTransform", modelTransform);
        SetField(scene.Controller, "mainModelStartPosition", ScriptableObject.CreateInstance<ScriptableVector3Variable>());
        foreach (string flag in new[] { "isPublicBookmarksViewSelected", "isImmersiveRoomOpenVariable", "canSyncLocalData", "isHostInImmersiveRoom", "isBookmarksPanelOpen" })
        {
            SetField(scene.Controller, flag, ScriptableObject.CreateInstance<ScriptableBoolVariable>());
        }
        SetField(scene.Controller, "bookmarksNetworkService", networkService);
        SetField(scene.Controller, "bookmarksLocalDataService", scene.LocalService);
        SetField(scene.Controller, "syncLocalDataEvent", ScriptableObject.CreateInstance<ScriptableSyncDataEvent>());
        scene.Events = WireEvents(scene.Controller);
        host.SetActive(true);
        return scene;
    }

    /// <summary>The twin opens: its id is set and the bookmarks are asked for, and come.</summary>
    internal static void OpenTwin(TwinScene scene)
    {
        int notified = 0;
        scene.MyBookmarks.OnValueChanged += _ => notified++;
        scene.ActiveDigitalTwinId.Value = "twin-1";
        Raise(scene.Events["requestBookmarkDataFromServerEvent"]);
        Assert.True(Player.RunUntil(() => notified > 0 && !scene.IsLoading.Value, 3000));
    }

    [Fact]
    public void ANewBookmarkIsStoredOnTheServerWithTheCameraView_AndListedAsTheUsersOwn()
    {
        Player.Reset();
        FreshDataFolder();
        using var backend = StartBackend();
        WireGenericNetwork(backend, "u-ana");
        try
        {
            var scene = BuildScene();
            OpenTwin(scene);
            Assert.Empty(scene.MyBookmarks.Value);

            Raise(scene.Events["createNewBookmarkEvent"], "Front view");
            Assert.True(Player.RunUntil(() => scene.MyBookmarks.Value.Count == 1, 3000));

            var listed = scene.MyBookmarks.Value.Single();
            Assert.Equal("Front view", listed.BookmarkName);
            Assert.Equal("u-ana", listed.Owner.id);
            Assert.Empty(scene.PublicBookmarks.Value);
            Assert.False(scene.IsLoading.Value);

            JObject sent = backend.Store.All("bookmarks").Single();
            Assert.Equal("acme", (string)sent["Workspace"]);
            Assert.StartsWith("SELVEVIK.Data.BookmarkData", (string)sent["$type"]);
            Assert.Equal("twin-1", (string)sent["DigitalTwinId"]);
            Assert.Equal(-4f, (float)sent["CameraDistance"]);

            // The bookmark is also kept on the device, for when the server is out of reach.
            var local = scene.LocalService.TryLoadLocalBookmark(listed.Identifier, false);
            var kept = local.AsEnumerable().Single();
            Assert.Equal(new Vector3(1, 2, 3), kept.CameraPosition);
        }
        finally
        {
            UnwireGenericNetwork();
        }
    }

    [Fact]
    public void WhenTheServerFails_TheListsComeFromTheBookmarksKeptOnTheDevice()
    {
        Player.Reset();
        FreshDataFolder();
        using var backend = StartBackend();
        WireGenericNetwork(backend, "u-ana");
        try
        {
            var scene = BuildScene();
            OpenTwin(scene);
            Raise(scene.Events["createNewBookmarkEvent"], "Pump side");
            Assert.True(Player.RunUntil(() => scene.MyBookmarks.Value.Count == 1, 3000));

            backend.Stop();
            int notified = 0;
            scene.MyBookmarks.OnValueChanged += _ => notified++;
            Raise(scene.Events["requestBookmarkDataFromServerEvent"]);
            Assert.True(Player.RunUntil(() => notified > 0 && !scene.IsLoading.Value, 3000));

            Assert.Equal("Pump side", scene.MyBookmarks.Value.Single().BookmarkName);
        }
        finally
        {
            UnwireGenericNetwork();
        }
    }

    [Fact]
    public void OpeningABookmark_ResetsTheScene_ThenMovesTheCameraToItsView()
    {
        Player.Reset();
        FreshDataFolder();
        using var backend = StartBackend();
        WireGenericNetwork(backend, "u-ana");
        try
        {
            var scene = BuildScene();
            OpenTwin(scene);
            Raise(scene.Events["createNewBookmarkEvent"], "Front view");
            Assert.True(Player.RunUntil(() => scene.MyBookmarks.Value.Count == 1, 3000));
            string id = scene.MyBookmarks.Value.Single().Identifier;

            scene.CameraPivot.localPosition = new Vector3(9, 9, 9);
            scene.Camera.localPosition = new Vector3(0, 0, -10);
            var resets = new List<ResetSceneConfig>();
            ((Frontline.ScriptableData.Events.ScriptableEvent<ResetSceneConfig>)scene.Events["requestResetSceneEvent"]).Event += resets.Add;

            Raise(scene.Events["getBookmarkByIdEvent"], id);
            Assert.True(Player.RunUntil(() => resets.Count == 1, 3000));
            Assert.False(resets[0].ResetCamera);

            Assert.True(Player.RunUntil(() => scene.CameraPivot.localPosition == new Vector3(1, 2, 3), 3000));
            Assert.True(Player.RunUntil(() => scene.Camera.localPosition == new Vector3(0, 0, -4), 3000));
        }
        finally
        {
            UnwireGenericNetwork();
        }
    }
}
