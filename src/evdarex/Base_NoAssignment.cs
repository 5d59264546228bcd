/*
 * Thin owning wrapper around a native object, offering nothing beyond construction and release;
 * Base_NoCopy builds on it. Disposal deletes the native object only while swigCMemOwn is set and
 * then zeroes the pointer, so later Dispose calls and the finalizer do nothing.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class Base_NoAssignment : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public Base_NoAssignment(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(Base_NoAssignment obj) {
    return (obj == null) ? new HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  ~Base_NoAssignment() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_internal_Base_NoAssignment(swigCPtr);
        }
        swigCPtr = new HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// Creates a new native object that this wrapper owns.
  /// </summary>
  public Base_NoAssignment() : this(EvdaRexCorePINVOKE.new_evdarex_internal_Base_NoAssignment(), true) {
  }

}

}
