using System;
using System.Collections.Generic;
using System.Reflection;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Data.Avatars;
using SELVEVIK.Data.MaterialEditor;
using SELVEVIK.Data.ObjectTarget;
using SELVEVIK.Data.Users;
using SELVEVIK.Runtime.SearchSettings;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 033, the shared data models: room sync messages, settings categories and the conversions
/// the models hold, each through the part's own classes as the program uses them.
/// </summary>
public class Part033DataModelsTests
{
    public Part033DataModelsTests()
    {
        Player.Reset();
    }

    #region Helpers the host writes

    /// <summary>The scene object a bookmark listener lives on.</summary>
    private sealed class BookmarkListener : MonoBehaviour
    {
    }

    /// <summary>Hands CategorySettingsData its save method, as the settings asset does.</summary>
    private sealed class SettingsOwner
    {
        public int Saves;

        public MethodInfo GetInvokeSaveData(Type type)
        {
            return GetType().GetMethod(nameof(InvokeSaveData), BindingFlags.NonPublic | BindingFlags.Instance)
                ?.MakeGenericMethod(type);
        }

        private void InvokeSaveData<T>(T value)
        {
            Saves++;
        }
    }

    private static List<string> CaptureErrors()
    {
        var errors = new List<string>();
        Application.logMessageReceived += (condition, stackTrace, type) =>
        {
            if (type == LogType.Error)
            {
                errors.Add(condition);
            }
        };
        return errors;
    }

    private static BookmarkSyncMessage NewBookmarkMessage()
    {
        return new BookmarkSyncMessage("bookmark-1")
        {
            originalPosition = new Vector3(1.5f, -2f, 3.25f),
            UndoBookmark = true,
            ImmersiveRoomId = "room-7",
            OriginalSyncDataList = new List<IPersistentSyncData>
            {
                new BookmarkSyncMessage("inner") { originalParentRotation = new Vector3(0f, 90f, 0f) }
            }
        };
    }

    #endregion

    #region Room sync messages

    [Fact]
    public void SyncMessage_TravelsAsTypedJson_AndReachesItsListener()
    {
        var listener = new GameObject("Bookmarks").AddComponent<BookmarkListener>();
        var received = new List<BookmarkSyncMessage>();
        BookmarkSyncMessage.Connect(listener, received.Add);

        string json = NewBookmarkMessage().ToJson();
        json.LoadSyncData();

        Assert.Contains("\"$type\":\"SELVEVIK.Data.BookmarkSyncMessage, FusionSDK\"", json);
        Assert.Contains("\"originalPosition\":{\"x\":1.5,\"y\":-2.0,\"z\":3.25}", json);
        BookmarkSyncMessage message = Assert.Single(received);
        Assert.Equal("bookmark-1", message.SceneObjectIdentifier);
        Assert.Equal(new Vector3(1.5f, -2f, 3.25f), message.originalPosition);
        Assert.Equal("room-7", message.ImmersiveRoomId);
        var inner = Assert.IsType<BookmarkSyncMessage>(Assert.Single(message.OriginalSyncDataList));
        Assert.Equal(new Vector3(0f, 90f, 0f), inner.originalParentRotation);

        // The listener goes with its object.
        UnityEngine.Object.Destroy(listener.gameObject);
        Player.Step();
        json.LoadSyncData();
        Assert.Single(received);
    }

    [Theory]
    [InlineData("\"System.IO.FileInfo, System.IO.FileSystem\"")]
    [InlineData("\"System.Collections.Generic.List`1[[System.IO.FileInfo, System.IO.FileSystem]], System.Private.CoreLib\"")]
    [InlineData("\"No.Such.Type, FusionSDK\"")]
    [InlineData("42")]
    public void SyncMessage_NamingATypeOutsideTheAllowList_IsDropped(string foreignType)
    {
        var listener = new GameObject("Bookmarks").AddComponent<BookmarkListener>();
        var received = new List<BookmarkSyncMessage>();
        BookmarkSyncMessage.Connect(listener, received.Add);
        List<string> errors = CaptureErrors();

        JObject message = JObject.Parse(NewBookmarkMessage().ToJson());
        message["OriginalSyncDataList"]["$values"][0]["$type"] = JToken.Parse(foreignType);
        message.ToString(Formatting.None).LoadSyncData();

        Assert.Empty(received);
        Assert.Contains(errors, e => e.Contains("Type is not allowed in sync data"));
    }

