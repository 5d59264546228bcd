/*
 * Wraps a native hashing object for file textures: Apply passes a texture's handle to the native
 * side and returns its unsigned hash. The wrapper owns what its public constructor creates and
 * frees it once, from Dispose or from the finalizer.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_FileTextureHash : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public ModelData_FileTextureHash(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_FileTextureHash obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelData_FileTextureHash() {
    Dispose(false);
  }

  /// <summary>
  /// Suppressing finalization after an explicit dispose avoids a later, redundant Dispose(false)
  /// run.
  /// </summary>
  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_FileTextureHash(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public uint Apply(ModelData_FileTexture theTexture) {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_FileTextureHash_Apply(swigCPtr, ModelData_FileTexture.getCPtr(theTexture));
    return ret;
  }

  public ModelData_FileTextureHash() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_FileTextureHash(), true) {
  }

}

}
