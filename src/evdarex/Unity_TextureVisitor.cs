using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace evdarex
{
    ///<summary>Converts the textures of a texture set to Unity3D textures and collects them to the list. A texture converted before
    ///in the same factory run, and a file loaded before with the same settings, is taken from the context.
    ///This class is intended for internal use in EvdaRex only.</summary>
    internal class Unity_TextureVisitor : ModelData_TextureVisitor
    {
        public Unity_TextureVisitor (List<TextureData> theTextures, Unity_ObjectFactoryContext theContext)
        {
            myTextures = theTextures;
            myContext = theContext;
        }

        public override void Apply (ModelData_FileTexture theTexture)
        {
            if (myContext.HasTextureData(theTexture))
            {
                myTextures.Add(myContext.GetTextureData(theTexture));
                return;
            }

            ModelData_TextureParameters aParameters = theTexture.Parameters();
            String aFilePath = theTexture.FilePath().ToString();
            FileTextureData aFileTextureData = new FileTextureData(aFilePath,
                UnityWG_AppearanceHelper.ConvertWrapMode(aParameters.WrapModeU()),
                UnityWG_AppearanceHelper.ConvertWrapMode(aParameters.WrapModeV()));

            Texture2D aTexture2D;
            if (myContext.HasFileTexture(aFileTextureData))
            {
                aTexture2D = myContext.GetFileTexture(aFileTextureData);
            }
            else
            {
                // A texture file that is missing or not an image is left out of the material, which
                // then shows its colours only.
                if (!File.Exists(aFilePath))
                {
                    Debug.LogWarning("Texture file not found: " + aFilePath);
                    return;
                }
                aTexture2D = new Texture2D(2, 2);
                if (!aTexture2D.LoadImage(File.ReadAllBytes(aFilePath)))
                {
                    Debug.LogWarning("Texture file is not an image: " + aFilePath);
                    return;
                }
                aTexture2D.name = Path.GetFileNameWithoutExtension(aFilePath);
                aTexture2D.wrapModeU = aFileTextureData.WrapModeU;
                aTexture2D.wrapModeV = aFileTextureData.WrapModeV;
                myContext.AddFileTexture(aFileTextureData, aTexture2D);
            }

            Add(theTexture, aTexture2D, aParameters);
        }

        public override void Apply (ModelData_PixMapTexture theTexture)
        {
            if (myContext.HasTextureData(theTexture))
            {
                myTextures.Add(myContext.GetTextureData(theTexture));
                return;
            }

            ModelData_TextureParameters aParameters = theTexture.Parameters();
            ModelData_PixMap aPixMap = theTexture.PixMap();
            Boolean anRGB = aPixMap.Format() == ModelData_PixelFormat.RGB;
            Int32 aWidth = aPixMap.Width();
            Int32 aHeight = aPixMap.Height();

            // The pixmap rows run bottom to top, as Unity3D stores them (see UnityG_MaterialHelper).
            ModelData_ByteList aData = aPixMap.Data();
            byte[] aBytes = new byte[aWidth * aHeight * (anRGB ? 3 : 4)];
            for (Int32 i = 0; i < aBytes.Length; ++i)
            {
                aBytes[i] = aData[i];
            }

            Texture2D aTexture2D = new Texture2D(aWidth, aHeight, anRGB ? TextureFormat.RGB24 : TextureFormat.RGBA32, false);
            aTexture2D.LoadRawTextureData(aBytes);
            aTexture2D.Apply();
            aTexture2D.name = theTexture.Name().ToString();
            aTexture2D.wrapModeU = UnityWG_AppearanceHelper.ConvertWrapMode(aParameters.WrapModeU());
            aTexture2D.wrapModeV = UnityWG_AppearanceHelper.ConvertWrapMode(aParameters.WrapModeV());

            Add(theTexture, aTexture2D, aParameters);
        }

        private void Add (ModelData_Texture theTexture, Texture2D theTexture2D, ModelData_TextureParameters theParameters)
        {
            TextureData aTextureData = new TextureData(theTexture2D, theTexture.Type(),
                new Vector2((float)theParameters.ScaleU(), (float)theParameters.ScaleV()),
                new Vector2((float)theParameters.TranslationU(), (float)theParameters.TranslationV()));
            myContext.AddTextureData(theTexture, aTextureData);
            myTextures.Add(aTextureData);
        }

        private List<TextureData> myTextures;
        private Unity_ObjectFactoryContext myContext;
    }
}
