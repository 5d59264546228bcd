/*
 * Wraps a native door, which carries two independent enum properties: an operation type and a
 * subtype. Each is stored natively as an int and converted with a plain cast in its getter and
 * setter. A door is created either empty or from a prototype door placed by a transformation.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_BIMDoor : ModelData_BIMConstructionElement {
  private HandleRef swigCPtr;

  public ModelData_BIMDoor(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_BIMDoor_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_BIMDoor obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_BIMDoor(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_BIMDoor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMDoor__SWIG_0(), true) {
  }

  /// <summary>
  /// The exception check runs after the wrapper has been built around whatever pointer the native
  /// call returned.
  /// </summary>
  public ModelData_BIMDoor(ModelData_BIMDoor thePrototype, ModelData_Transformation theTransformation) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMDoor__SWIG_1(ModelData_BIMDoor.getCPtr(thePrototype), ModelData_Transformation.getCPtr(theTransformation)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The native int is cast unchecked, so an unknown value becomes an unnamed OperationType instead
  /// of throwing.
  /// </summary>
  public OperationType GetOperationType() {
    OperationType ret = (OperationType)EvdaRexCorePINVOKE.evdarex_ModelData_BIMDoor_GetOperationType(swigCPtr);
    return ret;
  }

  /// <summary>
  /// No pending-exception check follows this call, unlike CompareType and the prototype
  /// constructor.
  /// </summary>
  public void SetOperationType(ModelData_BIMDoor.OperationType theOperationType) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMDoor_SetOperationType(swigCPtr, (int)theOperationType);
  }

  public SubType GetSubType() {
    SubType ret = (SubType)EvdaRexCorePINVOKE.evdarex_ModelData_BIMDoor_GetSubType(swigCPtr);
    return ret;
  }

  public void SetSubType(ModelData_BIMDoor.SubType theSubType) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMDoor_SetSubType(swigCPtr, (int)theSubType);
  }

  public static bool CompareType(ModelData_BIMBaseObject theElement) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMDoor_CompareType(ModelData_BIMBaseObject.getCPtr(theElement));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Values run from 0 to 23 with no gaps and Undefined at 0; they pass unchanged across the native
  /// boundary, so any added or renumbered member must match the native numbering.
  /// </summary>
  public enum OperationType {
    Undefined = 0,
    DoublePanelDoubleSwing = 1,
    DoublePanelFolding = 2,
    DoublePanelLiftingVertical = 3,
    DoublePanelSingleSwing = 4,
    DoublePanelSingleSwingOppositeLeft = 5,
    DoublePanelSingleSwingOppositeRight = 6,
    DoublePanelSliding = 7,
    DoubleSwingLeft = 8,
    DoubleSwingRight = 9,
    FoldingToLeft = 10,
    FoldingToRight = 11,
    LiftingHorizontal = 12,
    LiftingVerticalLeft = 13,
    LiftingVerticalRight = 14,
    RevolvingHorizontal = 15,
    RevolvingVertical = 16,
    RollingUp = 17,
    SingleSwingLeft = 18,
    SingleSwingRight = 19,
    SlidingToLeft = 20,
    SlidingToRight = 21,
    SwingFixedLeft = 22,
    SwingFixedRight = 23
  }

  /// <summary>
  /// This enum is separate from OperationType: both start with Undefined = 0, but their other
  /// numbers mean unrelated things, so a value from one must not be cast to the other.
  /// </summary>
  public enum SubType {
    Undefined = 0,
    General = 1,
    BoomBarrier = 2,
    Gate = 3,
    Trapdoor = 4,
    Turnstile = 5
  }

}

}
