/*
 * Wraps a native site, the object ModelData_BIMModel uses as its root. A site can hold buildings
 * and standalone elements and carries an elevation value. Add has one overload per child kind, and
 * each sends the child's handle to its own native entry point, then rethrows any pending native
 * error.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_BIMSite : ModelData_BIMHost {
  private HandleRef swigCPtr;

  public ModelData_BIMSite(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_BIMSite_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_BIMSite obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_BIMSite(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_BIMSite() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMSite(), true) {
  }

  /// <summary>
  /// Only the building's handle is passed, and a null building becomes a zero pointer. The compiler
  /// chooses between the Add overloads from the argument's static type.
  /// </summary>
  public void Add(ModelData_BIMBuilding theBuilding) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMSite_Add__SWIG_0(swigCPtr, ModelData_BIMBuilding.getCPtr(theBuilding));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void Add(ModelData_BIMElement theElement) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMSite_Add__SWIG_1(swigCPtr, ModelData_BIMElement.getCPtr(theElement));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public double Elevation() {
    // Elevation is read and written by value with no pending-exception check, unlike the Add
    // overloads.
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMSite_Elevation(swigCPtr);
    return ret;
  }

  public void SetElevation(double theElevation) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMSite_SetElevation(swigCPtr, theElevation);
  }

  /// <summary>
  /// Static, so no site instance is needed. It asks native code about any base object's handle, and
  /// a null object is sent as a zero pointer.
  /// </summary>
  public static bool CompareType(ModelData_BIMBaseObject theElement) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMSite_CompareType(ModelData_BIMBaseObject.getCPtr(theElement));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
