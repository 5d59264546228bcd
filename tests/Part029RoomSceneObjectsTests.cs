using System.Collections.Generic;
using Frontline.Modules.ImmersiveRoom.SceneObjects;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 029 (subfolders): the immersive room's 3D objects, made from their data as the room scene
/// makes them (the room's prefab and the model by their addressable names), locked by this device
/// while selected and synced to the room while moved.
/// </summary>
public class Part029RoomSceneObjectsTests
{
    /// <summary>The global assets a room object looks up by name, as the room's settings list them.</summary>
    private static List<JObject> RoomAssets(Transform camera, Transform root)
    {
        var sent = new List<JObject>();
        var sync = ScriptableObject.CreateInstance<ScriptableSyncDataEvent>();
        sync.Event += data => sent.Add(JObject.Parse(data.ToJson()));
        var device = ScriptableObject.CreateInstance<ScriptableStringVariable>();
        device.Value = "device-A";
        var host = ScriptableObject.CreateInstance<ScriptableBoolVariable>();
        host.Value = true;
        var cameraVariable = ScriptableObject.CreateInstance<ScriptableTransformVariable>();
        cameraVariable.Value = camera;
        var rootVariable = ScriptableObject.CreateInstance<ScriptableTransformVariable>();
        rootVariable.Value = root;
        var named = new Dictionary<string, ScriptableObject>
        {
            ["Sync Local Data Event"] = sync,
            ["Selected Scene Object"] = ScriptableObject.CreateInstance<Frontline.ScriptableData.Variables.ScriptableISceneObjectVariable>(),
            ["Device GUID"] = device,
            ["Is Host In Immersive Room"] = host,
            ["Block Camera Movement"] = ScriptableObject.CreateInstance<ScriptableBoolVariable>(),
            ["Is Animation Builder Open Variable"] = ScriptableObject.CreateInstance<ScriptableBoolVariable>(),
            ["Digital Twin Selection Color"] = ScriptableObject.CreateInstance<ScriptableColorVariable>(),
            ["Exit Digital Twin Event"] = ScriptableObject.CreateInstance<ScriptableEvent>(),
            ["Scene Object 3D Created Event"] = ScriptableObject.CreateInstance<ScriptableAddressableSceneObjectDataEvent>(),
            ["Immersive Room Main Camera"] = cameraVariable,
            ["Immersive Room Root Transform"] = rootVariable,
        };
        foreach (var pair in named)
        {
            pair.Value.name = pair.Key;
        }
        var global = ScriptableObject.CreateInstance<GlobalScriptableData>();
        SetField(global, "globalScriptableData", new List<ScriptableObject>(named.Values));
        Player.AddResource("Settings/Global Scriptable Data", Object.Instantiate(global));
        return sent;
    }

    [Fact]
    public void AModelPlacedHere_LoadsInTheRoom_IsLockedByThisDevice_AndItsMovesAreSynced()
    {
        Player.Reset();
        Teldazo.Data.ImmersiveRoom.SceneObjectData.ClearDictionaries();
        var camera = new GameObject("Immersive Room Main Camera", typeof(Camera)).transform;
        var root = new GameObject("Immersive Room").transform;
        List<JObject> sent = RoomAssets(camera, root);
        var highlights = ScriptableObject.CreateInstance<SELVEVIK.Managers.HighlightManager>();
        Part037Host.WireAssets(highlights);
        Player.AddResource("Settings/Highlight Manager", highlights);
        var xr = new GameObject("Runtime Xr Manager");
        xr.SetActive(false);
        xr.AddComponent<SELVEVIK.RuntimeManagment.VR.RuntimeXrManager>().XRHighlightMaterial = new Material(Shader.Find("Standard"));
        xr.SetActive(true);
        List<string> errors = CollectErrors();
        var prefab = Player.AsPrefab(new GameObject("3D Scene Object"));
        prefab.AddComponent<Lean.Touch.LeanSelectable>();
        prefab.AddComponent<SceneObject3D>();
        Addressables.Register("3D Scene Object", prefab);
        var pump = Player.AsPrefab(new GameObject("Pump Model"));
        Addressables.Register("models/pump", pump);

        var data = new SceneObject3DData { modelAddressablePath = "models/pump", ImmersiveRoomId = "room-1", WasLocallyCreated = true };
        data.Sync();
        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<SceneObject3D>() != null, 100));
        Player.RunFrames(3);

        SceneObject3D placed = Object.FindObjectOfType<SceneObject3D>();
        Assert.Same(root, placed.transform.parent);
        Assert.NotNull(placed.transform.Find("Pump Model"));
        Assert.Equal(new Vector3(0f, 0f, 2f), placed.transform.position);
        Assert.Equal("device-A", (string)sent[sent.Count - 1]["EditByDeviceGuid"]);

        placed.transform.localPosition += new Vector3(0.5f, 0f, 0f);
        Player.RunFrames(20);
        Assert.Equal(placed.transform.localPosition, data.LocalPosition);
        Assert.Equal(0.5f, (float)sent[sent.Count - 1]["LocalPosition"]["x"], 3);
        Assert.Empty(errors);
    }
}
