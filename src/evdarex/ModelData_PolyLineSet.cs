/*
 * Exposes a native poly-line set as a managed object. Each method passes the handle in swigCPtr to
 * an EvdaRexCorePINVOKE entry point and wraps any native pointer it gets back in a new managed
 * object. The public parameterless constructor goes through the private marker constructor, which
 * rethrows any pending native exception. The managed object owns the native object it creates
 * until Dispose releases it. A vertex can be read by a flat index or by a polyline number plus a
 * slot within that polyline.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

public class ModelData_PolyLineSet : ModelData_PolyVertexSet {
  /// <summary>
  /// Handle to the native object as this class sees it, kept apart from the upcast pointer that the
  /// base constructor receives.
  /// </summary>
  private HandleRef swigCPtr;

  /// <summary>
  /// cMemoryOwn decides whether Dispose deletes the native object, so pass false when other code
  /// owns that object.
  /// </summary>
  public ModelData_PolyLineSet(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PolyLineSet_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PolyLineSet obj) {
    // A null wrapper maps to a zero handle, so native calls receive a null pointer instead of a
    // managed NullReferenceException.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    // swigCMemOwn is cleared before the native delete and the handle is zeroed afterwards, so a
    // repeated Dispose skips this block and deletes at most once; base.Dispose still runs on every
    // call.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PolyLineSet(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// The marker argument selects the native default constructor, and the result is created with
  /// ownership set to true.
  /// </summary>
  private ModelData_PolyLineSet(ModelData_BaseObject.initialized arg0) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PolyLineSet(ModelData_BaseObject.initialized.getCPtr(arg0)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public int NumberOfVertices() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PolyLineSet_NumberOfVertices__SWIG_0_0(swigCPtr);
    return ret;
  }

  public int NumberOfVertices(int thePolyline) {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PolyLineSet_NumberOfVertices__SWIG_1(swigCPtr, thePolyline);
    return ret;
  }

  public int NumberOfPolyLines() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PolyLineSet_NumberOfPolyLines(swigCPtr);
    return ret;
  }

  public ModelData_Point Coordinate(int theVertexIndex) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PolyLineSet_Coordinate__SWIG_0_0(swigCPtr, theVertexIndex);
    // The returned point is wrapped with ownership set to true, so the caller's wrapper is
    // responsible for the native point.
    ModelData_Point ret = new ModelData_Point(cPtr, true);
    return ret;
  }

  public ModelData_Point Coordinate(int thePolyline, int theVertexSlot) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PolyLineSet_Coordinate__SWIG_1(swigCPtr, thePolyline, theVertexSlot);
    ModelData_Point ret = new ModelData_Point(cPtr, true);
    return ret;
  }

  public void AddPolyLine(ModelData_Point theVertices, uint theSize) {
    // Only the pointer of theVertices and the raw theSize cross to native code, and nothing here
    // checks theSize against the point.
    EvdaRexCorePINVOKE.evdarex_ModelData_PolyLineSet_AddPolyLine(swigCPtr, ModelData_Point.getCPtr(theVertices), theSize);
  }

  public void AddPolyLines(ModelData_PolyLineSet theSet) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PolyLineSet_AddPolyLines(swigCPtr, ModelData_PolyLineSet.getCPtr(theSet));
  }

  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PolyLineSet_GetTypeId();
    return ret;
  }

  public static ModelData_PolyLineSet Cast(ModelData_PolyShape theBase) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PolyLineSet_Cast(ModelData_PolyShape.getCPtr(theBase));
    // A zero pointer from the native cast yields null rather than a wrapper around an empty
    // handle.
    ModelData_PolyLineSet ret = (cPtr == IntPtr.Zero) ? null : new ModelData_PolyLineSet(cPtr, true);
    return ret;
  }

  public ModelData_PolyLineSet() : this(new ModelData_BaseObject.initialized()) {
  }

  public void AddPolyline(ModelData_PointList theVertices) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PolyLineSet_AddPolyline(swigCPtr, ModelData_PointList.getCPtr(theVertices));
    // Unlike AddPolyLine, this overload checks for a pending native exception and rethrows it.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void AddPolyline(ModelData_Point[] theVertices) {
    // The array is first copied into a point list so that both overloads share one native entry
    // point.
    ModelData_PointList theVertices_list = new ModelData_PointList(theVertices);
    AddPolyline(theVertices_list);
  }

}

}
