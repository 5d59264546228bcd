/*
 * Wraps a native linear-extrusion surface, built from a basis curve and a direction, as a managed
 * member of the swept-surface hierarchy. The wrapper keeps its own handle typed for this class,
 * while the base classes receive the upcast pointer. Cast returns null when the native side finds
 * no match.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_SurfaceOfLinearExtrusion : ModelData_SweptSurface {
  private HandleRef swigCPtr;

  public ModelData_SurfaceOfLinearExtrusion(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_SurfaceOfLinearExtrusion_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_SurfaceOfLinearExtrusion obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          // The ownership flag is cleared before the delete, so a repeated Dispose cannot free the
          // same native object twice.
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_SurfaceOfLinearExtrusion(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_SurfaceOfLinearExtrusion(ModelData_Curve theBasisCurve, ModelData_Direction theDirection) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_SurfaceOfLinearExtrusion(ModelData_Curve.getCPtr(theBasisCurve), ModelData_Direction.getCPtr(theDirection)), true) {
    // Any error the native constructor recorded is rethrown only now, after the wrapper already
    // holds the pointer.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public new static ModelData_SurfaceOfLinearExtrusion Cast(ModelData_Surface theBase) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_SurfaceOfLinearExtrusion_Cast(ModelData_Surface.getCPtr(theBase));
    return (cPtr == IntPtr.Zero) ? null : new ModelData_SurfaceOfLinearExtrusion(cPtr, true);
  }

}

}
