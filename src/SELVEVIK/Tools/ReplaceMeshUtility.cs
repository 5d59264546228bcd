/*
 * Inspector tool that swaps meshes in the MeshFilters under each root in ReplacedObjects and all
 * its children. Replace changes only meshes found in ReplacedMeshes, while ReplaceObjects gives
 * every MeshFilter ReplaceWith whatever its current mesh. Both do nothing while ReplaceWith is
 * unset, and the two Clear methods empty the input lists.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SELVEVIK.Tools {
    public class ReplaceMeshUtility : MonoBehaviour
    {
        public List<Mesh> ReplacedMeshes;
        public Mesh ReplaceWith;
        public List<Transform> ReplacedObjects;

        [EasyEditor.Inspector]
        public void Replace()
        {
            if (!ReplaceWith)
            {
                return;
            }

            foreach (Transform t in ReplacedObjects)
            {
                ReplaceMesh(t);
            }
        }

        public void ReplaceMesh(Transform t)
        {
            if (t.GetComponent<MeshFilter>())
            {
                Mesh i = t.GetComponent<MeshFilter>().sharedMesh;
                // Filters without a mesh are skipped, so an empty slot is never filled here.
                if (i)
                {
                    foreach (Mesh item in ReplacedMeshes)
                    {
                        // Matching is by reference, so a separate mesh asset with the same
                        // geometry is not swapped.
                        if (item == i)
                        {
                            t.GetComponent<MeshFilter>().sharedMesh = ReplaceWith;
                        }
                    }
                }
            }
            foreach (Transform child in t)
            {
                ReplaceMesh(child);
            }
        }

        [EasyEditor.Inspector]
        public void ReplaceObjects()
        {
            if (!ReplaceWith)
            {
                return;
            }

            foreach (Transform t in ReplacedObjects)
            {
                ReplaceMeshByObject(t);
            }
        }

        /// <summary>
        /// Unlike ReplaceMesh, this overwrites the mesh even when it is empty or not in
        /// ReplacedMeshes.
        /// </summary>
        public void ReplaceMeshByObject(Transform t)
        {
            if (t.GetComponent<MeshFilter>())
            {
                t.GetComponent<MeshFilter>().sharedMesh = ReplaceWith;
            }
            foreach (Transform child in t)
            {
                ReplaceMeshByObject(child);
            }
        }

        // Use this for initialization
        void Start()
        {
        }
        [EasyEditor.Inspector]
        public void ClearReplacedList()
        {
            // Only empties the list; meshes already swapped stay as they are.
            ReplacedObjects.Clear();
        }
        [EasyEditor.Inspector]
        public void ClearReplacedMeshes()
        {
            ReplacedMeshes.Clear();
        }
        // Update is called once per frame
        void Update()
        {

        }
    }
}