    [Fact]
    public void PersistentSyncDataConverter_BuildsOnlyConcretePersistentSyncData()
    {
        string Stored(string type)
        {
            return "{\"BookMarkIdentifier\":\"b\",\"OriginalSyncDataList\":[{\"$type\":\"" + type +
                   "\",\"BookMarkIdentifier\":\"inner\",\"UndoBookmark\":true}]}";
        }

        var message = JsonConvert.DeserializeObject<BookmarkSyncMessage>(Stored("SELVEVIK.Data.BookmarkSyncMessage, FusionSDK"));
        var inner = Assert.IsType<BookmarkSyncMessage>(Assert.Single(message.OriginalSyncDataList));
        Assert.True(inner.UndoBookmark);

        // A type that is no persistent sync data, an interface, an unknown name and no name at all.
        Assert.Throws<JsonSerializationException>(() =>
            JsonConvert.DeserializeObject<BookmarkSyncMessage>(Stored("SELVEVIK.Data.FileData, FusionSDK")));
        Assert.Throws<JsonSerializationException>(() =>
            JsonConvert.DeserializeObject<BookmarkSyncMessage>(Stored("SELVEVIK.Data.IPersistentSyncData, FusionSDK")));
        Assert.Throws<JsonSerializationException>(() =>
            JsonConvert.DeserializeObject<BookmarkSyncMessage>(Stored("SELVEVIK.Data.Nothing, FusionSDK")));
        Assert.Throws<JsonSerializationException>(() =>
            JsonConvert.DeserializeObject<BookmarkSyncMessage>("{\"OriginalSyncDataList\":[{\"UndoBookmark\":true}]}"));
    }

    #endregion

    #region Settings categories

    [Fact]
    public void CategorySettings_SaveTheirVariables_LoadThemBack_AndReportChanges()
    {
        // The scene's settings asset holds the category, whose serialized field points at the
        // shared variable.
        FieldInfo variableField = typeof(SearchSettingsDataProfile)
            .GetField("currentSearchSettingsData", BindingFlags.NonPublic | BindingFlags.Instance);
        var savedVariable = ScriptableObject.CreateInstance<ScriptableSearchSettingsDataVariable>();
        savedVariable.Value = new SearchSettingsData { Separator = ';', IsSearchMultipleWords = true };
        var saved = new SearchSettingsDataProfile();
        variableField.SetValue(saved, savedVariable);

        string json = saved.Serialize();

        var loadedVariable = ScriptableObject.CreateInstance<ScriptableSearchSettingsDataVariable>();
        loadedVariable.Value = new SearchSettingsData();
        var loaded = new SearchSettingsDataProfile();
        variableField.SetValue(loaded, loadedVariable);
        SearchSettingsData heard = null;
        loadedVariable.OnValueChanged += value => heard = value;

        loaded.Deserialize(json);

        Assert.Equal(';', loadedVariable.Value.Separator);
        Assert.True(loadedVariable.Value.IsSearchMultipleWords);
        Assert.Same(loadedVariable.Value, heard);

        var owner = new SettingsOwner();
        loaded.InitListeners(owner.GetInvokeSaveData, owner);
        loadedVariable.Value = new SearchSettingsData { Separator = ',' };
        Assert.Equal(1, owner.Saves);
    }

    #endregion

    #region Models

    [Fact]
    public void UsersWorkspacesAndFiles_ConvertAsTheirRulesSay()
    {
        var workspace = new Workspace("acme", "ACME Ltd.");
        string name = workspace;
        Assert.Equal("acme", name);
        Assert.True("acme" == workspace);
        Assert.Equal(new Workspace("acme"), workspace);

        var user = new AppUser { id = "u1", UserName = "jd", Name = "Jo", LastName = "Doe", Email = "jo@x", UserToken = "secret" };
        AppUserShort shortUser = user;
        AppUser back = shortUser;
        Assert.Equal(user, back);
        Assert.Equal("", back.UserName);
        Assert.Equal("JD", shortUser.GetInitials());
        Assert.Equal("Guest", new AppUserShort { Name = "Jo" }.GetFullNameOrGuest());
        JObject userJson = JObject.Parse(JsonConvert.SerializeObject(user));
        Assert.Equal("u1", (string)userJson["_id"]);
        Assert.Null(userJson["UserToken"]);

        FileSchema pdf = new FileData { FileId = "f1", FileType = "pdf" };
        FileSchema unknown = new FileData { FileType = "Image" };
        FileData file = pdf;
        Assert.Equal(fileTypeEnum.pdf, pdf.FileType);
        Assert.Equal(fileTypeEnum.other, unknown.FileType);
        Assert.Equal("pdf", file.FileType);
        Assert.Equal(fileTypeEnum.image, FileData.ToFileTypeEnum("jpeg"));
        // A bare value where a schema is expected is kept as its file id.
        var fromId = JsonConvert.DeserializeObject<FileSchema>("\"file-9\"", new FileScehemaConverter());
        Assert.Equal("file-9", fromId.FileId);
    }

