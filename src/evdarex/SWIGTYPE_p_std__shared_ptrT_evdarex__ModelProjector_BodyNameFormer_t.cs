/*
 * Holds a pointer in a HandleRef without owning it. There is no Dispose or finalizer, so nothing
 * here releases it. It can be built around a pointer or empty, and getCPtr maps null to a zero
 * handle.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_std__shared_ptrT_evdarex__ModelProjector_BodyNameFormer_t {
  private HandleRef swigCPtr;

  public SWIGTYPE_p_std__shared_ptrT_evdarex__ModelProjector_BodyNameFormer_t(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public SWIGTYPE_p_std__shared_ptrT_evdarex__ModelProjector_BodyNameFormer_t() {
    // A null wrapper object and a zero pointer give an empty handle.
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  public static HandleRef getCPtr(SWIGTYPE_p_std__shared_ptrT_evdarex__ModelProjector_BodyNameFormer_t obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

}

}
