/*
 * Caches the intermediate results of one GameObject-to-model conversion: parts keyed by their
 * source GameObject, poly-vertex sets keyed by mesh, submesh and appearance, and appearances keyed
 * by material, plus the parameters and progress objects that the converters share. The Get methods
 * use dictionary indexers and throw on a key that was never added, so callers check with the Has
 * methods or add first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace evdarex
{
    ///<summary>Auxiliary class to store intermediate CAD data in the course of model construction.
    ///This class is intended for internal use in EvdaRex only.</summary>
    internal class Unity_ModelFactoryContext
    {
        ///<returns> A new CAD data context, which is used in the process of Unity 3D engine reverse engineering.</returns>
        public Unity_ModelFactoryContext (Unity_ModelFactoryParameters theParam, Base_ProgressScope theProgressScope)
        {
            // Maps each source GameObject to its part's position in myParts, so GetPart is one
            // lookup plus one list index.
            myPartToIndexMap = new Dictionary<GameObject, Int32>();
            // Each mesh maps to a list with one dictionary per submesh, keyed by appearance, so a
            // repeated mesh and material pair reuses one poly-vertex set.
            myMeshToPVSMap = new Dictionary<Mesh, List<Dictionary<ModelData_Appearance, ModelData_PolyVertexSet>>>();
            myMaterialMap = new Dictionary<Material, ModelData_Appearance>();
            myParameters = theParam;
            myProgressScope = theProgressScope;
            myProgressStatus = theProgressScope.Owner();
            myFileTextureCounter = 0;
        }

        public ModelData_Part GetPart (GameObject theGameObject)
        {
            return myParts[myPartToIndexMap[theGameObject]];
        }

        /// <summary>
        /// Sets the capacity only. The list starts empty and must exist before AddPart is called.
        /// </summary>
        public void InitPartList (Int32 theCount)
        {
            myParts = new List<ModelData_Part>(theCount);
        }

        /// <summary>
        /// The index is the count after appending, minus one, so the third part added maps to 2.
        /// Adding the same GameObject twice makes Dictionary.Add throw.
        /// </summary>
        public void AddPart (GameObject theGameObject, ModelData_Part thePart)
        {
            myParts.Add(thePart);
            myPartToIndexMap.Add(theGameObject, myParts.Count - 1);
        }

        public ModelData_PolyVertexSet GetPVS (Mesh theMesh, Int32 theSubMeshIndex, ModelData_Appearance theApp)
        {
            return myMeshToPVSMap[theMesh][theSubMeshIndex][theApp];
        }

        /// <summary>
        /// The ContainsKey check short-circuits for an unseen mesh. For a known mesh, the submesh
        /// index must be below the count given when the mesh was first added, or the list indexer
        /// throws.
        /// </summary>
        public Boolean HasPVS (Mesh theMesh, Int32 theSubMeshIndex, ModelData_Appearance theApp)
        {
            return (myMeshToPVSMap.ContainsKey(theMesh) && myMeshToPVSMap[theMesh][theSubMeshIndex].ContainsKey(theApp));
        }

        /// <summary>
        /// The first call for a mesh creates one empty dictionary per submesh, so a count of 3
        /// gives slots 0, 1 and 2. Later calls for that mesh ignore theSubMeshCount, and a repeated
        /// mesh, submesh and appearance triple throws.
        /// </summary>
        public void AddPVS (Mesh theMesh, Int32 theSubMeshCount, Int32 theSubMeshIndex, ModelData_Appearance theApp, ModelData_PolyVertexSet thePVS)
        {
            if (!myMeshToPVSMap.ContainsKey(theMesh))
            {
                myMeshToPVSMap.Add(theMesh, new List<Dictionary<ModelData_Appearance, ModelData_PolyVertexSet>>(theSubMeshCount));
                for (Int32 i = 0; i < theSubMeshCount; ++i)
                {
                    myMeshToPVSMap[theMesh].Add(new Dictionary<ModelData_Appearance, ModelData_PolyVertexSet>());
                }
            }
            myMeshToPVSMap[theMesh][theSubMeshIndex].Add(theApp, thePVS);
        }

        public ModelData_Appearance GetAppearance(Material theMaterial)
        {
            return myMaterialMap[theMaterial];
        }

        public Boolean HasAppearance(Material theMaterial)
        {
            return myMaterialMap.ContainsKey(theMaterial);
        }

        /// <summary>
        /// Converts each material once and returns the cached appearance afterwards. The context
        /// itself is passed to the converter.
        /// </summary>
        public ModelData_Appearance AddAppearance(Material theMaterial)
        {
            if (HasAppearance(theMaterial))
            {
                return GetAppearance(theMaterial);
            }
            ModelData_Appearance anAppearance = UnityG_MaterialHelper.Convert(theMaterial, this);
            myMaterialMap.Add(theMaterial, anAppearance);
            return anAppearance;
        }

        ///<returns> Access to the converter parameters.</returns>
        public Unity_ModelFactoryParameters Parameters()
        {
            return myParameters;
        }

        ///<returns> Access to the progress range associated with the parent process.</returns>
        public Base_ProgressScope ProgressScope()
        {
            return myProgressScope;
        }

        ///<returns> Provides access to the global progress indicator for the entire process of the reverse engineering.</returns>
        public Base_ProgressStatus ProgressStatus()
        {
            return myProgressStatus;
        }

        /// <summary>
        /// A non-empty name is used as is. An empty name takes the next counter value, so unnamed
        /// textures become Texture_0, Texture_1 and so on. The name "wood" gives the temp
        /// directory, a slash, then wood.png.
        /// </summary>
        public String GenerateTextureFilePath (String theTextureName)
        {
            String aName = theTextureName.Length > 0 ? theTextureName : "Texture_" + myFileTextureCounter++;
            return Path.GetTempPath() + "/" + aName + ".png";
        }

        private Dictionary<GameObject, Int32> myPartToIndexMap;
        private List<ModelData_Part> myParts;
        private Dictionary<Mesh, List<Dictionary<ModelData_Appearance, ModelData_PolyVertexSet>>> myMeshToPVSMap;
        private Dictionary<Material, ModelData_Appearance> myMaterialMap;
        private Unity_ModelFactoryParameters myParameters;
        private Base_ProgressScope myProgressScope;
        private Base_ProgressStatus myProgressStatus;
        private Int32 myFileTextureCounter;
    }
}
