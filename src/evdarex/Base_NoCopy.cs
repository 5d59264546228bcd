/*
 * Extends Base_NoAssignment by holding the native derived pointer itself, while the base holds the
 * upcast pointer. Dispose deletes through the derived pointer and then lets the base zero its own
 * pointer.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class Base_NoCopy : Base_NoAssignment {
  new private HandleRef swigCPtr;

  public Base_NoCopy(global::System.IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_internal_Base_NoCopy_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static new HandleRef getCPtr(Base_NoCopy obj) {
    return (obj == null) ? new HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        // The flag is shared with the base and cleared first, so base.Dispose finds it false and
        // does not delete again.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_internal_Base_NoCopy(swigCPtr);
        }
        swigCPtr = new HandleRef(null, global::System.IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public Base_NoCopy() : this(EvdaRexCorePINVOKE.new_evdarex_internal_Base_NoCopy(), true) {
  }

}

}
