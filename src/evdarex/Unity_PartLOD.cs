using System;
using System.Collections.Generic;

namespace evdarex
{
    ///<summary>Auxiliary class to store one level of detail of a part: the mesh nodes converted from one poly representation.
    ///This class is intended for internal use in EvdaRex only.</summary>
    internal class Unity_PartLOD
    {
        public Unity_PartLOD (List<Unity_MeshNode> theMeshNodes)
        {
            MeshNodes = theMeshNodes;
        }

        public List<Unity_MeshNode> MeshNodes { get; private set; }
    }
}
