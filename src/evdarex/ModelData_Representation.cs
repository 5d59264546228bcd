/*
 * Base wrapper for native representations. It keeps its own typed pointer beside the one given to
 * ModelData_BaseObject through the upcast call, and Accept passes a representation visitor to the
 * native side, rethrowing any pending native exception.
 */
namespace evdarex {
using System;
using System.Runtime.InteropServices;

public class ModelData_Representation : ModelData_BaseObject {
  private HandleRef swigCPtr;

  public ModelData_Representation(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_Representation_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static new HandleRef getCPtr(ModelData_Representation obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Releases only what this wrapper owns, then always calls the base Dispose inside the same lock.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_Representation(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public void Accept(ModelData_Part.RepresentationVisitor theVisitor) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Representation_Accept(swigCPtr, ModelData_Part.RepresentationVisitor.getCPtr(theVisitor));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
