/*
 * Wraps a native storey object, a host that elements are added to, with an elevation held natively
 * as a double. It follows the same handle, ownership and disposal pattern as the element wrappers.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_BIMStorey : ModelData_BIMHost {
  private HandleRef swigCPtr;

  public ModelData_BIMStorey(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_BIMStorey_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_BIMStorey obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_BIMStorey(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_BIMStorey() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMStorey(), true) {
  }

  /// <summary>
  /// The element is passed by handle, so a null element arrives as a zero pointer, and native
  /// failures surface as the pending exception thrown afterwards.
  /// </summary>
  public void Add(ModelData_BIMElement theElement) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMStorey_Add(swigCPtr, ModelData_BIMElement.getCPtr(theElement));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Unlike Add, the elevation getter and setter skip the pending-exception check and pass the
  /// double straight through.
  /// </summary>
  public double Elevation() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMStorey_Elevation(swigCPtr);
    return ret;
  }

  public void SetElevation(double theElevation) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMStorey_SetElevation(swigCPtr, theElevation);
  }

  /// <summary>
  /// A null argument becomes a zero handle before the native type check, and a pending native error
  /// is thrown instead of returning a result.
  /// </summary>
  public static bool CompareType(ModelData_BIMBaseObject theElement) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMStorey_CompareType(ModelData_BIMBaseObject.getCPtr(theElement));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
}
