/*
 * Wraps a native roof construction element and adds a roof-shape subtype carried as an int through
 * the SubType enum. A roof comes from a native pointer, from a fresh native object, or is built
 * natively from a prototype roof and a transformation. Subtype reads and writes make no
 * pending-exception check, while the prototype constructor and CompareType do make one.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_BIMRoof : ModelData_BIMConstructionElement {
  private HandleRef swigCPtr;

  public ModelData_BIMRoof(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_BIMRoof_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_BIMRoof obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          // Deletes through the roof-typed handle. The upcast handle stays with the base, which
          // base.Dispose then reaches with ownership already cleared.
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_BIMRoof(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Declaration order sets the ints: Undefined is 0 and ShedRoof is 13. SetSubType(HipRoof)
  /// therefore passes 9, and reading back 9 gives HipRoof.
  /// </summary>
  public enum SubType {
    Undefined,
    BarrelRoof,
    ButterflyRoof,
    DomeRoof,
    FlatRoof,
    Freeform,
    GableRoof,
    GambrelRoof,
    HippedGableRoof,
    HipRoof,
    MansardRoof,
    PavilionRoof,
    RainbowRoof,
    ShedRoof
  }

  public ModelData_BIMRoof() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMRoof__SWIG_0(), true) {
  }

  public ModelData_BIMRoof(ModelData_BIMRoof thePrototype, ModelData_Transformation theTransformation) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMRoof__SWIG_1(ModelData_BIMRoof.getCPtr(thePrototype), ModelData_Transformation.getCPtr(theTransformation)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public SubType GetSubType() {
    // The cast is not validated, so a native value outside 0 to 13 produces an unnamed SubType
    // that no named case in a switch will match.
    SubType ret = (SubType)EvdaRexCorePINVOKE.evdarex_ModelData_BIMRoof_GetSubType(swigCPtr);
    return ret;
  }

  public void SetSubType(SubType theSubType) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMRoof_SetSubType(swigCPtr, (int)theSubType);
  }

  public static bool CompareType(ModelData_BIMBaseObject theElement) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMRoof_CompareType(ModelData_BIMBaseObject.getCPtr(theElement));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
