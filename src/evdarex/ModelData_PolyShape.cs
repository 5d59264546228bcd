/*
 * Wraps a native polygonal shape as a base object and adds only handle lifetime: the constructor
 * passes the upcast pointer to the base, and Dispose deletes the native shape if owned, clears its
 * handle, then disposes the base.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_PolyShape : ModelData_BaseObject {
  private HandleRef swigCPtr;

  public ModelData_PolyShape(global::System.IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PolyShape_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PolyShape obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PolyShape(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

}

}
