/*
 * Wraps a native PMI attribute that holds a single maximum value as a double. Its constructor
 * requires the value, and its getter and setter forward it to native code.
 */
namespace evdarex {
using System;
using System.Runtime.InteropServices;

public class ModelData_PMIMaximumValueAttribute :
  ModelData_PMISemanticAttribute {
  private HandleRef swigCPtr;

  public ModelData_PMIMaximumValueAttribute(IntPtr cPtr,
                                            bool cMemoryOwn) : base(
      EvdaRexCorePINVOKE.evdarex_ModelData_PMIMaximumValueAttribute_SWIGUpcast(
          cPtr),
      cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMIMaximumValueAttribute obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.
              delete_evdarex_ModelData_PMIMaximumValueAttribute(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// There is no parameterless form, so a maximum must be given when the attribute is created. The
  /// wrapper owns the new native attribute.
  /// </summary>
  public
      ModelData_PMIMaximumValueAttribute(double theMaxValue) : this(
      EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIMaximumValueAttribute(
          theMaxValue),
      true) {}

  public new static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIMaximumValueAttribute_GetTypeId();
    return ret;
  }

  /// <summary>
  /// The double is passed unchanged, and nothing here compares it with any other value.
  /// </summary>
  public void SetMaxValue(double theValue) {
    EvdaRexCorePINVOKE.
        evdarex_ModelData_PMIMaximumValueAttribute_SetMaxValue(swigCPtr,
                                                             theValue);
  }

  public double MaxValue() {
    double ret =
        EvdaRexCorePINVOKE.evdarex_ModelData_PMIMaximumValueAttribute_MaxValue(
            swigCPtr);
    return ret;
  }
}
}
