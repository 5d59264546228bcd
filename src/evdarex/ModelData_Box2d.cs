/*
 * Wraps a native two-dimensional box given by two corner points. Methods pass the box's handle to
 * EvdaRexCorePINVOKE entry points. In each paired method, Enlarge, Multiply and Transform change
 * this box, while Enlarged, Multiplied and Transformed return a new box that the caller owns and
 * should dispose. Calls that take points, boxes or transformations check for a pending native
 * exception and rethrow it as a managed one.
 */
namespace evdarex {
using System;
using System.Runtime.InteropServices;

/// <summary>
/// When swigCMemOwn is true, the box owns its native object, and either Dispose or the finalizer
/// deletes it once, leaving the handle zero.
/// </summary>
public class ModelData_Box2d : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public ModelData_Box2d(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_Box2d obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelData_Box2d() {
    Dispose(false);
  }

  /// <summary>
  /// Suppresses finalization after the release, so the finalizer does not repeat the delete.
  /// </summary>
  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_Box2d(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public ModelData_Box2d() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Box2d__SWIG_0(), true) {
  }

  /// <summary>
  /// Builds the box from two corners and rethrows any native exception once the native constructor
  /// returns.
  /// </summary>
  public ModelData_Box2d(ModelData_Point2d theCorner1, ModelData_Point2d theCorner2) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Box2d__SWIG_1(ModelData_Point2d.getCPtr(theCorner1), ModelData_Point2d.getCPtr(theCorner2)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelData_Point2d MinCorner() {
    IntPtr tmp = EvdaRexCorePINVOKE.evdarex_ModelData_Box2d_MinCorner__SWIG_0(swigCPtr);
    // The returned point refers to the box's own corner and is not owning, so disposing or
    // finalizing it leaves the native object to the box.
    ModelData_Point2d ret = new ModelData_Point2d(tmp, false);
    return ret;
  }

  /// <summary>
  /// Non-owning like MinCorner, so the point is usable only while this box's native object exists.
  /// </summary>
  public ModelData_Point2d MaxCorner() {
    IntPtr tmp = EvdaRexCorePINVOKE.evdarex_ModelData_Box2d_MaxCorner__SWIG_0(swigCPtr);
    ModelData_Point2d ret = new ModelData_Point2d(tmp, false);
    return ret;
  }

  /// <summary>
  /// Unlike the corner accessors, returns an owning point: a separate native object that must be
  /// disposed on its own.
  /// </summary>
  public ModelData_Point2d Center() {
    ModelData_Point2d ret = new ModelData_Point2d(EvdaRexCorePINVOKE.evdarex_ModelData_Box2d_Center(swigCPtr), true);
    return ret;
  }

  public void Add(ModelData_Point2d thePoint) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Box2d_Add__SWIG_0(swigCPtr, ModelData_Point2d.getCPtr(thePoint));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void Add(ModelData_Box2d theBox) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Box2d_Add__SWIG_1(swigCPtr, ModelData_Box2d.getCPtr(theBox));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void Clear() {
    EvdaRexCorePINVOKE.evdarex_ModelData_Box2d_Clear(swigCPtr);
  }

  public void SetXRange(double theMin, double theMax) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Box2d_SetXRange(swigCPtr, theMin, theMax);
  }

  public void SetYRange(double theMin, double theMax) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Box2d_SetYRange(swigCPtr, theMin, theMax);
  }

  public void SetRange(uint theIdx, double theMin, double theMax) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Box2d_SetRange(swigCPtr, theIdx, theMin, theMax);
  }

  public double Range(uint theIdx) {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_Box2d_Range(swigCPtr, theIdx);
    return ret;
  }

  public double XRange() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_Box2d_XRange(swigCPtr);
    return ret;
  }

  public double YRange() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_Box2d_YRange(swigCPtr);
    return ret;
  }

  public void Enlarge(double theX, double theY) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Box2d_Enlarge__SWIG_0(swigCPtr, theX, theY);
  }

  public void Enlarge(double theSize) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Box2d_Enlarge__SWIG_1(swigCPtr, theSize);
  }

  /// <summary>
  /// Returns a new owning box and leaves this one unchanged, unlike Enlarge.
  /// </summary>
  public ModelData_Box2d Enlarged(double theX, double theY) {
    ModelData_Box2d ret = new ModelData_Box2d(EvdaRexCorePINVOKE.evdarex_ModelData_Box2d_Enlarged__SWIG_0(swigCPtr, theX, theY), true);
    return ret;
  }

  public ModelData_Box2d Enlarged(double theSize) {
    ModelData_Box2d ret = new ModelData_Box2d(EvdaRexCorePINVOKE.evdarex_ModelData_Box2d_Enlarged__SWIG_1(swigCPtr, theSize), true);
    return ret;
  }

  /// <summary>
  /// The pending-exception check runs before the result is returned, so a native error surfaces as
  /// an exception instead of a false.
  /// </summary>
  public bool IsIn(ModelData_Point2d thePoint) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Box2d_IsIn(swigCPtr, ModelData_Point2d.getCPtr(thePoint));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public bool Intersects(ModelData_Box2d theOther) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Box2d_Intersects(swigCPtr, ModelData_Box2d.getCPtr(theOther));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public bool IsInfinite() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Box2d_IsInfinite(swigCPtr);
    return ret;
  }

  public void Multiply(double theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Box2d_Multiply(swigCPtr, theValue);
  }

  /// <summary>
  /// Same split as Enlarged: this box is untouched and the caller owns the returned box.
  /// </summary>
  public ModelData_Box2d Multiplied(double theValue) {
    ModelData_Box2d ret = new ModelData_Box2d(EvdaRexCorePINVOKE.evdarex_ModelData_Box2d_Multiplied(swigCPtr, theValue), true);
    return ret;
  }

  public void Transform(ModelData_Transformation2d theTransformation) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Box2d_Transform(swigCPtr, ModelData_Transformation2d.getCPtr(theTransformation));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The new box is wrapped before the pending-exception check. If that check throws, the wrapper
  /// is left unreferenced and its native box is released by the finalizer.
  /// </summary>
  public ModelData_Box2d Transformed(ModelData_Transformation2d theTransformation) {
    ModelData_Box2d ret = new ModelData_Box2d(EvdaRexCorePINVOKE.evdarex_ModelData_Box2d_Transformed(swigCPtr, ModelData_Transformation2d.getCPtr(theTransformation)), true);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
