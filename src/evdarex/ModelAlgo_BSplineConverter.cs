/*
 * Runs B-spline conversion through a native converter object reached by EvdaRexCorePINVOKE. A
 * converter owns its native object from construction until Dispose or finalization. It takes its
 * settings from a ModelAlgo_BSplineConverterParameters, either at construction or later through
 * SetParameters. Perform accepts a whole model, a scene-graph element or a single shape. Only the
 * shape overload returns a result, as a new owning wrapper or null.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelAlgo_BSplineConverter : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public ModelAlgo_BSplineConverter(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelAlgo_BSplineConverter obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelAlgo_BSplineConverter() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Deletes the native converter once, when owned; the lock plus clearing the flag and zeroing the
  /// handle make repeated calls harmless.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelAlgo_BSplineConverter(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public ModelAlgo_BSplineConverter() : this(EvdaRexCorePINVOKE.new_evdarex_ModelAlgo_BSplineConverter__SWIG_0(), true) {
  }

  /// <summary>
  /// The owning pointer is stored before this check, so if it throws, the finalizer still disposes
  /// whatever native object was created.
  /// </summary>
  public ModelAlgo_BSplineConverter(ModelAlgo_BSplineConverterParameters theParameters) : this(EvdaRexCorePINVOKE.new_evdarex_ModelAlgo_BSplineConverter__SWIG_1(ModelAlgo_BSplineConverterParameters.getCPtr(theParameters)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelAlgo_BSplineConverterParameters Parameters() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BSplineConverter_Parameters(swigCPtr);
    // Created as the owner, so disposing the returned parameters deletes the native object this
    // call returned. ModelAlgo_BRepMesher.Parameters, by contrast, returns a non-owning view.
    return new ModelAlgo_BSplineConverterParameters(cPtr, true);
  }

  public void SetParameters(ModelAlgo_BSplineConverterParameters theParameters) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BSplineConverter_SetParameters(swigCPtr, ModelAlgo_BSplineConverterParameters.getCPtr(theParameters));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void Perform(ModelData_Model theModel) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BSplineConverter_Perform__SWIG_0(swigCPtr, ModelData_Model.getCPtr(theModel));
    // Among the Perform overloads, only this one checks for a pending native exception after the
    // call.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void Perform(ModelData_SceneGraphElement theElement) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BSplineConverter_Perform__SWIG_1(swigCPtr, ModelData_SceneGraphElement.getCPtr(theElement));
  }

  public ModelData_Shape Perform(ModelData_Shape theShape) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BSplineConverter_Perform__SWIG_2(swigCPtr, ModelData_Shape.getCPtr(theShape));
    // A zero native pointer yields null; otherwise the returned shape owns its native object.
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Shape(cPtr, true);
  }
}

}
