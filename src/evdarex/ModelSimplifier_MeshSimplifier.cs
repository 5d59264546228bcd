/*
 * Wraps a native mesh simplifier that can run on a whole model or on a single poly representation,
 * driven by a parameters object that can be replaced or read back. The wrapper deletes the native
 * object only when it was constructed with ownership. Both Dispose and the finalizer release it at
 * most once.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelSimplifier_MeshSimplifier : IDisposable {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  protected bool swigCMemOwn;

  /// <summary>
  /// Public, so any code can wrap a raw pointer. Pass cMemoryOwn as true only when this wrapper
  /// must delete the native object.
  /// </summary>
  public ModelSimplifier_MeshSimplifier(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  public static global::System.Runtime.InteropServices.HandleRef getCPtr(ModelSimplifier_MeshSimplifier obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelSimplifier_MeshSimplifier() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  /// <summary>
  /// disposing is not consulted, so the finalizer and Dispose follow the same path. Clearing the
  /// flag before the delete means a repeated call cannot delete twice.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexAdvGeomPINVOKE.delete_ModelSimplifier_MeshSimplifier(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  public ModelSimplifier_MeshSimplifier() : this(EvdaRexAdvGeomPINVOKE.new_ModelSimplifier_MeshSimplifier(), true) {
  }

  public ModelData_Model Perform(ModelData_Model theSource) {
    // The new wrapper owns the returned native model.
    ModelData_Model ret = new ModelData_Model(EvdaRexAdvGeomPINVOKE.ModelSimplifier_MeshSimplifier_Perform__SWIG_0(swigCPtr, ModelData_Model.getCPtr(theSource)), true);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public ModelData_PolyRepresentation Perform(ModelData_PolyRepresentation theSource) {
    // A zero result maps to null; any other pointer gets an owning wrapper. This overload does not
    // check for a pending native exception.
    global::System.IntPtr cPtr = EvdaRexAdvGeomPINVOKE.ModelSimplifier_MeshSimplifier_Perform__SWIG_1(swigCPtr, ModelData_PolyRepresentation.getCPtr(theSource));
    return (cPtr == global::System.IntPtr.Zero) ? null : new ModelData_PolyRepresentation(cPtr, true);
  }

  public void SetParameters(ModelSimplifier_MeshSimplifierParameters theParameters) {
    // Passes the parameters by handle, and a null argument becomes a zero pointer through getCPtr.
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_MeshSimplifier_SetParameters(swigCPtr, ModelSimplifier_MeshSimplifierParameters.getCPtr(theParameters));
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelSimplifier_MeshSimplifierParameters Parameters() {
    // Built without ownership, so disposing the returned wrapper never deletes the native
    // parameters it points to.
    ModelSimplifier_MeshSimplifierParameters ret = new ModelSimplifier_MeshSimplifierParameters(EvdaRexAdvGeomPINVOKE.ModelSimplifier_MeshSimplifier_Parameters(swigCPtr), false);
    return ret;
  }
}
}
