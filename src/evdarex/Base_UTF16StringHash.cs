/*
 * Wraps a native hashing object for Base_UTF16String values. Apply passes the string's handle to
 * native code and returns the unsigned hash, and Base_UTF16String.GetHashCode builds one of these
 * on each call and casts that hash to int.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

/** Generates a hash code for a UTF-16 string. */
public class Base_UTF16StringHash : System.IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public Base_UTF16StringHash(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(Base_UTF16StringHash obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Base_UTF16StringHash() {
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
          EvdaRexCorePINVOKE.delete_evdarex_Base_UTF16StringHash(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// getCPtr turns a null argument into a zero handle before the native call, and a native error
  /// recorded during hashing is rethrown once the call returns.
  /// </summary>
  public uint Apply(Base_UTF16String theValue) {
    uint ret = EvdaRexCorePINVOKE.evdarex_Base_UTF16StringHash_Apply(swigCPtr, Base_UTF16String.getCPtr(theValue));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

/// Constructor.
  public Base_UTF16StringHash() : this(EvdaRexCorePINVOKE.new_evdarex_Base_UTF16StringHash(), true) {
  }

}

}
