/*
 * Loads every Addressables asset found under the "Environment Thumbnails" key as
 * EnvironmentThumbnailData and appends each to a shared scriptable list, raising Notify after each
 * addition. Loading happens in two stages: the resource locations for the key are resolved first,
 * then each location gets its own asset load. Each asset-load handle is kept so OnDestroy can
 * unsubscribe from it, remove its asset from the shared list and release it.
 * EnvironmentThumbnailData is a plain asset holding a name, sprite, environment reference and
 * image URL.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace SELVEVIK.Modules.ImmersiveRoom
{
    public class SelectEnvironmentController : MonoBehaviour
    {

        [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<List<EnvironmentThumbnailData>> environmentThumbnails;

        /// <summary>
        /// One handle per started thumbnail load, kept until OnDestroy or the next reload releases
        /// it.
        /// </summary>
        private List<AsyncOperationHandle<EnvironmentThumbnailData>> loadThumbnailsHandles = new();

        private void Awake()
        {
            LoadEnvironmentThumbnails();
        }

        private async void LoadEnvironmentThumbnails()
        {
            // Releases handles from any earlier run before loading again, so a repeated call does
            // not keep old loads alive.
            loadThumbnailsHandles.ForEach(Addressables.Release);
            loadThumbnailsHandles.Clear();

            var locationsLoadHandle = Addressables.LoadResourceLocationsAsync("Environment Thumbnails");
            var locations = await locationsLoadHandle.Task;

            foreach (var location in locations)
            {
                var loadThumbnailHandle = Addressables.LoadAssetAsync<EnvironmentThumbnailData>(location);
                loadThumbnailsHandles.Add(loadThumbnailHandle);
                loadThumbnailHandle.Completed += OnThumbnailLoaded;
            }

            // The locations handle is released once every asset load has started; each load holds
            // its own handle.
            Addressables.Release(locationsLoadHandle);
        }

        private void OnThumbnailLoaded(AsyncOperationHandle<EnvironmentThumbnailData> result)
        {
            if (result.Status == AsyncOperationStatus.Succeeded)
            {
                EnvironmentThumbnailData loadedThumbnail = result.Result;
                environmentThumbnails.Value.Add(loadedThumbnail);
                // Notify runs once per loaded thumbnail, so listeners fire as often as thumbnails
                // arrive.
                environmentThumbnails.Notify();
            }
            else
            {
                Debug.LogError("Failed to load thumbnail.");
            }
        }

        private void OnDestroy()
        {
            // Loaded entries are taken out of the shared list before their assets are unloaded.
            foreach (var handle in loadThumbnailsHandles)
            {
                // Unsubscribing first keeps a load that finishes after this point from adding to
                // the list.
                handle.Completed -= OnThumbnailLoaded;
                // Only succeeded handles have a Result that could be in the list.
                if (handle.IsValid() && handle.Status == AsyncOperationStatus.Succeeded)
                {
                    environmentThumbnails.Value.Remove(handle.Result);
                }
            }
            // Listeners are notified once, after all removals.
            environmentThumbnails.Notify();
            loadThumbnailsHandles.ForEach(Addressables.Release);
            loadThumbnailsHandles.Clear();
        }
    }

    [CreateAssetMenu(menuName = "Scriptable Data/Immersive Room/Environment Thumbnail")]
    public class EnvironmentThumbnailData : ScriptableObject
    {
        public string EnvironmentName;
        public Sprite Thumbnail;
        public AssetReference EnvironmentReference;
        public string ImageUrl;
    }
}
