/*
 * Shares one template GameObject per digital twin path and hands out active clones of it.
 * TryLoadingCache waits frame by frame while WaitingForCache reports the path, ensures an entry
 * exists, and clones its template when one is set; CacheObject registers each instance and ties
 * RemoveCacheAttempt to its destruction.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Frontline.Modules.WELSANIA
{
    public static partial class DigitalTwinImporterCacheUtils
    {
        /// <summary>
        /// Keyed by path; an entry can exist with a null Cache, and then TryLoadingCache returns
        /// None.
        /// </summary>
        private static readonly Dictionary<string, CacheGameObjectData> CachedDigitalTwins = new Dictionary<string, CacheGameObjectData>();

        private class CacheGameObjectData
        {
            public GameObject Cache;
            public int InstancesCount;
        }

        internal static async UniTask<Option<GameObject>> TryLoadingCache(string path, System.Threading.CancellationToken cancellationToken)
        {
            while (WaitingForCache(path))
            {
                // A cancelled token ends the wait with OperationCanceledException.
                await UniTask.NextFrame(PlayerLoopTiming.Update, cancellationToken);
            }
            
            CachePath(path, cancellationToken);
            if (string.IsNullOrWhiteSpace(path) || !CachedDigitalTwins.TryGetValue(path, out var cache)) return Option.None;
            // Blank paths are skipped by CachePath and leave no entry, so they return None above.
            if (cache is {Cache: null}) return Option.None;
            
            // Instantiate copies the template's active state, so the clone is switched on
            // explicitly after being registered.
            var cachedDigitalTwin = Object.Instantiate(cache.Cache);
            CacheObject(path, cachedDigitalTwin);
            cachedDigitalTwin.SetActive(true);
            
            return cachedDigitalTwin;
        }

        private static void CachePath(string path, System.Threading.CancellationToken cancellationToken)
        {
            if (string.IsNullOrWhiteSpace(path)) return;
            if (CachedDigitalTwins.ContainsKey(path)) return;
            CachedDigitalTwins[path] = new CacheGameObjectData();
        }

        private static Action<CacheGameObjectData> RemoveCache(string path)
        {
            return data =>
            {
                // Each destroyed instance lowers the count: from 2, the first call keeps the
                // template and the second destroys it and removes the path, so a later load
                // creates a fresh entry.
                data.InstancesCount--;
                
                if (data.InstancesCount > 0) return;
                    
                Object.Destroy(data.Cache);
                CachedDigitalTwins.Remove(path);
            };
        }

        internal static void CacheObject(string path, GameObject gameObject)
        {
            AddToCache(path, gameObject);
            // The token cancels when the instance is destroyed, which triggers the removal attempt
            // for this path.
            gameObject.GetCancellationTokenOnDestroy().Register(() => RemoveCacheAttempt(path));
        }
    }
}
