/*
 * Exposes a native list of poly shapes. The list is itself a ModelData_PolyShape, so one list can
 * be appended to another list or added to a representation. Items go in with Append. They come out
 * by index through Element or Access, each of which returns a new owning ModelData_PolyVertexSet
 * wrapper, or null for a zero pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

public class ModelData_PolyShapeList : ModelData_PolyShape {
  private HandleRef swigCPtr;

  public ModelData_PolyShapeList(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PolyShapeList_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PolyShapeList obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    // Ownership is cleared before the native delete and the handle is zeroed after it, so a second
    // Dispose never deletes again.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PolyShapeList(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  private ModelData_PolyShapeList(ModelData_BaseObject.initialized arg0) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PolyShapeList(ModelData_BaseObject.initialized.getCPtr(arg0)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void Append(ModelData_PolyShape theShape) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PolyShapeList_Append(swigCPtr, ModelData_PolyShape.getCPtr(theShape));
  }

  /// <summary>
  /// Size is unsigned, matching the uint index taken by Element and Access.
  /// </summary>
  public uint Size() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_PolyShapeList_Size(swigCPtr);
    return ret;
  }

  public ModelData_PolyVertexSet Element(uint theIndex) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PolyShapeList_Element(swigCPtr, theIndex);
    // The wrapper is always created as ModelData_PolyVertexSet, and it is marked as owning the
    // pointer the native call returns.
    ModelData_PolyVertexSet ret = (cPtr == IntPtr.Zero) ? null : new ModelData_PolyVertexSet(cPtr, true);
    return ret;
  }

  public ModelData_PolyVertexSet Access(uint theIndex) {
    // Access differs from Element only in the native entry point it calls; the managed wrapping is
    // the same.
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PolyShapeList_Access(swigCPtr, theIndex);
    ModelData_PolyVertexSet ret = (cPtr == IntPtr.Zero) ? null : new ModelData_PolyVertexSet(cPtr, true);
    return ret;
  }

  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PolyShapeList_GetTypeId();
    return ret;
  }

  /// <summary>
  /// An empty list is built through the private marker constructor, which rethrows any pending
  /// native exception.
  /// </summary>
  public ModelData_PolyShapeList() : this(new ModelData_BaseObject.initialized()) {
  }

}

}
