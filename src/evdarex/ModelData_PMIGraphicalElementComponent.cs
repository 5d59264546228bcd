/*
 * Managed wrapper for one component of a PMI graphical element, exposing disposal and visitor
 * dispatch. Accept hands the visitor's native pointer to the native component. It then rethrows
 * any exception left pending by that call.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

public class ModelData_PMIGraphicalElementComponent : Base_PublicObject {
  private HandleRef swigCPtr;

  public ModelData_PMIGraphicalElementComponent(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PMIGraphicalElementComponent_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMIGraphicalElementComponent obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Frees the native component only if this wrapper owns it, then always lets Base_PublicObject
  /// release its own state.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMIGraphicalElementComponent(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public void Accept(ModelData_PMIGraphicalElementComponentVisitor theVisitor) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIGraphicalElementComponent_Accept(swigCPtr, ModelData_PMIGraphicalElementComponentVisitor.getCPtr(theVisitor));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
