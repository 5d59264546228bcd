// Stand-in for Unity Addressables (UnityEngine.AddressableAssets.Addressables, AssetReference,
// IResourceLocation): loads and instantiates the program's assets by address. A host (the start or
// a test) registers an asset under an address and its labels with Addressables.Register; an address
// nobody registered resolves through Resources.Load(address). Operations complete on the next frame
// of the player loop. Not the real package.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;
using UnityEngine.StandIn;

namespace UnityEngine.ResourceManagement.ResourceLocations
{
    /// <summary>Where an asset stands: its address (PrimaryKey).</summary>
    public interface IResourceLocation
    {
        string PrimaryKey { get; }

        string InternalId { get; }

        Type ResourceType { get; }
    }
}

namespace UnityEngine.AddressableAssets
{
    /// <summary>A serialized reference to an addressable asset: its address.</summary>
    [Serializable]
    public class AssetReference
    {
        [SerializeField] private string m_AssetGUID = "";

        public AssetReference()
        {
        }

        public AssetReference(string guid)
        {
            m_AssetGUID = guid;
        }

        public string AssetGUID => m_AssetGUID;
    }

    public static class Addressables
    {
        private sealed class Entry
        {
            public Object Asset;
            public readonly HashSet<string> Labels = new HashSet<string>();
        }

        private sealed class Location : IResourceLocation
        {
            public Location(string address, Type type)
            {
                PrimaryKey = address;
                ResourceType = type;
            }

            public string PrimaryKey { get; }

            public string InternalId => PrimaryKey;

            public Type ResourceType { get; }
        }

        private static readonly Dictionary<string, Entry> s_Entries = new Dictionary<string, Entry>();

        static Addressables()
        {
            Player.Resetting += () => s_Entries.Clear();
        }

        #region Host

        /// <summary>Makes the asset loadable under the address, and under each label.</summary>
        public static void Register(string address, Object asset, params string[] labels)
        {
            if (!s_Entries.TryGetValue(address, out Entry entry))
            {
                entry = new Entry();
                s_Entries[address] = entry;
            }
            entry.Asset = asset;
            entry.Labels.UnionWith(labels ?? new string[0]);
        }

        #endregion

        /// <summary>Loads the asset at the address (or location).</summary>
        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            return Start<TObject>(() => (TObject)(object)Resolve(AddressOf(key), typeof(TObject)));
        }

        /// <summary>Loads the GameObject at the address and instantiates it.</summary>
        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Transform parent = null, bool instantiateInWorldSpace = false, bool trackHandle = true)
        {
            GameObject instance = null;
            AsyncOperationHandle<GameObject> handle = Start(() =>
            {
                GameObject prefab = (GameObject)Resolve(AddressOf(key), typeof(GameObject));
                instance = Object.Instantiate(prefab, parent, instantiateInWorldSpace);
                return instance;
            });
            handle.Operation.OnRelease = () => Object.Destroy(instance);
            return handle;
        }

        /// <summary>The locations of the assets registered under the label (or address); an empty list when there are none.</summary>
        public static AsyncOperationHandle<IList<IResourceLocation>> LoadResourceLocationsAsync(object key, Type type = null)
        {
            string label = AddressOf(key);
            return Start<IList<IResourceLocation>>(() => s_Entries
                .Where(pair => (pair.Key == label || pair.Value.Labels.Contains(label)) && (type == null || type.IsInstanceOfType(pair.Value.Asset)))
                .Select(pair => (IResourceLocation)new Location(pair.Key, pair.Value.Asset.GetType()))
                .ToList());
        }

        /// <summary>Releases the handle: an instantiated object is destroyed; the handle is no longer valid.</summary>
        public static void Release<TObject>(AsyncOperationHandle<TObject> handle)
        {
            if (!handle.IsValid())
            {
                Debug.LogError("Addressables.Release was called on an invalid operation handle.");
                return;
            }
            handle.Operation.Released = true;
            handle.Operation.OnRelease?.Invoke();
        }

        private static AsyncOperationHandle<TObject> Start<TObject>(Func<TObject> load)
        {
            AddressableOperation<TObject> operation = new AddressableOperation<TObject>();
            Player.Post(() =>
            {
                if (operation.Released)
                {
                    return;
                }
                TObject result;
                try
                {
                    result = load();
                }
                catch (Exception exception)
                {
                    operation.Complete(default, exception);
                    return;
                }
                operation.Complete(result, null);
            });
            return new AsyncOperationHandle<TObject>(operation);
        }

        private static string AddressOf(object key) => key is IResourceLocation location ? location.PrimaryKey : key?.ToString();

        private static Object Resolve(string address, Type type)
        {
            Object asset = address != null && s_Entries.TryGetValue(address, out Entry entry) ? entry.Asset : null;
            if (asset == null && address != null)
            {
                asset = Resources.Load(address, typeof(Object).IsAssignableFrom(type) ? type : typeof(Object));
            }
            if (asset == null || !type.IsInstanceOfType(asset))
            {
                throw new InvalidKeyException("InvalidKeyException: No Location found for Key=" + address + ", Type=" + type);
            }
            return asset;
        }
    }

    public class InvalidKeyException : Exception
    {
        public InvalidKeyException(string message) : base(message)
        {
        }
    }
}
