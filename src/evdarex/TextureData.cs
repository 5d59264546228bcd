using System;
using UnityEngine;

namespace evdarex
{
    ///<summary>Auxiliary class to store a texture between the model and a material: the Unity3D texture, what it is used for
    ///(diffuse, normal, emission...) and its tiling on the material.
    ///This class is intended for internal use in EvdaRex only.</summary>
    internal class TextureData
    {
        public TextureData (Texture2D theTexture, ModelData_TextureType theType, Vector2 theTextureScale, Vector2 theTextureOffset)
        {
            Texture = theTexture;
            Type = theType;
            TextureScale = theTextureScale;
            TextureOffset = theTextureOffset;
        }

        public Texture2D Texture { get; private set; }

        public ModelData_TextureType Type { get; private set; }

        public Vector2 TextureScale { get; private set; }

        public Vector2 TextureOffset { get; private set; }
    }
}
