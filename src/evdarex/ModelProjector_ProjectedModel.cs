/*
 * Wraps a native projection result and an iterator over its 2D curves, each C# object holding a
 * handle to a native object and deleting that object only if it owns it. A caller gets a
 * ProjectedModel, reads its plane with ProjectionPlane, and walks its curves by building a
 * CurveIterator on it and calling HasNext before each Next. Disposal is idempotent: the first call
 * zeroes the handle, so later calls and the finalizer do nothing.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelProjector_ProjectedModel : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public ModelProjector_ProjectedModel(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper maps to a zero handle, so native calls receive a null pointer instead of the C#
  /// side throwing.
  /// </summary>
  public static HandleRef getCPtr(ModelProjector_ProjectedModel obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelProjector_ProjectedModel() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Ownership is cleared before the native delete, so the delete runs at most once even if Dispose
  /// is reached again from the finalizer; a non-owning wrapper only forgets its handle.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexAdvGeomPINVOKE.delete_ModelProjector_ProjectedModel(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// A zero pointer becomes null; otherwise the new plane wrapper is marked as owner, so disposing
  /// or finalizing it deletes that native plane.
  /// </summary>
  public ModelData_Plane ProjectionPlane() {
    IntPtr cPtr = EvdaRexAdvGeomPINVOKE.ModelProjector_ProjectedModel_ProjectionPlane(swigCPtr);
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Plane(cPtr, true);
  }


  public class CurveIterator : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    public CurveIterator(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(ModelProjector_ProjectedModel.CurveIterator obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~CurveIterator() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexAdvGeomPINVOKE.delete_ModelProjector_ProjectedModel_CurveIterator(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    /// <summary>
    /// The iterator is built on the contour's native handle, and a native error set during
    /// construction is rethrown here as a C# exception.
    /// </summary>
    public CurveIterator(ModelProjector_ProjectedModel theContour) : this(EvdaRexAdvGeomPINVOKE.new_ModelProjector_ProjectedModel_CurveIterator(ModelProjector_ProjectedModel.getCPtr(theContour)), true) {
      if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
    }

    public bool HasNext() {
      bool ret = EvdaRexAdvGeomPINVOKE.ModelProjector_ProjectedModel_CurveIterator_HasNext(swigCPtr);
      return ret;
    }

    /// <summary>
    /// Returns null when the native side hands back a zero pointer; each returned curve wrapper
    /// owns its native object.
    /// </summary>
    public ModelData_Curve2d Next() {
      IntPtr cPtr = EvdaRexAdvGeomPINVOKE.ModelProjector_ProjectedModel_CurveIterator_Next(swigCPtr);
      return (cPtr == IntPtr.Zero) ? null : new ModelData_Curve2d(cPtr, true);
    }
  }
}
}
