using System;
using System.Collections.Generic;
using UnityEngine;

namespace evdarex
{
    ///<summary>Auxiliary class to store one mesh of a part: the mesh data collected from its poly shapes and one material per submesh.
    ///This class is intended for internal use in EvdaRex only.</summary>
    internal class Unity_MeshNode
    {
        public Unity_MeshNode (MeshData theMeshData, List<Unity_Material> theMaterials)
        {
            myMeshData = theMeshData;
            Materials = theMaterials;
        }

        ///<summary>The Unity3D mesh, built from the mesh data when it is first asked for. Parts are converted on worker threads,
        ///the mesh is asked for where the scene graph is set up, on the main thread.</summary>
        public Mesh Mesh
        {
            get
            {
                if (myMesh == null)
                {
                    myMesh = new Mesh();
                    UnityModelWG_PolyRepresentationConverter.Convert(myMeshData, myMesh);
                }
                return myMesh;
            }
        }

        ///<summary>The materials by submesh index; a null entry takes the part material.</summary>
        public List<Unity_Material> Materials { get; private set; }

        private MeshData myMeshData;
        private Mesh myMesh;
    }
}
