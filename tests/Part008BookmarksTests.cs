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
}
