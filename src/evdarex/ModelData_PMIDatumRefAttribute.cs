/*
 * Wraps a native semantic attribute that refers to a datum by a target label and a precedence
 * number. The constructor and SetTargetLabel pass the label's native handle and then rethrow any
 * native error left pending. The precedence setter and getter pass the uint straight through.
 * Disposal deletes the native object once if owned, zeros the handle, then disposes the base.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

public class ModelData_PMIDatumRefAttribute : ModelData_PMISemanticAttribute {
  private HandleRef swigCPtr;

  public ModelData_PMIDatumRefAttribute(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PMIDatumRefAttribute_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMIDatumRefAttribute obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMIDatumRefAttribute(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Both values go to a single native constructor call, and the resulting object is owned by this
  /// wrapper.
  /// </summary>
  public ModelData_PMIDatumRefAttribute(uint thePrecedence, Base_UTF16String theTargetLabel) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIDatumRefAttribute(thePrecedence, Base_UTF16String.getCPtr(theTargetLabel)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIDatumRefAttribute_GetTypeId();
    return ret;
  }

  public void SetPrecedence(uint thePrecedence) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIDatumRefAttribute_SetPrecedence(swigCPtr, thePrecedence);
  }

  public uint Precedence() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIDatumRefAttribute_Precedence(swigCPtr);
    return ret;
  }

  public void SetTargetLabel(Base_UTF16String theTargetLabel) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIDatumRefAttribute_SetTargetLabel(swigCPtr, Base_UTF16String.getCPtr(theTargetLabel));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public Base_UTF16String TargetLabel() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PMIDatumRefAttribute_TargetLabel(swigCPtr);
    // Each call yields a new owning string wrapper, with no check on the returned pointer.
    return new Base_UTF16String(cPtr, true);
  }

}

}
