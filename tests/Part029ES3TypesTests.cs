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
/// Part 029: a digital twin's scene saved and loaded through its Easy Save types.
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
}
