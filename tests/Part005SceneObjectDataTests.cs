using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Frontline.ScriptableData;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using Teldazo.Data.ImmersiveRoom;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Part 005, the immersive room's scene-object records: a record synced here or received from the
/// room finds, loads, places, updates and removes its scene object. The test builds what the room
/// scene holds: the main camera, the room root, the global assets and the text note prefab.
/// </summary>
public class Part005SceneObjectDataTests
{
    private readonly Transform mainCamera;
    private readonly Transform roomRoot;
    private readonly List<string> sentToRoom = new List<string>();
    private readonly List<string> errors = new List<string>();

    #region The room scene the host builds

    /// <summary>The script on the text note prefab: it shows the record it is given.</summary>
    private sealed class TextNote : SceneObject<TextSceneObjectData>
    {
        public readonly List<string> Shown = new List<string>();

        protected override void OnInit(TextSceneObjectData data)
        {
            Shown.Add(data.Text);
        }
    }

    public Part005SceneObjectDataTests()
    {
        Player.Reset();
        SceneObjectData.ClearDictionaries();

        mainCamera = new GameObject("Immersive Room Main Camera", typeof(Camera)).transform;
        mainCamera.position = new Vector3(3f, 1.6f, -4f);
        mainCamera.eulerAngles = new Vector3(0f, 90f, 0f);
        roomRoot = new GameObject("Immersive Room").transform;
        roomRoot.position = new Vector3(10f, 0f, 0f);

        var cameraVariable = ScriptableObject.CreateInstance<ScriptableTransformVariable>();
        cameraVariable.name = "Immersive Room Main Camera";
        cameraVariable.Value = mainCamera;
        var rootVariable = ScriptableObject.CreateInstance<ScriptableTransformVariable>();
        rootVariable.name = "Immersive Room Root Transform";
        rootVariable.Value = roomRoot;
        var syncLocalDataEvent = ScriptableObject.CreateInstance<ScriptableSyncDataEvent>();
        syncLocalDataEvent.name = "Sync Local Data Event";
        // The room's socket sends what the event carries.
        syncLocalDataEvent.Event += data => sentToRoom.Add(data.ToJson());

        var globalAsset = ScriptableObject.CreateInstance<GlobalScriptableData>();
        typeof(GlobalScriptableData).GetField("globalScriptableData", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(globalAsset, new List<ScriptableObject> { cameraVariable, rootVariable, syncLocalDataEvent });
        Player.AddResource("Settings/Global Scriptable Data", Object.Instantiate(globalAsset));

        var prefab = new GameObject("Text Scene Object");
        prefab.AddComponent<TextNote>();
        Addressables.Register("Text Scene Object", Player.AsPrefab(prefab));

        Application.logMessageReceived += (condition, stackTrace, type) =>
        {
            if (type == LogType.Error || type == LogType.Exception)
            {
                errors.Add(condition);
            }
        };
    }

    private static TextNote[] Notes()
    {
        return Object.FindObjectsOfType<TextNote>();
    }

    #endregion

    [Fact]
    public void ANoteSyncedHere_AppearsTwoMetresInFrontOfTheCamera_AndGoesToTheRoom()
    {
        var added = new List<SceneObjectData>();
        Action<SceneObjectData> onAdded = added.Add;
        SceneObjectData.OnSceneObjectAdded += onAdded;
        var note = new TextSceneObjectData { Text = "Check the valve", ImmersiveRoomId = "room-1", WasLocallyCreated = true };

        try
        {
            note.Sync();
            Player.Step();
        }
        finally
        {
            SceneObjectData.OnSceneObjectAdded -= onAdded;
        }

        TextNote shown = Assert.Single(Notes());
        Assert.Same(note, Assert.Single(added));
        Assert.Equal(new[] { "Check the valve" }, shown.Shown);
        Assert.Same(roomRoot, shown.transform.parent);
        Assert.True(Vector3.Distance(new Vector3(5f, 1.6f, -4f), shown.transform.position) < 1e-4f);
        Assert.True(Vector3.Distance(new Vector3(-5f, 1.6f, -4f), note.LocalPosition) < 1e-4f);
        Assert.True(Mathf.Abs(Mathf.DeltaAngle(0f, shown.transform.eulerAngles.x)) < 1e-3f);
        Assert.True(Mathf.Abs(Mathf.DeltaAngle(0f, shown.transform.eulerAngles.z)) < 1e-3f);
        Assert.Same(shown, SceneObjectData.GetSceneObject(note.SceneObjectIdentifier).Reduce(() => null));

        // The room heard of it before it was placed, under its class's name.
        JObject sent = JObject.Parse(Assert.Single(sentToRoom));
        Assert.Equal("Teldazo.Data.ImmersiveRoom.TextSceneObjectData, FusionSDK", (string)sent["$type"]);
        Assert.Equal(note.SceneObjectIdentifier, (string)sent["SceneObjectIdentifier"]);
        Assert.Null(sent["WasLocallyCreated"]);
        Assert.Empty(errors);
    }

    [Fact]
    public void NotesFromTheRoom_AreLoadedWhereTheySay_UpdatedInPlace_AndRemoved()
    {
        var deleted = new List<string>();
        Action<string> onDeleted = deleted.Add;
        SceneObjectData.OnSceneObjectDeleted += onDeleted;
        var remote = new TextSceneObjectData
        {
            Text = "From the expert", LocalPosition = new Vector3(1f, 2f, 3f), LocalEulerAngles = new Vector3(0f, 45f, 0f),
            Scale = Vector3.one, TextColor = Color.red
        };

        try
        {
            remote.ToJson().LoadSyncData();
            Player.Step();
            TextNote shown = Assert.Single(Notes());
            Assert.Equal(new Vector3(1f, 2f, 3f), shown.transform.localPosition);

            remote.Text = "Moved";
            remote.LocalPosition = new Vector3(-1f, 0f, 0f);
            remote.ToJson().LoadSyncData();
            Assert.Same(shown, Assert.Single(Notes()));
            Assert.Equal(new[] { "From the expert", "Moved" }, shown.Shown);
            Assert.Equal(new Vector3(-1f, 0f, 0f), shown.transform.localPosition);

            remote.IsDeleted = true;
            remote.ToJson().LoadSyncData();
            Player.Step();
        }
        finally
        {
            SceneObjectData.OnSceneObjectDeleted -= onDeleted;
        }

        Assert.Empty(Notes());
        Assert.Equal(new[] { remote.SceneObjectIdentifier }, deleted);
        Assert.Equal(SELVEVIK.FunctionalPatterns.Option<SceneObject>.None, SceneObjectData.GetSceneObject(remote.SceneObjectIdentifier));
        Assert.Empty(sentToRoom);
        Assert.Empty(errors);
    }

    [Fact]
    public void ADeletionForANoteNeverLoaded_OrANoteWithNoPrefab_LeavesTheRoomEmpty()
    {
        new TextSceneObjectData { Text = "Never shown", IsDeleted = true }.ToJson().LoadSyncData();
        Player.Step();
        Assert.Empty(Notes());
        Assert.Empty(errors);

        // A room without the note prefab: the load fails and nothing is registered.
        Player.Reset();
        SceneObjectData.ClearDictionaries();
        var loadErrors = new List<string>();
        Application.logMessageReceived += (condition, stackTrace, type) => loadErrors.Add(condition);
        var orphan = new TextSceneObjectData { Text = "No prefab" };

        orphan.ToJson().LoadSyncData();
        Player.Step();

        Assert.Empty(Notes());
        Assert.Equal(SELVEVIK.FunctionalPatterns.Option<SceneObject>.None, SceneObjectData.GetSceneObject(orphan.SceneObjectIdentifier));
        Assert.Contains(loadErrors, e => e.Contains("Text Scene Object"));
    }
}
