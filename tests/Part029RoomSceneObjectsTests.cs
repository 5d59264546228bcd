using System.Collections.Generic;
using Frontline.Modules.ImmersiveRoom.SceneObjects;
using Frontline.ScriptableData;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 029 (subfolders): the immersive room's 3D objects in the room scene the start builds, made
/// from their data (the room's prefab and the model by their addressable names), locked by this
/// device while selected and synced to the room while moved.
/// </summary>
public class Part029RoomSceneObjectsTests
{
    /// <summary>The room scene the start builds, this device its host; what the room is sent.</summary>
    internal static (List<JObject> Sent, List<string> Errors) RoomScene()
    {
        Player.Reset();
        Teldazo.Data.ImmersiveRoom.SceneObjectData.ClearDictionaries();
        Program.RegisterScenes();
        // The XR manager the login scene made and the main menu's theme stay on into the room.
        TestHost.NewThemeManager();
        Object.DontDestroyOnLoad(new GameObject("Runtime Xr Manager").AddComponent<SELVEVIK.RuntimeManagment.VR.RuntimeXrManager>());
        // The room opens over the signed-in user and the main menu's socket.
        SignedInWithSocket();
        SceneManager.LoadScene(Program.ImmersiveRoomSceneName);
        Player.RunFrames(3);
        List<string> errors = CollectErrors();
        var sent = new List<JObject>();
        // The room's objects' messages; this user's avatar goes out on the same event.
        Program.Asset<ScriptableSyncDataEvent>("Sync Local Data Event").Event += data =>
        {
            if (!(data is ImmersiveUserAvatarsManager.AvatarSocketMessage))
            {
                sent.Add(JObject.Parse(data.ToJson()));
            }
        };
        Program.Asset<ScriptableStringVariable>("Device GUID").Value = "device-A";
        Program.Asset<ScriptableBoolVariable>("Is Host In Immersive Room").Value = true;
        return (sent, errors);
    }

