/*
 * Stores the settings a B-spline converter uses, as a native object reached through
 * EvdaRexCorePINVOKE. Getter and setter pairs cover which geometry kinds are processed (surfaces,
 * curves and 2D curves), a degree limit, a span limit, a tolerance and a priority choice. Every
 * accessor goes straight to native memory, and none checks for a pending native exception. No
 * value is validated or cached on the managed side.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelAlgo_BSplineConverterParameters : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public ModelAlgo_BSplineConverterParameters(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelAlgo_BSplineConverterParameters obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelAlgo_BSplineConverterParameters() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Deletes the native parameters once, and only when owned. The handle is then zeroed so later
  /// calls find nothing to free.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelAlgo_BSplineConverterParameters(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// Besides the pointer constructor, this is the only way to create one; the new native object
  /// belongs to this wrapper.
  /// </summary>
  public ModelAlgo_BSplineConverterParameters() : this(EvdaRexCorePINVOKE.new_evdarex_ModelAlgo_BSplineConverterParameters(), true) {
  }

  public bool ProcessSurfaces() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BSplineConverterParameters_ProcessSurfaces__SWIG_0(swigCPtr);
    return ret;
  }

  public void SetProcessSurfaces(bool theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BSplineConverterParameters_SetProcessSurfaces(swigCPtr, theValue);
  }

  public bool ProcessCurves() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BSplineConverterParameters_ProcessCurves__SWIG_0(swigCPtr);
    return ret;
  }

  public void SetProcessCurves(bool theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BSplineConverterParameters_SetProcessCurves(swigCPtr, theValue);
  }

  public bool ProcessCurves2d() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BSplineConverterParameters_ProcessCurves2d__SWIG_0(swigCPtr);
    return ret;
  }

  public void SetProcessCurves2d(bool theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BSplineConverterParameters_SetProcessCurves2d(swigCPtr, theValue);
  }

  public int MaxDegree() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BSplineConverterParameters_MaxDegree__SWIG_0(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Passed as a plain int; zero or negative values reach native code unchanged.
  /// </summary>
  public void SetMaxDegree(int theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BSplineConverterParameters_SetMaxDegree(swigCPtr, theValue);
  }

  public int MaxNumOfSpans() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BSplineConverterParameters_MaxNumOfSpans__SWIG_0(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Same as the degree limit: no managed check, so any int, including 0, is forwarded.
  /// </summary>
  public void SetMaxNumOfSpans(int theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BSplineConverterParameters_SetMaxNumOfSpans(swigCPtr, theValue);
  }

  public double MaxTolerance() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BSplineConverterParameters_MaxTolerance__SWIG_0(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Passed as a double with no range check here.
  /// </summary>
  public void SetMaxTolerance(double theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BSplineConverterParameters_SetMaxTolerance(swigCPtr, theValue);
  }

  /// <summary>
  /// Cast from the native int without validation: 0 reads as NumOfSpans, 1 as Degree, and any other
  /// number as an unnamed value.
  /// </summary>
  public ModelAlgo_BSplineConverterParameters.PriorityConstraintType PriorityConstraint() {
    ModelAlgo_BSplineConverterParameters.PriorityConstraintType ret = (ModelAlgo_BSplineConverterParameters.PriorityConstraintType)EvdaRexCorePINVOKE.evdarex_ModelAlgo_BSplineConverterParameters_PriorityConstraint__SWIG_0(swigCPtr);
    return ret;
  }

  public void SetPriorityConstraint(ModelAlgo_BSplineConverterParameters.PriorityConstraintType theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BSplineConverterParameters_SetPriorityConstraint(swigCPtr, (int)theValue);
  }

  /// <summary>
  /// Implicit values NumOfSpans 0 and Degree 1 are the ints exchanged with native code.
  /// </summary>
  public enum PriorityConstraintType {
    NumOfSpans,
    Degree
  }

}

}
