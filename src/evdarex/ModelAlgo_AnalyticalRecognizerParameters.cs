/*
 * Holds three native on/off switches, for surfaces, curves and 2d curves. Each switch has a setter
 * that writes through to the native object and a getter that reads it back, so no value is cached
 * on the managed side. Instances made with the parameterless constructor own their native object,
 * while ones wrapped with ownership false leave deletion to the native side.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;


public class ModelAlgo_AnalyticalRecognizerParameters : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public ModelAlgo_AnalyticalRecognizerParameters(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelAlgo_AnalyticalRecognizerParameters obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelAlgo_AnalyticalRecognizerParameters() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing){
    // The lock means a finalizer and an explicit Dispose on the same wrapper delete the native
    // object only once, and the flag is cleared before the delete call runs.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelAlgo_AnalyticalRecognizerParameters(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public ModelAlgo_AnalyticalRecognizerParameters() : this(EvdaRexCorePINVOKE.new_evdarex_ModelAlgo_AnalyticalRecognizerParameters(), true) {
  }

  public void SetProcessSurfaces(bool theProcess) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_AnalyticalRecognizerParameters_SetProcessSurfaces(swigCPtr, theProcess);
  }

  /// <summary>
  /// Reads the current native value each time, so a change made through another wrapper of the same
  /// native object shows up here.
  /// </summary>
  public bool ProcessSurfaces() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelAlgo_AnalyticalRecognizerParameters_ProcessSurfaces(swigCPtr);
    return ret;
  }

  public void SetProcessCurves(bool theProcess) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_AnalyticalRecognizerParameters_SetProcessCurves(swigCPtr, theProcess);
  }

  public bool ProcessCurves() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelAlgo_AnalyticalRecognizerParameters_ProcessCurves(swigCPtr);
    return ret;
  }

  public void SetProcessCurves2d(bool theProcess) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_AnalyticalRecognizerParameters_SetProcessCurves2d(swigCPtr, theProcess);
  }

  public bool ProcessCurves2d() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelAlgo_AnalyticalRecognizerParameters_ProcessCurves2d(swigCPtr);
    return ret;
  }

}

}
