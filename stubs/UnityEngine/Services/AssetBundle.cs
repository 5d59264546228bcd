// Stand-in for the Unity engine (UnityEngine.AssetBundle, AssetBundleCreateRequest). A bundle here
// is the "UnityFS" signature followed by the paths of the scenes it holds, one a line in UTF-8 (the
// stand-in's own layout: it holds no other assets). A load ends on the next frame; data without the
// signature, a missing file, or a bundle whose scenes a loaded bundle already holds gives no bundle,
// as in Unity. The scenes themselves load through SceneManager, so the host registers them with
// Player.RegisterScene under their file names. Unloading a bundle leaves its loaded scenes in place.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundle : Object
    {
        private const string Signature = "UnityFS";

        private static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();

        private string[] m_ScenePaths;

        static AssetBundle()
        {
            Player.Resetting += () => s_Loaded.Clear();
        }

        private AssetBundle() { }

        public bool isStreamedSceneAssetBundle => m_ScenePaths.Length > 0;

        public string[] GetAllScenePaths() => (string[])m_ScenePaths.Clone();

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            byte[] data = File.Exists(path) ? File.ReadAllBytes(path) : null;
            if (data == null)
            {
                Debug.LogError($"Unable to open archive file: {path}");
            }
            return Load(data, Path.GetFileName(path));
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => Load(binary, "");

        public void Unload(bool unloadAllLoadedObjects)
        {
            s_Loaded.Remove(this);
            m_Destroyed = true;
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle bundle in s_Loaded.ToArray())
            {
                bundle.Unload(unloadAllObjects);
            }
        }

        private static AssetBundleCreateRequest Load(byte[] data, string name)
        {
            var request = new AssetBundleCreateRequest();
            Player.Post(() =>
            {
                request.assetBundle = FromBytes(data, name);
                request.SetDone();
            });
            return request;
        }

        /// <summary>Reads a bundle's data and keeps it loaded; null when it is not a bundle or its scenes are loaded already.</summary>
        internal static AssetBundle FromBytes(byte[] data, string name)
        {
            if (data == null)
            {
                return null;
            }
            string text = Encoding.UTF8.GetString(data);
            if (!text.StartsWith(Signature, StringComparison.Ordinal))
            {
                Debug.LogError($"Failed to decompress data for the AssetBundle '{name}'.");
                return null;
            }
            string[] scenes = text.Substring(Signature.Length)
                .Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (s_Loaded.Any(b => b.m_ScenePaths.Intersect(scenes).Any()))
            {
                Debug.LogError($"The AssetBundle '{name}' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            var bundle = new AssetBundle { name = name, m_ScenePaths = scenes };
            s_Loaded.Add(bundle);
            return bundle;
        }
    }
}
