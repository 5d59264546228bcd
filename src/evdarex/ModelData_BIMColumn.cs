/*
 * Wraps a native column object. A column is created either fresh or from a prototype column and a
 * transformation. Its subtype is read and written as a raw int that is cast to and from SubType.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_BIMColumn : ModelData_BIMConstructionElement {
  private HandleRef swigCPtr;

  public ModelData_BIMColumn(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_BIMColumn_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_BIMColumn obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_BIMColumn(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_BIMColumn() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMColumn__SWIG_0(), true) {
  }

  public ModelData_BIMColumn(ModelData_BIMColumn thePrototype, ModelData_Transformation theTransformation) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMColumn__SWIG_1(ModelData_BIMColumn.getCPtr(thePrototype), ModelData_Transformation.getCPtr(theTransformation)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The int from native code is cast without a check, so a value outside 0 to 5 becomes an unnamed
  /// SubType rather than an error.
  /// </summary>
  public SubType GetSubType() {
    SubType ret = (SubType)EvdaRexCorePINVOKE.evdarex_ModelData_BIMColumn_GetSubType(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Unlike the prototype constructor and CompareType, this setter does not check for a pending
  /// native exception.
  /// </summary>
  public void SetSubType(ModelData_BIMColumn.SubType theSubType) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMColumn_SetSubType(swigCPtr, (int)theSubType);
  }

  public static bool CompareType(ModelData_BIMBaseObject theElement) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMColumn_CompareType(ModelData_BIMBaseObject.getCPtr(theElement));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The numbers cross the native boundary unchanged, so they must match the native values;
  /// renumbering a member would make it read and write a different subtype.
  /// </summary>
  public enum SubType {
    Undefined = 0,
    General = 1,
    Pierstem = 2,
    PierstemSegment = 3,
    Pilaster = 4,
    StandColumn = 5
  }

}

}
