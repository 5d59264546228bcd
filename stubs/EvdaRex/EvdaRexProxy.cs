// Stand-in for the CAD kernel: the root of the kernel stand-in's own wrapper classes (the evdarex
// types the project uses and no file holds). Like the generated wrappers, it holds a handle on a
// native object of the kernel stand-in and deletes it when it owns it.
using System;
using System.Runtime.InteropServices;

namespace evdarex
{
    /// <summary>
    /// A handle on a native object of the kernel stand-in, owned or borrowed.
    /// </summary>
    public class EvdaRexProxy : IDisposable
    {
        private HandleRef swigCPtr;
        protected bool swigCMemOwn;

        public EvdaRexProxy(IntPtr cPtr, bool cMemoryOwn)
        {
            swigCMemOwn = cMemoryOwn;
            swigCPtr = new HandleRef(this, cPtr);
        }

        public static HandleRef getCPtr(EvdaRexProxy obj)
        {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~EvdaRexProxy()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            lock (this)
            {
                if (swigCPtr.Handle != IntPtr.Zero)
                {
                    if (swigCMemOwn)
                    {
                        swigCMemOwn = false;
                        EvdaRexKernel.Delete(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
            }
        }

        internal HandleRef H
        {
            get { return swigCPtr; }
        }
    }
}