    /// <summary>The room scene with a pump model placed here by this device.</summary>
    private static (SceneObject3DData Data, List<JObject> Sent, List<string> Errors) PlaceModel()
    {
        var (sent, errors) = RoomScene();
        var pump = Player.AsPrefab(new GameObject("Pump Model"));
        Addressables.Register("models/pump", pump);

        var data = new SceneObject3DData { modelAddressablePath = "models/pump", ImmersiveRoomId = "room-1", WasLocallyCreated = true };
        data.Sync();
        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<SceneObject3D>() != null, 3000));
        Player.RunFrames(3);

        return (data, sent, errors);
    }

    [Fact]
    public void AModelPlacedHere_LoadsInTheRoom_IsLockedByThisDevice_AndItsMovesAreSynced()
    {
        var (data, sent, errors) = PlaceModel();
        Transform root = Program.Asset<ScriptableTransformVariable>("Immersive Room Root Transform").Value;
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

    [Fact]
    public void TheSelectedObjectsControls_DeleteItForTheRoom()
    {
        var (_, sent, errors) = PlaceModel();
        var controls = Object.FindObjectOfType<SELVEVIK.Modules.ImmersiveRoom.ObjectControlsManager>();
        Assert.Equal(1f, controls.GetComponent<CanvasGroup>().alpha);

        Part029ELHost.Click(controls.deleteButton.gameObject);
        Player.RunFrames(3);

        Assert.Null(Program.Asset<Frontline.ScriptableData.Variables.ScriptableISceneObjectVariable>("Selected Scene Object").Value);
        Assert.True((bool)sent[sent.Count - 1]["IsDeleted"]);
        Assert.Null(Object.FindObjectOfType<SceneObject3D>());
        Assert.Equal(0f, controls.GetComponent<CanvasGroup>().alpha);
        Assert.Empty(errors);
    }

    [Fact]
    public void ANoteEditedFromTheSelectedObjectsControls_ShowsAndSendsItsNewText()
    {
        var (sent, errors) = RoomScene();
        var note = new Teldazo.Data.ImmersiveRoom.TextSceneObjectData { Text = "Check the seal", ImmersiveRoomId = "room-1" };
        note.Sync();
        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<TextNodeSceneObject>() != null, 3000));
        Program.Asset<Frontline.ScriptableData.Variables.ScriptableISceneObjectVariable>("Selected Scene Object").Value = note;

        Part029ELHost.Click(Object.FindObjectOfType<SELVEVIK.Modules.ImmersiveRoom.ObjectControlsManager>().editTextButton.gameObject);
        var editor = Object.FindObjectOfType<SELVEVIK.Modules.ImmersiveRoom.TextAndDrawEditor>();
        Assert.Equal(1f, editor.GetComponent<CanvasGroup>().alpha);
        var text = Get<TMPro.TMP_InputField>(editor, "textInputField");
        Assert.Equal("Check the seal", text.text);
        text.text = "Check the seal twice";
        Part029ELHost.Click(Get<FrontlineButton>(editor, "doneButton").gameObject);

        Assert.Equal("Check the seal twice", (string)sent[sent.Count - 1]["Text"]);
        Assert.Equal("Check the seal twice", Object.FindObjectOfType<TextNodeSceneObject>().TextHolder.text);
        Assert.Equal(0f, editor.GetComponent<CanvasGroup>().alpha);

        // Ctrl+Enter with the editor closed sends the note no more.
        int sentCount = sent.Count;
        Player.PressKey(KeyCode.LeftControl);
        Player.PressKey(KeyCode.Return);
        Player.Step();
        Player.ReleaseKey(KeyCode.Return);
        Player.ReleaseKey(KeyCode.LeftControl);
        Player.Step();
        Assert.Equal(sentCount, sent.Count);
        Assert.Empty(errors);
    }

    [Fact]
    public void AnImageAddedToTheRoom_ShowsTheFileFromTheBackend_InItsProportions()
    {
        using Backend.BackendHost backend = Part029ELHost.StartBackend();
        var (_, errors) = RoomScene();
        backend.Store.Add("files", new JObject { ["_id"] = "f-photo", ["Data"] = System.Convert.ToBase64String(new Texture2D(8, 4).EncodeToPNG()) });
        var photo = new ImageSceneObjectData { ImmersiveRoomId = "room-1", FileSchema = new FileSchema { FileId = backend.Address + "/FileIO/files/f-photo/seal.png" } };
        photo.Sync();

        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<ImageSceneObject>()?.GetComponentInChildren<UnityEngine.UI.Image>()?.sprite != null, 3000));
        var image = Object.FindObjectOfType<ImageSceneObject>().GetComponentInChildren<UnityEngine.UI.Image>();
        Assert.Equal((8, 4), (image.sprite.texture.width, image.sprite.texture.height));
        Assert.Equal(2f, image.GetComponent<UnityEngine.UI.AspectRatioFitter>().aspectRatio);
        Assert.Empty(errors);
    }

    [Fact]
    public void AVideoAddedToTheRoom_LoadsItsFileInTheRoomsPlayer_AndShowsItsControls()
    {
        var (_, errors) = RoomScene();
        string file = "http://127.0.0.1:5200/FileIO/files/f-walkthrough/pump.mp4";
        UnityEngine.Video.VideoPlayer.StandInUrls[file] = new UnityEngine.Video.VideoClip { length = 10d, width = 1920, height = 1080 };
        new VideoSceneObjectData { ImmersiveRoomId = "room-1", FileSchema = new FileSchema { FileId = file } }.Sync();

        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<VideoSceneObject>() != null, 3000));
        var controls = Object.FindObjectOfType<VideoSceneObject>().GetComponentInChildren<VideoControlsViewer>(true);
        Assert.True(Player.RunUntil(() => Get<UnityEngine.UI.AspectRatioFitter>(controls, "aspectRatioFitter").aspectRatio > 1f, 3000));
        Assert.Equal(file, Object.FindObjectOfType<VideoController>()._mediaPlayer.url);
        Assert.Empty(errors);
    }

    [Fact]
    public void AnInternalModelAPeerAdded_StandsInTheRoomWithItsModel()
    {
        var (_, errors) = RoomScene();
        Addressables.Register("models/valve", Player.AsPrefab(new GameObject("Valve Model")));
        var peers = new InternalModelSceneObjectData { ImmersiveRoomId = "room-1", InternalModelIdentifier = "models/valve", LocalPosition = new Vector3(1f, 0f, 3f), Scale = Vector3.one };

        peers.OnDataReceived();

        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<InternalModelSceneObject>()?.transform.childCount > 0, 3000));
        var valve = Object.FindObjectOfType<InternalModelSceneObject>();
        Assert.Same(Program.Asset<ScriptableTransformVariable>("Immersive Room Root Transform").Value, valve.transform.parent);
        Assert.Equal(new Vector3(1f, 0f, 3f), valve.transform.localPosition);
        Assert.Equal(Vector3.zero, valve.transform.GetChild(0).localPosition);
        Assert.Empty(errors);
    }

    [Fact]
    public void AMeasurementAPeerMade_ShowsEachSegmentsLength_AndFollowsItsNewPoints()
    {
        var (_, errors) = RoomScene();
        var measure = new MeasureSceneObjectData { ImmersiveRoomId = "room-1", Points = new List<Vector3> { Vector3.zero, new Vector3(2f, 0f, 0f) } };
        measure.OnDataReceived();
        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<MeasureSceneObject>() != null, 3000));
        Player.Step();
        var shown = Object.FindObjectOfType<MeasureSceneObject>();
        string[] Lengths() => System.Array.ConvertAll(shown.GetComponentsInChildren<FrontlineText>(), label => label.text);
        Assert.Equal(new[] { "2.00 m" }, Lengths());

        var moved = new MeasureSceneObjectData { SceneObjectIdentifier = measure.SceneObjectIdentifier, ImmersiveRoomId = "room-1", Points = new List<Vector3> { Vector3.zero, new Vector3(2f, 0f, 0f), new Vector3(2f, 1f, 0f) } };
        moved.OnDataReceived();
        Player.Step();
        Assert.Equal(new[] { "2.00 m", "1.00 m" }, Lengths());
        Assert.Equal(3, shown.GetComponentInChildren<LineRenderer>().positionCount);
        Assert.Empty(errors);
    }

    [Fact]
    public void APdfAddedToTheRoom_OpensTheBackendsDocument()
    {
        using Backend.BackendHost backend = Part029ELHost.StartBackend();
        var (_, errors) = RoomScene();
        byte[] manual = System.Text.Encoding.Latin1.GetBytes("%PDF-1.4\n1 0 obj << /Type /Page >>\n2 0 obj << /Type /Page >>\n%%EOF");
        backend.Store.Add("files", new JObject { ["_id"] = "f-manual", ["Data"] = System.Convert.ToBase64String(manual) });
        new PDFSceneObjectData { ImmersiveRoomId = "room-1", FileSchema = new FileSchema { FileId = backend.Address + "/FileIO/files/f-manual/manual.pdf" } }.OnDataReceived();

        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<Paroxe.PdfRenderer.PDFViewer>()?.IsLoaded == true, 3000));
        Assert.Equal(2, Object.FindObjectOfType<Paroxe.PdfRenderer.PDFViewer>().PageCount);
        Assert.Empty(errors);
    }
}
