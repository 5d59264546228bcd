// Stand-in for the CAD kernel's native entry points (JT writer): the P/Invoke class of
// the evdarex wrappers, with no native library behind it. Each entry point is one line over the
// kernel stand-in's table of native objects (EvdaRexKernel); the surface follows from the
// wrappers' call sites.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using static evdarex.EvdaRexKernel;

namespace evdarex
{
    /// <summary>
    /// The native entry points of the JT writer module, answered by the kernel stand-in.
    /// </summary>
    internal static class EvdaRexJTPINVOKE
    {
        /// <summary>
        /// A native error or an exception thrown in a callback, kept until the wrapper rethrows it.
        /// </summary>
        public static class SWIGPendingException
        {
            public static bool Pending
            {
                get { return EvdaRexKernel.Pending; }
            }

            public static Exception Retrieve()
            {
                return EvdaRexKernel.Retrieve();
            }
        }

        /// <summary>
        /// Marks the static methods native code calls back.
        /// </summary>
        [AttributeUsage(AttributeTargets.Method)]
        public sealed class MonoPInvokeCallbackAttribute : Attribute
        {
            public MonoPInvokeCallbackAttribute(Type theDelegateType)
            {
            }
        }

        public static int JT_WriterParameters_FileSplitMode(HandleRef a1) => Get<int>(a1, "FileSplitMode");
        public static int JT_WriterParameters_LayerConversionMode(HandleRef a1) => Get<int>(a1, "LayerConversionMode");
        public static IntPtr JT_WriterParameters_MesherParameters(HandleRef a1) => GetObj(a1, "MesherParameters", "ModelAlgo_BRepMesherParameters", true, false);
        public static bool JT_WriterParameters_OverrideInstanceNames(HandleRef a1) => Get<bool>(a1, "OverrideInstanceNames");
        public static int JT_WriterParameters_PolyRepresentationUnit(HandleRef a1) => Get<int>(a1, "PolyRepresentationUnit");
        public static IntPtr JT_WriterParameters_SWIGUpcast(IntPtr a1) => a1;
        public static bool JT_WriterParameters_SaveBRepRepresentation(HandleRef a1) => Get<bool>(a1, "SaveBRepRepresentation");
        public static bool JT_WriterParameters_SavePolyRepresentation(HandleRef a1) => Get<bool>(a1, "SavePolyRepresentation");
        public static void JT_WriterParameters_SetFileSplitMode(HandleRef a1, int a2) => Set(a1, "FileSplitMode", a2);
        public static void JT_WriterParameters_SetLayerConversionMode(HandleRef a1, int a2) => Set(a1, "LayerConversionMode", a2);
        public static void JT_WriterParameters_SetMesherParameters(HandleRef a1, HandleRef a2) => Set(a1, "MesherParameters", a2);
        public static void JT_WriterParameters_SetOverrideInstanceNames(HandleRef a1, bool a2) => Set(a1, "OverrideInstanceNames", a2);
        public static void JT_WriterParameters_SetPolyRepresentationUnit(HandleRef a1, int a2) => Set(a1, "PolyRepresentationUnit", a2);
        public static void JT_WriterParameters_SetSaveBRepRepresentation(HandleRef a1, bool a2) => Set(a1, "SaveBRepRepresentation", a2);
        public static void JT_WriterParameters_SetSavePolyRepresentation(HandleRef a1, bool a2) => Set(a1, "SavePolyRepresentation", a2);
        public static void delete_JT_WriterParameters(HandleRef a1) => Delete(a1);
        public static IntPtr new_JT_WriterParameters() => New("JT_WriterParameters");
    }
}
