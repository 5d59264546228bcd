/*
 * Builds a tree of names and identifiers from the transforms under each root holder and writes it
 * to a file named Hierarchy in StreamingAssets as JSON. Roots take their id from
 * InteractableObject.Identifier, and descendants take theirs from ObjectData.GameobjectGUID.
 */
using EasyEditor;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System;

namespace SELVEVIK.Managers
{

    [Serializable]
    public class SceneItem
    {
        public string Name;
        public string GUID;

        public bool HasChildren;
         public List<SceneItem> ChildrenItems = new List<SceneItem>();

    }

    public class SceneHierarchyManager : MonoBehaviour
    {
        public ZeroStateManager[] AllSceneRootsHolders;

        [Inspector]
        public void PopulateHierarchy()
        {
            // Clearing first means the written file holds only the current scene, not earlier
            // runs.
            AllSceneHierarchy.Clear();

            foreach (var item in AllSceneRootsHolders)
            {
                SceneItem sceneItem = new SceneItem();
                sceneItem.Name = item.gameObject.name;
                sceneItem.GUID = item.GetComponent<InteractableObject>().Identifier;
                AddRecrusiveChidlren(item.transform, sceneItem);
                AllSceneHierarchy.Add(sceneItem);
            }

            File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "Hierarchy"), JsonConvert.SerializeObject(AllSceneHierarchy));
        }

        /// <summary>
        /// Depth-first: each child's subtree is filled before the child is appended to its parent.
        /// Every descendant transform must carry an InteractableObject, because its result is used
        /// without a check.
        /// </summary>
        public void AddRecrusiveChidlren(Transform t, SceneItem parent)
        {
            
            foreach (Transform item in t)
            {

                SceneItem sceneItem = new SceneItem();
                sceneItem.Name = item.gameObject.name;
                sceneItem.GUID = item.GetComponent<InteractableObject>().ObjectData.GameobjectGUID;
                // Set only when a child exists, so leaf items keep HasChildren false.
                parent.HasChildren = true;
                AddRecrusiveChidlren(item, sceneItem);
                parent.ChildrenItems.Add(sceneItem);
            }
        }

        public List<SceneItem> AllSceneHierarchy = new List<SceneItem>();

    }
}
