using SELVEVIK.FunctionalPatterns;
using UnityEngine;

namespace Frontline.Modules.WELSANIA
{
    public static partial class DigitalTwinImporterCacheUtils
    {
        /// <summary>
        /// True while another load of this path holds the entry and has not stored its template
        /// yet.
        /// </summary>
        private static bool WaitingForCache(string path)
        {
            return CachedDigitalTwins.TryGetValue(path, out var data) && data.Cache == null;
        }

        /// <summary>
        /// The first object stored for a path becomes its template; every later one is a copy and
        /// counts as an instance.
        /// </summary>
        private static void AddToCache(string path, GameObject gameObject)
        {
            if (!CachedDigitalTwins.TryGetValue(path, out var data))
            {
                CachedDigitalTwins[path] = data = new CacheGameObjectData();
            }

            if (data.Cache == null)
            {
                data.Cache = gameObject;
                return;
            }

            data.InstancesCount++;
        }

        /// <summary>
        /// Called when a load fails or a cached object is destroyed. An entry whose template is
        /// missing (the load failed, or the template is gone) is dropped, so waiting loads go on;
        /// otherwise one instance is released.
        /// </summary>
        internal static void RemoveCacheAttempt(string path)
        {
            CachedDigitalTwins.LookUp(path).Do(data =>
            {
                if (data.Cache == null)
                {
                    CachedDigitalTwins.Remove(path);
                    return;
                }

                RemoveCache(path)(data);
            });
        }
    }
}
