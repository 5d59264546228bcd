/*
 * Wraps a native range attribute that holds a lower and an upper double limit. Each getter and
 * setter reads or writes the native object through EvdaRexCorePINVOKE. Setters pass values
 * straight through, and nothing here checks that the lower limit stays below the upper one.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

public class ModelData_PMIRangeAttribute : ModelData_PMISemanticAttribute {
  private HandleRef swigCPtr;

  /// <summary>
  /// The base class gets the upcast pointer, and swigCPtr keeps the original one, which this
  /// class's own native calls use.
  /// </summary>
  public ModelData_PMIRangeAttribute(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PMIRangeAttribute_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMIRangeAttribute obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMIRangeAttribute(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Arguments go lower first, then upper. For example, new ModelData_PMIRangeAttribute(0.1, 0.5)
  /// gives LowerLimit() 0.1 and UpperLimit() 0.5, both read back from the native object.
  /// </summary>
  public ModelData_PMIRangeAttribute(double theLowerLimit, double theUpperLimit) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIRangeAttribute(theLowerLimit, theUpperLimit), true) {
  }

  public new static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIRangeAttribute_GetTypeId();
    return ret;
  }

  public void SetUpperLimit(double theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIRangeAttribute_SetUpperLimit(swigCPtr, theValue);
  }

  public double UpperLimit() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIRangeAttribute_UpperLimit(swigCPtr);
    return ret;
  }

  public void SetLowerLimit(double theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIRangeAttribute_SetLowerLimit(swigCPtr, theValue);
  }

  public double LowerLimit() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIRangeAttribute_LowerLimit(swigCPtr);
    return ret;
  }
}

}
