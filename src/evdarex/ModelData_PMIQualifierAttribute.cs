/*
 * Wraps a native qualifier attribute that holds one UTF-16 string and sends every call through
 * EvdaRexCorePINVOKE on the stored native pointer. After the string-taking constructor and
 * SetQualifier return, each checks for an exception the native side recorded and rethrows it here.
 * Qualifier returns a new wrapper marked as owning its pointer, with no null check on that
 * pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

public class ModelData_PMIQualifierAttribute : ModelData_PMISemanticAttribute {
  private HandleRef swigCPtr;

  public ModelData_PMIQualifierAttribute(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PMIQualifierAttribute_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMIQualifierAttribute obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          // The ownership flag is cleared before the native delete, so a second Dispose call
          // cannot delete the same object twice.
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMIQualifierAttribute(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_PMIQualifierAttribute(Base_UTF16String theQualifier) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIQualifierAttribute(Base_UTF16String.getCPtr(theQualifier)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Hides the base class's static GetTypeId, and the value comes from the native side.
  /// </summary>
  public new static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIQualifierAttribute_GetTypeId();
    return ret;
  }

  public void SetQualifier(Base_UTF16String theQualifier) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIQualifierAttribute_SetQualifier(swigCPtr, Base_UTF16String.getCPtr(theQualifier));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public Base_UTF16String Qualifier() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PMIQualifierAttribute_Qualifier(swigCPtr);
    return new Base_UTF16String(cPtr, true);
  }
}

}
