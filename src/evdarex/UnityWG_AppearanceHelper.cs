using System.Collections.Generic;

namespace evdarex
{
  //! Auxiliary class for converting OCCT appearance properties to Unity ones.
  internal class UnityWG_AppearanceHelper
  {
    //! Converts the OCCT texture set to a Unity texture map.
    public static List<TextureData> ConvertTexture(ModelData_TextureSet theTextureSet, Unity_ObjectFactoryContext theContext)
    {
      var aTextures = new List<TextureData>();
      var aTextureVisitor = new Unity_TextureVisitor(aTextures, theContext);
      theTextureSet.Accept(aTextureVisitor);
      return aTextures;
    }

    //! Converts the OCCT texture wrap mode to the Unity one.
    public static UnityEngine.TextureWrapMode ConvertWrapMode(ModelData_TextureWrapMode theMode)
    {
      switch (theMode)
      {
        case ModelData_TextureWrapMode.ModelData_TWM_ClampToEdge:
          // The kernel's clamp-to-edge mode is Unity's Clamp mode.
          return UnityEngine.TextureWrapMode.Clamp;
        case ModelData_TextureWrapMode.ModelData_TWM_MirroredRepeat:
          return UnityEngine.TextureWrapMode.Mirror;
        default:
          return UnityEngine.TextureWrapMode.Repeat;
      }
    }

    //! Updates the specular texture based on the given data.
    static UnityEngine.Texture2D UpdateSpecular(UnityEngine.Texture2D theSource, float theMetallic)
    {
      // The result has no mipmaps and matches the source size; the source must be readable for
      // GetPixel to work.
      var aTarget = new UnityEngine.Texture2D(theSource.width, theSource.height, UnityEngine.TextureFormat.ARGB32, false);
      for (var i = 0; i < aTarget.width; i++)
      {
        for (var j = 0; j < aTarget.height; j++)
        {
          var aColor = new UnityEngine.Color();
          var aPixel = theSource.GetPixel(i, j);
          // Grayscale of the source pixel is taken as roughness, e.g. a grey of 0.5 with metallic
          // 0.8 gives RGB 0.4 and alpha 0.5.
          var aRoughness = aPixel.grayscale;
          aColor.r = theMetallic * aRoughness;
          aColor.g = aColor.r;
          aColor.b = aColor.r;
          aColor.a = aRoughness;
          aTarget.SetPixel(i, j, aColor);
        }
      }

      // Apply uploads the SetPixel changes to the GPU; without it the texture would render with
      // its old contents.
      aTarget.Apply();
      return aTarget;
    }

    /**
     * Converts an appearance object to a material.
     * \param theSource the object being converted.
     * \param theContext the context being used for the conversion.
     */
    public static UnityEngine.Material Convert(ModelData_Appearance theSource, Unity_ObjectFactoryContext theContext)
    {
      return Convert(theSource, theContext, theContext.DefaultMaterials().DefaultModelMaterial);
    }

    //! Converts the PMI appearance object to a material.
    //! \param theSource [in] OCCT appearance object to be converted.
    //! \param theContext [in/out] Unity object factory context.
    public static UnityEngine.Material ConvertPMIMaterial(ModelData_Appearance theSource, Unity_ObjectFactoryContext theContext)
    {
      return Convert(theSource, theContext, theContext.DefaultMaterials().DefaultPMIMaterial);
    }

