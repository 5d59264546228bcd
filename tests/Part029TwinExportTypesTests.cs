using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.Tools;
using Teldazo.Modules.WELSANIA;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;
using Object = UnityEngine.Object;

/// <summary>
/// Part 029: the project's own types in a twin's export file, written and read back through their
/// Easy Save types with the twin file's settings, as the exporter and importer call them.
/// </summary>
public class Part029TwinExportTypesTests
{
    [Fact]
    public void ATwinsDeviceAndItsInteractableParts_ComeBackFromTheExportFile()
    {
        Player.Reset();
        FreshDataFolder();

        var root = new GameObject("Pump");
        var view = new GameObject("Front View");
        view.transform.SetParent(root.transform);
        var seal = new GameObject("Seal");
        seal.transform.SetParent(root.transform);
        var part = seal.AddComponent<InteractableObject>();
        part.ObjectData = new InteractableObject.InteractibleObjectData { GameobjectGUID = "g-seal", Name = "Seal", Number = "SP-204", IsSparePart = true };
        part.ForwardEventTo = root;
        part.InitialLocalPosition = new Vector3(0f, 1.5f, 0f);
        var device = root.AddComponent<Device>();
        device.DeviceName = "Pump P-12";
        device.MainLocation = new Device.Location { Name = "Front", Position = view, ZDistance = 3f };
        device.DeviceLocations = new[] { device.MainLocation };

        string path = "pump.welsania";
        ES3.Save("Scene", root, path, DigitalTwinUtils.DigitalTwinES3Settings);
        Object.DestroyImmediate(root);

        UniTask<GameObject> load = ES3.LoadAsync<GameObject>("Scene", new ES3Settings(path, DigitalTwinUtils.DigitalTwinES3Settings));
        Assert.True(Player.RunUntil(() => load.GetAwaiter().IsCompleted, 3000));
        GameObject loaded = load.GetAwaiter().GetResult();

        Device loadedDevice = loaded.GetComponent<Device>();
        Assert.Equal("Pump P-12", loadedDevice.DeviceName);
        Assert.Equal(("Front", 3f), (loadedDevice.MainLocation.Name, loadedDevice.MainLocation.ZDistance));
        Assert.Same(loaded.transform.Find("Front View").gameObject, loadedDevice.MainLocation.Position);
        Assert.Equal("Front", Assert.Single(loadedDevice.DeviceLocations).Name);
        InteractableObject loadedPart = loaded.transform.Find("Seal").GetComponent<InteractableObject>();
        Assert.Equal(("g-seal", "Seal", "SP-204", true), (loadedPart.ObjectData.GameobjectGUID, loadedPart.ObjectData.Name, loadedPart.ObjectData.Number, loadedPart.ObjectData.IsSparePart));
        Assert.Same(loaded, loadedPart.ForwardEventTo);
        Assert.Equal(new Vector3(0f, 1.5f, 0f), loadedPart.InitialLocalPosition);
    }
    [Fact]
    public void ATwinsSettingsRootXrayCullingAndZeroState_ComeBackFromTheExportFile()
    {
        Player.Reset();
        FreshDataFolder();
        List<string> errors = CollectErrors();
        var root = new GameObject("Pump");
        var model = new GameObject("Model");
        model.transform.SetParent(root.transform);
        var seal = model.AddComponent<InteractableObject>();
        var settings = root.AddComponent<SELVEVIK.UIData>();
        settings.SceneData = new SELVEVIK.UIData.SceneDataContainer { MainModel = model };
        settings.MetadataParams = new SELVEVIK.UIData.MetadataParamsContainer { MetadataParamName = "Part name", MetadataParamNumber = "Part no" };
        settings.AnimationParams = new SELVEVIK.UIData.AnimationParamsContainer { StartingSpeed = 2f, MinSpeed = 0.5f, MaxSpeed = 4f };
        settings.ShowIsolateButton = true;
        var sceneRoot = root.AddComponent<SELVEVIK.XR.SceneRoot>();
        sceneRoot.DoAddSpatialAnchor = false;
        var xray = root.AddComponent<SELVEVIK.Generic.MaterialManager>();
        xray.GameObjectsFilter = new List<GameObject> { model };
        xray.Alpha = 0.4f;
        var culling = root.AddComponent<DistanceLayerCullingManager>();
        culling.CullingDistanceMultiplier = 2.5f;
        culling.layersMaxSizes = new[] { 0.1f, 0.3f };
        var zeroState = root.AddComponent<SELVEVIK.Managers.ZeroStateManager>();
        zeroState.AllChildInteractableObject = new List<InteractableObject> { seal };
        zeroState.HideInPartsCatalog = true;

        ES3.Save("Scene", root, "pump.welsania", DigitalTwinUtils.DigitalTwinES3Settings);
        Object.DestroyImmediate(root);
        UniTask<GameObject> load = ES3.LoadAsync<GameObject>("Scene", new ES3Settings("pump.welsania", DigitalTwinUtils.DigitalTwinES3Settings));
        Assert.True(Player.RunUntil(() => load.GetAwaiter().IsCompleted, 3000));
        GameObject loaded = load.GetAwaiter().GetResult();

        var loadedSettings = loaded.GetComponent<SELVEVIK.UIData>();
        GameObject loadedModel = loaded.transform.Find("Model").gameObject;
        Assert.Same(loadedModel, loadedSettings.MainModel);
        Assert.Equal(("Part name", "Part no"), (loadedSettings.MetadataParams.MetadataParamName, loadedSettings.MetadataParams.MetadataParamNumber));
        Assert.Equal((2f, 0.5f, 4f), (loadedSettings.AnimationParams.StartingSpeed, loadedSettings.AnimationParams.MinSpeed, loadedSettings.AnimationParams.MaxSpeed));
        Assert.True(loadedSettings.ShowIsolateButton);
        Assert.False(loaded.GetComponent<SELVEVIK.XR.SceneRoot>().DoAddSpatialAnchor);
        var loadedXray = loaded.GetComponent<SELVEVIK.Generic.MaterialManager>();
        Assert.Equal(0.4f, loadedXray.Alpha);
        Assert.Same(loadedModel, Assert.Single(loadedXray.GameObjectsFilter));
        var loadedCulling = loaded.GetComponent<DistanceLayerCullingManager>();
        Assert.Equal(2.5f, loadedCulling.CullingDistanceMultiplier);
        Assert.Equal(new[] { 0.1f, 0.3f }, loadedCulling.layersMaxSizes);
        var loadedZeroState = loaded.GetComponent<SELVEVIK.Managers.ZeroStateManager>();
        Assert.Same(loadedModel.GetComponent<InteractableObject>(), Assert.Single(loadedZeroState.AllChildInteractableObject));
        Assert.True(loadedZeroState.HideInPartsCatalog);
        Assert.Empty(errors);
    }
}
