using System.IO;
using UnityEngine;

public partial class TopBarController
{
    /// <summary>
    /// Deletes every file and folder under the persistent data path except the white-listed ones.
    /// </summary>
    private void ClearPersistentDataPath()
    {
        DirectoryInfo persistentData = new DirectoryInfo(Application.persistentDataPath);
        if (!persistentData.Exists)
        {
            return;
        }

        foreach (FileSystemInfo entry in persistentData.GetFileSystemInfos())
        {
            if (persistentDataWhiteList.Contains(entry.Name))
            {
                continue;
            }

            if (entry is DirectoryInfo directory)
            {
                directory.Delete(true);
            }
            else
            {
                entry.Delete();
            }
        }
    }
}
