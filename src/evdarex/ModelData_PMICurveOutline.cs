/*
 * Wraps a native curve outline behind a managed handle and forwards every call to the native
 * library through EvdaRexCorePINVOKE. The constructor hands an upcast pointer to the
 * ModelData_PMIOutline base but keeps the original pointer for this class's own calls. Dispose
 * releases the native object once if this wrapper owns it, then lets the base run its own cleanup.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

public class ModelData_PMICurveOutline : ModelData_PMIOutline {
  private HandleRef swigCPtr;

  public ModelData_PMICurveOutline(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PMICurveOutline_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMICurveOutline obj) {
    // A null wrapper maps to a zero handle, so callers can pass null straight into a native call.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    // Ownership is cleared before the delete and the handle is zeroed afterwards, so a repeated
    // Dispose skips both steps at this level.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMICurveOutline(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public static bool CompareType(ModelData_PMIOutline theOutline) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMICurveOutline_CompareType(ModelData_PMIOutline.getCPtr(theOutline));
    return ret;
  }

  public void Append(ModelData_Curve theCurve) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMICurveOutline_Append(swigCPtr, ModelData_Curve.getCPtr(theCurve));
  }

  public bool IsEmpty() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMICurveOutline_IsEmpty(swigCPtr);
    return ret;
  }

  public uint NumberOfCurves() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMICurveOutline_NumberOfCurves(swigCPtr);
    return ret;
  }

  public ModelData_Curve Curve(uint theIndex) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PMICurveOutline_Curve(swigCPtr, theIndex);
    // A zero pointer from the native side yields null. Any other result gets a new wrapper that
    // owns the returned native object and deletes it when disposed.
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Curve(cPtr, true);
  }

}

}
