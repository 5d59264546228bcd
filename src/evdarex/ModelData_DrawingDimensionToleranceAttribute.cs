/*
 * Wraps a native dimension tolerance attribute that stores lower and upper deviation values. Each
 * getter and setter forwards through EvdaRexCorePINVOKE using the pointer in swigCPtr, so no value
 * is cached on the managed side. Dispose frees the native object, and the chain through the base
 * classes deletes it at most once.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_DrawingDimensionToleranceAttribute : ModelData_DrawingElementAttribute {
  private HandleRef swigCPtr;

  /// <summary>
  /// The base class receives the upcast pointer and this class keeps the original, so each level of
  /// the hierarchy calls native code with the pointer form it expects.
  /// </summary>
  public ModelData_DrawingDimensionToleranceAttribute(global::System.IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_DrawingDimensionToleranceAttribute_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_DrawingDimensionToleranceAttribute obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // The ownership flag is shared with the base class, and it is cleared before the delete.
        // base.Dispose then finds it false and only drops its own handle, so the native object is
        // deleted once.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_DrawingDimensionToleranceAttribute(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Wraps a freshly created native object and takes ownership of it (true), so Dispose deletes it.
  /// </summary>
  public ModelData_DrawingDimensionToleranceAttribute(double theLowerLimit, double theUpperLimit) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_DrawingDimensionToleranceAttribute(theLowerLimit, theUpperLimit), true) {
  }

  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingDimensionToleranceAttribute_GetTypeId();
    return ret;
  }

  public void SetUpperDeviation(double theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingDimensionToleranceAttribute_SetUpperDeviation(swigCPtr, theValue);
  }

  public double UpperDeviation() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingDimensionToleranceAttribute_UpperDeviation(swigCPtr);
    return ret;
  }

  public void SetLowerDeviation(double theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingDimensionToleranceAttribute_SetLowerDeviation(swigCPtr, theValue);
  }

  public double LowerDeviation() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingDimensionToleranceAttribute_LowerDeviation(swigCPtr);
    return ret;
  }

}

}
