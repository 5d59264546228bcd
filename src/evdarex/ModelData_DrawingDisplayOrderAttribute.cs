/*
 * Wraps a native attribute that holds an unsigned display order value. Construction, reading and
 * writing all go through EvdaRexCorePINVOKE on the pointer in swigCPtr. Dispose releases the
 * native object before passing on to the base class.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_DrawingDisplayOrderAttribute : ModelData_DrawingElementAttribute {
  private HandleRef swigCPtr;

  public ModelData_DrawingDisplayOrderAttribute(global::System.IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_DrawingDisplayOrderAttribute_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_DrawingDisplayOrderAttribute obj) {
    // A null wrapper maps to a zero handle, so native code receives a null pointer and this call
    // does not throw.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_DrawingDisplayOrderAttribute(swigCPtr);
        }
        // The handle is reset even when it is not owned, so later Dispose calls skip this block
        // and later method calls pass a zero pointer.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_DrawingDisplayOrderAttribute(uint theOrder) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_DrawingDisplayOrderAttribute(theOrder), true) {
  }

  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingDisplayOrderAttribute_GetTypeId();
    return ret;
  }

  public void SetDisplayOrder(uint theOrder) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingDisplayOrderAttribute_SetDisplayOrder(swigCPtr, theOrder);
  }

  public uint DisplayOrder() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingDisplayOrderAttribute_DisplayOrder(swigCPtr);
    return ret;
  }

}

}
