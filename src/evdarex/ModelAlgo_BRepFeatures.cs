/*
 * Offers static operations that build a shape from an input shape, either by sweeping it along a
 * vector or by revolving it about an axis, with or without an explicit angle. Each call passes the
 * inputs' native handles and rethrows any pending native exception before looking at the result. A
 * zero result pointer becomes null; otherwise it becomes a shape wrapper that owns, and later
 * deletes, the native shape.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;


public class ModelAlgo_BRepFeatures : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public ModelAlgo_BRepFeatures(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelAlgo_BRepFeatures obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelAlgo_BRepFeatures() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing){
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelAlgo_BRepFeatures(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public static ModelData_Shape CreateExtrusion(ModelData_Shape theShape, ModelData_Vector theVec) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepFeatures_CreateExtrusion(ModelData_Shape.getCPtr(theShape), ModelData_Vector.getCPtr(theVec));
    // Checking for a pending exception first means a native failure surfaces as an exception
    // rather than as a null return.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Shape(cPtr, true);
  }

  public static ModelData_Shape CreateRevolution(ModelData_Shape theShape, ModelData_Axis1Placement theAxis, double theAngle) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepFeatures_CreateRevolution__SWIG_0(ModelData_Shape.getCPtr(theShape), ModelData_Axis1Placement.getCPtr(theAxis), theAngle);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Shape(cPtr, true);
  }

  /// <summary>
  /// Without theAngle a separate native overload is called, so nothing on the managed side supplies
  /// a default angle.
  /// </summary>
  public static ModelData_Shape CreateRevolution(ModelData_Shape theShape, ModelData_Axis1Placement theAxis) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepFeatures_CreateRevolution__SWIG_1(ModelData_Shape.getCPtr(theShape), ModelData_Axis1Placement.getCPtr(theAxis));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Shape(cPtr, true);
  }

  public ModelAlgo_BRepFeatures() : this(EvdaRexCorePINVOKE.new_evdarex_ModelAlgo_BRepFeatures(), true) {
  }

}

}
