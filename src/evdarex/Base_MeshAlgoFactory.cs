/*
 * Holds an owned or borrowed pointer to a native mesh algorithm factory and releases it through
 * Dispose or the finalizer. Its only query asks native code whether the wrapped object is null.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class Base_MeshAlgoFactory : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public Base_MeshAlgoFactory(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(Base_MeshAlgoFactory obj) {
    return (obj == null) ? new HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  ~Base_MeshAlgoFactory() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Deletes the native object only when owned. The pointer is zeroed either way, so a second call
  /// does nothing.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_internal_Base_MeshAlgoFactory(swigCPtr);
        }
        swigCPtr = new HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// Asks native code whether the wrapped object is null; the attribute directs callers to compare
  /// the wrapper against null instead.
  /// </summary>
  [global::System.Obsolete("Deprecated. Use 'object != null' instead of 'object.IsNull()'.")]
  public bool IsNull() {
    bool ret = EvdaRexCorePINVOKE.evdarex_internal_Base_MeshAlgoFactory_IsNull(swigCPtr);
    return ret;
  }
}

}
