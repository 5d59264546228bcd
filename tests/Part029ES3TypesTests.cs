using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;
using Object = UnityEngine.Object;

/// <summary>
/// Part 029: a digital twin's scene saved and loaded through its Easy Save types; the scene's
/// environment (fog, skybox, lightmaps) kept in the twin's file and set again when it is opened.
/// </summary>
public class Part029ES3TypesTests
{
    [Fact]
    public void ATwinSceneSavedAndLoaded_KeepsItsProbe_ItsVolume_AndItsSkinnedMeshBones()
    {
        Player.Reset();
        FreshDataFolder();
        List<string> errors = CollectErrors();

        var root = new GameObject("Scene");
        var probe = new GameObject("Probe").AddComponent<ReflectionProbe>();
        probe.transform.SetParent(root.transform);
        probe.size = new Vector3(4f, 3f, 2f);
        probe.intensity = 0.4f;
        probe.mode = ReflectionProbeMode.Realtime;
        probe.backgroundColor = Color.green;
        var volume = new GameObject("Volume").AddComponent<PostProcessVolume>();
        volume.transform.SetParent(root.transform);
        volume.isGlobal = true;
        volume.weight = 0.25f;
        volume.priority = 3f;
        var body = new GameObject("Body");
        body.transform.SetParent(root.transform);
        var hip = new GameObject("Hip").transform;
        hip.SetParent(body.transform);
        var skinned = body.AddComponent<SkinnedMeshRenderer>();
        skinned.rootBone = hip;
        skinned.bones = new[] { hip };

        ES3.Save("Scene", root, "twin.welsania");
        Object.DestroyImmediate(root);

        UniTask<GameObject> load = ES3.LoadAsync<GameObject>("Scene", new ES3Settings("twin.welsania"));
        Assert.True(Player.RunUntil(() => load.GetAwaiter().IsCompleted, 3000));
        GameObject loaded = load.GetAwaiter().GetResult();

        ReflectionProbe loadedProbe = loaded.GetComponentInChildren<ReflectionProbe>();
        Assert.Equal(new Vector3(4f, 3f, 2f), loadedProbe.size);
        Assert.Equal(0.4f, loadedProbe.intensity);
        Assert.Equal(ReflectionProbeMode.Realtime, loadedProbe.mode);
        Assert.Equal(Color.green, loadedProbe.backgroundColor);
        PostProcessVolume loadedVolume = loaded.GetComponentInChildren<PostProcessVolume>();
        Assert.True(loadedVolume.isGlobal);
        Assert.Equal(0.25f, loadedVolume.weight);
        Assert.Equal(3f, loadedVolume.priority);
        SkinnedMeshRenderer loadedSkin = loaded.GetComponentInChildren<SkinnedMeshRenderer>();
        Transform loadedHip = loaded.transform.Find("Body/Hip");
        Assert.NotNull(loadedHip);
        Assert.Same(loadedHip, loadedSkin.rootBone);
        Assert.Same(loadedHip, Assert.Single(loadedSkin.bones));
        Assert.Empty(errors);
    }

    [Fact]
    public void ATwinFileKeepsTheScenesFogSkyboxAndLightmaps_AndOpeningItSetsThemAgain()
    {
        Player.Reset();
        string folder = FreshDataFolder();
        List<string> errors = CollectErrors();
        RenderSettings.fog = true;
        RenderSettings.fogColor = new Color(0.3f, 0.5f, 0.7f);
        RenderSettings.fogDensity = 0.02f;
        RenderSettings.skybox = new Material(Shader.Find("Skybox/Procedural")) { name = "Sky" };
        LightmapSettings.lightmaps = new[] { new LightmapData { lightmapColor = new Texture2D(4, 2) { name = "Lightmap-0" } } };
        var model = new GameObject("Pump");
        new GameObject("Housing").transform.SetParent(model.transform);
        string path = System.IO.Path.Combine(folder, "Pump.welsania");
        bool saved = false;
        ScriptableObject.CreateInstance<Frontline.Modules.WELSANIA.WELSANIAFileService>().Save(path, model).Then(() => saved = true);
        Assert.True(Player.RunUntil(() => saved, 3000));

        Player.Reset();
        Assert.False(RenderSettings.fog);
        GameObject opened = null;
        Frontline.Modules.WELSANIA.DigitalTwinImporter.LoadLocalDigitalTwin(path, false).Then(root => opened = root);
        Assert.True(Player.RunUntil(() => opened != null, 3000));
        Assert.NotNull(opened.transform.Find("Housing"));
        Assert.Equal((true, new Color(0.3f, 0.5f, 0.7f), 0.02f), (RenderSettings.fog, RenderSettings.fogColor, RenderSettings.fogDensity));
        Assert.Equal("Sky", RenderSettings.skybox.name);
        Assert.Equal((4, 2), (LightmapSettings.lightmaps[0].lightmapColor.width, LightmapSettings.lightmaps[0].lightmapColor.height));
        Assert.Empty(errors);
    }
}
