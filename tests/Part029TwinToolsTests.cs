using System.Collections.Generic;
using System.IO;
using System.Linq;
using ELVIVEX.AdvancedCullingSystem.Dynamic;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Part029AdUi;
using static TestHost;

/// <summary>
/// Part 029, the tools around an open digital twin: dynamic culling started when the twin's scene
/// loads and stopped when it closes (DCCManager), the bounding box that follows its target
/// (BoundingBoxControl), and the list of the documents that ship with the program (DocListManager).
/// </summary>
public class Part029TwinToolsTests
{
    [Fact]
    public void DCCManager_TheLoadedTwinsPartsAreCulledTransparentOnesMovedAside_UntilItCloses()
    {
        Player.Reset();
        ApplicationConfig.IsSeperatedMeshes = false;
        GameObject cameraObject = new GameObject("Main Camera", typeof(Camera));
        cameraObject.tag = "MainCamera";
        GameObject loaderObject = new GameObject("Asset Bundle Loader");
        loaderObject.SetActive(false);
        var loader = loaderObject.AddComponent<AssetBundleLoader>();
        WireAssets(loader);
        loaderObject.SetActive(true);
        var dcc = new GameObject("DCC Manager").AddComponent<DCCManager>();
        Player.Step();

        // The twin's scene: its data and its model, one part of glass.
        GameObject model = new GameObject("Pump Model");
        GameObject casing = GameObject.CreatePrimitive(PrimitiveType.Cube);
        casing.transform.SetParent(model.transform);
        casing.layer = 12;
        GameObject glass = GameObject.CreatePrimitive(PrimitiveType.Cube);
        glass.transform.SetParent(model.transform);
        glass.layer = 12;
        var glassMaterial = new Material(Shader.Find("Standard"));
        glassMaterial.SetFloat("_Mode", 3);
        glass.GetComponent<MeshRenderer>().sharedMaterial = glassMaterial;
        GameObject dataObject = new GameObject("UI Data");
        dataObject.SetActive(false);
        var data = dataObject.AddComponent<SELVEVIK.UIData>();
        data.SceneData.MainModel = model;
        dataObject.SetActive(true);

        loader.OnLoadSceneDone.Invoke();
        Player.RunFrames(10);

        Assert.True(dcc.IsRunning);
        Assert.Same(dcc.controllerRef, DC_Controller.GetById(0));
        Assert.Same(dataObject, dcc.controllerRef.gameObject);
        Assert.NotNull(cameraObject.GetComponent<DC_Camera>());
        Assert.Equal(14, glass.layer);
        Assert.Equal(12, casing.layer);

        loader.OnCloseEvent.Invoke();
        Player.Step();
        Assert.False(dcc.IsRunning);
        Assert.Null(DC_Controller.GetById(0));
        Assert.Null(cameraObject.GetComponent<DC_Camera>());
    }

    [Fact]
    public void BoundingBoxControl_TheBoxFitsItsTargetAndShowsTheHandlesOfItsConstraints()
    {
        Player.Reset();
        GameObject parent = new GameObject("Holder");
        GameObject controlObject = new GameObject("Bounding Box");
        controlObject.transform.SetParent(parent.transform);
        var control = controlObject.AddComponent<BoundingBoxControl>();
        control.BoundBoxGameObject = new GameObject("Box");
        control.BoxHolder = GameObject.CreatePrimitive(PrimitiveType.Cube);
        control.BoxHolder.transform.position = new Vector3(1, 2, 3);
        control.BoxHolder.transform.localScale = new Vector3(2, 1, 0.5f);
        control.BoxBoundsScale = 1.1f;
        control.ContentHolder = new GameObject("Content");
        control.ContentHolder.SetActive(false);
        GameObject rotateY = new GameObject("Rotate Y");
        GameObject scale = new GameObject("Scale");
        control.RotationXControllers = new List<GameObject>();
        control.RotationYControllers = new List<GameObject> { rotateY };
        control.RotationZControllers = new List<GameObject>();
        control.ScaleControllers = new List<GameObject> { scale };
        control.RotationConstraints = new RotationConstraints { Y = true };
        control.ScaleConstraints = new ScaleConstraints { Enable = false };
        control.SetShowHandles(true);

        control.SetState(true);
        Player.Step();

        Assert.True(control.ContentHolder.activeSelf);
        Assert.Equal(new Vector3(1, 2, 3), control.BoundBoxGameObject.transform.position);
        Assert.True(Vector3.Distance(new Vector3(2.2f, 1.1f, 0.55f), control.BoundBoxGameObject.transform.localScale) < 1e-4f);
        Assert.True(rotateY.activeSelf);
        Assert.False(scale.activeSelf);

        control.BoxHolder.transform.position = new Vector3(0, 5, 0);
        Player.Step();
        Assert.Equal(new Vector3(0, 5, 0), control.BoundBoxGameObject.transform.position);

        control.ToggleState();
        Player.Step();
        Assert.False(control.ContentHolder.activeSelf);
    }

    [Fact]
    public void DocListManager_ListsTheShippedDocumentsAndFindsThemByName()
    {
        Player.Reset();
        string folder = FreshDataFolder();
        Directory.CreateDirectory(Path.Combine(folder, "StreamingAssets", "Docs"));
        File.WriteAllText(Path.Combine(folder, "StreamingAssets", "Docs", "Pump Manual.pdf"), "%PDF-1.4");
        File.WriteAllText(Path.Combine(folder, "StreamingAssets", "Docs", "Valve Sheet.pdf"), "%PDF-1.4");
        string dataPath = Player.DataPath;
        Player.DataPath = folder;
        try
        {
            Transform canvas = NewCanvas();
            GameObject listObject = Child("Docs", canvas, false);
            var list = listObject.AddComponent<DocListManager>();
            list.EntryList = new List<FileEntry>();
            list.SearchText = Widget<InputField>("Search", listObject.transform);
            GameObject row = Child("Doc", listObject.transform, false);
            row.AddComponent<FileEntry>().FileName = Widget<Text>("Name", row.transform);
            list.PrefabGameObject = row;
            listObject.SetActive(true);
            Player.Step();

            Assert.Equal(new[] { "Pump Manual", "Valve Sheet" }, list.EntryList.Select(entry => entry.FileName.text).OrderBy(name => name));
            Assert.All(list.EntryList, entry => Assert.True(entry.gameObject.activeSelf));

            list.SearchText.text = "Valve";
            list.SearchFile();
            Assert.Equal(new[] { "Valve Sheet" }, list.EntryList.Where(entry => entry.gameObject.activeSelf).Select(entry => entry.FileName.text));
            Assert.EndsWith(Path.Combine("Docs", "Valve Sheet.pdf"), list.EntryList.Single(entry => entry.gameObject.activeSelf).Path);
        }
        finally
        {
            Player.DataPath = dataPath;
        }
    }
}
