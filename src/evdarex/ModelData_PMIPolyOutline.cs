/*
 * Wraps a native poly-outline object built from a polyline set and sends every call through
 * EvdaRexCorePINVOKE on the stored native pointer. The IntPtr constructor gives the upcast pointer
 * to the base class and keeps the unconverted pointer for this class's own calls. The line-set
 * constructor creates the native object and owns it. Dispose deletes the native object only while
 * this wrapper owns it, then calls the base Dispose.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

public class ModelData_PMIPolyOutline : ModelData_PMIOutline {
  private HandleRef swigCPtr;

  public ModelData_PMIPolyOutline(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PMIPolyOutline_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMIPolyOutline obj) {
    // A null wrapper becomes a zero handle, so the native call gets a null pointer instead of this
    // code throwing.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMIPolyOutline(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_PMIPolyOutline(ModelData_PolyLineSet theLineSet) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIPolyOutline(ModelData_PolyLineSet.getCPtr(theLineSet)), true) {
  }

  public static bool CompareType(ModelData_PMIOutline theOutline) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIPolyOutline_CompareType(ModelData_PMIOutline.getCPtr(theOutline));
    return ret;
  }

  public void SetLineSet(ModelData_PolyLineSet theLineSet) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIPolyOutline_SetLineSet(swigCPtr, ModelData_PolyLineSet.getCPtr(theLineSet));
  }

  public ModelData_PolyLineSet LineSet() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PMIPolyOutline_LineSet(swigCPtr);
    return (cPtr == IntPtr.Zero) ? null : new ModelData_PolyLineSet(cPtr, true);
  }
}

}
