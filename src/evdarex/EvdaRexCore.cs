/*
 * Wraps a native engine for managed callers: memory helpers, equality and ordering tests for model
 * types, and integer constants read from the native library. Every method forwards its arguments
 * unchanged to EvdaRexCorePINVOKE. Objects cross the boundary as the raw handles returned by
 * getCPtr, so each comparison runs entirely on the native side. After some calls, the wrapper
 * checks SWIG's pending-exception slot and rethrows, so a native error surfaces as a managed
 * exception. The other calls return the native boolean directly. The class holds no instance
 * state.
 */
using System;

namespace evdarex
{
    /// <summary>
    /// Static entry point over the native engine; every member forwards to EvdaRexCorePINVOKE, and
    /// objects are passed by the raw native pointer returned from getCPtr.
    /// </summary>
    public class EvdaRexCore
    {
        /// <summary>
        /// Allocates theSize bytes in native memory; the result must be released with evdarex_free
        /// or resized with evdarex_realloc, not with managed marshal helpers.
        /// </summary>
        public static IntPtr evdarex_malloc(uint theSize)
        {
            // The unsigned size passes straight through, and the returned IntPtr comes back
            // unchecked, so any test against IntPtr.Zero is left to the caller.
            IntPtr ret = EvdaRexCorePINVOKE.evdarex_malloc(theSize);
            return ret;
        }

        /// <summary>
        /// Releases memory obtained from evdarex_malloc or evdarex_realloc; the pointer must not be
        /// used afterwards.
        /// </summary>
        public static void evdarex_free(IntPtr thePointer)
        {
            // The native call returns nothing and no pending-exception check follows it, so this
            // wrapper cannot report whether the release succeeded.
            EvdaRexCorePINVOKE.evdarex_free(thePointer);
        }

        /// <summary>
        /// Resizes a block from evdarex_malloc; callers should switch to the returned pointer,
        /// since the old one may no longer be valid.
        /// </summary>
        public static IntPtr evdarex_realloc(IntPtr thePointer, uint theSize)
        {
            // Both arguments pass through unchanged and the result is returned unchecked. The
            // caller's own copy of thePointer is not updated here, which is why the result has to
            // replace it.
            IntPtr ret = EvdaRexCorePINVOKE.evdarex_realloc(thePointer, theSize);
            return ret;
        }

