/*
 * Wraps a native license error object as a .NET exception whose Message is read from the native
 * what() text on every access. The wrapper keeps a handle and an ownership flag. Dispose and the
 * finalizer share one locked path, which deletes the native object at most once and only when the
 * flag is set.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;


public class LicenseManager_LicenseError : System.Exception, System.IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public LicenseManager_LicenseError(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(LicenseManager_LicenseError obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LicenseManager_LicenseError() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing){
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_LicenseManager_LicenseError(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public override string Message {
    get {
      return what();
    } 
  }

  public LicenseManager_LicenseError() : this(EvdaRexCorePINVOKE.new_evdarex_LicenseManager_LicenseError__SWIG_0(), true) {
  }

  /// <summary>
  /// A native failure during construction is stored as a pending exception and rethrown here, after
  /// the chained constructor has already set the handle and taken ownership.
  /// </summary>
  public LicenseManager_LicenseError(string theDetails) : this(EvdaRexCorePINVOKE.new_evdarex_LicenseManager_LicenseError__SWIG_1(theDetails), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public string what() {
    string ret = EvdaRexCorePINVOKE.evdarex_LicenseManager_LicenseError_what(swigCPtr);
    return ret;
  }

}

}
