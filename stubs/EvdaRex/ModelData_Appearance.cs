// Stand-in for the CAD kernel: the evdarex wrapper classes of appearance (colours, materials,
// pixmaps, their hashes) that the wrappers and their callers use and no file of the project holds.
// Each forwards to the kernel stand-in (EvdaRexKernel); only the members the callers call are here.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace evdarex
{
    public class ModelData_Color : EvdaRexProxy
    {
        public ModelData_Color(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public ModelData_Color(float theR, float theG, float theB, float theA) : this(EvdaRexKernel.New("ModelData_Color", "R", theR, "G", theG, "B", theB, "A", theA), true)
        {
        }

        public float R()
        {
            return EvdaRexKernel.Get<float>(H, "R");
        }

        public float G()
        {
            return EvdaRexKernel.Get<float>(H, "G");
        }

        public float B()
        {
            return EvdaRexKernel.Get<float>(H, "B");
        }

        public float A()
        {
            return EvdaRexKernel.Get<float>(H, "A");
        }
    }

    /// <summary>
    /// How an element looks: a material, or a generic colour, and textures.
    /// </summary>
    public class ModelData_Appearance : ModelData_BaseObject
    {
        public ModelData_Appearance(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public ModelData_Appearance(ModelData_Material theMaterial) : this(EvdaRexKernel.New("ModelData_Appearance", "Material", EvdaRexProxy.getCPtr(theMaterial)), true)
        {
        }

        public ModelData_MaterialObject Material()
        {
            IntPtr cPtr = EvdaRexKernel.GetObj(H, "Material", "ModelData_MaterialObject", true, true);
            return (cPtr == IntPtr.Zero) ? null : new ModelData_MaterialObject(cPtr, true);
        }

        public ModelData_ColorObject GenericColor()
        {
            IntPtr cPtr = EvdaRexKernel.GetObj(H, "GenericColor", "ModelData_ColorObject", true, true);
            return (cPtr == IntPtr.Zero) ? null : new ModelData_ColorObject(cPtr, true);
        }

        public ModelData_TextureSet TextureSet()
        {
            IntPtr cPtr = EvdaRexKernel.GetObj(H, "TextureSet", "ModelData_TextureSet", true, true);
            return (cPtr == IntPtr.Zero) ? null : new ModelData_TextureSet(cPtr, true);
        }

        public void SetTextureSet(ModelData_TextureSet theTextureSet)
        {
            EvdaRexKernel.Set(H, "TextureSet", getCPtr(theTextureSet));
        }
    }

    /// <summary>
    /// Equality and hash of appearances by content: equal materials, colours and textures.
    /// </summary>
    public class ModelData_AppearanceHash : EvdaRexProxy, IEqualityComparer<ModelData_Appearance>
    {
        public ModelData_AppearanceHash(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public ModelData_AppearanceHash() : this(EvdaRexKernel.New("ModelData_AppearanceHash"), true)
        {
        }

        public bool Equals(ModelData_Appearance theFirst, ModelData_Appearance theSecond)
        {
            return EvdaRexKernel.SameContent(Base_PublicObject.getCPtr(theFirst), Base_PublicObject.getCPtr(theSecond), "Name");
        }

        public int GetHashCode(ModelData_Appearance theAppearance)
        {
            return EvdaRexKernel.ContentHash(Base_PublicObject.getCPtr(theAppearance), "Name");
        }
    }

    public class ModelData_ColorObject : ModelData_BaseObject
    {
        public ModelData_ColorObject(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public ModelData_Color Value()
        {
            return new ModelData_Color(EvdaRexKernel.GetObj(H, "Value", "ModelData_Color", true, false), true);
        }
    }

    /// <summary>
    /// Colours and shininess (0 to 128) of a surface.
    /// </summary>
    public class ModelData_Material : EvdaRexProxy
    {
        public ModelData_Material(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public ModelData_Material() : this(EvdaRexKernel.New("ModelData_Material"), true)
        {
        }

        public ModelData_Color DiffuseColor()
        {
            return new ModelData_Color(EvdaRexKernel.GetObj(H, "DiffuseColor", "ModelData_Color", true, false), true);
        }

        public void SetDiffuseColor(ModelData_Color theColor)
        {
            EvdaRexKernel.Set(H, "DiffuseColor", getCPtr(theColor));
        }

        public ModelData_Color SpecularColor()
        {
            return new ModelData_Color(EvdaRexKernel.GetObj(H, "SpecularColor", "ModelData_Color", true, false), true);
        }

        public void SetSpecularColor(ModelData_Color theColor)
        {
            EvdaRexKernel.Set(H, "SpecularColor", getCPtr(theColor));
        }

        public ModelData_Color EmissionColor()
        {
            return new ModelData_Color(EvdaRexKernel.GetObj(H, "EmissionColor", "ModelData_Color", true, false), true);
        }

        public float Shininess()
        {
            return EvdaRexKernel.Get<float>(H, "Shininess");
        }

        public void SetShininess(float theShininess)
        {
            EvdaRexKernel.Set(H, "Shininess", theShininess);
        }
    }

    public class ModelData_MaterialObject : ModelData_BaseObject
    {
        public ModelData_MaterialObject(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public ModelData_Material Value()
        {
            return new ModelData_Material(EvdaRexKernel.GetObj(H, "Value", "ModelData_Material", true, false), true);
        }
    }

    public class ModelData_LineProperties : EvdaRexProxy
    {
        public ModelData_LineProperties(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    /// <summary>
    /// An image: its pixels as bytes, its size and its pixel format.
    /// </summary>
    public class ModelData_PixMap : EvdaRexProxy
    {
        public ModelData_PixMap(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public ModelData_PixMap(ModelData_ByteList theData, int theWidth, int theHeight, ModelData_PixelFormat theFormat) : this(EvdaRexKernel.New("ModelData_PixMap", "Data", getCPtr(theData), "Width", theWidth, "Height", theHeight, "Format", (int)theFormat), true)
        {
        }

        public ModelData_ByteList Data()
        {
            return new ModelData_ByteList(EvdaRexKernel.GetObj(H, "Data", "ModelData_ByteList", true, false), true);
        }

        public int Width()
        {
            return EvdaRexKernel.Get<int>(H, "Width");
        }

        public int Height()
        {
            return EvdaRexKernel.Get<int>(H, "Height");
        }

        public ModelData_PixelFormat Format()
        {
            return (ModelData_PixelFormat)EvdaRexKernel.Get<int>(H, "Format");
        }
    }

    /// <summary>
    /// A texture whose image is held in memory.
    /// </summary>
    public class ModelData_PixMapTexture : ModelData_Texture
    {
        public ModelData_PixMapTexture(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public ModelData_PixMapTexture(ModelData_PixMap thePixMap, ModelData_TextureType theType, ModelData_TextureParameters theParameters) : this(EvdaRexKernel.New("ModelData_PixMapTexture", "PixMap", EvdaRexProxy.getCPtr(thePixMap), "Type", (int)theType, "Parameters", getCPtr(theParameters)), true)
        {
        }

        public ModelData_PixMap PixMap()
        {
            return new ModelData_PixMap(EvdaRexKernel.GetObj(getCPtr(this), "PixMap", "ModelData_PixMap", true, false), true);
        }
    }

    public enum ModelData_PixelFormat
    {
        RGB,
        RGBA
    }
}
