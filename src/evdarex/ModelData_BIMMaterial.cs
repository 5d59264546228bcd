/*
 * Wraps a native BIM material behind managed handles. Each method forwards swigCPtr to a matching
 * EvdaRexCorePINVOKE entry point and turns any returned pointer into an owning wrapper. The
 * constructor upcasts the incoming pointer for the Base_PublicObject base and keeps the original
 * in its own swigCPtr, so the class holds two views of one native object. Setters check the
 * pending-exception slot right after the native call and rethrow the error in managed code.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_BIMMaterial : Base_PublicObject {
  /// <summary>
  /// Holds the material-typed native pointer. Dispose sets it to zero, so any later call sends a
  /// null handle.
  /// </summary>
  private HandleRef swigCPtr;

  public ModelData_BIMMaterial(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_BIMMaterial_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Returns a zero handle for null, so passing null to a native call sends a null pointer instead
  /// of throwing here.
  /// </summary>
  public static HandleRef getCPtr(ModelData_BIMMaterial obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // The inherited ownership flag is cleared before the delete, so a repeated Dispose or
          // the following base.Dispose finds nothing left to own.
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_BIMMaterial(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_BIMMaterial() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMMaterial(), true) {
  }

  public Base_UTF16String Name() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_BIMMaterial_Name(swigCPtr);
    // The result is always wrapped with ownership, even when the pointer is zero, so each call
    // returns a separate object the caller disposes. Description and Category follow the same
    // pattern.
    Base_UTF16String ret = new Base_UTF16String(cPtr, true);
    return ret;
  }

  public void SetName(Base_UTF16String theName) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMMaterial_SetName(swigCPtr, Base_UTF16String.getCPtr(theName));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public Base_UTF16String Description() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_BIMMaterial_Description(swigCPtr);
    Base_UTF16String ret = new Base_UTF16String(cPtr, true);
    return ret;
  }

  public void SetDescription(Base_UTF16String theDescription) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMMaterial_SetDescription(swigCPtr, Base_UTF16String.getCPtr(theDescription));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public Base_UTF16String Category() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_BIMMaterial_Category(swigCPtr);
    Base_UTF16String ret = new Base_UTF16String(cPtr, true);
    return ret;
  }

  public void SetCategory(Base_UTF16String theCategory) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMMaterial_SetCategory(swigCPtr, Base_UTF16String.getCPtr(theCategory));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void SetAppearance(ModelData_Appearance theAppearance) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMMaterial_SetAppearance(swigCPtr, ModelData_Appearance.getCPtr(theAppearance));
  }

  public ModelData_Appearance Appearance() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_BIMMaterial_Appearance(swigCPtr);
    // Unlike the string getters, this one turns a zero pointer into null, so callers must handle a
    // material that has no appearance.
    ModelData_Appearance ret = (cPtr == IntPtr.Zero) ? null : new ModelData_Appearance(cPtr, true);
    return ret;
  }

  public ModelData_BIMPropertyLibrary Properties() {
    ModelData_BIMPropertyLibrary ret = new ModelData_BIMPropertyLibrary(EvdaRexCorePINVOKE.evdarex_ModelData_BIMMaterial_Properties(swigCPtr), true);
    return ret;
  }

}

}
