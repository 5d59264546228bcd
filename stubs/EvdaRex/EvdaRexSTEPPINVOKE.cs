// Stand-in for the CAD kernel's native entry points (STEP writer): the P/Invoke class of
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
    /// The native entry points of the STEP writer module, answered by the kernel stand-in.
    /// </summary>
    internal static class EvdaRexSTEPPINVOKE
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

        public static int STEP_WriterParameters_ExternalReferencesMode(HandleRef a1) => Get<int>(a1, "ExternalReferencesMode");
        public static int STEP_WriterParameters_PreferredBRepRepresentationType(HandleRef a1) => Get<int>(a1, "PreferredBRepRepresentationType");
        public static IntPtr STEP_WriterParameters_SWIGUpcast(IntPtr a1) => a1;
        public static int STEP_WriterParameters_SchemaVersion__SWIG_0(HandleRef a1) => Get<int>(a1, "SchemaVersion");
        public static void STEP_WriterParameters_SetExternalReferencesMode(HandleRef a1, int a2) => Set(a1, "ExternalReferencesMode", a2);
        public static void STEP_WriterParameters_SetPreferredBRepRepresentationType(HandleRef a1, int a2) => Set(a1, "PreferredBRepRepresentationType", a2);
        public static void STEP_WriterParameters_SetVersion(HandleRef a1, int a2) => Set(a1, "Version", a2);
        public static void STEP_WriterParameters_SetWritePCurves(HandleRef a1, bool a2) => Set(a1, "WritePCurves", a2);
        public static int STEP_WriterParameters_Version(HandleRef a1) => Get<int>(a1, "Version");
        public static bool STEP_WriterParameters_WritePCurves(HandleRef a1) => Get<bool>(a1, "WritePCurves");
        public static void delete_STEP_WriterParameters(HandleRef a1) => Delete(a1);
        public static IntPtr new_STEP_WriterParameters() => New("STEP_WriterParameters");
    }
}
