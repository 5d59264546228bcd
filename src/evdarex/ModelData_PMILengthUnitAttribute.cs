/*
 * Wraps a native PMI attribute that holds a length unit. Base_LengthUnit is converted to and from
 * its int value at every native call.
 */
namespace evdarex {
using System;
using System.Runtime.InteropServices;

public class ModelData_PMILengthUnitAttribute : ModelData_PMISemanticAttribute {
  private HandleRef swigCPtr;

  public ModelData_PMILengthUnitAttribute(IntPtr cPtr,
                                          bool cMemoryOwn) : base(
      EvdaRexCorePINVOKE.evdarex_ModelData_PMILengthUnitAttribute_SWIGUpcast(cPtr),
      cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMILengthUnitAttribute obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.
              delete_evdarex_ModelData_PMILengthUnitAttribute(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Creates a new native attribute holding theUnit, and the wrapper owns it.
  /// </summary>
  public
      ModelData_PMILengthUnitAttribute(Base_LengthUnit theUnit) : this(
      EvdaRexCorePINVOKE.new_evdarex_ModelData_PMILengthUnitAttribute(
          (int)theUnit),
      true) {}

  /// <summary>
  /// Hides the base GetTypeId with this attribute's own id, so the static type used at the call
  /// decides which id is returned.
  /// </summary>
  public new static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMILengthUnitAttribute_GetTypeId();
    return ret;
  }

  public void SetUnit(Base_LengthUnit theUnit) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMILengthUnitAttribute_SetUnit(
        swigCPtr, (int)theUnit);
  }

  /// <summary>
  /// Casts the native int straight back to the enum, so an int with no named member still comes out
  /// as a Base_LengthUnit value.
  /// </summary>
  public Base_LengthUnit Unit() {
    var ret = (Base_LengthUnit)
        EvdaRexCorePINVOKE.evdarex_ModelData_PMILengthUnitAttribute_Unit(swigCPtr);
    return ret;
  }
}
}