    [Fact]
    public void BookmarksAvatarsAndObjectTargets_WriteVectorsAndColoursAsComponents()
    {
        var bookmark = new BookmarkData
        {
            Identifier = "b1", BookmarkName = "Valve", Owner = new AppUserShort { id = "u1" },
            CameraPosition = new Vector3(1f, 2f, 3f), CameraRotation = new Vector3(10f, 20f, 30f), CanEdit = true
        };
        string bookmarkJson = JsonConvert.SerializeObject(bookmark);
        var bookmarkBack = JsonConvert.DeserializeObject<BookmarkData>(bookmarkJson);
        ShortBookmarkData shortBookmark = bookmarkBack;
        Assert.Contains("\"CameraPosition\":{\"x\":1.0,\"y\":2.0,\"z\":3.0}", bookmarkJson);
        Assert.Equal(bookmark.CameraRotation, bookmarkBack.CameraRotation);
        Assert.Equal("Valve", shortBookmark.BookmarkName);
        Assert.True(shortBookmark.CanEdit);

        var avatar = new UserAvatarInfo { userColor = new Color(1f, 0.5f, 0.25f, 0.75f), HeadTarget = Vector3.up, avatarType = AvatarType.VR };
        string avatarJson = JsonConvert.SerializeObject(avatar);
        var avatarBack = JsonConvert.DeserializeObject<UserAvatarInfo>(avatarJson);
        Assert.Contains("\"userColor\":{\"r\":1.0,\"g\":0.5,\"b\":0.25,\"a\":0.75}", avatarJson);
        Assert.Equal(avatar.userColor, avatarBack.userColor);
        Assert.Equal(Vector3.up, avatarBack.HeadTarget);

        var target = new ObjectTargetItem
        {
            ObjectTargetName = "Pump", InitialCameraViewPosition = new Vector3(0f, 1f, -2f),
            TargetPreviewImageLink = "https://files.example/pump.png", TargetPreviewImage = new Texture2D(2, 2)
        };
        JObject targetJson = JObject.Parse(JsonConvert.SerializeObject(target));
        var targetBack = targetJson.ToObject<ObjectTargetItem>();
        Assert.Equal("https://files.example/pump.png", (string)targetJson["TargetPreviewImage"]);
        Assert.Equal(target.ObjectTargetItemId, targetBack.ObjectTargetItemId);
        Assert.Equal(target.InitialCameraViewPosition, targetBack.InitialCameraViewPosition);
        Assert.True(ObjectTargetItem.IsValidUrl(targetBack.TargetPreviewImageLink));
        Assert.True(new List<ObjectTargetItem> { new ObjectTargetItem { ObjectTargetName = " " } }.IsNull());

        // The 3D settings keep an unset camera or root pose as null.
        var settings = new ThreeDSettingsData { CameraLocationPosition = new Vector3(1f, 2f, 3f), ZDistance = 4f };
        var settingsBack = JsonConvert.DeserializeObject<ThreeDSettingsData>(JsonConvert.SerializeObject(settings));
        Assert.Equal(new Vector3(1f, 2f, 3f), settingsBack.CameraLocationPosition);
        Assert.Null(settingsBack.RootStartPosition);
        Assert.Equal(4f, settingsBack.ZDistance);

        var location = new GameObject("Part").transform;
        location.localPosition = new Vector3(4f, 5f, 6f);
        LocationData pose = location;
        var moved = new GameObject("Copy").transform;
        pose.SetToTransform(moved);
        Assert.Equal(new Vector3(4f, 5f, 6f), moved.localPosition);
    }

    [Fact]
    public void StandardMaterial_RoundTripsThroughJson_AndBlendsWhenSeeThrough()
    {
        var material = new LocalStandardMaterialData(Guid.NewGuid().ToString(),
            new StandardMaterialData { materialName = "Glass", color = new Color(0.2f, 0.4f, 0.6f, 0.5f), metallic = 0.3f });
        material.AddPart((3, "part-guid"));

        string json = JsonConvert.SerializeObject(material);
        var back = JsonConvert.DeserializeObject<LocalStandardMaterialData>(json);

        Assert.Equal(material.Guid, back.Guid);
        Assert.Equal("Glass", back.GetMaterial().name);
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 0.5f), back.GetMaterial().GetColor("_Color"));
        Assert.Equal(0.3f, back.GetMaterial().GetFloat("_Metallic"));
        Assert.Contains((3, "part-guid"), back.GetPartsHashSet());
        Assert.Equal((int)UnityEngine.Rendering.RenderQueue.Transparent, back.GetMaterial().renderQueue);

        back.SetColor(Color.red);
        Assert.Equal((int)UnityEngine.Rendering.RenderQueue.Geometry, back.GetMaterial().renderQueue);
        Assert.Equal(0.5f, material.GetColor().a);
    }

    #endregion
}
