using Cysharp.Threading.Tasks;
using Frontline.Data;
using Frontline.ScriptableData.Events;
using SELVEVIK.Modules.ImmersiveRoom;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace Your.Namespace.Here.UniqueStringHereToAvoidNamespaceConflicts.Grids
{ 
	[Serializable]
	public class ImmersiveRoomPageGridParams : Com.TheFallenGames.OSA.CustomAdapters.GridView.GridParams // This holds references to UI components and gameobjects and is marked as [Serializable] so that you can set the references from the Unity Editor.
	{
		public ImmersiveRoomPageGridParams() : base() { }
	}

    /// <summary>
    /// Grid of room thumbnails. Items arrive through changeImmersiveRoomPageGridDataEvent, and
    /// clicks and context-menu requests go back out as scriptable events.
    /// </summary>
    public class ImmersiveRoomPageGrid : Com.TheFallenGames.OSA.CustomAdapters.GridView.GridAdapter<ImmersiveRoomPageGridParams, ImmersiveRoomPageGridViewerHolder>
	{
        #region event declaration

        [SerializeField] private ScriptableEventListener<List<ImmersiveRoomPropertiesShortData>> changeImmersiveRoomPageGridDataEvent;
        [SerializeField] private ScriptableEventInvoker<ImmersiveRoomPropertiesShortData> onImmersiveRoomThumbnailClickedEvent;
		[SerializeField] private ScriptableEventInvoker<ImmersiveRoomPropertiesShortData> openImmersiveRoomItemContextMenuEvent;
		[SerializeField] private ScriptableEventInvoker<string, Texture2D> immersiveRoomThumbnailImageLoadedEvent;

        #endregion

        /// <summary>
        /// Keyed by the file-name part of the thumbnail URL, not the whole URL, so two URLs ending
        /// in the same file name share one texture. Entries are never removed.
        /// </summary>
        private readonly Dictionary<string, Texture2D> thumbnailCache = new Dictionary<string, Texture2D>();
		private	Com.TheFallenGames.OSA.DataHelpers.SimpleDataHelper<ImmersiveRoomPropertiesShortData> Data { get; set; }

        #region OSA implementation

        protected override void Start()
        {
            // Data is created before base.Start and SetItems is subscribed only afterwards, so
            // SetItems always runs with Data already set.
            Data = new Com.TheFallenGames.OSA.DataHelpers.SimpleDataHelper<ImmersiveRoomPropertiesShortData>(this, true);
            base.Start();
            changeImmersiveRoomPageGridDataEvent += SetItems;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            changeImmersiveRoomPageGridDataEvent -= SetItems;
        }

        /// <summary>
        /// Called for new and recycled cells alike. The handlers are assigned again on each binding
        /// so they capture the model now shown.
        /// </summary>
        protected override void UpdateCellViewsHolder(ImmersiveRoomPageGridViewerHolder newOrRecycled)
        {
            var model = Data[newOrRecycled.ItemIndex];
            var item = newOrRecycled.viewer; 
            item.Draw(model);

            // The UniTaskVoid is not awaited, so binding finishes while the download is still
            // running.
            HandleThumbnailImage(model, item);

            item.SetOnClick(() => OnRoomClicked(model));
			item.SetOnContextMenuOpened(() => OnContextMenuClicked(model));
		}

		private async UniTaskVoid HandleThumbnailImage(ImmersiveRoomPropertiesShortData model, ImmersiveRoomItemThumbnailViewer thumbnailViewer)
		{
            // Load image from url if any
            if (model.ThumbnailUrl == null) // No thumbnail
            {
                thumbnailViewer.DrawDefaultThumbnail();
                return;
            }

            // For example, ".../rooms/thumb.png" gives "thumb.png", which is the cache key.
            var filename = Path.GetFileName(model.ThumbnailUrl);
            if (thumbnailCache.TryGetValue(filename, out Texture2D cachedImage)) // Already downloaded => Show from cache
            {
                thumbnailViewer.DrawThumbnail(cachedImage);
                return;
            }

            // The default image stays on the cell while the request runs, and also if it fails.
            thumbnailViewer.DrawDefaultThumbnail();
            using (UnityWebRequest request = UnityWebRequestTexture.GetTexture(model.ThumbnailUrl))
            {
                // Send the web request
                await request.SendWebRequest().ToUniTask();

                // Handle errors
                if (request.result != UnityWebRequest.Result.Success)
                {
                    Debug.LogError($"Failed to load thumbnail image from {model.ThumbnailUrl}: {request.error}");
                    return;
                }

                Texture2D originalTexture = DownloadHandlerTexture.GetContent(request);
                // Only the texture returned by LimitTextureSize with limit 512 is cached and
                // reported. The downloaded original is destroyed when a smaller copy replaced it.
                Texture2D downloadedTexture = TextureExtensions.LimitTextureSize(originalTexture, 512);
                if (downloadedTexture != originalTexture) UnityEngine.Object.Destroy(originalTexture);
                
                // The texture is not drawn on thumbnailViewer here. It appears through listeners
                // of the loaded event, or when a later binding hits the cache.
                OnImageLoaded(downloadedTexture, Path.GetFileName(model.ThumbnailUrl));
            }
        }

        /// <summary>
        /// The url parameter receives the file name used as the cache key, not the full URL.
        /// </summary>
        private void OnImageLoaded(Texture2D texture, string url)
        {
            thumbnailCache[url] = texture;
            immersiveRoomThumbnailImageLoadedEvent.Invoke(url, texture);
        }

		#endregion

		private void OnRoomClicked(ImmersiveRoomPropertiesShortData data)
		{
            onImmersiveRoomThumbnailClickedEvent.Invoke(data);
		}

        private void OnContextMenuClicked(ImmersiveRoomPropertiesShortData data)
        {
            openImmersiveRoomItemContextMenuEvent.Invoke(data);
        }

        /// <summary>
        /// Replaces the whole item list. Refresh then rebinds the visible cells to the new data.
        /// </summary>
        private void SetItems(IList<ImmersiveRoomPropertiesShortData> items)
        {
            /* With this (implicit, SimpleDataHelper) approach, we should call the following method whenever the data changes, to update the count. 
             * Can be used for both ListView and GridView after being passed as IList<T> or even array/List, which implicitly converts to IList<T> */
            Data.ResetItems(items, false);

            /* Calling this only makes sense if we just changed the underlying data, without manipulating the viewsHolders (items' views);
             * Otherwise, we should remove this call. */
            Refresh();
        }
	}
}
