/*
 * Wraps a native spherical surface defined by a placement and a radius. It sits under
 * ModelData_ElementarySurface and keeps its own pointer beside the upcast one. Native errors
 * raised during construction are rethrown as managed exceptions. Cast converts a general surface,
 * and returns null when native code returns no pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

public class ModelData_SphericalSurface : ModelData_ElementarySurface {
  private HandleRef swigCPtr;

  public ModelData_SphericalSurface(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_SphericalSurface_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_SphericalSurface obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Deletes through this type's native entry point if owned. Clearing the flag stops base.Dispose
  /// from deleting the same object again.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_SphericalSurface(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// The pending-exception check runs after the native object exists. A construction failure
  /// reported by native code therefore throws here instead of going unnoticed.
  /// </summary>
  public ModelData_SphericalSurface(ModelData_Axis3Placement thePosition, double theRadius) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_SphericalSurface(ModelData_Axis3Placement.getCPtr(thePosition), theRadius), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Reads the radius from the native object.
  /// </summary>
  public double Radius() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_SphericalSurface_Radius(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Accepts any ModelData_Surface. A zero pointer from native code gives null, and otherwise the
  /// new wrapper owns the result.
  /// </summary>
  public static ModelData_SphericalSurface Cast(ModelData_Surface theBase) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_SphericalSurface_Cast(ModelData_Surface.getCPtr(theBase));
    return (cPtr == IntPtr.Zero) ? null : new ModelData_SphericalSurface(cPtr, true);
  }

}

}
