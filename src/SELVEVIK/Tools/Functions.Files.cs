using System.IO;
using UnityEngine;

namespace SELVEVIK.Tools
{
    public partial class Functions
    {
        /// <summary>
        /// True when the file of that id is already cached: NetworkManager.GetFileFromServer keeps
        /// each download under its id in the persistent data folder.
        /// </summary>
        public static bool IsFileExsitsLocal(string fileId)
        {
            return File.Exists(Path.Combine(Application.persistentDataPath, fileId));
        }
    }
}
