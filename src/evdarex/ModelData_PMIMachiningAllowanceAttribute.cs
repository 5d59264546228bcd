/*
 * Wraps a native PMI attribute that holds a machining allowance value with an upper and a lower
 * bound, all doubles. Each getter and setter is a single native call on the attribute's own
 * pointer, with no pending-exception check.
 */
namespace evdarex {
using System;
using System.Runtime.InteropServices;

public class ModelData_PMIMachiningAllowanceAttribute :
  ModelData_PMISemanticAttribute {
  private HandleRef swigCPtr;

  public ModelData_PMIMachiningAllowanceAttribute(IntPtr cPtr,
                                                  bool cMemoryOwn) : base(
      EvdaRexCorePINVOKE.evdarex_ModelData_PMIMachiningAllowanceAttribute_SWIGUpcast(
          cPtr),
      cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMIMachiningAllowanceAttribute obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.
              delete_evdarex_ModelData_PMIMachiningAllowanceAttribute(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Passes no values, so Value and both bounds read back whatever the native constructor starts
  /// with until they are set.
  /// </summary>
  public ModelData_PMIMachiningAllowanceAttribute() : this(
      EvdaRexCorePINVOKE.
          new_evdarex_ModelData_PMIMachiningAllowanceAttribute__SWIG_0(),
      true) {}

  /// <summary>
  /// Sets only the value; the bounds are not given here.
  /// </summary>
  public
      ModelData_PMIMachiningAllowanceAttribute(double theValue) : this(
          EvdaRexCorePINVOKE.
              new_evdarex_ModelData_PMIMachiningAllowanceAttribute__SWIG_1(
                  theValue),
          true) {}

  public new static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIMachiningAllowanceAttribute_GetTypeId();
    return ret;
  }

  public void SetValue(double theValue) {
    EvdaRexCorePINVOKE.
        evdarex_ModelData_PMIMachiningAllowanceAttribute_SetValue(swigCPtr,
                                                                theValue);
  }

  public double Value() {
    double ret = EvdaRexCorePINVOKE.
                 evdarex_ModelData_PMIMachiningAllowanceAttribute_Value(
                     swigCPtr);
    return ret;
  }

  /// <summary>
  /// Nothing here keeps LowerBound at or below UpperBound, or Value between them. Each setter
  /// forwards its double unchanged, including NaN or infinity.
  /// </summary>
  public void SetUpperBound(double theValue) {
    EvdaRexCorePINVOKE.
        evdarex_ModelData_PMIMachiningAllowanceAttribute_SetUpperBound(
            swigCPtr, theValue);
  }

  public double UpperBound() {
    double ret = EvdaRexCorePINVOKE.
                 evdarex_ModelData_PMIMachiningAllowanceAttribute_UpperBound(
                     swigCPtr);
    return ret;
  }

  public void SetLowerBound(double theValue) {
    EvdaRexCorePINVOKE.
        evdarex_ModelData_PMIMachiningAllowanceAttribute_SetLowerBound(
            swigCPtr, theValue);
  }

  public double LowerBound() {
    double ret = EvdaRexCorePINVOKE.
                 evdarex_ModelData_PMIMachiningAllowanceAttribute_LowerBound(
                     swigCPtr);
    return ret;
  }
}
}
