// Stand-in for the Unity engine (UnityEngine.Profiling.Profiler): the memory figures, taken from the
// .NET garbage collector and this process.
using System;
using System.Diagnostics;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        /// <summary>Bytes in use on the managed heap.</summary>
        public static long GetMonoUsedSizeLong() => GC.GetTotalMemory(false);

        /// <summary>Bytes the managed heap has taken from the system (known after the first collection).</summary>
        public static long GetMonoHeapSizeLong() => Math.Max(GC.GetGCMemoryInfo().HeapSizeBytes, GC.GetTotalMemory(false));

        /// <summary>Bytes of memory this process has reserved.</summary>
        public static long GetTotalReservedMemoryLong()
        {
            using (var process = Process.GetCurrentProcess())
            {
                return process.PrivateMemorySize64;
            }
        }
    }
}
