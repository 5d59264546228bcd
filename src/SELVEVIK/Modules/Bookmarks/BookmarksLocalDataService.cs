/*
 * Keeps bookmarks for the active workspace and digital twin in Easy Save (ES3) files, reading the
 * active user, workspace and twin id from scriptable variables on every call. Each bookmark is
 * stored twice under the same key: its full data as type-named JSON in one file, and a
 * ShortBookmarkData summary in a "_short" file. Private files sit in a folder named after a hash
 * of the user id, while public ones skip that folder. TryLoadAllBookmarks reads only the short
 * files, merges private and public entries and sorts them. TryLoadLocalBookmark reads the full
 * file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;

namespace SELVEVIK.Modules.Bookmarks
{
    [CreateAssetMenu(menuName = "Scriptable Services/Bookmarks Local Data Service")]
    public class BookmarksLocalDataService : ScriptableObject
    {
        /// <summary>
        /// Read at call time, so paths and keys follow whichever user, workspace and twin are
        /// active at that moment.
        /// </summary>
        [SerializeField] private ScriptableVariable<AppUser> activeUser;
        [SerializeField] private ScriptableVariable<Workspace> activeWorkspace;
        [SerializeField] private ScriptableVariable<string> activeDigitalTwinId;

        /// <summary>
        /// {0} is the Workspace formatted with its string form, {1} the hashed user id and {2} the
        /// twin id; the public patterns leave out the user folder, so every user of a workspace
        /// shares one public file per twin.
        /// </summary>
        private const string PRIVATE_BOOKMARK_FILE_PATH = "Bookmarks/Local/{0}/{1}/{2}.json";
        private const string PRIVATE_BOOKMARK_SHORT_FILE_PATH = "Bookmarks/Local/{0}/{1}/{2}_short.json";
        private const string PUBLIC_BOOKMARK_FILE_PATH = "Bookmarks/Local/{0}/{1}.json";
        private const string PUBLIC_BOOKMARK_SHORT_FILE_PATH = "Bookmarks/Local/{0}/{1}_short.json";
        private const string DEBUG_TAG = "---BookmarksLocalDataController---";

        private JsonSerializerSettings jsonSettings;
        
        private void OnEnable()
        {
            // Built here so it exists before any call; TypeNameHandling.All writes $type names and
            // KnownTypesBinder resolves them, so subclassed bookmark data keeps its concrete type
            // across a save and load.
            jsonSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All, SerializationBinder = KnownTypesBinder.Instance };
            
        }
        
        public Option<List<ShortBookmarkData> > TryLoadAllBookmarks()
        {
            // Private paths are built first and then overwritten when the bookmark is public, so
            // both cases share one code path.
            int encryptedUserId = EncryptUserId(activeUser.Value.id);
            string privateFilePath = string.Format(
                PRIVATE_BOOKMARK_SHORT_FILE_PATH, activeWorkspace.Value, encryptedUserId,
                activeDigitalTwinId.Value);
            string publicFilePath = string.Format(
                PUBLIC_BOOKMARK_SHORT_FILE_PATH, activeWorkspace.Value, activeDigitalTwinId.Value);

            try
            {
                var bookmarks = LoadBookmarks(privateFilePath, publicFilePath);
                // An empty merged list returns None rather than an empty list, so callers get one
                // "nothing found" case.
                if (FoundBookmarks(bookmarks))
                {
                    Debug.Log($"{DEBUG_TAG} Found bookmarks in local storage");
                    return bookmarks;
                }
                else
                {
                    Debug.Log($"{DEBUG_TAG} No bookmarks found in local storage");
                    return Option.None;
                }
            }
            catch (Exception e)
            {
                Debug.LogError($"{DEBUG_TAG} Failed to load all bookmarks from local storage");
                return Option.None;
            }
        }

        public void TryDeleteLocalBookmark(string bookmarkId, bool isPublic)
        {
            int encryptedUserId = EncryptUserId(activeUser.Value.id);
            string privateFilePath = string.Format(
                PRIVATE_BOOKMARK_SHORT_FILE_PATH, activeWorkspace.Value, encryptedUserId,
                activeDigitalTwinId.Value);
            
            if(isPublic)privateFilePath = string.Format(
                PUBLIC_BOOKMARK_SHORT_FILE_PATH, activeWorkspace.Value, activeDigitalTwinId.Value);

            try
            {
                // Keys use Workspace.Name while paths use the Workspace's string form; for
                // workspace Name "North", twin "T1" and bookmark "B7" the key is "North_T1_B7".
                // This removes the key from the short file of the chosen scope.
                ES3.DeleteKey(
                    activeWorkspace.Value.Name + "_" + activeDigitalTwinId.Value + "_" + bookmarkId,
                    privateFilePath);
                Debug.Log($"{DEBUG_TAG} Successfully deleted bookmark from local storage");
            }
            catch(Exception e)
            {
                Debug.LogError($"{DEBUG_TAG} Failed to delete bookmark from local storage");
            }
            
        }
        
        public Option<BookmarkData> TryLoadLocalBookmark(string bookmarkId, bool isPublic)
        {
            int encryptedUserId = EncryptUserId(activeUser.Value.id);
            string privateFilePath = string.Format(
                PRIVATE_BOOKMARK_FILE_PATH, activeWorkspace.Value, encryptedUserId, activeDigitalTwinId.Value);

            if(isPublic)privateFilePath = string.Format(
                PUBLIC_BOOKMARK_FILE_PATH, activeWorkspace.Value, activeDigitalTwinId.Value);

            try
            {
                // The full JSON comes from the non-short file, so this matches what
                // TrySaveLocalBookmark wrote under the same key.
                var bookmarkJson = ES3.Load<string>(
                    activeWorkspace.Value.Name + "_" + activeDigitalTwinId.Value + "_" + bookmarkId,
                    privateFilePath);
                // A null or empty string is treated as absent before the JSON parser is reached.
                if (string.IsNullOrEmpty(bookmarkJson))
                {
                    Debug.Log($"{DEBUG_TAG} bookmark not found in local storage");
                    return Option.None;
                }
                // The same settings as saving are needed so the $type names resolve back to the
                // stored types.
                var bookmark = JsonConvert.DeserializeObject<BookmarkData>(bookmarkJson, jsonSettings);
                Debug.Log($"{DEBUG_TAG} Successfully loaded bookmark from local storage");
                return bookmark;
                

            }
            catch (Exception e)
            {
                Debug.Log($"{DEBUG_TAG} Failed to load bookmark from local storage");
                return Option.None;
            }
        }

        public void TrySaveLocalBookmark(BookmarkData bookmarkData)
        {
            int encryptedUserId = EncryptUserId(activeUser.Value.id);
            string privateFilePath = string.Format(
                PRIVATE_BOOKMARK_FILE_PATH, activeWorkspace.Value, encryptedUserId, activeDigitalTwinId.Value);
            string privateShortFilePath = string.Format(
                PRIVATE_BOOKMARK_SHORT_FILE_PATH, activeWorkspace.Value, encryptedUserId,
                activeDigitalTwinId.Value);
            
            if (bookmarkData.IsPublic)
            {
                privateFilePath = string.Format(PUBLIC_BOOKMARK_FILE_PATH, activeWorkspace.Value,
                    activeDigitalTwinId.Value);
                privateShortFilePath = string.Format(PUBLIC_BOOKMARK_SHORT_FILE_PATH, activeWorkspace.Value,
                    activeDigitalTwinId.Value);
            }

            string json = JsonConvert.SerializeObject(bookmarkData, jsonSettings);
            // Summary written to the short file, which TryLoadAllBookmarks lists without opening
            // the full JSON.
            ShortBookmarkData shortBookmarkData = bookmarkData;
            var saveKey = activeWorkspace.Value.Name + "_" + activeDigitalTwinId.Value + "_" +
                        bookmarkData.Identifier;
            SaveBookmarkData(saveKey, privateFilePath, shortBookmarkData, privateShortFilePath, json);
        }

        private void SaveBookmarkData(string saveKey, string filePath,ShortBookmarkData shortBookmarkData, string shortFilePath, string json = "")
        {
            try
            {
                // With the default empty json only the short entry is written;
                // TrySaveLocalBookmark always passes JSON, so both files get the key.
                if (!string.IsNullOrEmpty(json))
                {
                    ES3.Save(saveKey, json, filePath);
                }
                
                ES3.Save(saveKey, shortBookmarkData, shortFilePath);
                Debug.Log($"{DEBUG_TAG} Successfully saved bookmark to local storage");
            }
            catch (Exception e)
            {
                Debug.Log($"{DEBUG_TAG} Failed to save bookmark to local storage");
            }
        }

        private List<ShortBookmarkData> LoadBookmarks(string privateFilePath, string publicFilePath) {
            var loadedBookmarkList = new List<ShortBookmarkData>();

            // Guests never get private bookmarks, so only the public file is read for them.
            if (!activeUser.Value.IsGuest) 
            { 
                var privateBookmarkData = LoadBookmarkData(privateFilePath);
                loadedBookmarkList.AddRange(privateBookmarkData);
            }

            var publicBookmarkData = LoadBookmarkData(publicFilePath);
            loadedBookmarkList.AddRange(publicBookmarkData);

            loadedBookmarkList = SortList(loadedBookmarkList);

            return loadedBookmarkList;
        }
        
        private List<ShortBookmarkData> SortList(List<ShortBookmarkData> shortBookmarkDataList) {
            if (shortBookmarkDataList.Count > 0)
            {
                // Favorites come first, then newest LastUpdate first; with A(favorite, Monday),
                // B(not, Friday) and C(favorite, Wednesday) the order is C, A, B.
                shortBookmarkDataList = shortBookmarkDataList.OrderByDescending(x => x.IsFavorite).ThenByDescending(x => x.LastUpdate).ToList();
            }
            return shortBookmarkDataList;
        }
        
        private List<ShortBookmarkData> LoadBookmarkData(string path)
        {
            // A file that was never written gives an empty list instead of letting ES3 fail on it.
            if (!ES3.FileExists(path))
            {
                return new List<ShortBookmarkData>();
            }

            // Every key in the file is taken as one bookmark, so the file must hold only
            // ShortBookmarkData entries.
            return ES3.GetKeys(path)
                .Select(key => ES3.Load<ShortBookmarkData>(key, path))
                .ToList();
        }
  
        private int EncryptUserId(string userId) {
            // The hash of the id names the private folder, so the same id must hash to the same
            // number for earlier files to be found again.
            return userId.GetHashCode();
        }
        
        private bool FoundBookmarks(List<ShortBookmarkData> bookmarkDataList) {
            // Null and empty both count as no bookmarks.
            return bookmarkDataList != null && bookmarkDataList.Count > 0;
        }
    }
}
