/*
 * Wraps a native plate construction element and adds a plate subtype. The subtype is stored
 * natively as an int and exchanged through the SubType enum. A plate can come from a native
 * pointer, from a fresh native object, or be built natively from a prototype plate plus a
 * transformation. CompareType passes any BIM base object's handle to native code and returns its
 * answer.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_BIMPlate : ModelData_BIMConstructionElement {
  private HandleRef swigCPtr;

  public ModelData_BIMPlate(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_BIMPlate_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_BIMPlate obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_BIMPlate(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Member order fixes the int sent to native code: Undefined is 0 and WebPlate is 9, so
  /// SetSubType(GussetPlate) passes 5. Reordering or inserting members changes what gets stored.
  /// </summary>
  public enum SubType {
    Undefined,
    BasePlate,
    CoverPlate,
    CurtainPanel,
    FlangePlate,
    GussetPlate,
    Sheet,
    SplicePlate,
    StiffenerPlate,
    WebPlate
  }

  public ModelData_BIMPlate() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMPlate__SWIG_0(), true) {
  }

  /// <summary>
  /// The pending check runs after the chained constructor. By the time a native error is rethrown,
  /// the wrapper already holds the returned pointer with ownership.
  /// </summary>
  public ModelData_BIMPlate(ModelData_BIMPlate thePrototype, ModelData_Transformation theTransformation) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMPlate__SWIG_1(ModelData_BIMPlate.getCPtr(thePrototype), ModelData_Transformation.getCPtr(theTransformation)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public SubType GetSubType() {
    // The cast does no validation, so an int outside 0 to 9 gives an unnamed SubType value rather
    // than an error.
    SubType ret = (SubType)EvdaRexCorePINVOKE.evdarex_ModelData_BIMPlate_GetSubType(swigCPtr);
    return ret;
  }

  public void SetSubType(SubType theSubType) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMPlate_SetSubType(swigCPtr, (int)theSubType);
  }

  public static bool CompareType(ModelData_BIMBaseObject theElement) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMPlate_CompareType(ModelData_BIMBaseObject.getCPtr(theElement));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
