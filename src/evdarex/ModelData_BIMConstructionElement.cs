/*
 * Wraps a native construction element. The beam, column, door and furniture wrappers derive from
 * it and pass their upcast pointers into its constructor.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_BIMConstructionElement : ModelData_BIMGeometryElement {
  private HandleRef swigCPtr;

  public ModelData_BIMConstructionElement(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_BIMConstructionElement_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_BIMConstructionElement obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// swigCMemOwn is inherited and shared with subclasses. A subclass Dispose clears it before its
  /// own delete, so this level then only zeroes its handle and the native object is not deleted
  /// twice.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_BIMConstructionElement(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_BIMConstructionElement() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMConstructionElement(), true) {
  }

  /// <summary>
  /// Returns the native answer to whether the given object is of this type; a null argument goes to
  /// native code as a zero pointer.
  /// </summary>
  public static bool CompareType(ModelData_BIMBaseObject theElement) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMConstructionElement_CompareType(ModelData_BIMBaseObject.getCPtr(theElement));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
