/*
 * Wraps a native building host. Storeys and elements are attached through two Add overloads that
 * forward their native pointers, and after each call any pending native exception is rethrown in
 * managed code.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_BIMBuilding : ModelData_BIMHost {
  private HandleRef swigCPtr;

  public ModelData_BIMBuilding(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_BIMBuilding_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Null maps to a zero-pointer HandleRef, so passing a null building hands native code a null
  /// pointer rather than throwing here.
  /// </summary>
  public static HandleRef getCPtr(ModelData_BIMBuilding obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_BIMBuilding(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_BIMBuilding() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMBuilding(), true) {
  }

  /// <summary>
  /// The C# compiler picks the overload from the argument's static type, and each overload calls a
  /// different native entry point.
  /// </summary>
  public void Add(ModelData_BIMStorey theStorey) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMBuilding_Add__SWIG_0(swigCPtr, ModelData_BIMStorey.getCPtr(theStorey));
    // If the native call left a pending exception, it is retrieved and thrown here, so Add either
    // completes or throws.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void Add(ModelData_BIMElement theElement) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMBuilding_Add__SWIG_1(swigCPtr, ModelData_BIMElement.getCPtr(theElement));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public static bool CompareType(ModelData_BIMBaseObject theElement) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMBuilding_CompareType(ModelData_BIMBaseObject.getCPtr(theElement));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
