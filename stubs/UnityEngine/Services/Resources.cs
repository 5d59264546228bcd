// Stand-in for the Unity engine (UnityEngine.Resources, TextAsset): assets ship as files in the
// Resources folder next to the program (Player.ResourcesPath). "<path>.json" is a ScriptableObject:
// a new instance of the type its "$type" field names (assembly-qualified; the project's assembly is
// FusionSDK), or else of the requested type, filled with JsonUtility's rules. Any other file is a
// TextAsset. LoadAll takes only the JSON assets whose "$type" fits. What the host hands in through
// Player.AddResource (such as a prefab built in code) comes first. A loaded asset is kept and handed
// out again until it is unloaded, destroyed or the player is reset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] content;

        public TextAsset() : this("") { }

        public TextAsset(string text)
        {
            content = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] bytes)
        {
            content = bytes;
        }

        public string text => Encoding.UTF8.GetString(content);
        public byte[] bytes => content;

        public override string ToString() => text;
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> added = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            if (added.TryGetValue(path, out var given) && given != null)
            {
                return Fit(given, systemTypeInstance);
            }
            if (loaded.TryGetValue(path, out var kept) && kept != null && systemTypeInstance.IsInstanceOfType(kept))
            {
                return kept;
            }

            var asset = Read(path, systemTypeInstance);
            if (asset != null)
            {
                loaded[path] = asset;
            }
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            path = Normalize(path);
            var found = new List<T>();
            foreach (var pair in added)
            {
                if (IsUnder(pair.Key, path) && Fit(pair.Value, typeof(T)) is T asset)
                {
                    found.Add(asset);
                }
            }

            string folder = Path.Combine(Player.ResourcesPath, path);
            if (Directory.Exists(folder))
            {
                foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    string relative = Normalize(Path.ChangeExtension(Path.GetRelativePath(Player.ResourcesPath, file), null));
                    bool fits = typeof(T).IsAssignableFrom(typeof(TextAsset))
                        || Path.GetExtension(file) == ".json" && DeclaredType(File.ReadAllText(file)) is Type type && typeof(T).IsAssignableFrom(type);
                    if (fits && !added.ContainsKey(relative) && Load(relative, typeof(T)) is T asset)
                    {
                        found.Add(asset);
                    }
                }
            }
            return found.ToArray();
        }

        /// <summary>Forgets the assets that were loaded: the next Load reads them again.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            loaded.Clear();
            var operation = new AsyncOperation();
            operation.SetDone();
            return operation;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var key in loaded.Where(pair => ReferenceEquals(pair.Value, assetToUnload)).Select(pair => pair.Key).ToList())
            {
                loaded.Remove(key);
            }
        }

        internal static void Add(string path, Object asset) => added[Normalize(path)] = asset;

        internal static void ClearCache()
        {
            added.Clear();
            loaded.Clear();
        }

        private static string Normalize(string path) => path.Replace('\\', '/').Trim('/');

        private static bool IsUnder(string assetPath, string folder) =>
            folder.Length == 0 || assetPath.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase);

        /// <summary>A prefab (GameObject) asked for by one of its components gives that component.</summary>
        private static Object Fit(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset))
            {
                return asset;
            }
            if (asset is GameObject gameObject && typeof(Component).IsAssignableFrom(type))
            {
                return gameObject.GetComponent(type);
            }
            return null;
        }

        private static Object Read(string path, Type type)
        {
            string file = Path.Combine(Player.ResourcesPath, path);
            string folder = Path.GetDirectoryName(file);
            if (!Directory.Exists(folder))
            {
                return null;
            }
            string[] files = Directory.GetFiles(folder, Path.GetFileName(file) + ".*");
            string json = files.FirstOrDefault(f => Path.GetExtension(f) == ".json");

            Object asset = null;
            if (json != null && !typeof(TextAsset).IsAssignableFrom(type))
            {
                string text = File.ReadAllText(json);
                Type assetType = DeclaredType(text) ?? type;
                if (typeof(ScriptableObject).IsAssignableFrom(assetType) && !assetType.IsAbstract && type.IsAssignableFrom(assetType))
                {
                    // As the engine loads an asset: fields filled first, then Awake and OnEnable.
                    var scriptable = (ScriptableObject)Activator.CreateInstance(assetType, true);
                    Serializer.FillDefaults(scriptable);
                    JsonUtility.FromJsonOverwrite(text, scriptable);
                    scriptable.name = Path.GetFileName(path);
                    scriptable.Awaken();
                    asset = scriptable;
                }
            }
            if (asset == null && files.Length > 0 && type.IsAssignableFrom(typeof(TextAsset)))
            {
                asset = new TextAsset(File.ReadAllBytes(json ?? files[0])) { name = Path.GetFileName(path) };
            }
            return asset;
        }

        /// <summary>The type a JSON asset's "$type" field names, or null.</summary>
        private static Type DeclaredType(string json)
        {
            try
            {
                string name = JObject.Parse(json)["$type"]?.ToString();
                return name == null ? null : Type.GetType(name, true);
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }
    }
}
