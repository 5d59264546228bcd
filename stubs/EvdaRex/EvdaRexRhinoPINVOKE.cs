// Stand-in for the CAD kernel's native entry points (Rhino writer): the P/Invoke class of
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
    /// The native entry points of the Rhino writer module, answered by the kernel stand-in.
    /// </summary>
    internal static class EvdaRexRhinoPINVOKE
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

        public static IntPtr Rhino_WriterParameters_SWIGUpcast(IntPtr a1) => a1;
        public static void Rhino_WriterParameters_SetVersion(HandleRef a1, int a2) => Set(a1, "Version", a2);
        public static int Rhino_WriterParameters_Version(HandleRef a1) => Get<int>(a1, "Version");
        public static void delete_Rhino_WriterParameters(HandleRef a1) => Delete(a1);
        public static IntPtr new_Rhino_WriterParameters() => New("Rhino_WriterParameters");
    }
}
