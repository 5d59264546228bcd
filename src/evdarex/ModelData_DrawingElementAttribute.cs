/*
 * Base wrapper for native drawing element attributes. Its one behaviour here is Accept, which
 * passes a visitor's native pointer to native code so the native side can dispatch to that
 * visitor. Disposal follows the same owned-delete-once pattern as its subclasses.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_DrawingElementAttribute : ModelData_BaseObject {
  private HandleRef swigCPtr;

  public ModelData_DrawingElementAttribute(global::System.IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementAttribute_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_DrawingElementAttribute obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_DrawingElementAttribute(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public void Accept(ModelData_DrawingElementAttributeVisitor theVisitor) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementAttribute_Accept(swigCPtr, ModelData_DrawingElementAttributeVisitor.getCPtr(theVisitor));
    // Any exception that the native call left pending is rethrown here, once control is back in
    // managed code.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
