/*
 * Wraps a native beam object through EvdaRexCorePINVOKE calls. Each method passes the stored
 * handle to a native function and converts the result. The beam's subtype is kept on the native
 * side as an int that maps to the SubType enum.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_BIMBeam : ModelData_BIMConstructionElement {
  private HandleRef swigCPtr;

  /// <summary>
  /// The base constructor receives the pointer after a native upcast, while this class keeps the
  /// original pointer, so each level of the hierarchy holds its own handle to the same object.
  /// </summary>
  public ModelData_BIMBeam(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_BIMBeam_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_BIMBeam obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      // The ownership flag is cleared before the native delete and the handle is zeroed
      // afterwards, so a second Dispose skips the delete; base.Dispose still runs every time.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_BIMBeam(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_BIMBeam() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMBeam__SWIG_0(), true) {
  }

  /// <summary>
  /// The new wrapper owns the native result; a null prototype or transformation reaches native code
  /// as a zero pointer through getCPtr.
  /// </summary>
  public ModelData_BIMBeam(ModelData_BIMBeam thePrototype, ModelData_Transformation theTransformation) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMBeam__SWIG_1(ModelData_BIMBeam.getCPtr(thePrototype), ModelData_Transformation.getCPtr(theTransformation)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public SubType GetSubType() {
    SubType ret = (SubType)EvdaRexCorePINVOKE.evdarex_ModelData_BIMBeam_GetSubType(swigCPtr);
    return ret;
  }

  public void SetSubType(ModelData_BIMBeam.SubType theSubType) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMBeam_SetSubType(swigCPtr, (int)theSubType);
  }

  public static bool CompareType(ModelData_BIMBaseObject theElement) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMBeam_CompareType(ModelData_BIMBaseObject.getCPtr(theElement));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public enum SubType {
    Undefined = 0,
    General = 1,
    Cornice = 2,
    Diaphragm = 3,
    Edgebeam = 4,
    GirderSegment = 5,
    Hatstone = 6,
    Hollowcore = 7,
    Joist = 8,
    Lintel = 9,
    Piercap = 10,
    Spandrel = 11,
    TBeam = 12
  }

}

}
