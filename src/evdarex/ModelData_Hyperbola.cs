/*
 * Wraps a native three-dimensional hyperbola defined by a placement and major and minor radii, as
 * a kind of conic. The constructor creates and owns the native curve, then rethrows any exception
 * the native side left pending, so native errors surface as managed exceptions after the wrapper
 * is built. The radius getters read the values back from the native side; Cast narrows a curve
 * wrapper and returns null on a zero pointer.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_Hyperbola : ModelData_Conic {
  private HandleRef swigCPtr;

  /// <summary>
  /// The conic base gets the pointer converted to its type; this class keeps the original for
  /// hyperbola calls.
  /// </summary>
  public ModelData_Hyperbola(global::System.IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_Hyperbola_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_Hyperbola obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_Hyperbola(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_Hyperbola(ModelData_Axis2Placement thePosition, double theMajorRadius, double theMinorRadius) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Hyperbola(ModelData_Axis2Placement.getCPtr(thePosition), theMajorRadius, theMinorRadius), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public double MajorRadius() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_Hyperbola_MajorRadius(swigCPtr);
    return ret;
  }

  public double MinorRadius() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_Hyperbola_MinorRadius(swigCPtr);
    return ret;
  }

  /// <summary>
  /// A non-null result owns its pointer, so disposing it deletes the native object through the
  /// hyperbola destructor.
  /// </summary>
  public static ModelData_Hyperbola Cast(ModelData_Curve theBase) {
    global::System.IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Hyperbola_Cast(ModelData_Curve.getCPtr(theBase));
    return (cPtr == global::System.IntPtr.Zero) ? null : new ModelData_Hyperbola(cPtr, true);
  }

}

}
