using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Frontline.Modules.WELSANIA;
using Frontline.ScriptableData.Services;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 007: the ".welsania" digital twin file, written and read back through the WELSANIA file
/// service as the twin editor and the knowledge base call it.
/// </summary>
public class Part007DigitalTwinFileTests
{
    /// <summary>
    /// The scene's interactable-objects service as the twin scene registers it; no part of this
    /// model is interactable.
    /// </summary>
    private sealed class PlainModelObjects : InteractableObjectsIntegrationService
    {
        public override Option<GameObject> GetGameObject(string id) => Option.None;
        public override Option<string> GetName(string id) => Option.None;
        public override Option<string> GetId(GameObject gameObject) => Option.None;
        public override Option<List<GameObject>> GetGameObjects(IEnumerable<string> ids) => Option.None;
        public override Option<List<string>> GetNames(IEnumerable<string> ids) => Option.None;
        public override List<GameObject> DuplicateGameObjects(IEnumerable<string> ids, bool keepOriginalName = false) => new List<GameObject>();
        public override Option<GameObject> DeleteGameObjects(IEnumerable<string> ids) => Option.None;
        public override void RemoveInteractableObject(GameObject gameObject) { }
        public override Option<Dictionary<Material, List<string>>> GetAllMaterials() => Option.None;
        public override void SelectBySharedMesh(HashSet<Mesh> meshesToSelect) { }
        public override Option<List<GameObject>> GetSelectedParts() => Option.None;
        public override void SelectParts(IEnumerable<string> guids) { }
        public override Option<GameObject> GetMainModelGameObject() => Option.None;
        public override Option<string> GetInteractableId(GameObject gameObject) => Option.None;
        public override Option<IEnumerable<GameObject>> GetAllGameObjects(bool includeInactive = false) => Option.None;
        public override bool HasInteractableObject(GameObject gameObject) => false;
        public override void SetStartMaterials(GameObject gameObject, Material[] materials) { }
    }

    private static Mesh Quad(string name, float size)
    {
        var mesh = new Mesh { name = name };
        mesh.vertices = new[] { new Vector3(0, 0, 0), new Vector3(size, 0, 0), new Vector3(0, size, 0), new Vector3(size, size, 0) };
        mesh.triangles = new[] { 0, 2, 1, 2, 3, 1 };
        mesh.RecalculateBounds();
        return mesh;
    }

    /// <summary>
    /// A pump: two bolts sharing one mesh, and a housing with its own, each drawn with a material.
    /// </summary>
    private static GameObject BuildModel(Material steel)
    {
        var root = new GameObject("Pump");
        var bolt = Quad("Bolt", 0.1f);
        foreach (var (name, x) in new[] { ("Bolt A", -1f), ("Bolt B", 1f) })
        {
            var part = new GameObject(name);
            part.transform.SetParent(root.transform, false);
            part.transform.localPosition = new Vector3(x, 0, 0);
            part.AddComponent<MeshFilter>().sharedMesh = bolt;
            part.AddComponent<MeshRenderer>().sharedMaterial = steel;
        }
        var housing = new GameObject("Housing");
        housing.transform.SetParent(root.transform, false);
        housing.AddComponent<MeshFilter>().sharedMesh = Quad("Housing", 2f);
        return root;
    }

    /// <summary>
    /// Watches a promise from the moment it is made, as its caller's callbacks do.
    /// </summary>
    private sealed class Outcome<T>
    {
        public T Value;
        public Exception Failure;
        public bool Done;

        public Outcome(Promise<T> promise)
        {
            promise.Then(value => { Value = value; Done = true; }).Fail(e => { Failure = e; Done = true; });
        }

        public T Await()
        {
            Assert.True(Player.RunUntil(() => Done, 3000), "the promise did not settle");
            Assert.Null(Failure);
            return Value;
        }
    }

    private static T Await<T>(Promise<T> promise) => new Outcome<T>(promise).Await();

    /// <summary>
    /// The twin editor saves the pump, and closes; returns the file's path.
    /// </summary>
    private static string SaveAndClose(WELSANIAFileService service)
    {
        string folder = FreshDataFolder();
        var modelObjects = ScriptableObject.CreateInstance<PlainModelObjects>();
        InteractableObjectsIntegrationService.GetService = () => modelObjects;
        var model = BuildModel(new Material(Shader.Find("Standard")) { name = "Steel" });
        string path = Path.Combine(folder, "DigitalTwins", "pump.welsania");
        Directory.CreateDirectory(Path.GetDirectoryName(path));

        bool saved = false;
        Exception failure = null;
        service.Save(path, model).Then(() => saved = true).Fail(e => failure = e);
        Assert.True(Player.RunUntil(() => saved || failure != null, 3000));
        Assert.Null(failure);
        Assert.True(File.Exists(path));
        Assert.Single(Directory.GetFiles(Path.GetDirectoryName(path)));
        // The live model keeps its meshes while and after it is written.
        Assert.NotNull(model.transform.Find("Housing").GetComponent<MeshFilter>().sharedMesh);

        UnityEngine.Object.Destroy(model);
        Player.Step();
        return path;
    }

    private static GameObject[] Roots(string name) =>
        UnityEngine.Object.FindObjectsOfType<Transform>(true).Where(t => t.parent == null && t.name.StartsWith(name)).Select(t => t.gameObject).ToArray();

