/*
 * Wraps a native stair object with the same handle, ownership and disposal pattern as the slab
 * wrapper. It adds a SubType enum that is read and written as an int, and a static type check over
 * any base object.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_BIMStair : ModelData_BIMConstructionElement {
  private HandleRef swigCPtr;

  public ModelData_BIMStair(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_BIMStair_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper maps to a zero handle, so the native function receives a null pointer instead
  /// of this method raising a .NET exception.
  /// </summary>
  public static HandleRef getCPtr(ModelData_BIMStair obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_BIMStair(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Members take values from 0 upward in declared order and are passed as plain ints, so inserting
  /// or reordering members changes the value sent to or read from native code; Undefined is 0.
  /// </summary>
  public enum SubType {
    Undefined,
    CurvedRunStair,
    DoubleReturnStair,
    HalfTurnStair,
    HalfWindingStair,
    Ladder,
    QuarterTurnStair,
    QuarterWindingStair,
    SpiralStair,
    StraightRunStair,
    ThreeQuarterTurnStair,
    ThreeQuarterWindingStair,
    TwoCurvedRunStair,
    TwoQuarterTurnStair,
    TwoQuarterWindingStair,
    TwoStraightRunStair,
  }

  public ModelData_BIMStair() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMStair__SWIG_0(), true) {
  }

  /// <summary>
  /// The prototype and transformation go to native code as handles and this wrapper owns the new
  /// object; any native error recorded as pending is thrown once the native constructor returns.
  /// </summary>
  public ModelData_BIMStair(ModelData_BIMStair thePrototype, ModelData_Transformation theTransformation) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMStair__SWIG_1(ModelData_BIMStair.getCPtr(thePrototype), ModelData_Transformation.getCPtr(theTransformation)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelData_BIMStair.SubType GetSubType() {
    ModelData_BIMStair.SubType ret = (ModelData_BIMStair.SubType)EvdaRexCorePINVOKE.evdarex_ModelData_BIMStair_GetSubType(swigCPtr);
    return ret;
  }

  public void SetSubType(ModelData_BIMStair.SubType theSubType) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMStair_SetSubType(swigCPtr, (int)theSubType);
  }

  public static bool CompareType(ModelData_BIMBaseObject theElement) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMStair_CompareType(ModelData_BIMBaseObject.getCPtr(theElement));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
}
