/*
 * Forwards B-rep meshing requests to a native mesher object through EvdaRexCorePINVOKE and turns
 * native results into managed wrappers. Each instance holds one native pointer, which its
 * constructors create and Dispose or the finalizer release. Parameters, models, elements and
 * progress objects are passed to native code as their own handles. Several calls check for a
 * pending native exception as soon as they return and rethrow it, so the error surfaces at the
 * call that caused it. Compute overloads for models and scene-graph elements return nothing, while
 * those for representations and bodies return new owning wrappers, or null.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelAlgo_BRepMesher : IDisposable {
  /// <summary>
  /// Native object address; HandleRef also keeps this wrapper reachable for the length of each
  /// native call it is passed to.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native object on disposal; false for views whose memory
  /// is released elsewhere.
  /// </summary>
  protected bool swigCMemOwn;

  public ModelAlgo_BRepMesher(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelAlgo_BRepMesher obj) {
    // A null wrapper maps to a zero handle, so native code receives a null pointer instead of the
    // lookup throwing here.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelAlgo_BRepMesher() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Runs under a lock on the instance, so two threads calling Dispose cannot both delete the
  /// native object. The ownership flag is cleared before the delete and the handle is zeroed
  /// afterwards, so a repeated call finds a zero handle and does nothing. A non-owning wrapper only
  /// drops its handle.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelAlgo_BRepMesher(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public ModelAlgo_BRepMesher() : this(EvdaRexCorePINVOKE.new_evdarex_ModelAlgo_BRepMesher__SWIG_0(), true) {
  }

  public ModelAlgo_BRepMesher(ModelAlgo_BRepMesherParameters theParameters) : this(EvdaRexCorePINVOKE.new_evdarex_ModelAlgo_BRepMesher__SWIG_1(ModelAlgo_BRepMesherParameters.getCPtr(theParameters)), true) {
    // The pointer is already stored as owned when this check throws, so the finalizer later runs
    // Dispose on it even though construction failed.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelAlgo_BRepMesherParameters Parameters() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesher_Parameters(swigCPtr);
    // The returned parameters do not own their native pointer; the mesher keeps it and frees it
    // with itself.
    return new ModelAlgo_BRepMesherParameters(cPtr, false);
  }

  public void Compute(ModelData_Model theModel, bool theEnforceAddition) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesher_Compute__SWIG_0(swigCPtr, ModelData_Model.getCPtr(theModel), theEnforceAddition);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void Compute(ModelData_Model theModel) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesher_Compute__SWIG_1(swigCPtr, ModelData_Model.getCPtr(theModel));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void Compute(ModelData_SceneGraphElement theElement, bool theEnforceAddition) {
    // Unlike the model overloads, the two scene-graph element overloads do not check for a pending
    // native exception after the call.
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesher_Compute__SWIG_2(swigCPtr, ModelData_SceneGraphElement.getCPtr(theElement), theEnforceAddition);
  }

  public void Compute(ModelData_SceneGraphElement theElement) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesher_Compute__SWIG_3(swigCPtr, ModelData_SceneGraphElement.getCPtr(theElement));
  }

  public ModelData_PolyRepresentation Compute(ModelData_BRepRepresentation theBRep, bool theComputeImmediately) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesher_Compute__SWIG_4(swigCPtr, ModelData_BRepRepresentation.getCPtr(theBRep), theComputeImmediately);
    // The returned representation owns its native pointer, so disposing it deletes that object; a
    // null native result becomes null rather than a wrapper around address zero.
    return (cPtr == IntPtr.Zero) ? null : new ModelData_PolyRepresentation(cPtr, true);
  }

  public ModelData_PolyRepresentation Compute(ModelData_BRepRepresentation theBRep) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesher_Compute__SWIG_5(swigCPtr, ModelData_BRepRepresentation.getCPtr(theBRep));
    return (cPtr == IntPtr.Zero) ? null : new ModelData_PolyRepresentation(cPtr, true);
  }

  public ModelData_PolyShapeList Compute(ModelData_Body theBody) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesher_Compute__SWIG_6(swigCPtr, ModelData_Body.getCPtr(theBody));
    // Same rule for bodies: a zero pointer gives null, otherwise the list owns its native memory.
    return (cPtr == IntPtr.Zero) ? null : new ModelData_PolyShapeList(cPtr, true);
  }

  public ModelData_PolyShapeList Compute(ModelData_Body theBody, ModelData_BRepRepresentation theContext) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesher_Compute__SWIG_7(swigCPtr, ModelData_Body.getCPtr(theBody), ModelData_BRepRepresentation.getCPtr(theContext));
    return (cPtr == IntPtr.Zero) ? null : new ModelData_PolyShapeList(cPtr, true);
  }

  public ModelData_BRepToPolyAssociations BRepToPolyAssociations() {
    // Created as non-owning, so disposing the returned associations never deletes the native data
    // behind them.
    ModelData_BRepToPolyAssociations ret = new ModelData_BRepToPolyAssociations(EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesher_BRepToPolyAssociations(swigCPtr), false);
    return ret;
  }

  public void SetParameters(ModelAlgo_BRepMesherParameters theParameters) {
    // A null argument is sent as a zero handle; a native error recorded during the call is
    // rethrown here.
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesher_SetParameters(swigCPtr, ModelAlgo_BRepMesherParameters.getCPtr(theParameters));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void SetProgressStatus(Base_ProgressStatus theProgressStatus) {
    // This wrapper keeps no managed reference to theProgressStatus once the call returns.
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesher_SetProgressStatus(swigCPtr, Base_ProgressStatus.getCPtr(theProgressStatus));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }
}

}
