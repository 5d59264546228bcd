/*
 * Wraps a native pair of two strings, exposed as first and second. Each get and set crosses to the
 * native side and then rethrows any exception the native call left pending. The constructors
 * create an owned native pair in three ways: default, from two strings, or copied from another
 * pair. The IntPtr constructor adopts an existing pointer with the ownership the caller chooses.
 * Dispose, or the finalizer if Dispose was never called, deletes the native pair only when it is
 * owned.
 */
namespace evdarex {
    
using System;
using System.Runtime.InteropServices;

public class ModelData_StringPair : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public ModelData_StringPair(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Returns a zero handle for null, so a null pair can be passed into native calls without a check
  /// here.
  /// </summary>
  public static HandleRef getCPtr(ModelData_StringPair obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelData_StringPair() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Zeroing the handle after the delete makes a second Dispose, or a later finalizer run, do
  /// nothing.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if( swigCMemOwn ) {
          swigCMemOwn = false;
          EvdaRexMeshPINVOKE.delete_ModelData_StringPair(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public ModelData_StringPair() : this(EvdaRexMeshPINVOKE.new_ModelData_StringPair__SWIG_0(), true) {
  }

  public ModelData_StringPair(string first, string second) : this(EvdaRexMeshPINVOKE.new_ModelData_StringPair__SWIG_1(first, second), true) {
    if (EvdaRexMeshPINVOKE.SWIGPendingException.Pending) throw EvdaRexMeshPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// getCPtr maps a null other to a zero handle, so null is not rejected on the managed side.
  /// </summary>
  public ModelData_StringPair(ModelData_StringPair other) : this(EvdaRexMeshPINVOKE.new_ModelData_StringPair__SWIG_2(ModelData_StringPair.getCPtr(other)), true) {
    if (EvdaRexMeshPINVOKE.SWIGPendingException.Pending) throw EvdaRexMeshPINVOKE.SWIGPendingException.Retrieve();
  }

  public string first {
    set {
      EvdaRexMeshPINVOKE.ModelData_StringPair_first_set(swigCPtr, value);
      // Checked after every string transfer, because the native call signals failure by setting a
      // pending exception rather than throwing.
      if (EvdaRexMeshPINVOKE.SWIGPendingException.Pending) throw EvdaRexMeshPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = EvdaRexMeshPINVOKE.ModelData_StringPair_first_get(swigCPtr);
      if (EvdaRexMeshPINVOKE.SWIGPendingException.Pending) throw EvdaRexMeshPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string second {
    set {
      EvdaRexMeshPINVOKE.ModelData_StringPair_second_set(swigCPtr, value);
      if (EvdaRexMeshPINVOKE.SWIGPendingException.Pending) throw EvdaRexMeshPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = EvdaRexMeshPINVOKE.ModelData_StringPair_second_get(swigCPtr);
      if (EvdaRexMeshPINVOKE.SWIGPendingException.Pending) throw EvdaRexMeshPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

}

}
