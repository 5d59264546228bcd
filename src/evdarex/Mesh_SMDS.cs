/*
 * Holds a native mesh data handle together with an ownership flag. Instances made with the
 * parameterless constructor own the native object and delete it on Dispose or finalization.
 * Wrappers built from a pointer with false only refer to it.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class Mesh_SMDS : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public Mesh_SMDS(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper maps to a zero handle, so callers can pass null straight into native calls.
  /// </summary>
  public static HandleRef getCPtr(Mesh_SMDS obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Mesh_SMDS() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Called with true from Dispose and false from the finalizer, and both paths do the same work.
  /// Zeroing the handle makes later calls no-ops.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if( swigCMemOwn ) {
          swigCMemOwn = false;
          EvdaRexMeshPINVOKE.delete_Mesh_SMDS(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public Mesh_SMDS() : this(EvdaRexMeshPINVOKE.new_Mesh_SMDS(), true) {
  }

  public bool HasNetgenMeshDS() {
    bool ret = EvdaRexMeshPINVOKE.Mesh_SMDS_HasNetgenMeshDS(swigCPtr);
    return ret;
  }

  /// <summary>
  /// The returned wrapper is built with ownership false, so disposing it leaves the native data
  /// alone.
  /// </summary>
  public Mesh_NetgenMeshDS NetgenMeshDS() {
    Mesh_NetgenMeshDS ret = new Mesh_NetgenMeshDS(EvdaRexMeshPINVOKE.Mesh_SMDS_NetgenMeshDS__SWIG_0(swigCPtr), false);
    return ret;
  }

  public bool IsNull() {
    bool ret = EvdaRexMeshPINVOKE.Mesh_SMDS_IsNull(swigCPtr);
    return ret;
  }

}

}
