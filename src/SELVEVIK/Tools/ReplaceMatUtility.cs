/*
 * Inspector tool that swaps each material listed in ReplacedMaterial for ReplaceWith on the
 * MeshRenderers of every root in ReplacedObjects and all their descendants. Replace does nothing
 * while ReplaceWith is unset.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SELVEVIK.Tools
{
    public class ReplaceMatUtility : MonoBehaviour
    {
        public Transform[] ReplacedObjects;
        public List<Material> ReplacedMaterial;
        public Material ReplaceWith;
        // Use this for initialization
        void Start()
        {

        }
        [EasyEditor.Inspector]
        public void Replace()
        {
            if (!ReplaceWith)
            {
                return;
            }
            foreach (var t in ReplacedObjects)
            {
                ReplaceMat(t);
            }

        }
        public void ReplaceMat(Transform t)
        {

            if (t.GetComponent<MeshRenderer>())
            {

                // sharedMaterials returns a copy of the array, so edits are written back below,
                // and using shared materials creates no per-renderer material instances.
                Material[] matsArr = t.GetComponent<MeshRenderer>().sharedMaterials;
                for (int j = 0; j < matsArr.Length; j++)
                {
                    // Empty slots stay empty.
                    if (matsArr[j])
                    {
                        foreach (var item in ReplacedMaterial)
                        {
                            if (item == matsArr[j])
                            {
                                matsArr[j] = ReplaceWith;
                            }
                        }
                    }
                }
                t.GetComponent<MeshRenderer>().sharedMaterials = matsArr;

            }
            // Recurses into children whether or not this object has a renderer.
            foreach (Transform child in t)
            {
                ReplaceMat(child);
            }

        }
        // Update is called once per frame
        void Update()
        {

        }
    }
}
