/*
 * Wraps a native PMI attribute that holds two UTF-16 strings, a type and a value. The constructor
 * and both setters check after the native call for an exception queued on the native side and
 * rethrow it in C#. Each getter returns a new wrapper that owns the native string it receives.
 */
namespace evdarex {
using System;
using System.Runtime.InteropServices;

public class ModelData_PMILimitsAndFitsAttribute : ModelData_PMISemanticAttribute {
  private HandleRef swigCPtr;

  public ModelData_PMILimitsAndFitsAttribute(IntPtr cPtr,
                                             bool cMemoryOwn) : base(
      EvdaRexCorePINVOKE.evdarex_ModelData_PMILimitsAndFitsAttribute_SWIGUpcast(
          cPtr),
      cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMILimitsAndFitsAttribute obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.
              delete_evdarex_ModelData_PMILimitsAndFitsAttribute(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Builds a native attribute from the two strings, each passed as a native pointer (zero for
  /// null), and the wrapper owns it. It then rethrows any exception native code queued during
  /// construction.
  /// </summary>
  public
      ModelData_PMILimitsAndFitsAttribute(Base_UTF16String theType,
                                          Base_UTF16String theValue) : this(
          EvdaRexCorePINVOKE.new_evdarex_ModelData_PMILimitsAndFitsAttribute(
              Base_UTF16String.getCPtr(theType),
              Base_UTF16String.getCPtr(theValue)),
          true) {
    if(EvdaRexCorePINVOKE.SWIGPendingException.Pending)
      throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public new static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMILimitsAndFitsAttribute_GetTypeId();
    return ret;
  }

  /// <summary>
  /// Pending exceptions are checked only where a string is passed in; Type and Value make no such
  /// check.
  /// </summary>
  public void SetType(Base_UTF16String theType) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMILimitsAndFitsAttribute_SetType(
        swigCPtr, Base_UTF16String.getCPtr(theType));
    if(EvdaRexCorePINVOKE.SWIGPendingException.Pending)
      throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Every call returns a fresh wrapper that owns its native string, so the caller should dispose
  /// it.
  /// </summary>
  public Base_UTF16String Type() {
    IntPtr cPtr =
        EvdaRexCorePINVOKE.evdarex_ModelData_PMILimitsAndFitsAttribute_Type(
            swigCPtr);
    return new Base_UTF16String(cPtr, true);
  }

  public void SetValue(Base_UTF16String theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMILimitsAndFitsAttribute_SetValue(
        swigCPtr, Base_UTF16String.getCPtr(theValue));
    if(EvdaRexCorePINVOKE.SWIGPendingException.Pending)
      throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public Base_UTF16String Value() {
    IntPtr cPtr =
        EvdaRexCorePINVOKE.evdarex_ModelData_PMILimitsAndFitsAttribute_Value(
            swigCPtr);
    return new Base_UTF16String(cPtr, true);
  }
}
}
