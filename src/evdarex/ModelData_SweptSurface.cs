/*
 * Base wrapper for native swept surfaces, a basis curve swept along a direction, sitting between
 * the general surface wrapper and the extrusion and revolution wrappers. It exposes the shared
 * basis curve and direction, each wrapped as an owning managed object.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_SweptSurface : ModelData_Surface {
  private HandleRef swigCPtr;

  public ModelData_SweptSurface(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_SweptSurface_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_SweptSurface obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_SweptSurface(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// A zero native pointer becomes null, so callers must handle a surface with no basis curve.
  /// </summary>
  public ModelData_Curve BasisCurve() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_SweptSurface_BasisCurve(swigCPtr);
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Curve(cPtr, true);
  }

  /// <summary>
  /// Unlike BasisCurve, the pointer is always wrapped, so the result is never null.
  /// </summary>
  public ModelData_Direction Direction() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_SweptSurface_Direction(swigCPtr);
    return new ModelData_Direction(cPtr, true);
  }

  public new static ModelData_SweptSurface Cast(ModelData_Surface theBase) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_SweptSurface_Cast(ModelData_Surface.getCPtr(theBase));
    return (cPtr == IntPtr.Zero) ? null : new ModelData_SweptSurface(cPtr, true);
  }
}

}
