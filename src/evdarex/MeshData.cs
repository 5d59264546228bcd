/*
 * Holds the geometry buffers for one mesh: vertex positions, optional normals, UVs and colors, and
 * a list of index lists with a list of topologies. AdjustOptionalArrays pads each enabled optional
 * list up to the vertex count so that it lines up with myVertices.
 */
namespace evdarex
{
    using System.Collections.Generic;
    using UnityEngine;

    internal class MeshData
    {
        /// <summary>
        /// This only pads and never trims, so an optional list longer than myVertices stays as it
        /// is. For example, 5 vertices and 3 normals get two zero normals appended.
        /// </summary>
        public void AdjustOptionalArrays()
        {
            if (myHasNormals)
            {
                while (myNormals.Count < myVertices.Count)
                {
                    myNormals.Add(Vector3.zero);
                }
            }
            if (myHasUVs)
            {
                while (myUVs.Count < myVertices.Count)
                {
                    myUVs.Add(Vector2.zero);
                }
            }
            if (myHasColors)
            {
                while (myColors.Count < myVertices.Count)
                {
                    // Padded colors are white, while padded normals and UVs are zero.
                    myColors.Add(Color.white);
                }
            }
        }

        public MeshData()
        {
            myVertices = new List<Vector3>();
            myNormals = new List<Vector3>();
            myUVs = new List<Vector2>();
            myColors = new List<Color>();
            myIndicesList = new List<List<int>>();
            myTopologies = new List<MeshTopology>();
            myName = "";
        }

        /// <summary>
        /// A false flag leaves its list untouched by AdjustOptionalArrays, whatever the list's
        /// length.
        /// </summary>
        public bool myHasNormals;
        public bool myHasUVs;
        public bool myHasColors;
        public List<Vector3> myVertices;
        public List<Vector3> myNormals;
        public List<Vector2> myUVs;
        public List<Color> myColors;
        public List<List<int>> myIndicesList;
        public List<MeshTopology> myTopologies;
        public string myName;
    }
} // namespace evdarex
