using System;
using UnityEngine;

namespace evdarex
{
    ///<summary>Auxiliary class to store the materials used where the model gives none: for parts, for PMI and for vertex colours.
    ///Each is created when it is first asked for, on the main thread where the scene graph is set up.
    ///This class is intended for internal use in EvdaRex only.</summary>
    internal class Unity_DefaultMaterials
    {
        public Unity_DefaultMaterials (Shader theShader)
        {
            myShader = theShader;
        }

        ///<summary>The material of a part with no appearance of its own or inherited, made with the factory's shader.</summary>
        public Material DefaultModelMaterial
        {
            get
            {
                if (myDefaultModelMaterial == null)
                {
                    myDefaultModelMaterial = new Material(myShader);
                    myDefaultModelMaterial.name = "Default Model Material";
                }
                return myDefaultModelMaterial;
            }
        }

        ///<summary>The material of PMI graphics with no appearance.</summary>
        public Material DefaultPMIMaterial
        {
            get
            {
                if (myDefaultPMIMaterial == null)
                {
                    myDefaultPMIMaterial = new Material(Shader.Find(Unity_ObjectFactoryHelper.PMIShaderName));
                    myDefaultPMIMaterial.name = "Default PMI Material";
                }
                return myDefaultPMIMaterial;
            }
        }

        ///<summary>The material of meshes that carry vertex colours and no texture.</summary>
        public Material DefaultVertexColorMaterial
        {
            get
            {
                if (myDefaultVertexColorMaterial == null)
                {
                    myDefaultVertexColorMaterial = new Material(Shader.Find(Unity_ObjectFactoryHelper.VertexShaderName));
                    myDefaultVertexColorMaterial.name = "Default Vertex Color Material";
                }
                return myDefaultVertexColorMaterial;
            }
        }

        private Shader myShader;
        private Material myDefaultModelMaterial;
        private Material myDefaultPMIMaterial;
        private Material myDefaultVertexColorMaterial;
    }
}
