/*
 * Wraps a native semantic attribute that holds one double displacement, set at construction or
 * through SetDisplacement and read back with Displacement. None of its calls check for a pending
 * native exception. Dispose deletes the owned native object once, zeros the handle, then disposes
 * the base.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

public class ModelData_PMIDisplacementAttribute : ModelData_PMISemanticAttribute {
  private HandleRef swigCPtr;

  public ModelData_PMIDisplacementAttribute(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PMIDisplacementAttribute_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMIDisplacementAttribute obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMIDisplacementAttribute(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// The value goes straight to the native constructor, and the wrapper takes ownership, so Dispose
  /// will delete the result.
  /// </summary>
  public ModelData_PMIDisplacementAttribute(double theDisplacement) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIDisplacementAttribute(theDisplacement), true) {
  }

  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIDisplacementAttribute_GetTypeId();
    return ret;
  }

  public void SetDisplacement(double theDisplacement) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIDisplacementAttribute_SetDisplacement(swigCPtr, theDisplacement);
  }

  public double Displacement() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIDisplacementAttribute_Displacement(swigCPtr);
    return ret;
  }

}

}
