/*
 * Wraps a native graphical element component that holds a PMI outline. It is one of the three
 * kinds that ModelData_PMIGraphicalElementComponentVoidVisitor has an Apply overload for.
 */
namespace evdarex {
using System;
using System.Runtime.InteropServices;

public class ModelData_PMIOutlinedComponent : ModelData_PMIGraphicalElementComponent {
  private HandleRef swigCPtr;

  public ModelData_PMIOutlinedComponent(IntPtr cPtr,
                                        bool cMemoryOwn) : base(
      EvdaRexCorePINVOKE.evdarex_ModelData_PMIOutlinedComponent_SWIGUpcast(cPtr),
      cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMIOutlinedComponent obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMIOutlinedComponent(
              swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Creates a new native component from theOutline's pointer (zero if null), and the wrapper owns
  /// it. Unlike CompareType, it makes no pending-exception check.
  /// </summary>
  public
      ModelData_PMIOutlinedComponent(ModelData_PMIOutline theOutline) : this(
          EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIOutlinedComponent(
              ModelData_PMIOutline.getCPtr(theOutline)),
          true) {}

  /// <summary>
  /// Asks native code whether the given component is of this kind, passing zero for null. Any
  /// exception queued during the check is rethrown before the result is returned.
  /// </summary>
  public static bool CompareType(ModelData_PMIGraphicalElementComponent theComponent) {
    bool ret = EvdaRexCorePINVOKE.
               evdarex_ModelData_PMIOutlinedComponent_CompareType(
                   ModelData_PMIGraphicalElementComponent.getCPtr(theComponent));
    if(EvdaRexCorePINVOKE.SWIGPendingException.Pending)
      throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void SetOutline(ModelData_PMIOutline theOutline) {
    EvdaRexCorePINVOKE.
        evdarex_ModelData_PMIOutlinedComponent_SetOutline(
            swigCPtr, ModelData_PMIOutline.getCPtr(theOutline));
  }

  /// <summary>
  /// A zero pointer from native code comes back as null. Otherwise the caller gets a new wrapper
  /// that owns the native outline.
  /// </summary>
  public ModelData_PMIOutline Outline() {
    IntPtr cPtr =
        EvdaRexCorePINVOKE.evdarex_ModelData_PMIOutlinedComponent_Outline(
            swigCPtr);
    return (cPtr == IntPtr.Zero) ? null : new ModelData_PMIOutline(cPtr, true);
  }
}
}
