/*
 * Measures length through a native calculator reached by EvdaRexCorePINVOKE, either for an edge or
 * for a curve between two parameter values. The result comes straight from native code as a
 * double, and neither overload checks for a pending native exception. The instance owns its native
 * object and releases it once through Dispose or the finalizer.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelAlgo_CurveLength : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public ModelAlgo_CurveLength(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelAlgo_CurveLength obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelAlgo_CurveLength() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Frees the native calculator only when owned; the handle is zeroed so a second call does
  /// nothing.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelAlgo_CurveLength(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public ModelAlgo_CurveLength() : this(EvdaRexCorePINVOKE.new_evdarex_ModelAlgo_CurveLength(), true) {
  }

  public double Compute(ModelData_Edge theEdge) {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelAlgo_CurveLength_Compute__SWIG_0(swigCPtr, ModelData_Edge.getCPtr(theEdge));
    return ret;
  }

  /// <summary>
  /// The two parameter values are forwarded in the order given; nothing on the managed side
  /// compares them or rejects a reversed range.
  /// </summary>
  public double Compute(ModelData_Curve theCurve, double theFirstParameter, double theLastParameter) {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelAlgo_CurveLength_Compute__SWIG_1(swigCPtr, ModelData_Curve.getCPtr(theCurve), theFirstParameter, theLastParameter);
    return ret;
  }
}

}
