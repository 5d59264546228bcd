/*
 * Wraps a native PMI attribute that holds a modifier as a UTF-16 string, and is the base of the
 * modifier-with-value attribute. Calls that pass a string in rethrow any exception queued by
 * native code. Modifier returns a new wrapper that owns its native string.
 */
namespace evdarex {
using System;
using System.Runtime.InteropServices;

public class ModelData_PMIModifierAttribute : ModelData_PMISemanticAttribute {
  private HandleRef swigCPtr;

  public ModelData_PMIModifierAttribute(IntPtr cPtr,
                                        bool cMemoryOwn) : base(
      EvdaRexCorePINVOKE.evdarex_ModelData_PMIModifierAttribute_SWIGUpcast(cPtr),
      cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMIModifierAttribute obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// When a subclass has already deleted the object and cleared swigCMemOwn in its own Dispose,
  /// this method deletes nothing. It only zeroes its handle and moves on to base.Dispose.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMIModifierAttribute(
              swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public
      ModelData_PMIModifierAttribute(Base_UTF16String theModifier) : this(
          EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIModifierAttribute(
              Base_UTF16String.getCPtr(theModifier)),
          true) {
    if(EvdaRexCorePINVOKE.SWIGPendingException.Pending)
      throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public new static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIModifierAttribute_GetTypeId();
    return ret;
  }

  public void SetModifier(Base_UTF16String theModifier) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIModifierAttribute_SetModifier(
        swigCPtr, Base_UTF16String.getCPtr(theModifier));
    if(EvdaRexCorePINVOKE.SWIGPendingException.Pending)
      throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The caller owns the returned wrapper and should dispose it.
  /// </summary>
  public Base_UTF16String Modifier() {
    IntPtr cPtr =
        EvdaRexCorePINVOKE.evdarex_ModelData_PMIModifierAttribute_Modifier(
            swigCPtr);
    return new Base_UTF16String(cPtr, true);
  }
}
}
