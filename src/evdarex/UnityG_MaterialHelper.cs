/*
 * Turns a Unity material into a ModelData_Appearance. Diffuse and specular colors and a shininess
 * value go into a ModelData_Material. Up to three textures (diffuse, normal, emissive) are found
 * by trying candidate property names, written out as PNG files and gathered into a texture set.
 * Convert is the entry point: GetPropertyTexture picks each texture, ConvertTextures drops the
 * absent ones, and ConvertTexture attaches the scale, offset and wrap parameters built by
 * TextureParameters and GetWrapMode. ToPixelData and PixelSize turn Color arrays into bytes for
 * the in-memory pixmap path.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;
using System;

namespace evdarex
{
internal class UnityG_MaterialHelper
{
  private static ModelData_Texture ConvertTexture (TextureData theSource, Unity_ModelFactoryContext theContext)
  {
    // Textures always leave here as files; the pixmap variant below builds the same parameters but
    // keeps the pixels in memory.
    return ConvertToFileTexture(theSource, theContext, TextureParameters(theSource));
  }

  private static ModelData_FileTexture ConvertToFileTexture (TextureData theSource, Unity_ModelFactoryContext theContext, ModelData_TextureParameters theParams)
  {
      // The PNG is written to the path the context derives from the texture name, and the returned
      // texture refers to that path rather than holding the pixels.
      string textureFilePath = theContext.GenerateTextureFilePath(theSource.Texture.name);
      File.WriteAllBytes(textureFilePath, theSource.Texture.EncodeToPNG());
      return new ModelData_FileTexture(new Base_UTF16String(textureFilePath), theSource.Type, theParams);
  }

  private static ModelData_PixMapTexture ConvertToPixMapTexture (TextureData theSource, Unity_ModelFactoryContext theContext, ModelData_TextureParameters theParams)
  {
      var aTexture2d = theSource.Texture;
      // GetPixels yields one float Color per pixel; ToPixelData packs each into four bytes, so a
      // 2x2 texture becomes 16 bytes.
      Color[] aColorArray = aTexture2d.GetPixels();

      var aPixMap = new ModelData_PixMap(ToPixelData(aColorArray, ModelData_PixelFormat.RGBA), aTexture2d.width, aTexture2d.height, ModelData_PixelFormat.RGBA);
      return new ModelData_PixMapTexture(aPixMap, theSource.Type, theParams);
  }

  private static ModelData_TextureSet ConvertTextures (List<TextureData> theSource, Unity_ModelFactoryContext theContext)
  {
      ModelData_TextureSet aTextureSet = new ModelData_TextureSet();

      for (int i = 0; i < theSource.Count; ++i)
      {
          var aSourceTexture = theSource[i];
          // GetPropertyTexture returns null when the material has none of the candidate properties
          // or no 2D texture in them, so the set holds only textures that exist; an all-null list
          // gives an empty set.
          if (aSourceTexture == null)
              continue;

          ModelData_Texture aTargetTexture = ConvertTexture(aSourceTexture, theContext);
          aTextureSet.Add(aTargetTexture);
      }

      return aTextureSet;
  }

    public static ModelData_Appearance Convert(UnityEngine.Material theSource, Unity_ModelFactoryContext theContext)
    {
        var aTargetMaterial = new ModelData_Material();
        // Each property is read only if the material's shader declares it; a missing one leaves
        // that field unset here.
        if (theSource.HasProperty("_Color"))
        {
            var aDiffuseColor = theSource.GetColor("_Color");
            aTargetMaterial.SetDiffuseColor(new ModelData_Color(aDiffuseColor.r, aDiffuseColor.g, aDiffuseColor.b, aDiffuseColor.a));
        }

        if (theSource.HasProperty("_SpecColor"))
        {
            var aSpecularColor = theSource.GetColor("_SpecColor");
            aTargetMaterial.SetSpecularColor(new ModelData_Color(aSpecularColor.r, aSpecularColor.g, aSpecularColor.b, aSpecularColor.a));
        }

        // _Metallic takes precedence, so when both exist _Shininess is ignored; a value of 0.5
        // becomes a shininess of 64.
        if (theSource.HasProperty("_Metallic"))
        {
            var aShininess = theSource.GetFloat("_Metallic");
            const float aMultiplier = 128.0f;//Unity uses [0, 1] as range of Shininess whereas EvdaRex trteats it as [0, 128]
            aTargetMaterial.SetShininess(aShininess * aMultiplier);
        }
        else if (theSource.HasProperty("_Shininess"))
        {
            var aShininess = theSource.GetFloat("_Shininess");
            // _Shininess is scaled from [0, 1] to [0, 128] as well.
            aTargetMaterial.SetShininess(aShininess * 128.0f);
        }
        
        var aTargetAppearance = new ModelData_Appearance(aTargetMaterial);
        aTargetAppearance.SetName(new Base_UTF16String(theSource.name));

        // The list always gets three entries, one per texture type, and any of them may be null.
        var aMaterialsData = new List<TextureData>();

        aMaterialsData.Add(GetPropertyTexture(theSource, ModelData_TextureType.ModelData_TT_DiffuseMap, new[] { "_MainTex", "_BaseMap", "_BaseColorMap" })); //Standard, Universal RP, HDRP
        aMaterialsData.Add(GetPropertyTexture(theSource, ModelData_TextureType.ModelData_TT_NormalMap, new[] { "_BumpMap", "_NormalMap" }));               //Standard, HDRP
        aMaterialsData.Add(GetPropertyTexture(theSource, ModelData_TextureType.ModelData_TT_EmissiveMap, new[] { "_EmissionMap", "_EmissiveMap" }));       //Standard, HDRP

        var aTextureSet = ConvertTextures(aMaterialsData, theContext);

        aTargetAppearance.SetTextureSet(aTextureSet);

        return aTargetAppearance;
    }

/// <summary>
/// Tries the names in order and stops at the first that holds a Texture2D; for a material without
/// _MainTex but with _BaseMap, _BaseMap wins. A property holding nothing, or a texture that is not
/// a Texture2D, falls through to the next name.
/// </summary>
static private TextureData GetPropertyTexture (Material theSource, ModelData_TextureType theTextureType, string[] theTexturePropNames)
  {
    TextureData aResult = null;
    for (var i = 0U; i < theTexturePropNames.Count() && aResult == null; ++i)
    {
        string aPropName = theTexturePropNames[i];
        if (!theSource.HasProperty(aPropName))
            continue;

        var aTexture = theSource.GetTexture(aPropName) as Texture2D;
        // Unity's implicit bool test is false both for null and for a destroyed texture.
        if(aTexture)
            aResult = new TextureData(aTexture, theTextureType, theSource.GetTextureScale(aPropName), theSource.GetTextureOffset(aPropName));
    }
    return aResult;
  }

    private static ModelData_TextureParameters TextureParameters (TextureData theSource)
  {
    // Scale and offset are the material's per-property tiling and offset values, copied unchanged
    // into the parameters.
    var aTextureParameters = new ModelData_TextureParameters();
    aTextureParameters.SetScale(theSource.TextureScale.x, theSource.TextureScale.y);
    aTextureParameters.SetTranslation(theSource.TextureOffset.x, theSource.TextureOffset.y);

    aTextureParameters.SetWrapMode(GetWrapMode(theSource.Texture.wrapModeU), GetWrapMode(theSource.Texture.wrapModeV));

    return aTextureParameters;
  }

    /// <summary>
    /// Mirror maps to mirrored repeat and Clamp to clamp-to-edge; every other Unity mode, including
    /// Repeat and MirrorOnce, falls back to repeat.
    /// </summary>
    static private ModelData_TextureWrapMode GetWrapMode (TextureWrapMode theMode)
  {
    switch(theMode)
    {
      case TextureWrapMode.Mirror: return ModelData_TextureWrapMode.ModelData_TWM_MirroredRepeat;
      case TextureWrapMode.Clamp:  return ModelData_TextureWrapMode.ModelData_TWM_ClampToEdge;
      default:                     return ModelData_TextureWrapMode.ModelData_TWM_Repeat;
    }
  }

    /// <summary>
    /// Returns bytes per pixel: 3 for RGB, 4 for RGBA, and 1 for any other format.
    /// </summary>
    private static int PixelSize (ModelData_PixelFormat theFormat)
  {
    switch(theFormat)
    {
      // supported
      case ModelData_PixelFormat.RGB:
        return 3;
      case ModelData_PixelFormat.RGBA:
        return 4;
    }

    return 1;
  }

    static ModelData_ByteList ToPixelData (Color[] theColors, ModelData_PixelFormat theFormat)
  {
    // The buffer is sized up front as bytes per pixel times pixel count, and j walks through it
    // sequentially.
    ModelData_ByteList aBytes = new ModelData_ByteList(PixelSize(theFormat)*theColors.Count());

    int j = 0;
    for (int i=0; i < theColors.Count(); ++i) 
    {
      var aColor = theColors[i];
      switch (theFormat) 
      {
        case ModelData_PixelFormat.RGB:
        case ModelData_PixelFormat.RGBA:
          // Each channel in [0, 1] is scaled by 255 and truncated by the byte cast, so 0.5 gives
          // 127 and 1.0 gives 255.
          aBytes[j++] = (byte)((float)(0xFF)*aColor.r);
          aBytes[j++] = (byte)((float)(0xFF)*aColor.g);
          aBytes[j++] = (byte)((float)(0xFF)*aColor.b);
          break;
      }

      // Alpha is appended for every format except RGB, which gives RGBA its fourth byte.
      if (theFormat != ModelData_PixelFormat.RGB)
        aBytes[j++] = (byte)((float)(0xFF)*aColor.a);
    }

    return aBytes;
  }
}  // internal class UnityG_MaterialHelper
}  // namespace evdarex
