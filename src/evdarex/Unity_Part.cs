using System;
using System.Collections.Generic;

namespace evdarex
{
    ///<summary>Auxiliary class to store the Unity3D data converted from one part: one level of detail per converted poly representation.
    ///This class is intended for internal use in EvdaRex only.</summary>
    internal class Unity_Part
    {
        public Unity_Part()
        {
            LODs = new List<Unity_PartLOD>();
        }

        ///<summary>The levels of detail in the order of conversion; the first one is built when LODs are not imported.</summary>
        public List<Unity_PartLOD> LODs { get; private set; }
    }
}
