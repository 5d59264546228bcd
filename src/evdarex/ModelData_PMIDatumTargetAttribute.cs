/*
 * Wraps a native datum target attribute that holds a uint index and a UTF-16 description. The
 * constructor sets both in one native call, and the setters replace them one at a time. Calls that
 * pass a description rethrow any native error left pending. Description returns a new owning
 * string wrapper on each call.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

public class ModelData_PMIDatumTargetAttribute : ModelData_PMISemanticAttribute {
  private HandleRef swigCPtr;

  public ModelData_PMIDatumTargetAttribute(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PMIDatumTargetAttribute_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMIDatumTargetAttribute obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMIDatumTargetAttribute(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Unlike the theIndex arguments of the list accessors in other wrappers, this index is a value
  /// of the attribute itself. It is later read and written through Index and SetIndex.
  /// </summary>
  public ModelData_PMIDatumTargetAttribute(uint theIndex, Base_UTF16String theDescription) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIDatumTargetAttribute(theIndex, Base_UTF16String.getCPtr(theDescription)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIDatumTargetAttribute_GetTypeId();
    return ret;
  }

  public void SetIndex(uint theIndex) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIDatumTargetAttribute_SetIndex(swigCPtr, theIndex);
  }

  public uint Index() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIDatumTargetAttribute_Index(swigCPtr);
    return ret;
  }

  public void SetDescription(Base_UTF16String theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIDatumTargetAttribute_SetDescription(swigCPtr, Base_UTF16String.getCPtr(theValue));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public Base_UTF16String Description() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PMIDatumTargetAttribute_Description(swigCPtr);
    // There is no zero check: the returned pointer is always wrapped, and the new wrapper owns it.
    return new Base_UTF16String(cPtr, true);
  }

}

}
