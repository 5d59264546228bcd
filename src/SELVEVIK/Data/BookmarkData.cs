/*
 * Defines the bookmark records: the full BookmarkData with camera pose, permission flags and
 * attached sync data; ShortBookmarkData, a listing summary made from it by implicit conversion;
 * and BookmarkSyncMessage, which carries a bookmark's original sync data. Vector3 fields go
 * through Vector3Converter when serialized with Newtonsoft.Json. Received BookmarkSyncMessage
 * instances reach listeners through one static event shared by every instance, so each listener
 * hears the messages of every bookmark.
 */
using System;
using System.Collections.Generic;
using SELVEVIK.Data.Users;
using SELVEVIK.Runtime.JsonUtils;
using Newtonsoft.Json;
using UnityEngine;

namespace SELVEVIK.Data
{
    public class BookmarkData
    {
        public string Identifier;
        public string BookmarkName;
        public string DigitalTwinId;
        public AppUserShort Owner;

        [JsonConverter(typeof(Vector3Converter))]
        public Vector3 CameraPosition;

        [JsonConverter(typeof(Vector3Converter))]
        public Vector3 CameraRotation;
        public float CameraDistance;
        public DateTime LastUpdate;
        public bool IsFavorite;
        public bool IsPublic;
        public bool CanEdit;
        public bool CanDelete;
        public bool CanMakePublic;
        public string SearchField;
        public List<IPersistentSyncData> SyncDataList;

        /// <summary>
        /// Copies field by field, so Owner and SyncDataList are references shared with other: both
        /// bookmarks hold the same AppUserShort and the same list instance, and changes to that
        /// list show in both.
        /// </summary>
        public BookmarkData(BookmarkData other)
        {
            Identifier = other.Identifier;
            BookmarkName = other.BookmarkName;
            DigitalTwinId = other.DigitalTwinId;
            Owner = other.Owner;
            CameraPosition = other.CameraPosition;
            CameraRotation = other.CameraRotation;
            CameraDistance = other.CameraDistance;
            LastUpdate = other.LastUpdate;
            IsFavorite = other.IsFavorite;
            IsPublic = other.IsPublic;
            CanEdit = other.CanEdit;
            CanDelete = other.CanDelete;
            SyncDataList = other.SyncDataList;
            SearchField = other.SearchField;
            CanMakePublic = other.CanMakePublic;
        }

        public BookmarkData()
        {
        }
    }

    [Serializable]
    public class ShortBookmarkData
    {
        public string Identifier;
        public string BookmarkName;
        public DateTime LastUpdate;
        public AppUserShort Owner;
        public bool IsPublic;
        public bool IsFavorite;
        public bool CanEdit;
        public bool CanDelete;
        public bool CanMakePublic;

        public string SearchField;

        /// <summary>
        /// Keeps only the listing fields; DigitalTwinId, the camera pose and SyncDataList are
        /// dropped. A null bookmarkData throws NullReferenceException here.
        /// </summary>
        public static implicit operator ShortBookmarkData(BookmarkData bookmarkData)
        {
            return new ShortBookmarkData()
                   {
                       Identifier       = bookmarkData.Identifier,
                       BookmarkName     = bookmarkData.BookmarkName,
                       LastUpdate       = bookmarkData.LastUpdate,
                       Owner            = bookmarkData.Owner,
                       IsPublic         = bookmarkData.IsPublic,
                       IsFavorite       = bookmarkData.IsFavorite,
                       CanEdit          = bookmarkData.CanEdit,
                       CanDelete        = bookmarkData.CanDelete,
                       CanMakePublic    = bookmarkData.CanMakePublic,
                       SearchField = bookmarkData.SearchField,
                   };
        }
    }

    public class BookmarkSyncMessage : IPersistentSyncData
    {
        /// <summary>
        /// Static and shared by all instances; Connect subscribes to it, and OnDataReceived raises
        /// it with the message that arrived.
        /// </summary>
        public static event Action<BookmarkSyncMessage> DataReceivedEvent;

        [JsonConverter(typeof(Vector3Converter))]
        public Vector3 originalParentPosition;

        [JsonConverter(typeof(Vector3Converter))]
        public Vector3 originalParentRotation;

        [JsonConverter(typeof(Vector3Converter))]
        public Vector3 originalPosition;

        /// <summary>
        /// Both identifiers start as the bookmark identifier, so SceneObjectIdentifier equals
        /// BookMarkIdentifier unless it is changed later through its setter.
        /// </summary>
        public BookmarkSyncMessage(string bookMarkIdentifier)
        {
            BookMarkIdentifier = bookMarkIdentifier;
            SceneObjectIdentifier = bookMarkIdentifier;
        }

        public void OnDataReceived( )
        {
            DataReceivedEvent?.Invoke(this);
        }

        public string BookMarkIdentifier { get; set; }

        /// <summary>
        /// Each list item is read through PersistentSyncDataConverter, so each one needs a "$type"
        /// naming a concrete IPersistentSyncData type.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(PersistentSyncDataConverter))]
        public List<IPersistentSyncData> OriginalSyncDataList { get; set; }
        public bool UndoBookmark { get; set; }
        
        public string ImmersiveRoomId { get; set; }
        public string SceneObjectIdentifier { get; set; }
        public DateTime LastUpdate { get; set; }
        public bool IsExtracting { get; set; }
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Subscribes action and registers its removal on the MonoBehaviour's
        /// destroyCancellationToken, so the handler is dropped when that object is destroyed and
        /// the static event no longer holds it.
        /// </summary>
        public static void Connect(MonoBehaviour monoBehaviour, Action<BookmarkSyncMessage> action)
        {
            DataReceivedEvent += action;
            monoBehaviour.destroyCancellationToken.Register( ( ) => DataReceivedEvent -= action );
        }
    }
}
