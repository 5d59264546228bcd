using System;
using UnityEngine;

namespace evdarex
{
    ///<summary>Auxiliary class to identify a texture loaded from a file: the file and the settings the Unity3D texture itself holds
    ///(its wrap modes). Equal keys share one loaded texture.
    ///This class is intended for internal use in EvdaRex only.</summary>
    internal class FileTextureData : IEquatable<FileTextureData>
    {
        public FileTextureData (String theFilePath, TextureWrapMode theWrapModeU, TextureWrapMode theWrapModeV)
        {
            FilePath = theFilePath;
            WrapModeU = theWrapModeU;
            WrapModeV = theWrapModeV;
        }

        public String FilePath { get; private set; }

        public TextureWrapMode WrapModeU { get; private set; }

        public TextureWrapMode WrapModeV { get; private set; }

        public Boolean Equals (FileTextureData theOther)
        {
            return theOther != null && FilePath == theOther.FilePath && WrapModeU == theOther.WrapModeU && WrapModeV == theOther.WrapModeV;
        }

        public override Boolean Equals (System.Object theOther)
        {
            return Equals(theOther as FileTextureData);
        }

        public override Int32 GetHashCode()
        {
            return (FilePath ?? String.Empty).GetHashCode() ^ ((Int32)WrapModeU << 8) ^ ((Int32)WrapModeV << 16);
        }
    }
}
