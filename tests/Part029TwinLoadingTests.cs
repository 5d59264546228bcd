using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Static;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Part029AdUi;
using static TestHost;

/// <summary>
/// Part 029, a digital twin loaded: AssetBundleLoader downloads the twin's file from the backend,
/// splits the combined file into its bundle and mesh data, decrypts a bundle that lacks its header
/// and loads the bundle's scene, while the loading page shows the progress; the twins to choose
/// from, each project's published 3D models fetched when the project is opened.
/// </summary>
public class Part029TwinLoadingTests
{
    private sealed class TwinScene
    {
        public AssetBundleLoader Loader;
        public DigitalTwinLoadingPageViewer Page;
        public Dictionary<string, ScriptableObject> LoaderAssets;
        public readonly List<string> Statuses = new List<string>();
    }

    /// <summary>The loader and the loading page as the main menu holds them, their events shared.</summary>
    private static TwinScene NewTwinScene()
    {
        var scene = new TwinScene();
        Transform canvas = NewCanvas();
        GameObject loaderObject = new GameObject("Asset Bundle Loader");
        loaderObject.SetActive(false);
        scene.Loader = loaderObject.AddComponent<AssetBundleLoader>();
        scene.Loader.useProjectFileManager = false;
        // The twin's scene joins the main menu's.
        scene.Loader.LoadAdditive = true;
        scene.Loader.Text = Widget<Text>("Text", loaderObject.transform);
        scene.LoaderAssets = WireAssets(scene.Loader);

        GameObject pageObject = Child("Digital Twin Loading", canvas, false);
        scene.Page = pageObject.AddComponent<DigitalTwinLoadingPageViewer>();
        Fill(scene.Page);
        var progress = (ScriptableEvent<ItemLoadEventData>)scene.LoaderAssets["digitalTwinLoadingProgressEvent"];
        SetField(scene.Page, "digitalTwinLoadingProgressEvent", new ScriptableEventListener<ItemLoadEventData>(progress));
        progress.Event += data => scene.Statuses.Add(data.Status);
        pageObject.SetActive(true);
        loaderObject.SetActive(true);
        Player.Step();
        return scene;
    }

    /// <summary>The twin's file as the authoring side uploads it: the bundle (encrypted) and the
    /// mesh data under their keys in one compressed Easy Save file.</summary>
    private static byte[] CombinedTwinFile(string folder)
    {
        byte[] bundle = Encoding.UTF8.GetBytes("UnityFS\nAssets/Twins/Pump Station.unity\n");
        byte[] encrypted = new AES_Encryptor().Encrypt(bundle, AES_Encryptor.ENCRYPTION_KEY);
        string path = Path.Combine(folder, "pump.twin");
        var settings = new ES3Settings(ES3.CompressionType.Gzip, ES3.ReferenceMode.ByValue, ES3.Format.Binary_Alpha, ES3.EncryptionType.None);
        ES3.Save(ApplicationConfig.AssetBundleKeyName, encrypted, path, settings);
        ES3.Save(ApplicationConfig.MeshesKeyName, new byte[] { 1, 2, 3, 4 }, path, settings);
        return File.ReadAllBytes(path);
    }

