/*
 * Classifies 2D points relative to one face held by a native analyzer reached through
 * EvdaRexCorePINVOKE. The face is bound once at construction, and every ComputeLocation call tests
 * a point against that same face. Each call returns a PointLocationType cast from the native int.
 * Both ComputeLocation overloads rethrow a native error recorded during the call; the constructor
 * does not check for one.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelAlgo_FaceAnalyzer : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public ModelAlgo_FaceAnalyzer(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelAlgo_FaceAnalyzer obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelAlgo_FaceAnalyzer() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelAlgo_FaceAnalyzer(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// The only constructor besides the pointer one; a null face is sent as a zero handle.
  /// </summary>
  public ModelAlgo_FaceAnalyzer(ModelData_Face theFace) : this(EvdaRexCorePINVOKE.new_evdarex_ModelAlgo_FaceAnalyzer(ModelData_Face.getCPtr(theFace)), true) {
  }

  public ModelAlgo_FaceAnalyzer.PointLocationType ComputeLocation(ModelData_Point2d thePoint, bool theAdjustToPeriod) {
    // theAdjustToPeriod is forwarded as is; the one-argument overload calls a separate native
    // entry point without it.
    ModelAlgo_FaceAnalyzer.PointLocationType ret = (ModelAlgo_FaceAnalyzer.PointLocationType)EvdaRexCorePINVOKE.evdarex_ModelAlgo_FaceAnalyzer_ComputeLocation__SWIG_0(swigCPtr, ModelData_Point2d.getCPtr(thePoint), theAdjustToPeriod);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public ModelAlgo_FaceAnalyzer.PointLocationType ComputeLocation(ModelData_Point2d thePoint) {
    ModelAlgo_FaceAnalyzer.PointLocationType ret = (ModelAlgo_FaceAnalyzer.PointLocationType)EvdaRexCorePINVOKE.evdarex_ModelAlgo_FaceAnalyzer_ComputeLocation__SWIG_1(swigCPtr, ModelData_Point2d.getCPtr(thePoint));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Implicit ints map native results as Undefined 0, Inside 1, Outside 2, OnEdge 3; an unlisted
  /// int is cast through unchanged.
  /// </summary>
  public enum PointLocationType {
    Undefined,
    Inside,
    Outside,
    OnEdge
  }

}

}