    //! Converts the OCCT appearance object to a Unity material with a default one.
    //! \param theSource [in] OCCT appearance object to be converted.
    //! \param theContext [in/out] Unity object factory context.
    //! \param theDefault [in/out] Unity default material to be used.
    public static UnityEngine.Material Convert(ModelData_Appearance theSource, Unity_ObjectFactoryContext theContext, UnityEngine.Material theDefault)
    {
      // A null appearance yields the shared default material itself, not a copy, so callers must
      // not modify it.
      if (theSource == null)
      {
        return theDefault;
      }

      // Generic color comes first.
      var aColors = new[] { UnityEngine.Color.gray, UnityEngine.Color.grey, UnityEngine.Color.white };

      // A new material is created for every non-null appearance, even one with no material, colour
      // or textures.
      UnityEngine.Material aMaterial = null;
      {
        aMaterial = new UnityEngine.Material(theContext.Parameters().Shader());
        // Set the material name of the material to be the name of the appearance.
        if (theSource.Name().ToString() != "")
        {
          aMaterial.name = theSource.Name().ToString();
        }

        var aMaterialObject = theSource.Material();
        // Set the material properties.
        if (aMaterialObject != null)
        {
          // Defaults are replaced only here: diffuse, specular and emission fill slots 0, 1 and 2
          // in that order.
          var aMaterialObjectValue = aMaterialObject.Value();
          var aValue = aMaterialObjectValue.DiffuseColor();
          aColors[0] = new UnityEngine.Color(aValue.R(), aValue.G(), aValue.B(), aValue.A());
          aValue = aMaterialObjectValue.SpecularColor(); ;
          aColors[1] = new UnityEngine.Color(aValue.R(), aValue.G(), aValue.B(), aValue.A());
          aValue = aMaterialObjectValue.EmissionColor(); ;
          aColors[2] = new UnityEngine.Color(aValue.R(), aValue.G(), aValue.B(), aValue.A());

          var aShininess = aMaterialObjectValue.Shininess();
          // Variations of this shader have been around for years, but Unity constantly tinkers
          // with it. The property can be "_Color" or "_BaseColor" depending on the shader version.
          // The value is stored with the appropriate case ("sRGB" or "Linear").
          SetMaterialProperties(aMaterial, aColors[0], new[] { "_Color", "_BaseColor" });
          // Unity also constantly changes the specular property names as well.
          SetMaterialProperties(aMaterial, aColors[1], new[] { "_SpecColor", "_SpecularColor" });
          SetMaterialProperties(aMaterial, aColors[2], new[] { "_EmissionColor", "_EmissiveColor" });

          if (aMaterial.HasProperty("_Shininess"))
            aMaterial.SetFloat("_Shininess", aShininess);

          // Transparency is keyed on diffuse alpha only; an alpha of exactly 1 leaves the material
          // opaque.
          if (aColors[0].a < 1.0f)
          {
            // Render queue for transparent objects
            aMaterial.SetOverrideTag("RenderType", "Transparent");

            // BUILTIN render pipeline
            if (aMaterial.HasProperty("_Mode"))
              aMaterial.SetFloat("_Mode", 3.0f);

            // Value 1 marks the surface as transparent in shaders that use these names.
            SetMaterialProperties(aMaterial, 1.0f, new[] { "_Surface", "_SurfaceType" });
            // Blend mode for transparency.
            // When "_Surface" is set to "1" (Transparent),
            // BlendFactor.One, BlendFactor.OneMinusSrcAlpha need to be used.
            // See BaseLitUI.PreSetupBaseUnlitProperty function in the Unity scripts, i.e.
            // blendModePreserveSpecular = true, if _SurfaceType == 1.
            if (aMaterial.HasProperty("_SrcBlend"))
              aMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
            if (aMaterial.HasProperty("_DstBlend"))
              aMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            if (aMaterial.HasProperty("_ZWrite"))
              aMaterial.SetInt("_ZWrite", 0);

            // Only premultiplied alpha is enabled, which fits the One / OneMinusSrcAlpha blend set
            // above.
            aMaterial.DisableKeyword("_ALPHATEST_ON");
            aMaterial.DisableKeyword("_ALPHABLEND_ON");
            aMaterial.EnableKeyword("_ALPHAPREMULTIPLY_ON");

            // Without the transparent queue the object would draw with opaque geometry and blend
            // wrongly.
            aMaterial.renderQueue = (int)UnityEngine.Rendering.RenderQueue.Transparent;
          }
        }
        else
        {
          // Generic color can be used as a preview of the diffuse texture.
          var aGeneric = theSource.GenericColor(); ;
          // This branch runs only when there is no material object, so a generic colour never
          // overrides one.
          if (aGeneric != null)
          {
            var aValue = aGeneric.Value();
            aColors[0] = new UnityEngine.Color(aValue.R(), aValue.G(), aValue.B(), aValue.A());
            // Variations of this shader have been around for years, but Unity constantly tinkers
            // with it. The property can be "_Color" or "_BaseColor" depending on the shader version.
            // The value is stored with the appropriate case ("sRGB" or "Linear").
            aMaterial.color = aColors[0];
          }
        }
      }

      var aTextureSet = theSource.TextureSet();
      if (aTextureSet != null)
      {
        // Textures are applied in the order returned; a later one of the same type overwrites an
        // earlier one.
        foreach (var aTexture in ConvertTexture(aTextureSet, theContext))
        {
          var aType = aTexture.Type;
          switch (aType)
          {
            case ModelData_TextureType.ModelData_TT_DiffuseMap:
              {
                // Variations of this shader have been around for years, but Unity constantly tinkers
                // with it. The property can be "_MainTex", "_BaseMap" or "_BaseColorMap" depending on the shader version.
                // The value is stored with the appropriate case ("sRGB" or "Linear").
                SetMaterialProperties(aMaterial, aTexture, new[] { "_MainTex", "_BaseMap", "_BaseColorMap" });
                // Set the material name of the material to be the name of the diffuse texture
                // only if the appearance has no name.
                if (theSource.Name().ToString() == "")
                {
                  // With several diffuse or emission textures and no appearance name, the last one
                  // processed sets the name.
                  aMaterial.name = aTexture.Texture.name;
                }
                break;
              }
            case ModelData_TextureType.ModelData_TT_NormalMap:
              {
                aMaterial.EnableKeyword("_NORMALMAP");
                SetMaterialProperties(aMaterial, aTexture, new[] { "_BumpMap", "_NormalMap" });
                // Normal strength is fixed at 0.25 wherever the shader has a scale property.
                SetMaterialProperties(aMaterial, 0.25f, new[] { "_BumpScale", "_NormalScale" });
                break;
              }
            case ModelData_TextureType.ModelData_TT_EmissiveMap:
              SetMaterialProperties(aMaterial, aTexture, new[] { "_EmissionMap", "_EmissiveMap" });
              // In case of emissive textures, the current RGI (Realtime Global Illumination) is not updated after changing texture or color properties.
              // By adding the Flags.EmissiveIsBlack flag, we set black emission and delegate the action of updating lightmap to Unity.
              // See details at https://forum.unity.com/threads/global-illumination-not-updated-when-changing-emission.843846/#post-5916803 .
              if ((((int)aMaterial.globalIlluminationFlags) & (int)UnityEngine.MaterialGlobalIlluminationFlags.BakedEmissive) > 0
                  && aColors[2].maxColorComponent == 0.0f)
              {
                aMaterial.globalIlluminationFlags |= UnityEngine.MaterialGlobalIlluminationFlags.EmissiveIsBlack;
              }
              else
              {
                // Otherwise every flag outside AnyEmissive is cleared, unless the flags are
                // exactly EmissiveIsBlack.
                if (aMaterial.globalIlluminationFlags != UnityEngine.MaterialGlobalIlluminationFlags.EmissiveIsBlack)
                  aMaterial.globalIlluminationFlags &= UnityEngine.MaterialGlobalIlluminationFlags.AnyEmissive;
              }

              // The emission keyword stays off when EmissiveIsBlack is set, so a black emission
              // map is not evaluated.
              if ((((int)aMaterial.globalIlluminationFlags) & (int)UnityEngine.MaterialGlobalIlluminationFlags.EmissiveIsBlack) == 0)
                aMaterial.EnableKeyword("_EMISSION");

              // Set the material name of the material to be the name of the emission texture
              // only if the appearance has no name.
              if (theSource.Name().ToString() == "")
              {
                aMaterial.name = aTexture.Texture.name;
              }
              break;
          }
        }
      }

      return aMaterial;
    }

