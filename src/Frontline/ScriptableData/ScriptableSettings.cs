/*
 * Lazily provides one settings asset per concrete subtype T. The first LoadSettings call takes the
 * first T found under a Resources "Settings" folder, or creates an in-memory instance when none
 * exists. It then caches that asset for later calls.
 */
using UnityEngine;

namespace Frontline.ScriptableData
{
    public abstract class ScriptableSettings<T> : ScriptableObject where T : ScriptableSettings<T>
    {
        /// <summary>
        /// Static per closed generic type, so each settings subclass keeps its own cached instance.
        /// </summary>
        static T settingsInsance;

        protected abstract string GetDisplayName();

        public static T LoadSettings()
        {
            if (settingsInsance == null) 
            { 
                FindOrCreateInstance();
            }
            return settingsInsance;
        }

        public static string DisplayName => LoadSettings().GetDisplayName();

        static void FindOrCreateInstance()
        {
            var availableResources = Resources.LoadAll<T>("Settings");
            if (availableResources.Length == 0)
            {
                CreateNewInstance();
                return;
            }
            HandleExistingInstance(availableResources);
        }

        static void CreateNewInstance() =>
            settingsInsance = CreateInstance<T>();

        static void HandleExistingInstance(T[] availableResources)
        {
            settingsInsance = availableResources[0];
        }
    }
}