    [Fact]
    public void AssetBundleLoader_DownloadsSplitsDecryptsAndOpensTheTwinsScene()
    {
        using var session = new Part029AdSession();
        byte[] twin = CombinedTwinFile(Path.GetTempPath());
        var record = new JObject { ["_id"] = "f-pump", ["FileName"] = "pump.twin", ["Workspace"] = "acme", ["Data"] = Convert.ToBase64String(twin) };
        lock (session.Backend.Store)
        {
            session.Backend.Store.Add("files", record);
        }
        Player.RegisterScene("Pump Station", () => new GameObject("Pump Model"));
        TwinScene scene = NewTwinScene();
        GlobalScriptableData.TryToGetScriptableVariable("Need To Save Digital Twin Local", out Frontline.ScriptableData.Variables.ScriptableVariable<bool> saveLocal);
        saveLocal.Value = true;
        bool done = false;
        ((ScriptableEvent)scene.LoaderAssets["doneLoadingDigitalTwinSceneEvent"]).Event += () => done = true;
        string local = Path.Combine(Application.persistentDataPath, "f-pump");

        // A download the backend refuses leaves nothing in the cache, so the next open downloads.
        bool failed = false;
        scene.Loader.OnLoadFailed.AddListener(() => failed = true);
        TestHost.Raise(scene.LoaderAssets["loadAssetBundleEvent"], new FileData { _id = "f-pump", FileName = "Pump Station", FileId = session.Backend.Address + "/FileIO/files/f-gone/pump.twin" });
        Assert.True(Player.RunUntil(() => failed, 3000));
        Assert.False(File.Exists(local));

        TestHost.Raise(scene.LoaderAssets["loadAssetBundleEvent"], new FileData { _id = "f-pump", FileName = "Pump Station", FileId = session.Backend.Address + "/FileIO/files/f-pump/pump.twin" });

        Assert.True(Player.RunUntil(() => done, 3000));
        Assert.NotNull(GameObject.Find("Pump Model"));
        Assert.Equal("Pump Station", SceneManager.GetActiveScene().name);
        Assert.Equal(2, SceneManager.sceneCount);
        Assert.Equal(twin, File.ReadAllBytes(local));
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, File.ReadAllBytes(local + "MeshData"));
        Assert.True(ApplicationConfig.IsSeperatedMeshes);
        Assert.Equal(local + "MeshData", ApplicationConfig.MeshAssetFilePath);
        Assert.Contains("DOWNLOADING", scene.Statuses.Select(status => status.Split('\n')[0]));
        Assert.Equal("Pump Station", Get<TextMeshProUGUI>(scene.Page, "digitalTwinName").text);
        Assert.Equal("LOADING", Get<TextMeshProUGUI>(scene.Page, "statusText").text);
    }

    [Fact]
    public void DigitalTwinsSelectionViewer_AProjectOpenedListsItsPublishedModelsForThisPlatformAndOneIsChosen()
    {
        using var session = new Part029AdSession();
        lock (session.Backend.Store)
        {
            session.Backend.Store.Add("published", new JObject { ["Workspace"] = "acme", ["ProjectRef"] = "p-pumps", ["ProcedureIdentifier"] = "m-pump", ["ProcedureName"] = "Pump model", ["ProcedureType"] = 2, ["IsPublished"] = true, ["ThreeDFilesWin"] = new JObject { ["_id"] = "f-pump", ["FileName"] = "pump.twin" } });
            session.Backend.Store.Add("published", new JObject { ["Workspace"] = "acme", ["ProjectRef"] = "p-pumps", ["ProcedureIdentifier"] = "m-phone", ["ProcedureName"] = "Phone-only model", ["ProcedureType"] = 2, ["IsPublished"] = true });
        }
        Transform canvas = NewCanvas();
        GameObject dropdownPrefab = Child("Project Dropdown", null);
        var dropdown = dropdownPrefab.AddComponent<VirtualRoomDropdownViewer>();
        Fill(dropdown);
        SetField(dropdown, "optionsLayout", Widget<RectTransform>("Options", dropdownPrefab.transform));
        SetField(dropdown, "icon", Widget<RectTransform>("Icon", dropdownPrefab.transform));
        Get<FrontlineButton>(dropdown, "button").isToggle = true;
        Get<FrontlineButton>(dropdown, "button").textRef = Widget<FrontlineText>("Label", dropdownPrefab.transform);
        GameObject optionPrefab = Child("Option", null);
        var option = optionPrefab.AddComponent<FrontlineButton>();
        option.textRef = Widget<FrontlineText>("Label", optionPrefab.transform);
        Player.AsPrefab(optionPrefab);
        SetField(dropdown, "optionPrefab", option);
        Player.AsPrefab(dropdownPrefab);
        GameObject listObject = Child("Digital Twins", canvas, false);
        var list = listObject.AddComponent<DigitalTwinsSelectionViewer>();
        SetField(list, "content", Widget<RectTransform>("Content", listObject.transform));
        listObject.SetActive(true);
        GameObject viewersObject = new GameObject("Viewers Manager");
        viewersObject.SetActive(false);
        var viewers = viewersObject.AddComponent<ViewersManager>();
        SetField(viewers, "prefabs", new List<Viewer> { dropdown });
        SetField(viewers, "sceneViewers", new List<Viewer> { list });
        viewersObject.SetActive(true);
        var chosen = new List<Procedure>();
        list.GetEvents().OnDigitalTwinChosen += chosen.Add;

        list.Draw(new DigitalTwinsSelectionData { AllProjects = new List<Project> { new Project { ProjectIdentifier = "p-pumps", ProjectName = "Pump maintenance" } } });
        Player.Step();
        VirtualRoomDropdownViewer project = listObject.GetComponentInChildren<VirtualRoomDropdownViewer>();
        Get<FrontlineButton>(project, "button").isOn = true;

        Transform options = Get<Transform>(project, "optionsLayout");
        // The seed's digital twin beside the two models; the one without Windows files left out.
        Assert.True(Player.RunUntil(() => options.GetComponentsInChildren<FrontlineButton>().Length == 2, 3000));
        Assert.Equal("Pump maintenance (3 items)", Get<FrontlineButton>(project, "button").textRef.text);
        Assert.Equal(new[] { "Pump digital twin", "Pump model" }, options.GetComponentsInChildren<FrontlineButton>().Select(option => option.textRef.text).OrderBy(name => name));
        FrontlineButton pump = options.GetComponentsInChildren<FrontlineButton>().Single(option => option.textRef.text == "Pump model");
        pump.Click();
        Assert.Equal("m-pump", chosen.Single().ProcedureIdentifier);
    }
}
