/*
 * Wraps a native planar hyperbola set by a 2d placement and major and minor radii, derived from
 * the 2d conic wrapper. Its constructor creates and owns the native curve and rethrows any pending
 * native exception afterwards. Getters read the radii back from the native side, and Cast narrows
 * a 2d curve wrapper, giving null when the native cast returns a zero pointer.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_Hyperbola2d : ModelData_Conic2d {
  private HandleRef swigCPtr;

  /// <summary>
  /// The 2d conic base gets the pointer converted to its type, while this class keeps the original
  /// for hyperbola calls.
  /// </summary>
  public ModelData_Hyperbola2d(global::System.IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_Hyperbola2d_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_Hyperbola2d obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// The lock keeps the finalizer and an explicit Dispose from both deleting the curve; the
  /// ownership flag is cleared before the delete call and before base.Dispose.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_Hyperbola2d(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_Hyperbola2d(ModelData_Axis2Placement2d thePosition, double theMajorRadius, double theMinorRadius) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Hyperbola2d(ModelData_Axis2Placement2d.getCPtr(thePosition), theMajorRadius, theMinorRadius), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public double MajorRadius() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_Hyperbola2d_MajorRadius(swigCPtr);
    return ret;
  }

  public double MinorRadius() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_Hyperbola2d_MinorRadius(swigCPtr);
    return ret;
  }

  /// <summary>
  /// A non-null result owns its pointer and is deleted through the 2d hyperbola destructor when
  /// disposed.
  /// </summary>
  public static ModelData_Hyperbola2d Cast(ModelData_Curve2d theBase) {
    global::System.IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Hyperbola2d_Cast(ModelData_Curve2d.getCPtr(theBase));
    return (cPtr == global::System.IntPtr.Zero) ? null : new ModelData_Hyperbola2d(cPtr, true);
  }

}

}
