using System;
using UnityEngine;

namespace evdarex
{
    ///<summary>Auxiliary class to store the material of a submesh: the one converted from an appearance, or, without an appearance,
    ///the vertex colour material, so that the colours of the vertices show.
    ///This class is intended for internal use in EvdaRex only.</summary>
    internal class Unity_Material
    {
        public Unity_Material (Unity_ObjectFactoryContext theContext, ModelData_Appearance theAppearance)
        {
            myContext = theContext;
            myAppearance = theAppearance;
        }

        ///<summary>The Unity3D material, converted when it is first asked for (on the main thread, where the scene graph is set up);
        ///equal appearances share one material through the context.</summary>
        public Material Material
        {
            get
            {
                if (myMaterial == null)
                {
                    myMaterial = myAppearance == null ? myContext.DefaultMaterials().DefaultVertexColorMaterial : myContext.AddMaterial(myAppearance);
                }
                return myMaterial;
            }
        }

        private Unity_ObjectFactoryContext myContext;
        private ModelData_Appearance myAppearance;
        private Material myMaterial;
    }
}
