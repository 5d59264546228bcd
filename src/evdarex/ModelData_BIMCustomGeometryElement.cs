/*
 * Wraps a native geometry element whose kind is a free-form UTF-16 string rather than an enum.
 * Type and SetType move that string across the native boundary.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_BIMCustomGeometryElement : ModelData_BIMGeometryElement {
  private HandleRef swigCPtr;

  public ModelData_BIMCustomGeometryElement(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_BIMCustomGeometryElement_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_BIMCustomGeometryElement obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_BIMCustomGeometryElement(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_BIMCustomGeometryElement() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMCustomGeometryElement(), true) {
  }

  /// <summary>
  /// Each call builds a new Base_UTF16String wrapper created with ownership of the native string,
  /// so disposing that wrapper frees that string.
  /// </summary>
  public Base_UTF16String Type() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_BIMCustomGeometryElement_Type(swigCPtr);
    Base_UTF16String ret = new Base_UTF16String(cPtr, true);
    return ret;
  }

  /// <summary>
  /// Only the native pointer of theType is passed on; a pending native exception from the call is
  /// thrown after it returns.
  /// </summary>
  public void SetType(Base_UTF16String theType) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMCustomGeometryElement_SetType(swigCPtr, Base_UTF16String.getCPtr(theType));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public static bool CompareType(ModelData_BIMBaseObject theElement) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMCustomGeometryElement_CompareType(ModelData_BIMBaseObject.getCPtr(theElement));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
