using System.Collections.Generic;
using Frontline.ScriptableData.Events;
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
    [Fact]
    public void TheConnectorChangesScenesRunsTheActionsKeptForASceneAndItsUnloadCallback()
    {
        using var session = new StartSession();
        // The login scene's connector, which outlives it.
        SceneConnector connector = SceneConnector.Instance;
        var ran = new List<string>();

        connector.CallOrStoreSceneAction(ChangeSceneData.MAIN_SCENE, () => ran.Add("main menu action"));
        connector.CallOrStoreSceneAction(ChangeSceneData.LOGIN_SCENE, () => ran.Add("login action"));
        Assert.Equal(new[] { "login action" }, ran);
        session.SignIn();
        Assert.Equal(new[] { "login action", "main menu action" }, ran);

        // Through the change event the scenes' loaders raise: the same scene again is no change; a
        // reload is, with a callback for when the main menu unloads.
        var changeScene = Program.Asset<ScriptableEvent<ChangeSceneData>>("changeSceneEvent");
        PostLoginManager menu = PostLoginManager.Instance;
        changeScene.Event(new ChangeSceneData { SceneId = ChangeSceneData.MAIN_SCENE });
        Player.Step();
        Assert.True(menu != null);
        changeScene.Event(new ChangeSceneData { SceneId = ChangeSceneData.MAIN_SCENE, Reload = true, UnloadCallback = () => ran.Add("main menu unloaded") });
        Player.Step();
        Assert.True(menu == null);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

        connector.ChangeScene(2, async: true);
        Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == Program.ThreeDSceneName, 3000));
        Assert.Equal("main menu unloaded", ran[ran.Count - 1]);
        Assert.True(connector != null);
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

    [Fact]
    public void ANoteMadeHereIsSelectedWithThisDeviceAsItsEditorMovesForEveryoneAndIsReleased()
    {
        using (var host = new Part029Host(servers: false))
        {
            Teldazo.Data.ImmersiveRoom.SceneObjectData.ClearDictionaries();
            host.Theme();
            // The room scene: its camera and root, and the global assets the room's objects use.
            var camera = new GameObject("Immersive Room Main Camera", typeof(Camera)).transform;
            var root = new GameObject("Immersive Room").transform;
            var sent = new List<Newtonsoft.Json.Linq.JObject>();
            var sync = ScriptableObject.CreateInstance<Frontline.ScriptableData.ScriptableSyncDataEvent>();
            sync.name = "Sync Local Data Event";
            sync.Event += data => sent.Add(Newtonsoft.Json.Linq.JObject.Parse(data.ToJson()));
            var selected = ScriptableObject.CreateInstance<Frontline.ScriptableData.Variables.ScriptableISceneObjectVariable>();
            selected.name = "Selected Scene Object";
            var device = ScriptableObject.CreateInstance<Frontline.ScriptableData.ScriptableStringVariable>();
            device.name = "Device GUID";
            device.Value = "device-A";
            var host1 = ScriptableObject.CreateInstance<Frontline.ScriptableData.ScriptableBoolVariable>();
            host1.name = "Is Host In Immersive Room";
            host1.Value = true;
            var placement = ScriptableObject.CreateInstance<Frontline.ScriptableData.Variables.ScriptableIntVariable>();
            placement.name = "Immersive Room Placement Type";
            var block = ScriptableObject.CreateInstance<Frontline.ScriptableData.ScriptableBoolVariable>();
            block.name = "Block Camera Movement";
            var cameraVariable = ScriptableObject.CreateInstance<Frontline.ScriptableData.ScriptableTransformVariable>();
            cameraVariable.name = "Immersive Room Main Camera";
            cameraVariable.Value = camera;
            var rootVariable = ScriptableObject.CreateInstance<Frontline.ScriptableData.ScriptableTransformVariable>();
            rootVariable.name = "Immersive Room Root Transform";
            rootVariable.Value = root;
            var global = ScriptableObject.CreateInstance<Frontline.ScriptableData.GlobalScriptableData>();
            TestHost.SetField(global, "globalScriptableData", new List<ScriptableObject> { sync, selected, device, host1, placement, block, cameraVariable, rootVariable });
            Player.AddResource("Settings/Global Scriptable Data", Object.Instantiate(global));

            var prefab = Player.AsPrefab(new GameObject("Text Scene Object", typeof(RectTransform)));
            prefab.AddComponent<Lean.Touch.LeanSelectable>();
            prefab.AddComponent<Microsoft.MixedReality.Toolkit.UI.BoundingBox>();
            prefab.AddComponent<Microsoft.MixedReality.Toolkit.UI.MoveAxisConstraint>();
            var note = prefab.AddComponent<Frontline.Modules.ImmersiveRoom.SceneObjects.TextNodeSceneObject>();
            TestHost.SetField(note, "graphicRaycaster", prefab.AddComponent<UnityEngine.UI.GraphicRaycaster>());
            note.TextHolder = TestHost.Child("Text", prefab.transform).AddComponent<RTLTMPro.RTLTextMeshPro>();
            note.TextHolderImage = TestHost.Child("Background", prefab.transform).AddComponent<FrontlineCustomImage>();
            note.TextScrollbar = TestHost.Child("Scrollbar", prefab.transform).AddComponent<FrontlineScrollbar>();
            UnityEngine.AddressableAssets.Addressables.Register("Text Scene Object", prefab);

            // A note made here is selected at once, with this device as its editor.
            var data = new Teldazo.Data.ImmersiveRoom.TextSceneObjectData { Text = "Check the valve", ImmersiveRoomId = "room-1", WasLocallyCreated = true };
            data.Sync();
            Player.RunFrames(3);
            Assert.Same(data, selected.Value);
            Assert.Equal("device-A", (string)sent[sent.Count - 1]["EditByDeviceGuid"]);

            // Moved while selected: the new place goes to the room.
            var shown = Object.FindObjectOfType<Frontline.Modules.ImmersiveRoom.SceneObjects.TextNodeSceneObject>();
            shown.transform.localPosition += new Vector3(0.5f, 0f, 0f);
            Player.RunFrames(20);
            Assert.Equal(data.LocalPosition, shown.transform.localPosition);
            Assert.Equal(data.LocalPosition.x, (float)sent[sent.Count - 1]["LocalPosition"]["x"], 3);

            // Another selection releases it for every device.
            selected.Value = null;
            Assert.Null(data.EditByDeviceGuid);
            Assert.Equal(Newtonsoft.Json.Linq.JTokenType.Null, sent[sent.Count - 1]["EditByDeviceGuid"]?.Type ?? Newtonsoft.Json.Linq.JTokenType.Null);
            host.AssertNoErrors();
        }
    }
}
