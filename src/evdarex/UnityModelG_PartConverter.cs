/*
 * Converts one GameObject into a ModelData_Part. Its renderer's shared materials and its shared
 * mesh are read on the main thread, the mesh becomes a poly representation, and each resulting
 * vertex set gets the appearance of the material at the same index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace evdarex
{
internal class UnityModelG_PartConverter
{
    /// <summary>
    /// Holds what was read from the Unity components; the appearance list stays empty without a
    /// MeshRenderer, and the mesh stays null without a MeshFilter.
    /// </summary>
    private class ObjectData
    {
        public Mesh myMesh;
        public List<ModelData_Appearance> myAppearanceList;
        public ObjectData(GameObject theGameObject, Unity_ModelFactoryContext theContext)
        {
            myAppearanceList = new List<ModelData_Appearance>();
            var aMeshRenderer = theGameObject.GetComponent<MeshRenderer>();
            if(aMeshRenderer)
            {
                foreach (Material aMaterial in aMeshRenderer.sharedMaterials)
                {
                    // Appearances are registered through the context in material order, so list
                    // index i lines up with submesh i.
                    var anAppearance = theContext.AddAppearance(aMaterial);
                    myAppearanceList.Add(anAppearance);
                }
            }

            var aMeshFilter = theGameObject.GetComponent<MeshFilter>();
            if(aMeshFilter)
            {
                myMesh = aMeshFilter.sharedMesh;
            }
        }
    }

    public static void Convert (GameObject theSource, ModelData_Part theTarget, Unity_ModelFactoryContext theContext)
    {
        ObjectData anObjectData = null;
        Unity_Thread.ExecuteInMainThread(() => 
        {
            anObjectData = new ObjectData(theSource, theContext);
        });

        // An object without a mesh filter or mesh yields a part with no representation.
        if (anObjectData.myMesh == null)
            return;

        var aRepresentation = new ModelData_PolyRepresentation();
        var aPolyVertexSets = UnityModelG_PolyRepresentationConverter.Convert(anObjectData.myMesh, aRepresentation, anObjectData.myAppearanceList, theContext);
        theTarget.AddRepresentation(aRepresentation);

        // Pairs appearances and vertex sets by index and stops at the shorter list, so extra
        // materials or extra vertex sets stay unpaired.
        for (int aSectionIndex = 0; aSectionIndex < anObjectData.myAppearanceList.Count && aSectionIndex < aPolyVertexSets.Count; ++aSectionIndex)
        {
          aPolyVertexSets[aSectionIndex].SetAppearance(anObjectData.myAppearanceList[aSectionIndex]);
        }
    }
}  // internal class UnityModelG_PartConverter
}  // namespace evdarex