    //! Sets the material property with the given name to the given value.
    //! Private implementation, not to be used by OCCT API.
    static void SetMaterialProperties(UnityEngine.Material theMaterial, UnityEngine.Color theColor
      , string[] theTargetNames)
    {
      // No name is required to exist; an array with none matching leaves the material untouched.
      for (var i = 0; i < theTargetNames.Length; i++)
      {
        var aName = theTargetNames[i];
        if (theMaterial.HasProperty(aName))
        {
          theMaterial.SetColor(aName, theColor);
        }
      }
    }

    //! Sets the material property with the given name to the given value.
    //! Private implementation, not to be used by OCCT API.
    static void SetMaterialProperties(UnityEngine.Material theMaterial, float theFloat
      , string[] theTargetNames)
    {
      for (var i = 0; i < theTargetNames.Length; i++)
      {
        var aName = theTargetNames[i];
        if (theMaterial.HasProperty(aName))
        {
          theMaterial.SetFloat(aName, theFloat);
        }
      }
    }

    //! Sets the material property with the given name to the given texture.
    //! Private implementation, not to be used by OCCT API.
    static void SetMaterialProperties(UnityEngine.Material theMaterial, TextureData theTexture
      , string[] theTargetNames)
    {
      for (var i = 0; i < theTargetNames.Length; i++)
      {
        var aName = theTargetNames[i];
        // Texture, offset and scale are set together so tiling stays consistent for each matching
        // slot.
        if (theMaterial.HasProperty(aName))
        {
          theMaterial.SetTexture(aName, theTexture.Texture);
          theMaterial.SetTextureOffset(aName, theTexture.TextureOffset);
          theMaterial.SetTextureScale(aName, theTexture.TextureScale);
        }
      }
    }
  }
}
