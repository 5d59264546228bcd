/*
 * Run from the component's context menu, sets metaPath to prefabpath with ".meta" appended.
 */
using UnityEngine;

public class PrefabFix : MonoBehaviour
{
    public string prefabpath;
    public string metaPath;
    [ContextMenu("Save Prefab Changes Runtime")]
    public void SavePrefabChanges()
    {
        //meta path
        metaPath = prefabpath + ".meta";
    }

}
