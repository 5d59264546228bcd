/*
 * Wraps a native simplifier handle in a disposable object. The constructor stores the pointer and
 * whether this wrapper owns it, and Dispose or the finalizer releases an owned pointer at most
 * once. AddTool and Perform pass this handle and the argument's handle to EvdaRexAdvGeomPINVOKE,
 * then rethrow any exception queued in SWIGPendingException.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelSimplifier_Simplifier : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public ModelSimplifier_Simplifier(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelSimplifier_Simplifier obj) {
    // A null wrapper yields a zero handle instead of throwing.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelSimplifier_Simplifier() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          // The flag is cleared before the delete call and the handle is zeroed after it, so a
          // later Dispose finds a zero handle and does nothing.
          swigCMemOwn = false;
          EvdaRexAdvGeomPINVOKE.delete_ModelSimplifier_Simplifier(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public ModelSimplifier_Simplifier() : this(EvdaRexAdvGeomPINVOKE.new_ModelSimplifier_Simplifier(), true) {
  }

  public ModelSimplifier_Simplifier AddTool(ModelSimplifier_SimplifierTool theTool) {
    // The returned wrapper is built with ownership false, so disposing it never deletes that
    // pointer.
    ModelSimplifier_Simplifier ret = new ModelSimplifier_Simplifier(EvdaRexAdvGeomPINVOKE.ModelSimplifier_Simplifier_AddTool(swigCPtr, ModelSimplifier_SimplifierTool.getCPtr(theTool)), false);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public ModelData_Model Perform(ModelData_Model theSource) {
    // The result model is built with ownership true, so the caller must dispose it to release it.
    ModelData_Model ret = new ModelData_Model(EvdaRexAdvGeomPINVOKE.ModelSimplifier_Simplifier_Perform(swigCPtr, ModelData_Model.getCPtr(theSource)), true);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
