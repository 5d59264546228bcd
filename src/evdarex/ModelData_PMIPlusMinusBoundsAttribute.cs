/*
 * Manages a native semantic attribute that holds a lower and an upper bound as doubles. Every
 * getter and setter passes straight through to the native object, so this side makes no range or
 * ordering check between the two bounds.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_PMIPlusMinusBoundsAttribute : ModelData_PMISemanticAttribute {
  private HandleRef swigCPtr;

  /// <summary>
  /// The base class receives the upcast pointer; this class keeps the original for its own calls.
  /// </summary>
  public ModelData_PMIPlusMinusBoundsAttribute(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PMIPlusMinusBoundsAttribute_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMIPlusMinusBoundsAttribute obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Clears ownership before the native delete, so a repeated call never deletes twice.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMIPlusMinusBoundsAttribute(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Arguments go in lower-then-upper order, and the new native object is owned by this wrapper.
  /// </summary>
  public ModelData_PMIPlusMinusBoundsAttribute(double theLowerBound, double theUpperBound) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIPlusMinusBoundsAttribute(theLowerBound, theUpperBound), true) {
  }

  public static int GetTypeId() {
    int returnValue = EvdaRexCorePINVOKE.evdarex_ModelData_PMIPlusMinusBoundsAttribute_GetTypeId();
    return returnValue;
  }

  /// <summary>
  /// Changes only the upper bound; the lower bound is left as it was.
  /// </summary>
  public void SetUpperBound(double theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIPlusMinusBoundsAttribute_SetUpperBound(swigCPtr, theValue);
  }

  public double UpperBound() {
    double returnValue = EvdaRexCorePINVOKE.evdarex_ModelData_PMIPlusMinusBoundsAttribute_UpperBound(swigCPtr);
    return returnValue;
  }

  /// <summary>
  /// Changes only the lower bound; the upper bound is left as it was.
  /// </summary>
  public void SetLowerBound(double theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIPlusMinusBoundsAttribute_SetLowerBound(swigCPtr, theValue);
  }

  public double LowerBound() {
    double returnValue = EvdaRexCorePINVOKE.evdarex_ModelData_PMIPlusMinusBoundsAttribute_LowerBound(swigCPtr);
    return returnValue;
  }

}

}
