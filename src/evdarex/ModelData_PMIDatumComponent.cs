/*
 * Wraps a native datum component, a ModelData_PMISemanticElementComponent that carries a UTF-16
 * label. The label can be given at construction and changed through SetLabel; both rethrow any
 * error the native call left pending. Label returns the label as a new owning Base_UTF16String.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

public class ModelData_PMIDatumComponent : ModelData_PMISemanticElementComponent {
  private HandleRef swigCPtr;

  public ModelData_PMIDatumComponent(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PMIDatumComponent_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMIDatumComponent obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMIDatumComponent(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_PMIDatumComponent(Base_UTF16String theLabel) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIDatumComponent(Base_UTF16String.getCPtr(theLabel)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIDatumComponent_GetTypeId();
    return ret;
  }

  public void SetLabel(Base_UTF16String theLabel) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIDatumComponent_SetLabel(swigCPtr, Base_UTF16String.getCPtr(theLabel));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public Base_UTF16String Label() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PMIDatumComponent_Label(swigCPtr);
    // Unlike the nullable getters in the other wrappers, this one wraps the pointer without a zero
    // check. The caller always receives a Base_UTF16String that owns the native string.
    return new Base_UTF16String(cPtr, true);
  }

}

}
