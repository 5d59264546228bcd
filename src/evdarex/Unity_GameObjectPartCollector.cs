using System;
using System.Collections.Generic;
using UnityEngine;

namespace evdarex
{
    ///<summary>This function extracts part descriptors from GameObject and collects them to the list.
    ///This class is intended for internal use in EvdaRex only.</summary>
    internal class Unity_GameObjectPartCollector
    {
        public Unity_GameObjectPartCollector (List<GameObject> theGameObjectList)
        {
            myGameObjects = theGameObjectList;
        }

        /// <summary>Extracts part descriptors from GameObject and collects them to the list.</summary>
        /// <param name="theSource">A GameObject to describe as a part of the assembly tree.</param>
        public void Perform (GameObject theSource)
        {
            Unity_Thread.ExecuteInMainThread(delegate
            {
                // Passing false skips inactive children.
                Transform[] aTransformsArray = theSource.GetComponentsInChildren<Transform>(false);
                for (Int32 i = 0; i < aTransformsArray.Length; ++i)
                {
                    Transform aCurTransform = aTransformsArray[i];
                    // Objects that carry a mesh, and leaf objects with no mesh, are both
                    // collected; inner nodes without a mesh are skipped.
                    if (aCurTransform.GetComponent<MeshFilter>() || aCurTransform.childCount == 0)
                    {
                        myGameObjects.Add(aCurTransform.gameObject);
                    }
                }
            });
        }

        private List<GameObject> myGameObjects;
    }
}
