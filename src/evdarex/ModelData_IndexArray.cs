/*
 * Wraps a native array of integer indices, with its size and element reads by unsigned index. The
 * public constructor creates a native array and owns it. Element and Access both pass the index
 * straight to the native side, and the managed code makes no bounds check against Size.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_IndexArray : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public ModelData_IndexArray(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_IndexArray obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelData_IndexArray() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// The lock serializes the finalizer and explicit disposal; zeroing the handle makes a second
  /// call do nothing.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_IndexArray(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public ModelData_IndexArray() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_IndexArray(), true) {
  }

  public uint Size() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_IndexArray_Size(swigCPtr);
    return ret;
  }

  public int Element(uint theIndex) {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_IndexArray_Element(swigCPtr, theIndex);
    return ret;
  }

  public int Access(uint theIndex) {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_IndexArray_Access(swigCPtr, theIndex);
    return ret;
  }

}

}
