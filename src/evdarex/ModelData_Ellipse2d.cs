/*
 * Wraps a native 2D ellipse given by a 2D axis placement and two radii, mirroring the 3D ellipse
 * wrapper but built on the 2D conic base. Cast converts a general 2D curve wrapper, returning null
 * when the native cast yields no pointer.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// This class implements canonical 2d ellipses in Cartesian coordinate system. Canonical equation of ellipse: x^2/a^2 + y^2/b^2 = 1.
/// </summary>
public class ModelData_Ellipse2d : ModelData_Conic2d {
  private HandleRef swigCPtr;
  
  /// <summary>
  /// The 2D conic base is given the upcast pointer, while the original pointer stays here for the
  /// ellipse-specific calls.
  /// </summary>
  public ModelData_Ellipse2d(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_Ellipse2d_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }
  
  public static HandleRef getCPtr(ModelData_Ellipse2d obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
  
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_Ellipse2d(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }
  /// <summary>
  /// A native construction failure, for example from a null placement passed as a zero pointer, is
  /// rethrown before the wrapper is returned.
  /// </summary>
  public ModelData_Ellipse2d(ModelData_Axis2Placement2d thePosition, double theMajorRadius, double theMinorRadius) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Ellipse2d(ModelData_Axis2Placement2d.getCPtr(thePosition), theMajorRadius, theMinorRadius), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public double MajorRadius() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_Ellipse2d_MajorRadius(swigCPtr);
    return ret;
  }

  public double MinorRadius() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_Ellipse2d_MinorRadius(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Hides the base Cast; a zero pointer gives null, and any other pointer is wrapped with
  /// ownership.
  /// </summary>
  public static new ModelData_Ellipse2d Cast(ModelData_Curve2d theBase) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Ellipse2d_Cast(ModelData_Curve2d.getCPtr(theBase));
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Ellipse2d(cPtr, true);
  }

}

}
