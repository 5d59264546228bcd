/*
 * Wraps a native hashing object for Base_String values. Apply passes the string's handle to native
 * code and returns the unsigned hash, and Base_String.GetHashCode creates one of these on each
 * call and casts that hash to int.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

/** Generates a hash code for a string. */
public class Base_StringHash : System.IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public Base_StringHash(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(Base_StringHash obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Base_StringHash() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_Base_StringHash(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// A null argument reaches native code as a zero handle through getCPtr, and any native error it
  /// raises is thrown after the call returns.
  /// </summary>
  public uint Apply(Base_String theValue) {
    uint ret = EvdaRexCorePINVOKE.evdarex_Base_StringHash_Apply(swigCPtr, Base_String.getCPtr(theValue));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

/// Constructor.
  public Base_StringHash() : this(EvdaRexCorePINVOKE.new_evdarex_Base_StringHash(), true) {
  }

}

}
