/*
 * Wraps a native writer-parameters object through a handle and forwards version reads and writes
 * to native calls; disposal deletes the native object only when this wrapper owns it.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class Rhino_WriterParameters : Base_WriterParameters {
  private HandleRef swigCPtr;

  /// <summary>
  /// The base keeps the upcast pointer, while this class keeps the original pointer for its own
  /// native calls.
  /// </summary>
  public Rhino_WriterParameters(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexRhinoPINVOKE.Rhino_WriterParameters_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(Rhino_WriterParameters obj) {
    // A null wrapper maps to a zero handle instead of throwing.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Ownership is cleared before the delete so a second Dispose cannot free the object
          // twice.
          swigCMemOwn = false;
          EvdaRexRhinoPINVOKE.delete_Rhino_WriterParameters(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public Rhino_WriterParameters() : this(EvdaRexRhinoPINVOKE.new_Rhino_WriterParameters(), true) {
  }

  public int Version() {
    int ret = EvdaRexRhinoPINVOKE.Rhino_WriterParameters_Version(swigCPtr);
    return ret;
  }

  public void SetVersion(int theVersion) {
    EvdaRexRhinoPINVOKE.Rhino_WriterParameters_SetVersion(swigCPtr, theVersion);
  }

}

}
