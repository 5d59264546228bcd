/*
 * Editor helper that tallies MeshFilter shared meshes by name across the scene's root objects,
 * logs the most frequent ones and records which GameObjects use each mesh. FindMostCommonObjects
 * fills the two dictionaries and the sorted view that Select later walks, so it must run first.
 */
using System.Collections.Generic;
using System.Linq;
using SELVEVIK.ExtensionFuncs;
using UnityEngine;

public class MostCommonMeshFinder : MonoBehaviour
{
    private Dictionary<string, List<GameObject>> meshesByName = new Dictionary<string, List<GameObject>>();
    private Dictionary<string, int> meshCounts = new Dictionary<string, int>();
    private IOrderedEnumerable<KeyValuePair<string, int>> sortedDict;
    public bool onlyActive = true;
    public int showTop = 10;
    
    [ContextMenu("Find Common")]
    public void FindMostCommonObjects()
    {
        // Both maps are cleared on each run, so counts never carry over between runs.
        meshesByName.Clear(); 
        meshCounts.Clear();
        
        foreach (var rootObject in gameObject.scene.GetRootGameObjects())
        {
            UnityExtensionFuncs.RunOnChildren(rootObject, go =>
            {
                // With onlyActive set, objects inactive in the hierarchy are skipped, including
                // those under an inactive parent.
                if (onlyActive && !go.activeInHierarchy)
                {
                    return; 
                }
                
                var mf = go.GetComponent<MeshFilter>();
                if (mf != null && mf.sharedMesh != null)
                {
                    var meshName = mf.sharedMesh.name;

                    if (meshCounts.ContainsKey(meshName))
                    {
                        meshCounts[meshName]++;
                    }
                    else
                    {
                        meshCounts[meshName] = 0;
                    }

                    if (!meshesByName.ContainsKey(meshName))
                    {
                        meshesByName[meshName] = new List<GameObject>();
                    }
                    // Each GameObject is listed only once per mesh name.
                    if (!meshesByName[meshName].Contains(go))
                    {
                        meshesByName[meshName].Add(go);
                    }
                }
            }, false);


            
            var i = 0;
            // Sorting and logging happen inside the root loop, so a ranking is logged after each
            // root with the counts gathered so far. OrderByDescending is deferred, so Select reads
            // meshCounts as it is when Select runs.
            sortedDict = meshCounts.OrderByDescending(entry => entry.Value);;
            
            foreach (var entry in sortedDict) {
                Debug.Log(
                    $"{entry.Key}, {entry.Value}");
                
                i++;
                if (i >= showTop)
                {
                    break;
                }
            }
        }
        
    }
    

    [ContextMenu("Select")]
    public void Select()
    {
        var goList = new List<GameObject>();
        var i = 0;
        
        // sortedDict is null until FindMostCommonObjects has run, and the walk stops after showTop
        // names.
        foreach (var entry in sortedDict) {
            foreach (var go in meshesByName[entry.Key])
            {
                goList.Add(go);
            }
            
            i++;
            
            if (i >= showTop)
            {
                return;
            }
        }
    }
}
