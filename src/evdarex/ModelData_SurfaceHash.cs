/*
 * Wraps a native hash function for surfaces. Apply forwards a surface's pointer and returns the
 * native unsigned result. Dispose or the finalizer deletes the native object only when this
 * wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

public class ModelData_SurfaceHash : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public ModelData_SurfaceHash(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_SurfaceHash obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelData_SurfaceHash() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Zeroing the handle after the first run makes any later Dispose call do nothing.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_SurfaceHash(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// A null surface is passed to native code as a zero pointer.
  /// </summary>
  public uint Apply(ModelData_Surface theSurface) {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_SurfaceHash_Apply(swigCPtr, ModelData_Surface.getCPtr(theSurface));
    return ret;
  }

  /// <summary>
  /// Creates a new native hasher owned by this wrapper.
  /// </summary>
  public ModelData_SurfaceHash() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_SurfaceHash(), true) {
  }

}

}
