/*
 * Wraps a native 3D ellipse defined by an axis placement, a major radius and a minor radius, all
 * fixed at construction and read back through the radius getters. Cast turns a general curve
 * wrapper into an ellipse, returning null when the native cast yields no pointer.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// This class implements canonical 3d ellipses in Cartesian coordinates system. Canonical equation of ellipse: x^2/a^2 + y^2/b^2 = 1.
/// </summary>
public class ModelData_Ellipse : ModelData_Conic {
  private HandleRef swigCPtr;
  
  /// <summary>
  /// The conic base receives the upcast pointer, and ownership follows cMemoryOwn.
  /// </summary>
  public ModelData_Ellipse(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_Ellipse_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }
  
  public static HandleRef getCPtr(ModelData_Ellipse obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
  
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_Ellipse(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }
  /// <summary>
  /// The placement crosses as a handle, and a failure recorded by the native constructor is
  /// rethrown here.
  /// </summary>
  public ModelData_Ellipse(ModelData_Axis2Placement thePosition, double theMajorRadius, double theMinorRadius) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Ellipse(ModelData_Axis2Placement.getCPtr(thePosition), theMajorRadius, theMinorRadius), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public double MajorRadius() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_Ellipse_MajorRadius(swigCPtr);
    return ret;
  }

  public double MinorRadius() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_Ellipse_MinorRadius(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Hides the base Cast and returns null when the native cast gives a zero pointer; otherwise the
  /// returned ellipse owns its pointer.
  /// </summary>
  public static new ModelData_Ellipse Cast(ModelData_Curve theBase) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Ellipse_Cast(ModelData_Curve.getCPtr(theBase));
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Ellipse(cPtr, true);
  }

}

}