        /// <summary>
        /// Calls native entry 1 for colors. The numeric suffixes only keep the overloads apart on
        /// the native side. C# picks the overload at compile time from the arguments' static types,
        /// so a value typed as a base class reaches the base-class overload.
        /// </summary>
        public static bool IsEqual(ModelData_Color theV1, ModelData_Color theV2)
        {
            bool ret = EvdaRexCorePINVOKE.IsEqual__SWIG_1(ModelData_Color.getCPtr(theV1), ModelData_Color.getCPtr(theV2));
            // This check must come after the native call and before the return. If the native side
            // recorded an error during the comparison, Retrieve hands it back and it is thrown.
            // The computed ret is then discarded rather than passed off as a real answer.
            if (EvdaRexCorePINVOKE.SWIGPendingException.Pending)
                throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        /// <summary>
        /// Calls its own native entry rather than negating IsEqual. Testing colors a and b here
        /// makes one native call to IsNotEqual__SWIG_1 and none to IsEqual__SWIG_1.
        /// </summary>
        public static bool IsNotEqual(ModelData_Color theV1, ModelData_Color theV2)
        {
            bool ret = EvdaRexCorePINVOKE.IsNotEqual__SWIG_1(ModelData_Color.getCPtr(theV1), ModelData_Color.getCPtr(theV2));
            if (EvdaRexCorePINVOKE.SWIGPendingException.Pending)
                throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        /// <summary>
        /// Unlike the equality entries, this one has no numeric suffix. The ordering it returns is
        /// whatever the native side defines for two colors, and it uses the same pending-exception
        /// check as the equality pair above.
        /// </summary>
        public static bool IsLess(ModelData_Color theV1, ModelData_Color theV2)
        {
            bool ret = EvdaRexCorePINVOKE.IsLess(ModelData_Color.getCPtr(theV1), ModelData_Color.getCPtr(theV2));
            if (EvdaRexCorePINVOKE.SWIGPendingException.Pending)
                throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        /// <summary>
        /// No pending-exception check follows this call, so the native boolean is returned as is.
        /// The same holds for every overload below except those for progress status, the two
        /// transformation types, line properties and materials.
        /// </summary>
        public static bool IsEqual(ModelData_Shape theShape1, ModelData_Shape theShape2)
        {
            bool ret = EvdaRexCorePINVOKE.IsEqual__SWIG_2(ModelData_Shape.getCPtr(theShape1), ModelData_Shape.getCPtr(theShape2));
            return ret;
        }

        public static bool IsNotEqual(ModelData_Shape theShape1, ModelData_Shape theShape2)
        {
            bool ret = EvdaRexCorePINVOKE.IsNotEqual__SWIG_2(ModelData_Shape.getCPtr(theShape1), ModelData_Shape.getCPtr(theShape2));
            return ret;
        }

        /// <summary>
        /// This class has no IsNotEqual overload for progress status, so inequality can only be
        /// taken as the negation of this result.
        /// </summary>
        public static bool IsEqual(Base_ProgressStatus theV1, Base_ProgressStatus theV2)
        {
            bool ret = EvdaRexCorePINVOKE.IsEqual__SWIG_3(Base_ProgressStatus.getCPtr(theV1), Base_ProgressStatus.getCPtr(theV2));
            if (EvdaRexCorePINVOKE.SWIGPendingException.Pending)
                throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        /// <summary>
        /// The 2d and 3d transformation types have separate overloads with separate native entries,
        /// 4 and 5. Both rethrow recorded native errors.
        /// </summary>
        public static bool IsEqual(ModelData_Transformation2d theV1, ModelData_Transformation2d theV2)
        {
            bool ret = EvdaRexCorePINVOKE.IsEqual__SWIG_4(ModelData_Transformation2d.getCPtr(theV1), ModelData_Transformation2d.getCPtr(theV2));
            if (EvdaRexCorePINVOKE.SWIGPendingException.Pending)
                throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        public static bool IsEqual(ModelData_Transformation theV1, ModelData_Transformation theV2)
        {
            bool ret = EvdaRexCorePINVOKE.IsEqual__SWIG_5(ModelData_Transformation.getCPtr(theV1), ModelData_Transformation.getCPtr(theV2));
            if (EvdaRexCorePINVOKE.SWIGPendingException.Pending)
                throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        /// <summary>
        /// Compares through the base-object handles. Whether that means identity or content
        /// equality is decided natively, not in this wrapper.
        /// </summary>
        public static bool IsEqual(ModelData_BaseObject theO1, ModelData_BaseObject theO2)
        {
            bool ret = EvdaRexCorePINVOKE.IsEqual__SWIG_6(ModelData_BaseObject.getCPtr(theO1), ModelData_BaseObject.getCPtr(theO2));
            return ret;
        }

        public static bool IsNotEqual(ModelData_BaseObject theO1, ModelData_BaseObject theO2)
        {
            bool ret = EvdaRexCorePINVOKE.IsNotEqual__SWIG_3(ModelData_BaseObject.getCPtr(theO1), ModelData_BaseObject.getCPtr(theO2));
            return ret;
        }

        public static bool IsEqual(ModelData_LineProperties theV1, ModelData_LineProperties theV2)
        {
            bool ret = EvdaRexCorePINVOKE.IsEqual__SWIG_7(ModelData_LineProperties.getCPtr(theV1), ModelData_LineProperties.getCPtr(theV2));
            if (EvdaRexCorePINVOKE.SWIGPendingException.Pending)
                throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        public static bool IsEqual(ModelData_Material theV1, ModelData_Material theV2)
        {
            bool ret = EvdaRexCorePINVOKE.IsEqual__SWIG_8(ModelData_Material.getCPtr(theV1), ModelData_Material.getCPtr(theV2));
            if (EvdaRexCorePINVOKE.SWIGPendingException.Pending)
                throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        /// <summary>
        /// ColorObject and MaterialObject have their own entries, 9 and 10, apart from the
        /// ModelData_Color and ModelData_Material overloads above. Unlike those, they return
        /// without a pending-exception check.
        /// </summary>
        public static bool IsEqual(ModelData_ColorObject theColor1, ModelData_ColorObject theColor2)
        {
            bool ret = EvdaRexCorePINVOKE.IsEqual__SWIG_9(ModelData_ColorObject.getCPtr(theColor1), ModelData_ColorObject.getCPtr(theColor2));
            return ret;
        }

        public static bool IsEqual(ModelData_MaterialObject theO1, ModelData_MaterialObject theO2)
        {
            bool ret = EvdaRexCorePINVOKE.IsEqual__SWIG_10(ModelData_MaterialObject.getCPtr(theO1), ModelData_MaterialObject.getCPtr(theO2));
            return ret;
        }

        public static bool IsEqual(ModelData_Appearance theA1, ModelData_Appearance theA2)
        {
            bool ret = EvdaRexCorePINVOKE.IsEqual__SWIG_11(ModelData_Appearance.getCPtr(theA1), ModelData_Appearance.getCPtr(theA2));
            return ret;
        }

        /// <summary>
        /// Curve2d, Curve and Surface each get an IsEqual and IsNotEqual pair on distinct native
        /// entries. Either direction therefore costs exactly one native call.
        /// </summary>
        public static bool IsEqual(ModelData_Curve2d theCurve1, ModelData_Curve2d theCurve2)
        {
            bool ret = EvdaRexCorePINVOKE.IsEqual__SWIG_12(ModelData_Curve2d.getCPtr(theCurve1), ModelData_Curve2d.getCPtr(theCurve2));
            return ret;
        }

        public static bool IsNotEqual(ModelData_Curve2d theCurve1, ModelData_Curve2d theCurve2)
        {
            bool ret = EvdaRexCorePINVOKE.IsNotEqual__SWIG_4(ModelData_Curve2d.getCPtr(theCurve1), ModelData_Curve2d.getCPtr(theCurve2));
            return ret;
        }

        public static bool IsEqual(ModelData_Curve theCurve1, ModelData_Curve theCurve2)
        {
            bool ret = EvdaRexCorePINVOKE.IsEqual__SWIG_13(ModelData_Curve.getCPtr(theCurve1), ModelData_Curve.getCPtr(theCurve2));
            return ret;
        }

        public static bool IsNotEqual(ModelData_Curve theCurve1, ModelData_Curve theCurve2)
        {
            bool ret = EvdaRexCorePINVOKE.IsNotEqual__SWIG_5(ModelData_Curve.getCPtr(theCurve1), ModelData_Curve.getCPtr(theCurve2));
            return ret;
        }

        public static bool IsEqual(ModelData_Surface theSurface1, ModelData_Surface theSurface2)
        {
            bool ret = EvdaRexCorePINVOKE.IsEqual__SWIG_14(ModelData_Surface.getCPtr(theSurface1), ModelData_Surface.getCPtr(theSurface2));
            return ret;
        }

        public static bool IsNotEqual(ModelData_Surface theSurface1, ModelData_Surface theSurface2)
        {
            bool ret = EvdaRexCorePINVOKE.IsNotEqual__SWIG_6(ModelData_Surface.getCPtr(theSurface1), ModelData_Surface.getCPtr(theSurface2));
            return ret;
        }

        /// <summary>
        /// The texture overloads from here to the last comparison all follow the unchecked pattern
        /// and have no IsNotEqual counterpart.
        /// </summary>
        public static bool IsEqual(ModelData_TextureParameters theTP1, ModelData_TextureParameters theTP2)
        {
            bool ret = EvdaRexCorePINVOKE.IsEqual__SWIG_15(ModelData_TextureParameters.getCPtr(theTP1), ModelData_TextureParameters.getCPtr(theTP2));
            return ret;
        }

        public static bool IsEqual(ModelData_FileTexture theFT1, ModelData_FileTexture theFT2)
        {
            bool ret = EvdaRexCorePINVOKE.IsEqual__SWIG_16(ModelData_FileTexture.getCPtr(theFT1), ModelData_FileTexture.getCPtr(theFT2));
            return ret;
        }

        public static bool IsEqual(ModelData_PixMap thePM1, ModelData_PixMap thePM2)
        {
            bool ret = EvdaRexCorePINVOKE.IsEqual__SWIG_17(ModelData_PixMap.getCPtr(thePM1), ModelData_PixMap.getCPtr(thePM2));
            return ret;
        }

        public static bool IsEqual(ModelData_PixMapTexture thePT1, ModelData_PixMapTexture thePT2)
        {
            bool ret = EvdaRexCorePINVOKE.IsEqual__SWIG_18(ModelData_PixMapTexture.getCPtr(thePT1), ModelData_PixMapTexture.getCPtr(thePT2));
            return ret;
        }

        /// <summary>
        /// Highest IsEqual entry. The suffixes run 1 to 19 across the IsEqual overloads and 1 to 6
        /// across the IsNotEqual ones, one per overload.
        /// </summary>
        public static bool IsEqual(ModelData_TextureSet theTS1, ModelData_TextureSet theTS2)
        {
            bool ret = EvdaRexCorePINVOKE.IsEqual__SWIG_19(ModelData_TextureSet.getCPtr(theTS1), ModelData_TextureSet.getCPtr(theTS2));
            return ret;
        }

        /// <summary>
        /// Every member is static, so an instance carries no state and is not needed to call
        /// anything here.
        /// </summary>
        public EvdaRexCore()
        {
        }

        /// <summary>
        /// Each value is fetched once from the native getter during the type's static
        /// initialization, in the order written, and stays fixed for the process. If the native
        /// library cannot be loaded or a getter throws, the runtime raises
        /// TypeInitializationException and the whole type becomes unusable.
        /// </summary>
        public static readonly int __EVDAREX_OCC_HANDLE_VERSION = EvdaRexCorePINVOKE.__EVDAREX_OCC_HANDLE_VERSION_get();
        public static readonly int __EVDAREX_PREVIEW_FILE_MODEL_TOOLS = EvdaRexCorePINVOKE.__EVDAREX_PREVIEW_FILE_MODEL_TOOLS_get();
        public static readonly int __EVDAREX_PREVIEW_MIN_BOUNDING_BOX = EvdaRexCorePINVOKE.__EVDAREX_PREVIEW_MIN_BOUNDING_BOX_get();
        public static readonly int __EVDAREX_PREVIEW_VISUALIZATION = EvdaRexCorePINVOKE.__EVDAREX_PREVIEW_VISUALIZATION_get();
        public static readonly int __EVDAREX_PREVIEW_PMI = EvdaRexCorePINVOKE.__EVDAREX_PREVIEW_PMI_get();
        public static readonly int __EVDAREX_PREVIEW_MACHINING = EvdaRexCorePINVOKE.__EVDAREX_PREVIEW_MACHINING_get();
        public static readonly int __EVDAREX_PREVIEW_MOLDING = EvdaRexCorePINVOKE.__EVDAREX_PREVIEW_MOLDING_get();
        public static readonly int __EVDAREX_PREVIEW_SHEETMETAL = EvdaRexCorePINVOKE.__EVDAREX_PREVIEW_SHEETMETAL_get();
        public static readonly int __EVDAREX_PREVIEW_WALLTHICKNESS = EvdaRexCorePINVOKE.__EVDAREX_PREVIEW_WALLTHICKNESS_get();
        public static readonly int __EVDAREX_PREVIEW_TEXTURES = EvdaRexCorePINVOKE.__EVDAREX_PREVIEW_TEXTURES_get();
        public static readonly int __EVDAREX_PREVIEW_READER_STATISTICS = EvdaRexCorePINVOKE.__EVDAREX_PREVIEW_READER_STATISTICS_get();
        public static readonly int __EVDAREX_PREVIEW_SAVE_EXTERNAL_REFERENCE_PATHS = EvdaRexCorePINVOKE.__EVDAREX_PREVIEW_SAVE_EXTERNAL_REFERENCE_PATHS_get();
        public static readonly int __EVDAREX_PREVIEW_ADVANCED_GEOMETRY = EvdaRexCorePINVOKE.__EVDAREX_PREVIEW_ADVANCED_GEOMETRY_get();
        public static readonly int __EVDAREX_PREVIEW_WRITER_STATISTICS = EvdaRexCorePINVOKE.__EVDAREX_PREVIEW_WRITER_STATISTICS_get();
        public static readonly int __EVDAREX_PREVIEW_DRAWINGS = EvdaRexCorePINVOKE.__EVDAREX_PREVIEW_DRAWINGS_get();
        public static readonly int __EVDAREX_PREVIEW_SHAPE_ID = EvdaRexCorePINVOKE.__EVDAREX_PREVIEW_SHAPE_ID_get();
        public static readonly int __EVDAREX_PREVIEW_B_REP_TO_POLY_ASSOCIATIONS = EvdaRexCorePINVOKE.__EVDAREX_PREVIEW_B_REP_TO_POLY_ASSOCIATIONS_get();
        public static readonly int __EVDAREX_PREVIEW_CONFIGURATIONS = EvdaRexCorePINVOKE.__EVDAREX_PREVIEW_CONFIGURATIONS_get();
        /// <summary>
        /// Last of the nineteen fields read during initialization. A field added after it would
        /// have its getter run later in the same initialization pass.
        /// </summary>
        public static readonly int __EVDAREX_PREVIEW_MODEL_CHECK = EvdaRexCorePINVOKE.__EVDAREX_PREVIEW_MODEL_CHECK_get();
    }
}
