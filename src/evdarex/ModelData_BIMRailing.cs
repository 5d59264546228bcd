/*
 * Wraps a native railing construction element and adds a railing subtype exchanged as an int
 * through the SubType enum. Instances come from a native pointer, a fresh native object, or a
 * prototype railing with a transformation. CompareType sends any BIM base object's handle to
 * native code and returns a yes-or-no answer. Dispose deletes through the railing-typed handle
 * before the base cleanup runs.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_BIMRailing : ModelData_BIMConstructionElement {
  private HandleRef swigCPtr;

  public ModelData_BIMRailing(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_BIMRailing_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_BIMRailing obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_BIMRailing(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Values follow declaration order from 0, so HandRail is 4 and SetSubType(Fence) sends 2. The
  /// order must match what native code stores.
  /// </summary>
  public enum SubType {
    Undefined,
    Balustrade,
    Fence,
    GuardRail,
    HandRail
  }

  public ModelData_BIMRailing() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMRailing__SWIG_0(), true) {
  }

  /// <summary>
  /// A null prototype or transformation becomes a zero pointer through getCPtr. Any native error is
  /// rethrown only after the wrapper has taken ownership of the result.
  /// </summary>
  public ModelData_BIMRailing(ModelData_BIMRailing thePrototype, ModelData_Transformation theTransformation) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMRailing__SWIG_1(ModelData_BIMRailing.getCPtr(thePrototype), ModelData_Transformation.getCPtr(theTransformation)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public SubType GetSubType() {
    SubType ret = (SubType)EvdaRexCorePINVOKE.evdarex_ModelData_BIMRailing_GetSubType(swigCPtr);
    return ret;
  }

  public void SetSubType(SubType theSubType) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMRailing_SetSubType(swigCPtr, (int)theSubType);
  }

  public static bool CompareType(ModelData_BIMBaseObject theElement) {
    // A null element is passed as a zero pointer. The bool comes from native code after any
    // pending error has been rethrown.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMRailing_CompareType(ModelData_BIMBaseObject.getCPtr(theElement));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
