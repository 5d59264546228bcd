/*
 * Runs a native recognizer over a model, a scene graph element or a single shape. Its settings
 * live in a parameters object that can be passed at construction, replaced with SetParameters or
 * read back with Parameters. Each instance pairs a native handle with an ownership flag. Dispose
 * and the finalizer share one locked path that deletes the native object at most once and then
 * zeroes the handle, so later disposal calls do nothing.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;


public class ModelAlgo_AnalyticalRecognizer : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public ModelAlgo_AnalyticalRecognizer(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper maps to a zero handle, so passing null forwards a null pointer to the native
  /// call instead of throwing here.
  /// </summary>
  public static HandleRef getCPtr(ModelAlgo_AnalyticalRecognizer obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelAlgo_AnalyticalRecognizer() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing){
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelAlgo_AnalyticalRecognizer(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public ModelAlgo_AnalyticalRecognizer() : this(EvdaRexCorePINVOKE.new_evdarex_ModelAlgo_AnalyticalRecognizer__SWIG_0(), true) {
  }

  public ModelAlgo_AnalyticalRecognizer(ModelAlgo_AnalyticalRecognizerParameters theParameters) : this(EvdaRexCorePINVOKE.new_evdarex_ModelAlgo_AnalyticalRecognizer__SWIG_1(ModelAlgo_AnalyticalRecognizerParameters.getCPtr(theParameters)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelAlgo_AnalyticalRecognizerParameters Parameters() {
    // The result is created with ownership false, so disposing or finalizing it never deletes the
    // native parameters; it only clears its own handle.
    ModelAlgo_AnalyticalRecognizerParameters ret = new ModelAlgo_AnalyticalRecognizerParameters(EvdaRexCorePINVOKE.evdarex_ModelAlgo_AnalyticalRecognizer_Parameters(swigCPtr), false);
    return ret;
  }

  public void Perform(ModelData_Model theModel) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_AnalyticalRecognizer_Perform__SWIG_0(swigCPtr, ModelData_Model.getCPtr(theModel));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void Perform(ModelData_SceneGraphElement theElement) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_AnalyticalRecognizer_Perform__SWIG_1(swigCPtr, ModelData_SceneGraphElement.getCPtr(theElement));
  }

  public ModelData_Shape Perform(ModelData_Shape theShape) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelAlgo_AnalyticalRecognizer_Perform__SWIG_2(swigCPtr, ModelData_Shape.getCPtr(theShape));
    // A zero pointer from the native call becomes null; otherwise the caller receives a new owning
    // wrapper that deletes the native shape when disposed.
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Shape(cPtr, true);
  }

  public void SetParameters(ModelAlgo_AnalyticalRecognizerParameters theParameters) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_AnalyticalRecognizer_SetParameters(swigCPtr, ModelAlgo_AnalyticalRecognizerParameters.getCPtr(theParameters));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
