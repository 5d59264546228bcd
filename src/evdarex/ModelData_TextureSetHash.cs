/*
 * Wraps a native object that computes an unsigned hash for a texture set. It stands alone rather
 * than deriving from the base-object wrapper, so it tracks native ownership itself, frees the
 * native object in Dispose and falls back to a finalizer if Dispose is never called.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_TextureSetHash : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public ModelData_TextureSetHash(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_TextureSetHash obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only when Dispose was not called.
  /// </summary>
  ~ModelData_TextureSetHash() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          // The flag is cleared before the delete so that a later Dispose or the finalizer skips
          // it.
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_TextureSetHash(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// The hash comes entirely from the native side, from the set's native pointer.
  /// </summary>
  public uint Apply(ModelData_TextureSet theSet) {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_TextureSetHash_Apply(swigCPtr, ModelData_TextureSet.getCPtr(theSet));
    return ret;
  }

  public ModelData_TextureSetHash() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_TextureSetHash(), true) {
  }
}

}
