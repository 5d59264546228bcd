/*
 * Manages a native PMI plane built from a ModelData_Plane and an optional name, and exposes its
 * type id and its plane. Each constructor creates the native object with this wrapper as its
 * owner, and Dispose deletes it at most once.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_PMIPlane : ModelData_BaseObject {
  private HandleRef swigCPtr;

  /// <summary>
  /// The base class receives the upcast pointer; this class keeps the original for its own calls.
  /// </summary>
  public ModelData_PMIPlane(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PMIPlane_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMIPlane obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Clears ownership before the native delete and zeroes the handle, so repeated calls do nothing
  /// here but still reach base.Dispose.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMIPlane(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Used only by the parameterless constructor. An exception left pending by the native call is
  /// rethrown once the object is built.
  /// </summary>
  private ModelData_PMIPlane(ModelData_BaseObject.initialized arg0) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIPlane__SWIG_0(ModelData_BaseObject.initialized.getCPtr(arg0)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelData_PMIPlane(ModelData_Plane thePlane) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIPlane__SWIG_1(ModelData_Plane.getCPtr(thePlane)), true) {
  }

  /// <summary>
  /// After construction, any exception left pending by the native call is rethrown.
  /// </summary>
  public ModelData_PMIPlane(ModelData_Plane thePlane, Base_UTF16String theName) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIPlane__SWIG_2(ModelData_Plane.getCPtr(thePlane), Base_UTF16String.getCPtr(theName)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public static int GetTypeId() {
    int returnValue = EvdaRexCorePINVOKE.evdarex_ModelData_PMIPlane_GetTypeId();
    return returnValue;
  }

  /// <summary>
  /// Each call wraps the returned pointer in a new object that owns it; a zero pointer yields null.
  /// </summary>
  public ModelData_Plane Plane() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PMIPlane_Plane(swigCPtr);
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Plane(cPtr, true);
  }

  /// <summary>
  /// Chains through the private constructor with a new initialized token.
  /// </summary>
  public ModelData_PMIPlane() : this(new ModelData_BaseObject.initialized()) {
  }

}

}
