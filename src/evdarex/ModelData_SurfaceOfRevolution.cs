/*
 * Wraps a native surface of revolution, built from a basis curve, a location point and an axis
 * direction. Each wrapper holds a handle typed for this class and hands the upcast pointer to the
 * swept-surface base. Dispose frees the native object only when this wrapper owns it, then chains
 * to the base.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_SurfaceOfRevolution : ModelData_SweptSurface {
  private HandleRef swigCPtr;

  public ModelData_SurfaceOfRevolution(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_SurfaceOfRevolution_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_SurfaceOfRevolution obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_SurfaceOfRevolution(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_SurfaceOfRevolution(ModelData_Curve theBasisCurve, ModelData_Point theLocation, ModelData_Direction theDirection) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_SurfaceOfRevolution(ModelData_Curve.getCPtr(theBasisCurve), ModelData_Point.getCPtr(theLocation), ModelData_Direction.getCPtr(theDirection)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The returned pointer is wrapped as an owning point without a zero check, so this never returns
  /// null, unlike Cast and BasisCurve.
  /// </summary>
  public ModelData_Point Location() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_SurfaceOfRevolution_Location(swigCPtr);
    return new ModelData_Point(cPtr, true);
  }

  /// <summary>
  /// Hides the base Cast; a zero pointer from the native cast means the surface is not a revolution
  /// surface, and null is returned.
  /// </summary>
  public new static ModelData_SurfaceOfRevolution Cast(ModelData_Surface theBase) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_SurfaceOfRevolution_Cast(ModelData_Surface.getCPtr(theBase));
    return (cPtr == IntPtr.Zero) ? null : new ModelData_SurfaceOfRevolution(cPtr, true);
  }
}

}
