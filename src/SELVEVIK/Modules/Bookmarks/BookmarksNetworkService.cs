/*
 * Sends the bookmark requests of the active workspace and digital twin to a server route built
 * from their names. Each public method creates a Deferred, passes the request to
 * GenericNetwork<string> with success and error callbacks built from that Deferred, and returns
 * its Promise at once. A text answer is parsed into ResponseBookmarkData with the same type-named
 * JSON settings the local service uses, then resolved. A parse failure or an HTTP error rejects
 * the Promise.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using UnityEngine;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.NetworkManagement.Core;
using Object = UnityEngine.Object;

namespace SELVEVIK.Modules.Bookmarks
{
    [CreateAssetMenu(menuName = "Scriptable Services/Bookmarks Network Service")]
    public class BookmarksNetworkService : ScriptableObject
    {
        [SerializeField] private ScriptableVariable<AppUser> activeUser;
        [SerializeField] private ScriptableVariable<Workspace> activeWorkspace;
        [SerializeField] private ScriptableVariable<string> activeDigitalTwinId;

        private JsonSerializerSettings jsonSettings;
        
        private void OnEnable()
        {
            // TypeNameHandling.All must match what the server echoes back, since answers hold
            // $type names that KnownTypesBinder has to resolve.
            jsonSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All, SerializationBinder = KnownTypesBinder.Instance };
        }

        #region Requests
        private const string bookmarksManagement = "BookmarksManagment";

        /// <summary>
        /// A property rather than a field, so each request uses the workspace name and twin id
        /// current at call time, e.g. "BookmarksManagment/North/T1".
        /// </summary>
        private string BookmarksUrl => $"{bookmarksManagement}/{activeWorkspace.Value.Name}/{activeDigitalTwinId.Value}";

        /// <summary>
        /// The active digital twin's bookmarks that this user may see, in ShortBookmarkData.
        /// </summary>
        public Promise<ResponseBookmarkData> GetAllBookmarks()
        {
            var deferred = new Deferred<ResponseBookmarkData>();
            GenericNetwork<string>.Get(OnAnswer(deferred), OnError(deferred), BookmarksUrl);
            return deferred.Promise;
        }

        /// <summary>
        /// One bookmark in full, in BookmarkData.
        /// </summary>
        public Promise<ResponseBookmarkData> GetBookMark(string bookmarkIdentifier)
        {
            var deferred = new Deferred<ResponseBookmarkData>();
            GenericNetwork<string>.Get(OnAnswer(deferred), OnError(deferred), $"{BookmarksUrl}/{bookmarkIdentifier}");
            return deferred.Promise;
        }

        /// <summary>
        /// Creates the bookmark or replaces the one of its identifier; the answer holds it as stored
        /// and the updated list.
        /// </summary>
        public Promise<ResponseBookmarkData> UpdateBookmark(BookmarkData bookmarkData)
        {
            var deferred = new Deferred<ResponseBookmarkData>();
            GenericNetwork<string>.Put(OnAnswer(deferred), OnError(deferred), BookmarksUrl, ToJson(bookmarkData));
            return deferred.Promise;
        }

        /// <summary>
        /// The answer holds the list without the bookmark.
        /// </summary>
        public Promise<ResponseBookmarkData> DeleteBookmark(string bookmarkIdentifier)
        {
            var deferred = new Deferred<ResponseBookmarkData>();
            GenericNetwork<string>.Delete(OnAnswer(deferred), OnError(deferred), $"{BookmarksUrl}/{bookmarkIdentifier}");
            return deferred.Promise;
        }

        public Promise<ResponseBookmarkData> AddFavorite(string bookmarkIdentifier)
        {
            var deferred = new Deferred<ResponseBookmarkData>();
            // Marking uses POST and unmarking uses DELETE on the same ".../{id}/favorite" route.
            GenericNetwork<string>.Post(OnAnswer(deferred), OnError(deferred), $"{BookmarksUrl}/{bookmarkIdentifier}/favorite");
            return deferred.Promise;
        }

        public Promise<ResponseBookmarkData> RemoveFavorite(string bookmarkIdentifier)
        {
            var deferred = new Deferred<ResponseBookmarkData>();
            GenericNetwork<string>.Delete(OnAnswer(deferred), OnError(deferred), $"{BookmarksUrl}/{bookmarkIdentifier}/favorite");
            return deferred.Promise;
        }

        /// <summary>
        /// The bookmark as the type-named JSON its sync data needs, sent as it is.
        /// </summary>
        private JRaw ToJson(BookmarkData bookmarkData)
        {
            // JRaw makes the already-serialized text, $type fields included, go in as JSON rather
            // than as one escaped string.
            return new JRaw(JsonConvert.SerializeObject(bookmarkData, jsonSettings));
        }

        private Action<string> OnAnswer(Deferred<ResponseBookmarkData> deferred)
        {
            // Resolve stays outside the try, so only a failure to parse the text leads to Reject.
            return text =>
            {
                ResponseBookmarkData response;
                try
                {
                    response = JsonConvert.DeserializeObject<ResponseBookmarkData>(text, jsonSettings);
                }
                catch (Exception e)
                {
                    deferred.Reject(e);
                    return;
                }
                deferred.Resolve(response);
            };
        }

        private static Action<HTTPResponse> OnError(Deferred<ResponseBookmarkData> deferred)
        {
            // A null response means no answer arrived; otherwise the status and body go into the
            // message, e.g. "The bookmarks server answered 404: Not found".
            return response => deferred.Reject(new Exception(response == null
                ? "The bookmarks server did not answer"
                : $"The bookmarks server answered {response.StatusCode}: {response.DataAsText}"));
        }
        #endregion

        /// <summary>
        /// The summaries say which field a request fills, so the other may be null.
        /// </summary>
        public class ResponseBookmarkData
        {
            public List<ShortBookmarkData> ShortBookmarkData;
            public BookmarkData BookmarkData;
        }
    }
}
