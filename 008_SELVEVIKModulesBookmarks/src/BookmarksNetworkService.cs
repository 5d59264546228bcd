using System.Collections.Generic;
using Newtonsoft.Json;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.Static.ServiceManager;
using SELVEVIK.Services;
using LiveBIMLib;
using UnityEngine;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Modules.Viewpoints;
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
            jsonSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All };
        }

      

        public class ResponseBookmarkData
        {
            public List<ShortBookmarkData> ShortBookmarkData;
            public BookmarkData BookmarkData;
        }
    }
}
