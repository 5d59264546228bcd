/*
 * Drives a native projector that takes a model and a plane and either returns a projected result
 * or writes it into a target model. A caller creates it, loads a model, optionally sets
 * parameters, then calls one of the Perform overloads. Native errors raised by most calls are
 * turned into C# exceptions by checking the pending-exception slot right after the call.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelProjector_Projector : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public ModelProjector_Projector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null projector maps to a zero handle rather than throwing.
  /// </summary>
  public static HandleRef getCPtr(ModelProjector_Projector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelProjector_Projector() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Ownership is cleared before the native delete so that a second Dispose or the finalizer cannot
  /// delete the same object twice.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexAdvGeomPINVOKE.delete_ModelProjector_Projector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// The wrapper owns the native projector it creates, so disposing it deletes that projector.
  /// </summary>
  public ModelProjector_Projector() : this(EvdaRexAdvGeomPINVOKE.new_ModelProjector_Projector(), true) {
  }

  public void LoadModel(ModelData_Model theModel) {
    EvdaRexAdvGeomPINVOKE.ModelProjector_Projector_LoadModel(swigCPtr, ModelData_Model.getCPtr(theModel));
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The result wrapper is marked as owner, so the caller should dispose the returned
  /// ProjectedModel to free its native memory.
  /// </summary>
  public ModelProjector_ProjectedModel Perform(ModelData_Plane thePlane) {
    ModelProjector_ProjectedModel ret = new ModelProjector_ProjectedModel(EvdaRexAdvGeomPINVOKE.ModelProjector_Projector_Perform__SWIG_0(swigCPtr, ModelData_Plane.getCPtr(thePlane)), true);
    return ret;
  }

  /// <summary>
  /// This overload returns nothing and places the projection into theTargetModel on the native
  /// side.
  /// </summary>
  public void Perform(ModelData_Plane thePlane, ModelData_Model theTargetModel) {
    EvdaRexAdvGeomPINVOKE.ModelProjector_Projector_Perform__SWIG_1(swigCPtr, ModelData_Plane.getCPtr(thePlane), ModelData_Model.getCPtr(theTargetModel));
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
  }

  public void SetParameters(ModelProjector_ProjectorParameters theParameters) {
    EvdaRexAdvGeomPINVOKE.ModelProjector_Projector_SetParameters(swigCPtr, ModelProjector_ProjectorParameters.getCPtr(theParameters));
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The returned wrapper is built with ownership false, so disposing it only clears its handle and
  /// never deletes the native parameters.
  /// </summary>
  public ModelProjector_ProjectorParameters Parameters() {
    ModelProjector_ProjectorParameters ret = new ModelProjector_ProjectorParameters(EvdaRexAdvGeomPINVOKE.ModelProjector_Projector_Parameters(swigCPtr), false);
    return ret;
  }
}
}
