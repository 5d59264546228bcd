/*
 * Wraps a native slab object for .NET. Each instance holds a handle to the native object, and
 * every call goes through EvdaRexCorePINVOKE. Dispose frees the native memory only when this
 * wrapper owns it. The SubType enum crosses the boundary as an int. Calls that can fail on the
 * native side are followed by a check that rethrows a pending exception.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_BIMSlab : ModelData_BIMConstructionElement {
  private HandleRef swigCPtr;

  /// <summary>
  /// The base class receives the upcast pointer while this class keeps the original one, so each
  /// level reaches the same native object through its own handle.
  /// </summary>
  public ModelData_BIMSlab(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_BIMSlab_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_BIMSlab obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        // Ownership is cleared before the delete, so a second Dispose call only zeroes the handle
        // and never deletes the native object twice.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_BIMSlab(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public enum SubType {
    Undefined,
    ApproachSlab,
    BaseSlab,
    Floor,
    Landing,
    Paving,
    Roof,
    Sidewalk,
    TrackSlab,
    Wearing,
  }

  public ModelData_BIMSlab() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMSlab__SWIG_0(), true) {
  }

  public ModelData_BIMSlab(ModelData_BIMSlab thePrototype, ModelData_Transformation theTransformation) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMSlab__SWIG_1(ModelData_BIMSlab.getCPtr(thePrototype), ModelData_Transformation.getCPtr(theTransformation)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelData_BIMSlab.SubType GetSubType() {
    ModelData_BIMSlab.SubType ret = (ModelData_BIMSlab.SubType)EvdaRexCorePINVOKE.evdarex_ModelData_BIMSlab_GetSubType(swigCPtr);
    return ret;
  }

  public void SetSubType(ModelData_BIMSlab.SubType theSubType) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMSlab_SetSubType(swigCPtr, (int)theSubType);
  }

  public static bool CompareType(ModelData_BIMBaseObject theElement) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMSlab_CompareType(ModelData_BIMBaseObject.getCPtr(theElement));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}
}
