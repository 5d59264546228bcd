/*
 * Exposes a native poly-point set through a managed handle, forwarding each call through
 * EvdaRexCorePINVOKE. Dispose deletes the native object only while this wrapper owns it. Points
 * are added as a ModelData_PointList; the array overload converts to a list first. Cast returns
 * null when the native cast yields a zero pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

public class ModelData_PolyPointSet : ModelData_PolyVertexSet {
  private HandleRef swigCPtr;

  public ModelData_PolyPointSet(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PolyPointSet_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PolyPointSet obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    // swigCMemOwn is reset before the native delete and the handle is zeroed after it, so repeated
    // Dispose calls delete once while base.Dispose still runs every time.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PolyPointSet(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// The marker argument picks the native default constructor, and the new object is always owned.
  /// </summary>
  private ModelData_PolyPointSet(ModelData_BaseObject.initialized arg0) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PolyPointSet(ModelData_BaseObject.initialized.getCPtr(arg0)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PolyPointSet_GetTypeId();
    return ret;
  }

  public static ModelData_PolyPointSet Cast(ModelData_PolyShape theBase) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PolyPointSet_Cast(ModelData_PolyShape.getCPtr(theBase));
    ModelData_PolyPointSet ret = (cPtr == IntPtr.Zero) ? null : new ModelData_PolyPointSet(cPtr, true);
    return ret;
  }

  public ModelData_PolyPointSet() : this(new ModelData_BaseObject.initialized()) {
  }

  public void Add(ModelData_PointList thePoints) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PolyPointSet_Add(swigCPtr, ModelData_PointList.getCPtr(thePoints));
    // An exception raised natively during Add is rethrown here as a managed exception.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void Add(ModelData_Point[] thePoints) {
    // The array input is copied into a new point list and then follows the list path.
    ModelData_PointList thePoints_list = new ModelData_PointList(thePoints);
    Add(thePoints_list);
  }

}

}