    [Fact]
    public void ASavedTwinLoadsBack_WithItsHierarchy_SharedMeshesAndMaterials()
    {
        Player.Reset();
        var service = ScriptableObject.CreateInstance<WELSANIAFileService>();
        string path = SaveAndClose(service);

        var loaded = Await(service.LoadFromLocalCache(path, false));

        Assert.Equal(new[] { "Bolt A", "Bolt B", "Housing" }, loaded.transform.Cast<Transform>().Select(t => t.name).ToArray());
        var boltA = loaded.transform.Find("Bolt A").GetComponent<MeshFilter>().sharedMesh;
        var boltB = loaded.transform.Find("Bolt B").GetComponent<MeshFilter>().sharedMesh;
        var housing = loaded.transform.Find("Housing").GetComponent<MeshFilter>().sharedMesh;
        Assert.Same(boltA, boltB);
        Assert.Equal(new Vector3(0.1f, 0.1f, 0), boltA.vertices[3]);
        Assert.Equal(new[] { 0, 2, 1, 2, 3, 1 }, housing.triangles);
        Assert.Equal(new Vector3(2, 2, 0), housing.vertices[3]);
        Assert.Equal(new Vector3(1, 0, 0), loaded.transform.Find("Bolt B").localPosition);
        Assert.Equal("Steel", loaded.transform.Find("Bolt A").GetComponent<MeshRenderer>().sharedMaterials.Single().name);
        Assert.True(loaded.activeSelf);
    }

    [Fact]
    public void CachedLoadsShareOneHiddenTemplate_ThatGoesWithTheLastCopy()
    {
        Player.Reset();
        var service = ScriptableObject.CreateInstance<WELSANIAFileService>();
        string path = SaveAndClose(service);

        // Two viewers open the same twin at once: the second waits for the first to build the
        // template, and each gets its own copy.
        var first = new Outcome<GameObject>(service.LoadFromLocalCache(path));
        var second = new Outcome<GameObject>(service.LoadFromLocalCache(path));
        var copyA = first.Await();
        var copyB = second.Await();

        Assert.NotSame(copyA, copyB);
        Assert.True(copyA.activeSelf && copyB.activeSelf);
        Assert.Same(copyA.transform.Find("Housing").GetComponent<MeshFilter>().sharedMesh, copyB.transform.Find("Housing").GetComponent<MeshFilter>().sharedMesh);
        var template = Roots("Pump").Single(root => !root.activeSelf);

        UnityEngine.Object.Destroy(copyA);
        Player.Step();
        Assert.True(template != null);
        UnityEngine.Object.Destroy(copyB);
        Player.RunFrames(2);
        Assert.True(template == null);
        Assert.Empty(Roots("Pump"));

        // With nothing cached, the next open reads the file again.
        var again = Await(service.LoadFromLocalCache(path));
        Assert.Equal(3, again.transform.childCount);
    }

    [Fact]
    public void TwoTwinsDownloadedTogether_SettleOnTheMainThread()
    {
        Player.Reset();
        var service = ScriptableObject.CreateInstance<WELSANIAFileService>();
        string path = SaveAndClose(service);

        // Two procedures open their twins at once and the caller waits for both; the second
        // twin's file is gone from where it is downloaded.
        var pump = service.Load(new WELSANIARequest("pump", new FileData { FileId = new Uri(path).AbsoluteUri }, false));
        var valve = service.Load(new WELSANIARequest("valve", new FileData { FileId = new Uri(path + ".gone").AbsoluteUri }, false));
        var settled = new List<string>();
        pump.Then(root => settled.Add($"{root.name} main={Player.IsMainThread}"));
        valve.Fail(e => settled.Add($"{e.Message.Split('\n')[0]} main={Player.IsMainThread}"));
        bool? bothOnMainThread = null;
        Promise.All(pump, valve).Fail(e => bothOnMainThread = Player.IsMainThread);

        Assert.True(Player.RunUntil(() => settled.Count == 2, 3000), "the downloads did not settle");
        Assert.Equal(new[] { "Failed to download digital twin main=True", "Pump main=True" }, settled.OrderBy(s => s));
        Assert.True(bothOnMainThread);
    }

    [Fact]
    public void ACachedTwinReopened_GivesItsCopy_AndAMissingFileFails()
    {
        Player.Reset();
        var service = ScriptableObject.CreateInstance<WELSANIAFileService>();
        string path = SaveAndClose(service);
        var first = Await(service.LoadFromLocalCache(path));

        // Opened again once the first load has finished: the copy comes from the cache at once.
        var again = Await(service.LoadFromLocalCache(path));
        Assert.NotSame(first, again);
        Assert.True(again.activeSelf);
        UnityEngine.Object.Destroy(first);
        UnityEngine.Object.Destroy(again);
        Player.RunFrames(2);
        Assert.Empty(Roots("Pump"));

        Exception failure = null;
        service.LoadFromLocalCache(path + ".gone", false).Fail(e => failure = e);
        Assert.True(Player.RunUntil(() => failure != null, 3000));
        Assert.IsType<FileNotFoundException>(failure);
    }

    [Fact]
    public void ATwinFromANewerExporterIsRefused()
    {
        Player.Reset();
        var service = ScriptableObject.CreateInstance<WELSANIAFileService>();
        string path = SaveAndClose(service);
        // A newer exporter writes a higher version as the file's last four bytes.
        using (var file = new FileStream(path, FileMode.Open))
        {
            file.Seek(-4, SeekOrigin.End);
            file.Write(BitConverter.GetBytes(2));
        }

        Exception failure = null;
        service.LoadFromLocalCache(path, false).Fail(e => failure = e);
        Assert.True(Player.RunUntil(() => failure != null, 3000));

        Assert.IsType<Frontline.Data.UnsupportedWelsaniaException>(failure);
        Assert.True(service.IsWelsaniaVersionUnsupported(2));
        Assert.False(service.IsWelsaniaVersionOld(1));
        Assert.Empty(Roots("Pump"));
    }
}
