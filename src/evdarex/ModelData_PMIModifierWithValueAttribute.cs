/*
 * Adds a double value to the modifier attribute. It keeps its own native pointer alongside the one
 * held by ModelData_PMIModifierAttribute.
 */
namespace evdarex {
using System;
using System.Runtime.InteropServices;

public class ModelData_PMIModifierWithValueAttribute :
  ModelData_PMIModifierAttribute {
  private HandleRef swigCPtr;

  public ModelData_PMIModifierWithValueAttribute(IntPtr cPtr,
                                                 bool cMemoryOwn) : base(
      EvdaRexCorePINVOKE.evdarex_ModelData_PMIModifierWithValueAttribute_SWIGUpcast(
          cPtr),
      cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMIModifierWithValueAttribute obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Deletes the native object through this class's own entry and clears swigCMemOwn first. The
  /// chained ModelData_PMIModifierAttribute.Dispose then sees no ownership and only zeroes its
  /// handle, so the object is not deleted twice.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.
              delete_evdarex_ModelData_PMIModifierWithValueAttribute(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Passes the modifier string as a native pointer (zero for null) and then checks for a pending
  /// native exception, as the base string constructor does.
  /// </summary>
  public
      ModelData_PMIModifierWithValueAttribute(Base_UTF16String theModifier,
                                              double theValue) : this(
          EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIModifierWithValueAttribute(
              Base_UTF16String.getCPtr(theModifier), theValue),
          true) {
    if(EvdaRexCorePINVOKE.SWIGPendingException.Pending)
      throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public new static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIModifierWithValueAttribute_GetTypeId();
    return ret;
  }

  /// <summary>
  /// Sets only the double; the modifier string is changed through the inherited SetModifier.
  /// </summary>
  public void SetValue(double theValue) {
    EvdaRexCorePINVOKE.
        evdarex_ModelData_PMIModifierWithValueAttribute_SetValue(swigCPtr,
                                                               theValue);
  }

  public double Value() {
    double ret = EvdaRexCorePINVOKE.
                 evdarex_ModelData_PMIModifierWithValueAttribute_Value(
                     swigCPtr);
    return ret;
  }
}
}
